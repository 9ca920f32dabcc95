/*
 * Hosts the Android side of a Xamarin.Forms app. OnCreate sets the toolbar, initializes Forms and
 * custom renderers, fills the FreshIOC container, and reads HockeyApp settings from that container
 * to register crash, metrics and update managers. It then loads App. OnActivityResult either
 * completes the ActivityResult task for the location request code or passes every other code to
 * the identity client. OnPause and OnDestroy unregister the update manager.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Plugin.CurrentActivity;
using Landalin.Calberix.GreenUp.Droid.PlatformServices;
using HockeyApp.Android;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors;
using FreshMvvm;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Droid.BroadcastReceivers;
using Plugin.Geolocator;
using Android.Content;
using Microsoft.Identity.Client;
using Landalin.Calberix.GreenUp.Droid.Renderers;

namespace Landalin.Calberix.GreenUp.Droid
{
	[Activity(Label = "Landalin.Calberix.GreenUp", 
              Theme = "@style/MainTheme", 
              MainLauncher = false, 
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, 
              ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		/// <summary>
		/// Request code that OnActivityResult treats as the return from a location request.
		/// </summary>
		public const int LocationActivityResult = 110;

		readonly string[] permissions = 
		{
			Android.Manifest.Permission.Bluetooth,
			Android.Manifest.Permission.BluetoothAdmin,
			Android.Manifest.Permission.BluetoothPrivileged,
			Android.Manifest.Permission.AccessCoarseLocation,
			Android.Manifest.Permission.AccessFineLocation
		};

		/// <summary>
		/// Export publishes this method to Java under the given name, so it can be invoked by that
		/// name. It forwards the device string to the BluetoothReceiver held by the container.
		/// </summary>
		[Java.Interop.Export("BluetoothBackdoor_AddAvailableDevice")]
		public void BluetoothBackdoorAddDevice(string device)
		{
			FreshIOC.Container.Resolve<Landalin.Calberix.GreenUp.PlatformServices.Backdoors.BluetoothReceiver>().BD_AddAvailableDevice(device);
		}

		[Java.Interop.Export("SettingsBackdoor_ClearCache")]
		public void SettingsBackdoorClearCache()
		{
			FreshIOC.Container.Resolve<Landalin.Calberix.GreenUp.PlatformServices.Contracts.ISettingsService>().ClearAllSettings();
		}

		/// <summary>
		/// Must be assigned before starting an activity with LocationActivityResult, since
		/// OnActivityResult completes it without a null check. TrySetResult means a second
		/// completion of the same source is ignored.
		/// </summary>
		public TaskCompletionSource<bool> ActivityResult { get; set; }

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			// Forwards the grant results to the permissions plugin so its pending permission
			// requests can complete.
			Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Assigned before base.OnCreate so the compat activity inflates this toolbar layout.
			ToolbarResource = Resource.Layout.Toolbar; 
			base.OnCreate(bundle);

			Task.Delay(10).Wait(); // Sometime, the CurrentActivity reference isn't up to date.

			HtmlLabelRenderer.Initialize();

			// Forms must be initialized before App is constructed in LoadApplication.
			global::Xamarin.Forms.Forms.Init(this, bundle);

			// The container is filled here, before the settings provider is resolved on the next
			// line.
			SetupIoC();

			var settings = FreshMvvm.FreshIOC.Container.Resolve<IAppSettingsProvider>().Get().HockeyApp;
			RegisterForHockeyApp(settings);

			Refractored.XamForms.PullToRefresh.Droid.PullToRefreshLayoutRenderer.Init();

			LoadApplication(new App());
		}

		void SetupIoC()
		{
			FreshIOC.Container.Register<Landalin.Calberix.GreenUp.PlatformServices.Contracts.ISettingsService, SettingsAndroidService>().AsSingleton();

			FreshIOC.Container.Register<Landalin.Calberix.GreenUp.PlatformServices.Contracts.ISetupPlatformService, SetupPlatformAndroidService>().AsSingleton();
            FreshIOC.Container.Register<Landalin.Calberix.GreenUp.PlatformServices.Contracts.IOutputService, OutputAndroidService>().AsSingleton();
			FreshIOC.Container.Register<Landalin.Calberix.GreenUp.Services.Contracts.ILocalize, Landalin.Calberix.GreenUp.Droid.PlatformServices.LocalizeAndroidService>().AsSingleton();
            FreshIOC.Container.Register<Landalin.Calberix.GreenUp.PlatformServices.Contracts.IApplicationService, ApplicationAndroidService>().AsSingleton();

            // Every registration is a singleton, so each Resolve returns the same instance.
            // App.MockBluetooth selects which Bluetooth implementation that instance is.
            if (App.MockBluetooth)
                FreshIOC.Container.Register<Landalin.Calberix.GreenUp.PlatformServices.Contracts.IBluetoothService, BluetoothBackdoorService>().AsSingleton();
            else
                FreshIOC.Container.Register<Landalin.Calberix.GreenUp.PlatformServices.Contracts.IBluetoothService, BluetoothAndroidService>().AsSingleton();

            Setup.InitializeIOC();
		}

		void RegisterForHockeyApp(HockeyAppSettings settings)
		{
			// The same AndroidKey identifies the app to the crash, metrics and update managers.
			CrashManager.Register(this, settings.AndroidKey, new GreenUpCrashManagerListener());
			HockeyApp.Android.Metrics.MetricsManager.Register(Application, settings.AndroidKey);

			CheckForUpdates(settings.AndroidKey);
		}

		void CheckForUpdates(string hockeyAppId)
		{
			UpdateManager.Register(this, hockeyAppId);
		}

		void UnregisterManagers()
		{
			UpdateManager.Unregister();
		}

		protected override void OnPause()
		{
			base.OnPause();

			// Every pause clears CguAccepted in the shared data provider.
			FreshIOC.Container.Resolve<IDataProvider>().CguAccepted = false;

            UnregisterManagers();
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// For example, requestCode 110 with geolocation enabled completes ActivityResult with
			// true, and with geolocation disabled it completes with false. Any other code falls
			// through to the authentication continuation.
			if (requestCode.Equals(LocationActivityResult))
			{
				if(CrossGeolocator.Current.IsGeolocationEnabled)
					ActivityResult.TrySetResult(true);
				else
					ActivityResult.TrySetResult(false);
			}
			else
				AuthenticationAgentContinuationHelper.SetAuthenticationAgentContinuationEventArgs(requestCode, resultCode, data);
		}

		protected override void OnDestroy()
		{
			// The update manager is unregistered here as well as in OnPause.
			base.OnDestroy();
            UnregisterManagers();
		}
	}
}
