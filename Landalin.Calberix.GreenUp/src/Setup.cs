/*
 * Wires the dependency container and picks the app's root navigation container. InitializeIOC
 * registers providers, services, popups and pages, choosing real or mock Eliot and OAuth providers
 * from the static App switches, and can seed mock data. InitializeNavigation builds every root
 * container, then asks GetNextNavigation which one to show from login state, terms acceptance,
 * Bluetooth Low Energy support and the stored station. The two InitializeMock methods feed fixed
 * sample stations to the Bluetooth receiver and to the mock Eliot provider, and both depend on
 * InitializeIOC having registered the mock types first.
 */
using Landalin.Calberix.GreenUp.Core.UI.Containers;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.MockedData;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Providers.MockProviders;
using Landalin.Calberix.GreenUp.Services;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Links;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Popups.Pages;
using Landalin.Calberix.GreenUp.UI.Pickers.PageModels;
using Landalin.Calberix.GreenUp.UI.Pickers.Pages;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using Landalin.Calberix.GreenUp.UI.Screens.PageModels;
using Landalin.Calberix.GreenUp.UI.Screens.Pages;
using Landalin.Calberix.GreenUp.UI.UserControls;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using FreshMvvm;
using HorizontalList;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Microsoft.Identity.Client;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Navigation;

namespace Landalin.Calberix.GreenUp
{
    public static class Setup
    {
        /// <summary>
        /// Choices here follow the App switches as they stand when called; calling again after
        /// changing them, as TryBeginTestSession does, registers the Eliot and OAuth providers
        /// anew.
        /// </summary>
        public static void InitializeIOC()
        {
            //Register providers

            //Eliot Provider
            if (!App.MockEliot)
            {
                // MockEliot picks both this Eliot provider and the OAuth authentication token
                // provider just below, so the two are either both mocked or both real.
                FreshIOC.Container.Register<IEliotProvider, EliotProvider>();
            }
            else
            {
                FreshIOC.Container.Register<IEliotProvider, EliotMockProvider>();
            }

            //OAuth AD Provider
            if (!App.MockEliot)
            {
                FreshIOC.Container.Register<IOAuthAuthenticationTokenProvider, OAuthAuthenticationTokenProvider>();
            }
            else
            {
                FreshIOC.Container.Register<IOAuthAuthenticationTokenProvider, OAuthAuthenticationTokenMockProvider>();
            }

            // The application token provider has no mock variant and is registered the same way
            // whatever MockEliot holds.
            FreshIOC.Container.Register<IOAuthApplicationTokenProvider, OAuthApplicationTokenProvider>();


            // Register services
            FreshIOC.Container.Register<IEliotAccountService, EliotService>();
            FreshIOC.Container.Register<IStationService, StationService>();
            FreshIOC.Container.Register<IAppSettingsProvider, AppSettingsProvider>();
            FreshIOC.Container.Register<IConnectivityService, ConnectivityService>();
            FreshIOC.Container.Register<IBluetoothProvider, BluetoothProvider>();
            FreshIOC.Container.Register<IUIService, UIService>();
            FreshIOC.Container.Register<INavigationService, NavigationService>();
            FreshIOC.Container.Register<IDataProvider, DataProvider>();
            FreshIOC.Container.Register<ILoggerService, LoggerService>();

            // Register popups
            FreshIOC.Container.Register<CustomPopupPage, CustomPopupPage>();
            FreshIOC.Container.Register<UpdateFirmwareStepByStepPage, UpdateFirmwareStepByStepPage>();
            FreshIOC.Container.Register<UpdateFirmwareStepByStepPageModel, UpdateFirmwareStepByStepPageModel>();
            FreshIOC.Container.Register<CustomPopupPageModel, CustomPopupPageModel>();

            // Register pickers
            FreshIOC.Container.Register<CreatePlantPickerPage, CreatePlantPickerPage>();
            FreshIOC.Container.Register<CreatePlantPickerPageModel, CreatePlantPickerPageModel>();

            // Register update firmware page
            FreshIOC.Container.Register<FirmwareUpdateAvailablePage, FirmwareUpdateAvailablePage>();
            FreshIOC.Container.Register<FirmwareUpdateAvailablePageModel, FirmwareUpdateAvailablePageModel>();

            // Register loading page
            FreshIOC.Container.Register<LoadingPopupPageModel, LoadingPopupPageModel>();
            FreshIOC.Container.Register<LoadingPopupPage, LoadingPopupPage>();
            FreshIOC.Container.Register<DeleteValidationPage, DeleteValidationPage>();
            FreshIOC.Container.Register<DeleteValidationPageModel, DeleteValidationPageModel>();

            // Register pages
            FreshIOC.Container.Register<HorizontalListView, HorizontalListView>();
            FreshIOC.Container.Register<HomePage, HomePage>();
            FreshIOC.Container.Register<HomePageModel, HomePageModel>();
            FreshIOC.Container.Register<AddStationPage, AddStationPage>();
            FreshIOC.Container.Register<AddStationPageModel, AddStationPageModel>();
            FreshIOC.Container.Register<CGUPage, CGUPage>();
            FreshIOC.Container.Register<CGUPageModel, CGUPageModel>();
            FreshIOC.Container.Register<CGUBlockUserControl, CGUBlockUserControl>();
            FreshIOC.Container.Register<CreateNewProgramPage, CreateNewProgramPage>();
            FreshIOC.Container.Register<CreateNewProgramPageModel, CreateNewProgramPageModel>();
            FreshIOC.Container.Register<ListProgramPage, ListProgramPage>();
            FreshIOC.Container.Register<ListProgramPageModel, ListProgramPageModel>();

            //Register Class

            if (App.MockBluetooth)
            {
                // BluetoothReceiver is registered only in mock Bluetooth mode, and
                // InitializeMockBluetoothData resolves it, so seeding Bluetooth data relies on
                // this registration.
                FreshIOC.Container.Register<BluetoothReceiver, BluetoothReceiver>();
            }

            // Seeding comes after every registration above because the seed methods resolve
            // BluetoothReceiver and IEliotProvider.
            if (App.UseMockedBluetoothData)
            {
                Setup.InitializeMockBluetoothData();
            }

            if (App.UseMockedEliotData)
            {
                Setup.InitializeMockEliotData();
            }
        }

