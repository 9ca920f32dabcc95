/*
 * Launcher activity shown with the splash theme in portrait. On creation it at once starts
 * MainActivity. With NoHistory set, it is finished as soon as it is no longer visible, so Back
 * from the main screen does not return to it.
 */
using Android.App;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Landalin.Calberix.GreenUp.Droid
{
    [Activity(Theme = "@style/Theme.SplashCalberix", MainLauncher = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var intent = new Android.Content.Intent(this, typeof(MainActivity));
            StartActivity(intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }
    }
}
