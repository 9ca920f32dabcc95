// Stand-in for HockeyApp's Android SDK (HockeySDK, not served by NuGet here): crash, metrics and update registration, each only leaving a Debug line.
using Android.App;
using Android.Content;

namespace HockeyApp.Android
{
    public class CrashManagerListener : Java.Lang.Object
    {
        /// <summary>Whether crashes go up without asking the user; no by default.</summary>
        public virtual bool ShouldAutoUploadCrashes() => false;
    }

    public static class CrashManager
    {
        public static void Register(Context context, string appIdentifier) => Register(context, appIdentifier, null);

        public static void Register(Context context, string appIdentifier, CrashManagerListener listener) =>
            System.Diagnostics.Debug.WriteLine($"HockeyApp crash reports registered for {appIdentifier} (auto upload: {listener?.ShouldAutoUploadCrashes() ?? false})");
    }

    public static class UpdateManager
    {
        public static void Register(Activity activity, string appIdentifier) =>
            System.Diagnostics.Debug.WriteLine($"HockeyApp update checks registered for {appIdentifier} on {activity?.GetType().Name}");

        public static void Unregister() => System.Diagnostics.Debug.WriteLine("HockeyApp update checks unregistered");
    }
}

namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        public static void Register(Application application, string appIdentifier) =>
            System.Diagnostics.Debug.WriteLine($"HockeyApp metrics registered for {appIdentifier}");
    }
}
