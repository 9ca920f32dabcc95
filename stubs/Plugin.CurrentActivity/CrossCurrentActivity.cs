// Stand-in for Plugin.CurrentActivity (not served by NuGet here): the activity in front, followed through the application's activity lifecycle callbacks once Init has run.
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        /// <summary>The activity in front: set when one is created, started or resumed; null once it is destroyed.</summary>
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Application application, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        private readonly object _gate = new object();
        private Activity _activity;
        private Application _application;

        public Activity Activity { get { lock (_gate) return _activity; } set { lock (_gate) _activity = value; } }

        public Context AppContext => Application.Context;

        /// <summary>Follows the application's activities from now on (calling it again for the same application changes nothing).</summary>
        public void Init(Application application, Bundle bundle)
        {
            lock (_gate)
            {
                _application?.UnregisterActivityLifecycleCallbacks(this);
                _application = application;
            }
            application.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;
        public void OnActivityStarted(Activity activity) => Activity = activity;
        public void OnActivityResumed(Activity activity) => Activity = activity;
        public void OnActivityPaused(Activity activity) { }
        public void OnActivityStopped(Activity activity) { }

        public void OnActivityDestroyed(Activity activity)
        {
            lock (_gate) if (_activity == activity) _activity = null;
        }
    }
}