        /// <summary>
        /// Every root container is built up front, not only the one returned: constructing a
        /// FreshNavigationContainer with a name registers it with FreshIOC under that name, so
        /// later navigation can switch to any of them by name. The choice calls GetNextNavigation
        /// with isAppStarted false, so at startup a logged-in user with accepted terms and
        /// Bluetooth LE support lands on LoadCurrentStationContainer rather than the home or
        /// add-station screens.
        /// </summary>
        public static Page InitializeNavigation()
        {
            // Create root page
            var eliotLoginPage = FreshPageModelResolver.ResolvePageModel<EliotLoginPageModel>();
            var eliotLoginContainer = new FreshNavigationContainer(eliotLoginPage, NavigationContainerName.LoginContainer);

            var loadCurrentStationPage = FreshPageModelResolver.ResolvePageModel<LoadCurrentStationPageModel>();
            var loadCurrentStationContainer = new FreshNavigationContainer(loadCurrentStationPage, NavigationContainerName.LoadCurrentStationContainer);

            var addStationPage = FreshPageModelResolver.ResolvePageModel<AddStationPageModel>();
            var addStationContainer = new FreshNavigationContainer(addStationPage, NavigationContainerName.AddStationContainer);

            // The error container is fixed to the Bluetooth LE not supported message, which
            // matches the only case where GetNextNavigation returns ErrorContainer.
            var errorPage = FreshPageModelResolver.ResolvePageModel<ErrorPageModel>(new ErrorModel() { Title = GreenUpLoc.ErrPage_SupportBle_Title, Content = GreenUpLoc.ErrPage_SupportBle_Content });
            var errorContainer = new FreshNavigationContainer(errorPage, NavigationContainerName.ErrorContainer);

            var mainContainer = new MasterNavigationContainer(NavigationContainerName.MainContainer);
            mainContainer.Init(GreenUpLoc.Menu_MasterTitle, ImagePaths.PictoBtnNavbarMenu);

            // Create pages
            mainContainer.AddPage<HomePageModel>(GreenUpLoc.Menu_Home);
            mainContainer.AddPage<MyStationsPageModel>(GreenUpLoc.Menu_MyStations);
            mainContainer.AddPage<ComsumptionPageModel>(GreenUpLoc.Menu_Consomption);
            mainContainer.AddPage<StationsSettingsPageModel>(GreenUpLoc.Menu_Settings);
            // The My Account link is left out in the Calberix pre-production and production
            // environments and shown in any other environment.
            if (AppSettingsProvider.Environment != Core.Environment.CalberixPreProd && AppSettingsProvider.Environment != Core.Environment.CalberixProduction)
            {
                mainContainer.AddLink<MyAccountLink>(GreenUpLoc.Menu_MyAccount);
            }
            mainContainer.AddLink<HelpLink>(GreenUpLoc.Menu_Help);
            mainContainer.AddLink<LogoutLink>(GreenUpLoc.Menu_Logout);

            var cguPage = FreshPageModelResolver.ResolvePageModel<CGUPageModel>();
            var cguContainer = new FreshNavigationContainer(cguPage, NavigationContainerName.ValidateCGUContainer);

            // Result waits for GetNextNavigation to finish because this method must return a page
            // synchronously.
            var nextNavigation = GetNextNavigation(false).Result;
            switch (nextNavigation)
            {
                case NavigationContainerName.ValidateCGUContainer:
                    return cguContainer;
                case NavigationContainerName.AddStationContainer:
                    return addStationContainer;
                case NavigationContainerName.LoginContainer:
                    return eliotLoginContainer;
                case NavigationContainerName.MainContainer:
                    return mainContainer;
                case NavigationContainerName.ErrorContainer:
                    return errorContainer;
                case NavigationContainerName.LoadCurrentStationContainer:
                    return loadCurrentStationContainer;
                // Any name without a matching case throws, so a new container name needs a case
                // here as well.
                default:
                    throw new System.NotImplementedException("Aucune page à appeler ne correspond à celle retournée");
            }
        }

