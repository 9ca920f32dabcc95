// Stand-in for the Android half of the old Microsoft.Identity.Client preview (not served by NuGet here): the activity the sign-in UI would run on, and the activity-result hand-off.
using Android.App;
using Android.Content;

namespace Microsoft.Identity.Client
{
    public class PlatformParameters : IPlatformParameters
    {
        public PlatformParameters(Activity callerActivity) { CallerActivity = callerActivity; }

        /// <summary>The activity the sign-in screen would be started from.</summary>
        public Activity CallerActivity { get; }
    }

    public static class AuthenticationAgentContinuationHelper
    {
        /// <summary>
        /// Android hands the sign-in browser's result back through the activity; the sign-in stand-in completes without a
        /// browser activity, so no sign-in waits for one and the result is only noted.
        /// </summary>
        public static void SetAuthenticationAgentContinuationEventArgs(int requestCode, Result resultCode, Intent data) =>
            System.Diagnostics.Debug.WriteLine($"Sign-in continuation: request {requestCode}, result {resultCode}, {data}");
    }
}
