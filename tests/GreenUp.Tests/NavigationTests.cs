/*
 * Checks how the app picks its first screen and how the load-station page falls back to adding a
 * station, inside the already-started app that the StartedApp collection shares.
 * Setup.GetNextNavigation decides from sign-in, accepted terms, the Bluetooth LE feature and the
 * current station. The tests change each of these through shared services and the activity's
 * feature list, and restore them afterwards so that other tests in the collection see the
 * signed-out state.
 */
using System;
using System.Collections.Generic;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.UI.Screens.PageModels;
using FreshMvvm;
using Landalin.Calberix.GreenUp;
using Landalin.Calberix.GreenUp.Navigation;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Plugin.CurrentActivity;
using Xunit;

namespace GreenUp.Tests
{
    [Collection(StartedAppCollection.Name)]
    public class NavigationTests
    {
        private readonly StartedApp _app;

        public NavigationTests(StartedApp app) { _app = app; }

        /// <summary>
        /// Blocks on the task so the Facts can stay synchronous; false for isAppStarted is the
        /// start-up case.
        /// </summary>
        private static string Next(bool isAppStarted = true) => Setup.GetNextNavigation(isAppStarted).GetAwaiter().GetResult();

        /// <summary>Account first, then terms, then Bluetooth LE, then the current station.</summary>
        [Fact]
        public void TheNextScreenFollowsAccountTermsBluetoothThenStation()
        {
            var data = FreshIOC.Container.Resolve<IDataProvider>();
            var features = CrossCurrentActivity.Current.Activity.PackageManager.SystemFeatures;
            var signIn = FreshIOC.Container.Resolve<IOAuthAuthenticationTokenProvider>();
            // Nobody is signed in yet, so the login screen comes first.
            Assert.Equal(NavigationContainerName.LoginContainer, Next());
            try
            {
                // Clearing the variable lets the sign-in below succeed; the finally sets it back
                // to "1".
                Environment.SetEnvironmentVariable("GREENUP_SIGNIN_CANCEL", null);
                signIn.AcquireTokenAsync().GetAwaiter().GetResult();
                data.CguAccepted = false;
                Assert.Equal(NavigationContainerName.ValidateCGUContainer, Next());

                data.CguAccepted = true;
                // Without the Bluetooth LE feature, the error screen is chosen even though the
                // terms are accepted.
                features.Remove("android.hardware.bluetooth_le");
                Assert.Equal(NavigationContainerName.ErrorContainer, Next());

                features.Add("android.hardware.bluetooth_le");
                // At start-up the app goes to loading the current station instead of deciding from
                // it.
                Assert.Equal(NavigationContainerName.LoadCurrentStationContainer, Next(false));
                data.CurrentStation = null;
                Assert.Equal(NavigationContainerName.AddStationContainer, Next());
                // Any non-null station is enough to open Home.
                data.CurrentStation = BorneOn.ModeOff();
                Assert.Equal(NavigationContainerName.MainContainer, Next());
            }
            finally
            {
                // Restored so that the collection's other tests see the same signed-out state as
                // before.
                data.CurrentStation = null;
                signIn.ReleaseToken();
                Environment.SetEnvironmentVariable("GREENUP_SIGNIN_CANCEL", "1");
            }
        }

        /// <summary>Removing the last station saves an empty one: loading then opens adding a station, not Home.</summary>
        [Fact]
        public void LoadingWithoutASavedStationOpensAddingOne()
        {
            var data = FreshIOC.Container.Resolve<IDataProvider>();
            data.StationList = new List<StationEntity>();
            // No station is saved and none is current, which is the state left after the last
            // station is removed.
            data.CurrentStation = null;
            // The page model is resolved on the main thread and taken from the page's
            // BindingContext.
            var model = (LoadCurrentStationPageModel)_app.OnMainThread(() => FreshPageModelResolver.ResolvePageModel<LoadCurrentStationPageModel>()).BindingContext;

            // Nobody is signed in, so the refresh fails; the choice is made all the same.
            Assert.ThrowsAny<Exception>(() => model.LoadDataAsync().GetAwaiter().GetResult());

            // The choice shows up as the application's main page being the add-station navigation
            // container.
            Assert.Same(FreshIOC.Container.Resolve<IFreshNavigationService>(NavigationContainerName.AddStationContainer),
                _app.OnMainThread(() => Xamarin.Forms.Application.Current.MainPage));
        }
    }
}