        /// <summary>
        /// Determine la page à afficher en fonction de l'état de connexion au compte eliot, de l'activation du bluetooth,
        /// de la déjà existence d'une station principale sélectionnée etc...
        /// </summary>
        /// <param name="isAppStarted"></param>
        /// <returns></returns>
        public async static Task<string> GetNextNavigation(bool isAppStarted = true)
        {
            var bluetoothService = FreshIOC.Container.Resolve<IBluetoothService>();
            var eliotService = FreshIOC.Container.Resolve<IEliotAccountService>();
            IDataProvider dataProvider = FreshIOC.Container.Resolve<IDataProvider>();
            var appSettings = FreshIOC.Container.Resolve<IAppSettingsProvider>();

            try
            {
                // Checks run in a fixed order: login, then terms, then Bluetooth LE support, then
                // station, and the first failing check decides the container. Example: a connected
                // user with CguAccepted false goes to ValidateCGUContainer even when Bluetooth LE
                // is unsupported.
                var eliotConnected = await eliotService.IsConnected().ConfigureAwait(false);
                if (!eliotConnected)
                {
                    return NavigationContainerName.LoginContainer;
                }

                // The terms page is shown only when CguAccepted is false. A null value makes the
                // lifted negation null, and ?? turns that into false, so there is no redirect.
                // With MockEliot set the check is skipped entirely.
                if (!App.MockEliot && (!dataProvider.CguAccepted?.Equals(true) ?? false))
                {
                    return NavigationContainerName.ValidateCGUContainer;
                }

                if (!bluetoothService.IsBluetoothLowEnergySupported())
                {
                    return NavigationContainerName.ErrorContainer;
                }

                StationEntity currentStation = dataProvider.CurrentStation;

                // At startup, once the earlier checks pass, the result is
                // LoadCurrentStationContainer whatever currentStation holds; only after start does
                // a missing DeviceId lead to AddStationContainer.
                if (!isAppStarted)
                {
                    return NavigationContainerName.LoadCurrentStationContainer;
                }

                // A null station and a station without DeviceId both count as having no station.
                if (currentStation?.DeviceId == null)
                {
                    return NavigationContainerName.AddStationContainer;
                }

                return NavigationContainerName.MainContainer;
            }
            catch (MsalSilentTokenAcquisitionException)
            {
                // A failed silent token acquisition sends the user back to login.
                return NavigationContainerName.LoginContainer;
            }
            catch (MsalException)
            {
                // Other MSAL errors disconnect the user, and then the decision is recomputed from
                // the start with the same isAppStarted value.
                eliotService.DisconnectUser(null);
                return await GetNextNavigation(isAppStarted);
            }
        }

