using Android.App;
using Android.Content;
using Android.OS;
using Plugin.CurrentActivity;
using System.Collections.Generic;

using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Droid.PlatformServices
{
	/// <summary>
	/// Device info, app version, clipboard and a keep-screen-on wake lock; the wake lock is static,
	/// so it is shared by every instance.
	/// </summary>
	public class ApplicationAndroidService : IApplicationService, System.IDisposable
	{
        private static PowerManager.WakeLock wakeLock;
        public string GetVersion()
		{
            var context = CrossCurrentActivity.Current.Activity;

			return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
		}

        /// <summary>
        /// true takes a dim-screen wake lock and false releases it; returns the argument unchanged.
        /// </summary>
        public bool ForceNotShuttingDown(bool force = true)
        {
            if (force)
            {
                var powerManager = (PowerManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.PowerService);
                // Each call with true replaces the static reference, so a lock taken earlier is
                // released first.
                ReleaseUnmanagedResources();
                wakeLock = powerManager.NewWakeLock(WakeLockFlags.ScreenDim, "My Tag");
                wakeLock.Acquire();
            }
            else
            {
                ReleaseUnmanagedResources();
            }
            return force;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so every key must stay unique.
        /// </summary>
        public Dictionary<string, string> GetDeviceInformation()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            result.Add("Model", Build.Model);
            result.Add("Device", Build.Device);
            result.Add("Display", Build.Display);
            result.Add("Fingerprint", Build.Fingerprint);
            result.Add("Hardware", Build.Hardware);
            result.Add("Product", Build.Product);
            result.Add("Radio", Build.Radio);
            result.Add("RadioVersion", Build.RadioVersion);
            result.Add("VERS. Codename", Build.VERSION.Codename);
            result.Add("VERS. SDK", Build.VERSION.Sdk);
            result.Add("VERS. SdkInt", Build.VERSION.SdkInt.ToString());

            return result;
        }

        /// <summary>
        /// Finalizers run on the finalizer thread; the release there only meets a lock still held.
        /// </summary>
        ~ApplicationAndroidService() {
            ReleaseUnmanagedResources();
        }

        /// <summary>
        /// Android throws if a wake lock is released more times than acquired, so the reference
        /// is cleared once the lock is released.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            wakeLock?.Release();
            wakeLock = null;
        }

        public void Dispose()
        {
            ReleaseUnmanagedResources();
            // Cleanup already ran, so the finalizer is skipped.
            System.GC.SuppressFinalize(this);
        }

        public void CopyTextToClipboard(string textToCopy)
        {
            var clipboardManager = (ClipboardManager)Forms.Context.GetSystemService(Context.ClipboardService);
            // The first argument is only the clip label shown to the user; the text to copy is the
            // second.
            clipboardManager.PrimaryClip = ClipData.NewPlainText("Token Eliot", textToCopy);
        }
    }
}
