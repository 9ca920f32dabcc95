/*
 * Runs the commissioning of a station for a plant. Init takes a SynchronizingModel from the
 * navigation data and sets the state to Synching; LoadDataAsync checks network and account
 * connectivity and then starts CommissionDevice without awaiting it. CommissionDevice checks the
 * station, registers the device with the account service, commissions the station locally with the
 * returned id and keys, and on success records the station and opens CompletePageModel. Failures
 * show a popup or go through OnLoadDataError, then return to AddStationPageModel; a local failure
 * after remote registration first tries to remove the remote device.
 */
using System;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Xamarin.Forms;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Helpers.Enum;
using static Landalin.Calberix.GreenUp.Helpers.Enum.EnumHelper;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using FreshMvvm;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    class SynchronizingPageModel : PageModelBase
    {
        #region CTOR

        private readonly INavigationService _navigationService;
        private readonly IUIService _uiService;
        private readonly IConnectivityService _connectivityService;
        private readonly IEliotAccountService _eliotAccountService;

        private PlantModel _selectedPlant;
        private SynchronizingModel _model;
        private IStationService _stationService;
        private readonly IDataProvider _dataProvider;

        public SynchronizingPageModel(INavigationService navigationService, IUIService uiService, IConnectivityService connectivityService,
            IEliotAccountService eliotAccountService, IStationService stationService, IDataProvider dataProvider)
        {
            _navigationService = navigationService;
            _uiService = uiService;
            _connectivityService = connectivityService;
            _eliotAccountService = eliotAccountService;
            _stationService = stationService;
            _dataProvider = dataProvider;
        }

        #endregion

        #region Properties

        public bool IsOnError => SyncState == SyncState.SyncErr;

        private SyncState _syncState;
        public SyncState SyncState
        {
            get => _syncState;
            set
            {
                if (_syncState == value)
                    return;

                _syncState = value;

                // IsOnError and SyncStateString derive from SyncState, and SwapSyncStateBtnCommand
                // is re-raised so the view rebinds the command as well.
                RaisePropertyChanged(nameof(IsOnError));
                RaisePropertyChanged(nameof(SyncStateString));
                RaisePropertyChanged(nameof(SwapSyncStateBtnCommand));
                RaisePropertyChanged();
            }
        }

        public string SyncStateString => SyncState.ToString();

        #endregion

        public override async Task LoadDataAsync()
        {
            await base.LoadDataAsync();

            // Short-circuit: the account check is skipped when the device is offline; either
            // failure shows the popup and leaves the page without commissioning.
            if (!_connectivityService.IsConnected() || !await _eliotAccountService.IsConnected())
            {
                await _uiService.ShowOhOhPopup(ImagePaths.PictoTutoConnexion, GreenUpLoc.OhOhPopup_Eliot);
                return;
            }

            // Try Synchronizing
            CommissionDevice();
        }

        #region Lifecycle

        public override void Init(object initData)
        {
            base.Init(initData);

            // The `as` cast yields null for any other init data; CommissionDevice then throws on
            // _model and its catch reports the error.
            _model = initData as SynchronizingModel;
            SyncState = SyncState.Synching;
        }

        protected override bool OnBackPressed()
        {
            // The popup is not awaited.
            _uiService.ShowConfirmPopup(GreenUpLoc.Sync_Popup_Wait, false);
            return true; // true => block back button
        }

        #endregion

        #region Commands

        public ICommand ValidateBtnCommand => new SafeCommand(ValidateBtnCommandExecute);

        private void ValidateBtnCommandExecute()
        {
            // Opens the completion page directly, whatever the commissioning result.
            _navigationService.NavigateToFreshPage<CompletePageModel>(this);
        }

        public ICommand SwapSyncStateBtnCommand => new SafeCommand(SwapSyncStateBtnCommandExecute);

        private void SwapSyncStateBtnCommandExecute()
        {
            // Synching becomes Completed, and any other state, SyncErr included, becomes Synching.
            SyncState = SyncState == SyncState.Synching ? SyncState.Completed : SyncState.Synching;
        }

        #endregion

        #region Private

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// async void and not awaited by LoadDataAsync, so its exceptions must be handled inside;
        /// the IsBusy check drops a second call while one is running.
        /// </summary>
        private async void CommissionDevice()
        {
            if (!IsBusy)
            {
                IsBusy = true;

                try
                {
                    // The device model is built before any network call and tied to the selected
                    // plant's id.
                    var newDevice = _model.Station.ToDeviceModel(_model.Plant.Id);

                    // Only a true result from the station service leads to remote registration.
                    var isValid = await _stationService.CheckCommissionDevice(_model.Station);

                    if (isValid)
                    {
                        var result = await _eliotAccountService.CommissionDevice(newDevice);

                        // An empty or null DeviceId counts as a failed registration; nothing has
                        // been commissioned locally at this point.
                        if (string.IsNullOrEmpty(result.DeviceId))
                        {
                            IsBusy = false;
                            await _uiService.ShowOhOhPopup(ImagePaths.PictoTutoConnexion, GreenUpLoc.OhOhPopup_Eliot);
                            _navigationService.NavigateTo<AddStationPageModel>(this);
                        }
                        else
                        {
                            try
                            {
                                // The remote id and both keys from the account service go to the
                                // local commissioning together with the plant id.
                                await _stationService.CommissionDevice(_model.Station, result.DeviceId, _model.Plant.Id,
                                    result.PrimaryKey, result.SecondaryKey, "devices-hub.example");
                            }
                            catch (Exception)
                            {
                                //Remove Device in case of commissioning exception after receiving CommissionDevice in EliotAPI //
                                try
                                {
                                    // Best-effort cleanup: its own exceptions are discarded, so
                                    // the rethrow below carries the original error.
                                    await _eliotAccountService.RemoveDevice(result.DeviceId);
                                    //we don't care if the api is unreachable
                                }
                                catch { }

                                // The original exception goes to the outer catch, which reports it
                                // and returns to AddStationPageModel.
                                throw;
                            }


                            // set old key (or set new one ) - for bluetooth passes //
                            _model.Station.DeviceId = result.DeviceId;
                            _stationService.SetCurrentBluetoothDeviceFromCache(_model.Station);
                            // add device id //
                            _stationService.AddStationEntityToDataProvider(_model.Station);
                            //reload in home after sync
                            _dataProvider.MyStationsReloadNeeded = true;
                            // IsBusy is cleared on each exit branch before navigating, so a later
                            // call is not blocked.
                            IsBusy = false;
                            _navigationService.NavigateToFreshPage<CompletePageModel>(this);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        // After a failed check, any open connection to the station is dropped
                        // before the reset instructions are shown.
                        _stationService.DisconnectDeviceIfConnected(_model.Station);
                        await _uiService.ShowOhOhPopup(ImagePaths.PictoModalOhoh, GreenUpLoc.OhOhPopup_CommissioningFailPleaseManualReset);
                        _navigationService.NavigateTo<AddStationPageModel>(this);
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await OnLoadDataError(ex);
                    _navigationService.NavigateTo<AddStationPageModel>(this);
                }
            }
        }
        #endregion
    }
}
