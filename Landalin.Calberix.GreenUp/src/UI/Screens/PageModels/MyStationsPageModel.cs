/*
 * Drives a screen listing saved stations, letting the user pick, add, refresh or delete one. Each
 * appearance clears the bound Stations collection, and loading queues FullDataRefresh on the main
 * thread, which refreshes the station cache through CacheHelper, reads the saved entities into
 * Stations (or opens the add-station page when there are none) and then cleans the station service
 * cache, all inside a ScreenUnavailabilityContext scope. Selecting a station makes it the current
 * Bluetooth device and pops to home. Deleting asks for confirmation, decommissions the device if
 * it is cached, removes it locally and from the account, then picks a new current station or
 * returns to the add-station flow.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmHelpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Navigation;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class MyStationsPageModel : PageModelBase
    {
        private readonly IUIService _uiService;
        private readonly INavigationService _navigationService;
        private readonly IEliotAccountService _eliotAccountService;
        private readonly IStationService _stationService;
        private readonly IDataProvider _dataProvider;

        private ObservableRangeCollection<StationEntity> _stations;

        public ObservableRangeCollection<StationEntity> Stations
        {
            get { return _stations; }
            set
            {
                if (Equals(_stations, value))
                {
                    return;
                }
                _stations = value;
                RaisePropertyChanged();
            }
        }

        public MyStationsPageModel(
            IUIService uiService,
            INavigationService navigationService,
            IEliotAccountService eliotAccountService,
            IStationService stationService,
            IDataProvider dataProvider)
        {
            _uiService = uiService;
            _navigationService = navigationService;
            _eliotAccountService = eliotAccountService;
            _stationService = stationService;
            _dataProvider = dataProvider;
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // A new empty collection on every appearance means the list shows nothing until the
            // queued refresh assigns the saved entities.
            Stations = new ObservableRangeCollection<StationEntity>();
        }

        public override async Task LoadDataAsync()
        {
            await base.LoadDataAsync();
            // FullDataRefresh only queues work, so this method completes before the cache refresh
            // and list update have run.
            FullDataRefresh();
        }

        private void FullDataRefresh()
        {
#pragma warning disable 4014
            Device.BeginInvokeOnMainThread(async () =>
#pragma warning restore 4014
            {
                using (new ScreenUnavailabilityContext(this))
                {
                    // The cache must be refreshed before the saved entities are read below, and
                    // CleanCache runs only after Stations has been assigned; if an await throws,
                    // the remaining steps are skipped and the using block still disposes the
                    // context.
                    await CacheHelper.CacheStationsRefresh(_navigationService, _eliotAccountService, _dataProvider, _stationService);

                    await RefreshStationListWithCache();

                    CleanCache();
                }
            });
        }

        private void CleanCache()
        {
            _stationService.CleanCache();
        }

        private async Task RefreshStationListWithCache()
        {
            // Awaiting an already completed task does not yield, so the rest of this method runs
            // synchronously on the calling thread.
            await Task.FromResult(true);
            using (new ScreenUnavailabilityContext(this))
            {
                var savedStationEntities = _stationService.GetSavedStationEntities();
                if (savedStationEntities.Count == 0)
                {
                    // With no saved station the page navigates to adding one, and Stations keeps
                    // its previous value.
                    _navigationService.NavigateTo<AddStationPageModel>(this);
                }
                else
                {
                    Stations = savedStationEntities;
                }
            }
        }

        /// <summary>
        /// Each read of a command property like this one builds a new SafeCommand instance.
        /// </summary>
        public ICommand SelectStationCommand => new SafeCommand().Async(SelectStationExecute);

        private async Task SelectStationExecute(object data)
        {
            // A null or non-StationEntity parameter ends the command without any action.
            var entity = data as StationEntity;

            if (entity == null)
            {
                return;
            }
            // The list is reloaded from the saved entities before the chosen entity is set as the
            // current Bluetooth device and navigation returns to home.
            await RefreshStationListWithCache();

            _stationService.SetCurrentBluetoothDeviceFromCache(entity);

            _navigationService.PopToHome(this);
        }

        public ICommand AddStationCmd => new SafeCommand(AddStationCmdExecute);

        private void AddStationCmdExecute()
        {
            _navigationService.NavigateToContainer(this, NavigationContainerName.AddStationContainer, true);
        }

        public ICommand RefreshStations => new SafeCommand(FullDataRefresh);

        public ICommand DeleteStationCmd => new SafeCommand().Async(DeleteStationCmdExecute);

        private async Task DeleteStationCmdExecute(object stationObject)
        {
            // Nothing is changed unless the user confirms the deletion popup.
            var response = await _uiService.ShowConfirmPopup<DeleteValidationPageModel>();
            if (!response)
            {
                return;
            }
            using (new ScreenUnavailabilityContext(this))
            {
                // The hard cast throws InvalidCastException for a parameter of another type, and a
                // null parameter fails at the DeviceId read.
                var stationEntityToDelete = (StationEntity)stationObject;
                var deviceId = stationEntityToDelete.DeviceId;

                // #1 Décommission
                var stationsMemoryCache = _stationService.GetSavedStationEntities();

                StationEntity stationDecommissione = null;
                if (stationsMemoryCache.Count > 0)
                {
                    // The cached entity with the same DeviceId is the one decommissioned and
                    // removed; when none matches, those steps are skipped but the account removal
                    // below still runs.
                    stationDecommissione = stationsMemoryCache.FirstOrDefault(x => x.DeviceId == stationEntityToDelete.DeviceId);
                }

                if (stationDecommissione != null)
                {
                    // Decommission failures are caught inside DecommissionerBorne, so local
                    // removal and account removal proceed even when it fails.
                    await DecommissionerBorne(stationDecommissione);

                    _stationService.RemoveStationEntityFromDataProvider(stationDecommissione, true);
                    RaisePropertyChanged();
                }

                await _eliotAccountService.RemoveDevice(deviceId);

                _dataProvider.MyStationsReloadNeeded = true;

                // When the deleted station was current and StationList still has entries, the
                // first saved entity becomes current; with an empty StationList the current
                // station stays the deleted one, which the next check relies on.
                if (_dataProvider.CurrentStation != null && _dataProvider.CurrentStation.DeviceId == stationEntityToDelete.DeviceId)
                {
                    if (_dataProvider.StationList.Count != 0)
                    {
                        _dataProvider.CurrentStation = _stationService.GetSavedStationEntities().First();
                    }
                }

                // This is reached only when the deleted station was current and no station
                // remains. The cache is reset and navigation goes back to the add-station root,
                // with no refresh of this page.
                if (_dataProvider.CurrentStation != null && _dataProvider.CurrentStation.DeviceId == stationEntityToDelete.DeviceId && _dataProvider.StationList.Count == 0)
                {
                    _stationService.ResetCache();
                    _navigationService.NavigateToRoot(this, NavigationContainerName.AddStationContainer);
                    return;
                }
            }
            // The refresh is queued after the unavailability context is disposed.
            FullDataRefresh();
            RaisePropertyChanged();
        }

        private async Task DecommissionerBorne(StationEntity stationDecommissione)
        {
            // Any exception from DecommissionDevice is caught and not rethrown; a localized popup
            // is shown instead, and the caller continues once it has been awaited.
            try
            {
                await _stationService.DecommissionDevice(stationDecommissione);
            }
            catch
            {
                await _uiService.ShowConfirmPopup(Resources.Locations.GreenUpLoc.OhOhPopup_DecommissioningFailPleaseManualReset, false);
            }
        }
    }
}
