/*
 * Lets the user pick a nearby station found over Bluetooth LE and open its information page.
 * LoadDataAsync copies the stations the station service already knows into Stations and, when BLE
 * is supported, subscribes to that service list and starts a loop of timed scans that runs while
 * Scanning stays true. StopScanDevicesCommandExecute ends the loop and detaches the handler;
 * validation and leaving the view both call it. Validation reads the commissioning info of the
 * selected station before navigating to StationInfoPageModel with it, while the return command
 * either goes to the root page or offers to disconnect an account with no modules.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using MvvmHelpers;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Navigation;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class AddStationPageModel : PageModelBase
    {
        /// <summary>
        /// Used as the seconds argument of the TimeSpan in ScanDevicesCommandExecute, so each scan
        /// pass lasts 15 seconds.
        /// </summary>
        private const int TimeoutPerScan = 15;
        private readonly INavigationService _navigationService;
        private readonly IUIService _uiService;
        private readonly IStationService _stationService;
        private readonly IEliotAccountService _eliotAccountService;
        private readonly ISetupPlatformService _setupProvider;
        private bool gpsVerificationInProgress;
        private bool bleVerificationInProgress;
        private ObservableRangeCollection<StationEntity> stations;
        private StationEntity selectedStation;
        private bool isBackBtnVisible;
        private bool isBusy;
        private bool scanning;
        public bool GpsVerificationInProgress
        {
            get => gpsVerificationInProgress;
            set
            {
                if (gpsVerificationInProgress == value)
                    return;
                gpsVerificationInProgress = value;
                RaisePropertyChanged();
            }
        }

        public bool BleVerificationInProgress
        {
            get => bleVerificationInProgress;
            set
            {
                if (bleVerificationInProgress == value)
                    return;
                bleVerificationInProgress = value;
                RaisePropertyChanged();
            }
        }
        public AddStationPageModel(INavigationService navigationService,
            IUIService uiService,
            IStationService stationService,
            IEliotAccountService eliotAccountService,
            ISetupPlatformService setupPlatformService)
        {
            _navigationService = navigationService;
            _uiService = uiService;
            _stationService = stationService;
            _eliotAccountService = eliotAccountService;
            _setupProvider = setupPlatformService;
        }

        public ObservableRangeCollection<StationEntity> Stations
        {
            get => stations;
            set
            {
                if(Equals(stations, value))
                    return;
                stations = value;
                RaisePropertyChanged();
            }
        }

        public StationEntity SelectedStation
        {
            get => selectedStation;
            set
            {
                if (Equals(selectedStation, value))
                    return;
                selectedStation = value;
                // IsValidateBtnEnabled is derived from SelectedStation, so the bound button state
                // is refreshed along with it.
                RaisePropertyChanged(nameof(IsValidateBtnEnabled));
                RaisePropertyChanged();
            }
        }


        public bool IsBackBtnVisible
        {
            get => isBackBtnVisible;
            set
            {
                if (isBackBtnVisible == value)
                    return;
                isBackBtnVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value)
                    return;
                isBusy = value;
                // IsValidateBtnEnabled also depends on IsBusy, so it is re-notified here.
                RaisePropertyChanged(nameof(IsValidateBtnEnabled));
                RaisePropertyChanged();
            }
        }

        public bool Scanning
        {
            get => scanning;
            set
            {
                if (scanning == value)
                    return;
                scanning = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// True only when a station is chosen and no work is running, for example a selected
        /// station while GetStationInfos is in progress still gives false.
        /// </summary>
        public bool IsValidateBtnEnabled => SelectedStation != null && !IsBusy;
        
        public override async Task LoadDataAsync()
        {
           // A fresh collection on each load, set through the property so the view rebinds to it.
           Stations = new ObservableRangeCollection<StationEntity>();
           IsBusy = true;

            // Copies stations found by earlier scans; later finds arrive through
            // NearStationsListOnCollectionChanged.
            foreach (StationEntity station in _stationService.NearStationsList)
            {
                Stations.Add(station);
            }

            if (!_stationService.IsBLESupported())
            {
                _uiService.ShowOhOhPopup("", Resources.Locations.GreenUpLoc.Launcher_Popup_BLENotSupported);
            }
            else
            {
                // The handler is attached only when BLE is supported and is removed again in
                // StopScanDevicesCommandExecute.
                _stationService.NearStationsList.CollectionChanged += NearStationsListOnCollectionChanged;
                // ICommand.Execute returns void, so this method does not wait for the scan loop
                // and IsBusy is cleared below while scanning goes on.
                ScanDevicesCommand.Execute(null);
            }
            IsBusy = false;
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            IsBackBtnVisible = true;
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            SetLoadOnNextAppearing();
            // Leaving the view ends the scan loop and detaches the list handler.
            StopScanDevicesCommandExecute();
        }

        /// <summary>
        /// Each read of this property builds a new SafeCommand.
        /// </summary>
        public ICommand SelectStationCommand => new SafeCommand().Async(SelectStationCommandExecute);

        private async Task SelectStationCommandExecute(object parameter)
        {
            // Any parameter that is not a StationEntity makes the selection null, which disables
            // validation.
            SelectedStation = parameter as StationEntity;
            await Task.FromResult(true);
        }

        public ICommand ReturnBtnCommand => new SafeCommand().Async(ReturnBtnCommandExecute);

        private async Task ReturnBtnCommandExecute()
        {
            var modules = await _eliotAccountService.GetAllModule();
            // When the module list is null the comparison is false, so the user is sent to the
            // root page instead of being asked to disconnect.
            if (modules?.Count == 0)
            {
                var confirmed = await _uiService.ShowConfirmPopup<SimpleConfirmationPopupPageModel>(new SimpleConfirmationPopupModel
                {
                    TextToShow = Resources.Locations.GreenUpLoc.AddStation_ConfirmLogOut,
                    SecondayButtonText = Resources.Locations.GreenUpLoc.Global_Cancel,
                    PrimaryButtonText = Resources.Locations.GreenUpLoc.Global_Disconnect
                });
                if (confirmed)
                    _eliotAccountService.DisconnectUser(this);
            }
            else
                _navigationService.NavigateToRoot(this, NavigationContainerName.MainContainer);
        }

        public ICommand ValidateBtnCommand => new SafeCommand().Async(ValidateBtnCommandExecute);

        private async Task ValidateBtnCommandExecute()
        {
            try
            { 
                
                IsBusy = true;
                // Scanning stops before the station is queried for its commissioning info.
                StopScanDevicesCommandExecute();

                await GetStationInfos();


                // Kept before SelectedStation is cleared below, so the navigation still receives
                // the station.
                var stationToBind = SelectedStation;

                IsBusy = false;
                _navigationService.NavigateTo<StationInfoPageModel>(this, stationToBind);

                SelectedStation = null;
            }
            catch (Exception e)
            {
                // Clears the busy state so the validate button becomes usable again, then passes
                // the exception on to the caller.
                IsBusy = false;
                throw e;
            }
        }
        
        public ICommand ScanDevicesCommand => new SafeCommand().Async(ScanDevicesCommandExecute);

        private async Task ScanDevicesCommandExecute()
        {
            Scanning = true;

            await _setupProvider.CheckScanningPermissions();
            
            // Runs at least one scan pass; the loop ends only after StopScanDevicesCommandExecute
            // sets Scanning to false, checked after each 15 second pass.
            do
            {
                await _stationService.ScanNearStations(new TimeSpan(0, 0, 0, TimeoutPerScan));
            } while (Scanning);

            Scanning = false;
            
        }

        private void NearStationsListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Adds only the items reported as new and skips those already listed, so the stations
            // copied during loading are not added twice.
            foreach (StationEntity station in notifyCollectionChangedEventArgs.NewItems)
            {
                lock (Stations)
                {
                    if (!Stations.Contains(station))
                        Stations.Add(station);
                }
            }
        }

        private void StopScanDevicesCommandExecute()
        {
            // Returns early when no scan is running, so the service stop call and the handler
            // removal happen only while Scanning is true.
            if (!Scanning)
                return;
            
            _stationService.StopScanNearStations();
            // Clearing the flag lets the loop in ScanDevicesCommandExecute finish after its
            // current pass.
            Scanning = false;
            _stationService.NearStationsList.CollectionChanged -= NearStationsListOnCollectionChanged;
        }

        private async Task GetStationInfos()
        {

            try
            {
                // The selected station is replaced by the entity the service returns for it.
                using(new ScreenUnavailabilityContext(this, isBusy: true))
                    SelectedStation = await _stationService.GetCommissionningStationInfo(SelectedStation);
            }
            catch (BluetoothCommandNotSupportedException)
            {
                // The original selection is kept and marked as needing an update, and validation
                // still navigates to the info page with it.
                SelectedStation.MandatoryUpdateNeeded = true;
            }

        }
    }
}
