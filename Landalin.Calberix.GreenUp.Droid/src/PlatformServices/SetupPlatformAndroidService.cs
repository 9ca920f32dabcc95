/*
 * Sets up the Android platform. It registers crash and metrics reporting with the configured key
 * and gives the token provider platform parameters built from the current activity. It also
 * handles GPS and location-permission checks. Setup needs Forms.Context to be an Activity, because
 * both configuration steps cast it to one.
 */
using Android.Content;
using Android.Locations;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using Microsoft.Identity.Client;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.Droid.PlatformServices
{
    public class SetupPlatformAndroidService : Landalin.Calberix.GreenUp.PlatformServices.Contracts.ISetupPlatformService
    {
        private readonly IOAuthAuthenticationTokenProvider _authenticationTokenProvider;

        private readonly IUIService _uiService;
        private readonly AppSettings _settings;


        public SetupPlatformAndroidService(
            IAppSettingsProvider settingsProvider,
            IOAuthAuthenticationTokenProvider authenticationTokenProvider,
            IUIService uiService)
        {
            // The settings provider and token provider are required; uiService is stored as given
            // and is used by the permission methods.
            if (settingsProvider == null)
            {
                throw new ArgumentNullException(nameof(settingsProvider));
            }

            if (authenticationTokenProvider == null)
            {
                throw new ArgumentNullException(nameof(authenticationTokenProvider));
            }

            _settings = settingsProvider.Get();
            _authenticationTokenProvider = authenticationTokenProvider;
            _uiService = uiService;
        }

        /// <summary>
        /// Crash reporting is registered before authentication is configured.
        /// </summary>
        public void Setup()
        {
            ConfigureHockeyApp();
            ConfigureAuthenticationOptions();
        }

        public bool IsGpsActivated()
        {
            LocationManager locationManager = (LocationManager)Forms.Context.GetSystemService(Context.LocationService);
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }

        public void TurnGPSOnOff(bool b)
        {
            // Opens the system location-settings screen; the user switches GPS there.
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            Forms.Context.StartActivity(intent);
        }

        public void ConfigureHockeyApp()
        {
            // The application object comes from the current Activity, and both managers register
            // with it under the same key.
            var application = ((Android.App.Activity)Forms.Context).Application;
            CrashManager.Register(application, _settings.HockeyApp.AndroidKey);
            MetricsManager.Register(application, _settings.HockeyApp.AndroidKey);
        }

        private void ConfigureAuthenticationOptions()
        {
            var context = (Android.App.Activity)Forms.Context;
            _authenticationTokenProvider.SetPlatformParameters(new PlatformParameters(context));
        }

        public async Task<bool> CheckLocationPermission(bool forceLocation)
        {
            // An already granted permission skips everything below and returns true.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

            if (status != PermissionStatus.Granted)
            {
                if (!forceLocation)
                {
                    // Without forcing, the permission is requested, and true is returned once the
                    // request completes.
                    await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                }
                else
                {
                    // The popup is awaited before settings open, so the user sees why first. False
                    // tells the caller the permission is still missing.
                    await _uiService.ShowConfirmPopup(GreenUpLoc.NeedForLocation, showSecondaryButton: false);
                    CrossPermissions.Current.OpenAppSettings();
                    return false;
                }
            }

            return true;
        }

        public async Task<bool> CheckScanningPermissions()
        {
            // Bluetooth activation is requested first. The result then comes only from the forced
            // location check, which opens settings and yields false when permission is missing.
            await _uiService.RequestBluetoothActivation();

            return await CheckLocationPermission(true);
        }
    }
}
