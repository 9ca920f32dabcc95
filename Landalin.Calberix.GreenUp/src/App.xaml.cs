/*
 * Entry point that prepares platform services, picks the first page through Setup, and keeps four
 * static switches that decide whether Bluetooth and Eliot calls go to real or mock
 * implementations. The constructor runs platform setup, wipes stored data when Bluetooth is
 * mocked, then asks Setup.InitializeNavigation for the root page. TryBeginTestSession switches a
 * running app into a mocked testing session: it flips the switches, re-registers services, seeds
 * fake devices and rebuilds MainPage. The settings classes below describe configuration sections
 * grouped under AppSettings.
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
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Microsoft.Identity.Client;
using Landalin.Calberix.GreenUp.Navigation;

namespace Landalin.Calberix.GreenUp
{
    public partial class App
    {
        #region Properties

        /// <summary>
        /// Read by Setup.InitializeIOC and Setup.GetNextNavigation, so they must be set before
        /// InitializeIOC runs, because registrations are chosen from them at that moment.
        /// MockBluetooth also makes the constructor wipe stored data, and MockEliot skips the terms
        /// check.
        /// </summary>
        public static bool MockBluetooth;
        public static bool MockEliot;
        /// <summary>
        /// When true, InitializeIOC seeds the fake Bluetooth devices or the mock Eliot plant and
        /// stations after its registrations.
        /// </summary>
        public static bool UseMockedBluetoothData;
        public static bool UseMockedEliotData;

        /// <summary>
        /// Counts calls to TryBeginTestSession; the popup appears only once this reaches 10, and a
        /// cancelled popup sets it back to 0.
        /// </summary>
        private short testSessionRequestCount = 0;

        #endregion

        #region Constructor

        public App()
        {
            try
            {
                this.InitializeComponent();

                FreshIOC.Container.Resolve<ISetupPlatformService>().Setup();

                // With mocked Bluetooth, the stored CGU version is set to 0 and all settings are
                // cleared so no earlier stored state carries into the mocked run; IDataProvider
                // and ISettingsService must already be registered.
                if (MockBluetooth)
                {
                    FreshIOC.Container.Resolve<IDataProvider>().LastCguVersion = 0;
                    FreshIOC.Container.Resolve<ISettingsService>().ClearAllSettings();
                }

                // Setup.InitializeNavigation chooses the root container from login state, terms
                // acceptance, Bluetooth support and the stored station.
                MainPage = Setup.InitializeNavigation();
            }
            catch(Exception)
            {
                throw;
            }          
        }

        /// <summary>
        /// Calls 1 to 9 return false at once and the tenth shows the confirm popup. After a
        /// confirmed session the counter is not reset, so every later call prompts again.
        /// </summary>
        public async Task<bool> TryBeginTestSession()
        {
            testSessionRequestCount++;
            if (testSessionRequestCount < 10)
            {
                return false;
            }
            
            if (await FreshIOC.Container.Resolve<IUIService>().ShowConfirmPopup("You are about to start a Testing Session. Press OK to begin. If you are not aware of this, you should cancel this message.Restarting the application will stop the testing session.", true))
            {
                MockBluetooth = true;
                MockEliot = true;
                // The Bluetooth service becomes the singleton BluetoothBackdoorService.
                // InitializeIOC then runs again, so the now-true MockEliot picks the mock Eliot
                // and OAuth providers and MockBluetooth registers BluetoothReceiver.
                FreshIOC.Container.Register<IBluetoothService, BluetoothBackdoorService>().AsSingleton();

                Setup.InitializeIOC();

                FreshIOC.Container.Resolve<IDataProvider>().LastCguVersion = 0;
                FreshIOC.Container.Resolve<ISettingsService>().ClearAllSettings();
                // InitializeMockBluetoothData resolves BluetoothReceiver, so it must come after
                // InitializeIOC has registered it.
                Setup.InitializeMockBluetoothData();

                MainPage = Setup.InitializeNavigation();

                return true;
            }

            testSessionRequestCount = 0;

            return false;
        }

        #endregion

        #region Methods

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            // Handle when your app resume
        }

        #endregion
    }


    #region Settings

    /// <summary>
    /// Root configuration object; each property holds one settings section described by the classes
    /// that follow.
    /// </summary>
    public class AppSettings
    {
        public HockeyAppSettings HockeyApp { get; set; }
        public AzureSettings Azure { get; set; }
        public ApiSettings Api { get; set; }
        public ADSettings AD { get; set; }
        public TranslateExtensionSettings Translate { get; set; }
        public BorneSettings Borne { get; set; }
    }

    public class ApiSettings
    {
        public string EndPointDevice { get; set; }
        public string EndPointDataService { get; set; }
        public string EndPointUAM { get; set; }

        public string ApiKeyUAM { get; set; }
        public string ApiKeyDataService { get; set; }
        public string ApiKeyDevice { get; set; }
        public string ApiKeyCgu { get; set; }

        public string EndPointCGU { get; set; }

        public string CguParamDocType { get; set; }
        public string CguParamExtension { get; set; }
    }

    public class ADSettings
    {
        public string Authority { get; set; }
        public string ApiAzureClientId { get; set; }
        public string ApiAzureClientSecret { get; set; }
        public string ResourceId { get; set; }
    }

    public class HockeyAppSettings
    {
        public string AndroidKey { get; set; }
        public string IosKey { get; set; }
    }

    public class AzureSettings
    {
        public string ClientId { get; set; }
        public string[] Scopes { get; set; }
        public string SignInPolicy { get; set; }
        public string ResetPasswordPolicy { get; set; }
        public string ProfilePolicy { get; set; }
        public string TenantName { get; set; }
        public string CguTenantName { get; set; }
    }

    public class TranslateExtensionSettings
    {
        public string ResourceId { get; set; }
    }

    public class BorneSettings
    {
        public BorneFirmwareVersion BorneFirmwareVersion { get; set; }
    }

    #endregion
}