        /// <summary>
        /// Nine device strings are built with BluetoothDeviceBuilder from fixed sample stations,
        /// the two samples first and then the problem and powered-on stations. Unlike the Eliot
        /// data, this list has no ProblemFirmwareUpdate entry.
        /// </summary>
        public static void InitializeMockBluetoothData()
        {
            List<string> data = new List<string>();

            data.Add(new BluetoothDeviceBuilder(SampleData.BuildSampleData2()).Build());

            // Sample 1
            data.Add(new BluetoothDeviceBuilder(SampleData.BuildSampleData1()).Build());

            // BORNE ON: error to show
            data.Add(new BluetoothDeviceBuilder(BorneProbleme.ProblemReset()).Build());
            data.Add(new BluetoothDeviceBuilder(BorneProbleme.ProblemNonReset()).Build());
            data.Add(new BluetoothDeviceBuilder(BorneOn.DirectCharge()).Build());
            data.Add(new BluetoothDeviceBuilder(BorneOn.FirmwareUpdate()).Build());
            data.Add(new BluetoothDeviceBuilder(BorneOn.ModeOff()).Build());
            data.Add(new BluetoothDeviceBuilder(BorneOn.ModeOn()).Build());
            data.Add(new BluetoothDeviceBuilder(BorneOn.ModeOnWithoutPrg()).Build());


            // Each string is handed to BluetoothReceiver in list order as an available device.
            var backdoor = FreshIOC.Container.Resolve<BluetoothReceiver>();

            foreach (string fakeData in data)
            {
                backdoor.BD_AddAvailableDevice(fakeData);
            }
        }

        /// <summary>
        /// One plant and ten stations are built, and all the stations are attached to that plant
        /// through the mock provider. The as cast yields null when a real EliotProvider is
        /// registered, and the ?. calls then do nothing, so this has effect only with MockEliot
        /// set.
        /// </summary>
        public static void InitializeMockEliotData()
        {
            List<PlantModel> plants = new List<PlantModel>();

            plants.Add(new PlantModel() { OwnerId = "ownerIdstring", Address = "1 rue de l'Exemple", Country = "France", ZipCode = "69009", Name = "Default"});

            List<StationEntity> devices = new List<StationEntity>();

            // Available stations to list
            devices.Add(BorneProbleme.ProblemReset());
            devices.Add(BorneProbleme.ProblemNonReset());
            devices.Add(BorneProbleme.ProblemFirmwareUpdate());
            devices.Add(BorneOn.DirectCharge());
            devices.Add(BorneOn.FirmwareUpdate());
            devices.Add(BorneOn.ModeOff());
            devices.Add(BorneOn.ModeOn());
            devices.Add(BorneOn.ModeOnWithoutPrg());
            devices.Add(SampleData.BuildSampleData1());
            devices.Add(SampleData.BuildSampleData2());

            var eliotProvider =  FreshIOC.Container.Resolve<IEliotProvider>() as EliotMockProvider;
            eliotProvider?.AddPlants(plants);
            // plants.First() is the single plant added above, so the list is never empty here.
            eliotProvider?.AddDevicesToPlant(devices, plants.First());
        }
    }
}
