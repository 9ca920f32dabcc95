/*
 * Makes the crash reporter upload crash reports automatically.
 */
using HockeyApp.Android;

namespace Landalin.Calberix.GreenUp.Droid.BroadcastReceivers
{
    public class GreenUpCrashManagerListener : CrashManagerListener
    {
        public override bool ShouldAutoUploadCrashes()
        {
            return true;
        }
    }
}
