/*
 * Home screen model for the current charging station: it shows the station's state, polls it over
 * Bluetooth and sends it commands. LoadDataAsync starts a five-second Device timer. Each tick runs
 * a background refresh through UpdateLastStationEntityData, which fetches the station into
 * _lastLoadedStationEntity and updates the connection flags. Commands go through
 * LaunchStationCommand, which runs the station call and then CheckIfScreenUpdateIsAble for an
 * immediate refresh. That refresh uses the same _loopingForLoadData flag and TaskCompletionSource
 * as the timer, so two refreshes never overlap. _continueRefreshData pauses polling during reset,
 * firmware update and while the view is hidden, and _ableToRefreshScreen decides whether a fetched
 * entity replaces CurrentStation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Domain.Exceptions;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Xamarin.Forms;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Domain.EliotModels;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class HomePageModel : PageModelBase
    {
        private readonly IUIService _uiService;
        private readonly IStationService _stationService;
        private readonly IAppSettingsProvider _appSettingsProvider;
        private readonly IEliotAccountService _eliotAccountService;
        private readonly IBluetoothProvider _bluetoothProvider;

        /// <summary>
        /// The station bound to the view; a successful refresh may swap it for the freshly fetched
        /// entity.
        /// </summary>
        private StationEntity _currentStation;
        /// <summary>
        /// True while a refresh, from a timer tick or a manual one, is running; ticks skip while it
        /// is set, and other code awaits _loadDataLoopTaskCompletionSource instead.
        /// </summary>
        private bool _loopingForLoadData;
        /// <summary>
        /// Result of the last GetBluetoothStationInfo call; null until a fetch succeeds or
        /// EditProgramCommandExecute falls back to CurrentStation.
        /// </summary>
        private StationEntity _lastLoadedStationEntity;
        /// <summary>
        /// Replaced at the start of each refresh and completed with true at its end; waiters treat
        /// that result as permission to go on.
        /// </summary>
        private TaskCompletionSource<bool> _loadDataLoopTaskCompletionSource;

        /// <summary>
        /// Read at each timer tick. Setting it makes the next tick return false, which ends the
        /// Device.StartTimer loop. A timer also ends once a later LoadDataAsync has started the
        /// next one.
        /// </summary>
        public bool StopTimer;
        /// <summary>
        /// Timer generation; each LoadDataAsync increments it, so a tick from an older timer sees a
        /// mismatch and stops.
        /// </summary>
        private int _timerNumber;
        /// <summary>
        /// While false, ticks still fire but do no work.
        /// </summary>
        private bool _continueRefreshData = true;
        /// <summary>
        /// One-shot switch: when true, the next successful refresh copies the fetched entity into
        /// CurrentStation and the station service; the timer path clears it after use.
        /// </summary>
        private bool _ableToRefreshScreen = true;
        private TimeSpan _refreshTimeSpan = TimeSpan.FromSeconds(5);


        public HomePageModel(IUIService uiService, IStationService stationService, IAppSettingsProvider appSettingsProvider, IBluetoothProvider bluetoothProvider, IEliotAccountService eliotAccountService)
        {
            _uiService = uiService;
            _stationService = stationService;
            _appSettingsProvider = appSettingsProvider;
            _bluetoothProvider = bluetoothProvider;
            _eliotAccountService = eliotAccountService;
        }

        public StationEntity CurrentStation
        {
            get => _currentStation;
            set
            {
                // Uses StationEntity's own Equals, so an equal but distinct instance is not stored
                // and raises no notification.
                if (Equals(_currentStation, value))
                    return;

                _currentStation = value;
                RaisePropertyChanged();
            }
        }

        private bool isConnected;

        public bool IsConnected
        {
            get => isConnected;
            set
            {
                if (isConnected == value)
                {
                    return;
                }
                isConnected = value;
                // ShowUpdateIcon depends on this value, so its change is announced too.
                RaisePropertyChanged("ShowUpdateIcon");
                RaisePropertyChanged();
            }
        }

        private bool _isConnecting;

        public bool IsConnecting
        {
            get => this._isConnecting;
            set
            {
                if (this._isConnecting == value)
                {
                    return;
                }

                this._isConnecting = value;
                this.RaisePropertyChanged();
                // Keeps IsAvailable the inverse of IsConnecting on every change.
                this.IsAvailable = !this.IsConnecting;
            }
        }


        private bool reconnectingBySliding;
        public bool ReconnectingBySliding
        {
            get => reconnectingBySliding;
            set
            {
                if (reconnectingBySliding == value)
                {
                    return;
                }
                reconnectingBySliding = value;
                this.RaisePropertyChanged();
                RaisePropertyChanged(nameof(reconnectingBySliding));
            }
        }

        private List<ModeCharge> _nextChargeItems;

        public List<ModeCharge> NextChargeItems
        {
            get => this._nextChargeItems;
            set
            {
                if (Equals(this._nextChargeItems, value))
                    return;

                this._nextChargeItems = value;
                this.RaisePropertyChanged();
            }
        }

        private bool newFirmwareAvailable;

        public bool NewFirmwareAvailable
        {
            get => this.newFirmwareAvailable;
            set
            {
                if (this.newFirmwareAvailable == value)
                {
                    return;
                }

                this.newFirmwareAvailable = value;
                RaisePropertyChanged(nameof(ShowUpdateIcon));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Shown only when an update exists and the station is reachable, e.g. an older version
        /// while disconnected gives false.
        /// </summary>
        public bool ShowUpdateIcon => NewFirmwareAvailable && IsConnected;

        public override void Init(object initData)
        {
            base.Init(initData);

            // Charging modes offered for the next charge.
            NextChargeItems = new List<ModeCharge>
            {
                ModeCharge.Permanent,
                ModeCharge.Planned,
                ModeCharge.Auto_HP_HC
            };
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            var newFirmware = _appSettingsProvider.Get().Borne.BorneFirmwareVersion;

            var lastCurrentStation = _stationService.GetCurrentStation();

            // A different station than the one displayed resets the flags, so the view shows a
            // connecting state rather than the old station's status.
            if (!lastCurrentStation.Equals(this.CurrentStation))
            {
                IsConnected = false;
                IsConnecting = true;
            }

            CurrentStation = lastCurrentStation;

            // For example, station version 3 against configured version 4 gives true; a detected
            // firmware update error also forces true.
            NewFirmwareAvailable = CurrentStation.VersionLogicielle < newFirmware || CurrentStation.ErrorUpdateFirmwareDetected;

            base.ViewIsAppearing(sender, e);
        }

        /// <summary>
        /// Returns an already completed task; polling then continues in the background until
        /// stopped.
        /// </summary>
        public override Task LoadDataAsync()
        {
            if (!IsConnected)
                IsConnecting = true;

            this.CurrentStation = this._stationService.GetCurrentStation();
            this.RaisePropertyChanged(nameof(CurrentStation));

            // Clears the stops left by ViewIsDisappearing or a declined Bluetooth prompt, so a
            // restart polls again.
            this.StopTimer = false;

            _continueRefreshData = true;
            _ableToRefreshScreen = true;

            // Clears a busy flag that may still be set, so the new timer's first tick is not
            // blocked.
            _loopingForLoadData = false;

            // The generation number is captured, so only the newest timer keeps running.
            var timer = ++_timerNumber;
            Device.StartTimer(_refreshTimeSpan, () =>
            {
                // Returning false ends the Device.StartTimer loop.
                if (StopTimer || timer != _timerNumber)
                    return false;

#pragma warning disable 4014
                // Started without being awaited, so the tick returns at once; a slow Bluetooth
                // call only makes later ticks skip.
                Task.Run(async () =>
                {
                    // Does nothing while polling is paused or another refresh is still running.
                    if (_continueRefreshData && !_loopingForLoadData)
                    {
                        // The task is created before the flag is set, so anyone who sees the flag
                        // also finds a task to await.
                        _loadDataLoopTaskCompletionSource = new TaskCompletionSource<bool>();
                        _loopingForLoadData = true;

                        bool retry;
                        do
                        {
                            retry = false;
                            try
                            {
                                await UpdateLastStationEntityData();

                                // Only the first successful refresh after the switch was set
                                // copies the entity; later ticks refresh the flags only.
                                if (_ableToRefreshScreen)
                                {
                                    _ableToRefreshScreen = false;

                                    if (_lastLoadedStationEntity != null)
                                    {
                                        this.CurrentStation = _lastLoadedStationEntity;

                                    }
                                    // The displayed station is written back to the station
                                    // service's device cache and list.
                                    _stationService.SetCurrentBluetoothDeviceFromCache(this.CurrentStation);
                                    _stationService.UpdateStationInList(CurrentStation);
                                }

                                // The chained assignment sets both flags to false.
                                this.ReconnectingBySliding = IsConnecting = false;

                                // Notifications for the view are raised on the UI thread, since
                                // this code runs on a pool thread.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    this.RaisePropertyChanged(nameof(CurrentStation));
                                });
                            }
                            catch (BluetoothNotActivatedException)
                            {
                                // A true answer repeats the fetch at once within the same tick.
                                retry = await _uiService.RequestBluetoothActivation();
                                if (!retry)
                                {
                                    // When the user declines, polling stays paused until
                                    // LoadDataAsync or a manual refresh turns it back on.
                                    IsConnected = false;
                                    IsConnecting = false;
                                    _continueRefreshData = false;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        } while (retry);

                        // Waiters are released before the flag clears; the result is always true.
                        _loadDataLoopTaskCompletionSource.SetResult(true);
                        _loopingForLoadData = false;
                    }
                });
#pragma warning restore 4014

                // Keeps the timer running.
                return true;
            });

            return Task.FromResult(true);
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);

            // Pauses the work and ends the timer at its next tick.
            _continueRefreshData = false;
            this.StopTimer = true;
        }

        public ICommand ChargeNowCommand => new SafeCommand().Async(async () =>
        {
            // Charging starts only on an active station that is plugged in and waiting; otherwise
            // the command does nothing.
            if (CurrentStation.EtatBorne != EtatBorne.Actif
                || CurrentStation.ChargeStatus != ChargeStatus.BrancheEnAttente_StartStop)
                return;

            await LaunchStationCommand(_stationService.StartChargingStation);
        });

        public ICommand ChargeStopCommand => new SafeCommand().Async(async () =>
        {
            await LaunchStationCommand(_stationService.StopChargingStation);
        });

        public ICommand PowerOffCommand => new SafeCommand().Async(async () =>
        {
            await LaunchStationCommand(_stationService.TurnOffStation);
        });

        public ICommand PowerOnCommand => new SafeCommand().Async(async () =>
        {
            await LaunchStationCommand(_stationService.TurnOnStation);
        });

        /// <summary>
        /// Starts a new timer generation, which ends the previous timer.
        /// </summary>
        public ICommand RestartCommand => new SafeCommand(() => LoadDataAsync());

        public ICommand ResetCommand => new SafeCommand().Async(ResetCommandExecute);

        private async Task ResetCommandExecute()
        {
            using (new ScreenUnavailabilityContext(this))
            {
                // Polling is paused and any refresh in progress is awaited, so the reset is not
                // mixed with a fetch.
                _continueRefreshData = false;

                if (_loopingForLoadData)
                    await _loadDataLoopTaskCompletionSource.Task;

                try
                {
                    // Reset failures are ignored; the wait below still runs.
                    await _stationService.ResetBorne(CurrentStation);
                }
                catch
                {

                }

                // Polling resumes only ten seconds after the reset.
                await Task.Delay(10000);

                _continueRefreshData = true;
            }
        }

        public ICommand FirmwareUpdateCommand => new SafeCommand().Async(FirmwareUpdateCommandExecute);

        private async Task FirmwareUpdateCommandExecute()
        {
            // Polling stays paused while the popups are open.
            _continueRefreshData = false;

            var updateAccepted = await this._uiService.ShowConfirmPopup<FirmwareUpdateAvailablePageModel>(null);
            if (updateAccepted)
            {
                // The second popup receives the station.
                var updateConfirmed = await this._uiService.ShowConfirmPopup<FirmwareUpdatePageModel>(this.CurrentStation);

                if (updateConfirmed)
                {
                    // After a confirmed update, the configured version is recorded as the
                    // station's version and pushed to the service cache.
                    var newVersion = _appSettingsProvider.Get().Borne.BorneFirmwareVersion;
                    CurrentStation.VersionLogicielle = newVersion;

                    _stationService.SetCurrentBluetoothDeviceFromCache(CurrentStation);
                    _stationService.UpdateStationInList(CurrentStation);

                    _continueRefreshData = true;
                    // Shows a reconnecting state; _ableToRefreshScreen lets the next fetch replace
                    // the displayed station.
                    IsConnecting = ReconnectingBySliding = true;
                    IsConnected = false;
                    _ableToRefreshScreen = true;
                    NewFirmwareAvailable = false;
                }
                else
                {
                    // The update was declined at the second step: the station is reloaded from the
                    // service and the update flag stays on.
                    this.CurrentStation = _stationService.GetCurrentStation();
                    _continueRefreshData = true;
                    NewFirmwareAvailable = true;
                    this.RaisePropertyChanged(nameof(CurrentStation));
                }
            }
            else
            {
                this.CurrentStation = _stationService.GetCurrentStation();
                _continueRefreshData = true;
                this.RaisePropertyChanged(nameof(CurrentStation));
            }
        }

        public ICommand NextChargeItemSelectCommand => new SafeCommand().Async(NextChargeItemSelectExecute);

        private async Task NextChargeItemSelectExecute(object modeCharge)
        {
            // The mode is changed before the command runs and restored if SetChargingMode throws.
            var lastModeCharge = _lastLoadedStationEntity.ModeCharge;

            _lastLoadedStationEntity.ModeCharge = (ModeCharge)modeCharge;

            // The lambda ignores its parameter and uses CurrentStation directly.
            await LaunchStationCommand(async entity =>
            {
                _ableToRefreshScreen = true;
                try
                {
                    await _stationService.SetChargingMode(CurrentStation, (ModeCharge)modeCharge);
                }
                catch (Exception)
                {
                    _lastLoadedStationEntity.ModeCharge = lastModeCharge;
                    throw;
                }
            });
        }

        public ICommand EditProgramCommand => new SafeCommand().Async(EditProgramCommandExecute);

        /// <summary>
        /// With no planning given, proposes a one-quarter slot starting at the next quarter-hour.
        /// At 10:07, Ceiling(7/15) = 1 gives 10:15 to 10:30. At 10:00 the slot starts at 10:00. At
        /// 10:50 it becomes 11:00, and at 23:50 it becomes 0:00. At 10:40 the slot is 10:45 to 11:00.
        /// </summary>
        private async Task EditProgramCommandExecute(object planning)
        {
            BornePlanning newPlanning;

            if (planning == null)
            {
                var dt = DateTime.Now;
                byte newStartQuart;
                byte newStartHour;

                // From minute 45 on, the slot starts at quarter 0 of the next hour, and hour 23
                // wraps to 0.
                if (dt.Minute >= 45)
                {
                    newStartQuart = 0;

                    if (dt.Hour >= 23)
                    {
                        newStartHour = 0;
                    }
                    else
                        newStartHour = (byte)(dt.Hour + 1);
                }
                else
                {
                    // Minutes 0 to 44 give quarters 0 to 3; for example, minute 31 gives
                    // Ceiling(2.07) = 3.
                    newStartQuart = (byte)Math.Ceiling((decimal)dt.Minute / 15);
                    newStartHour = (byte)dt.Hour;
                }

                // The end is one quarter after the start, and quarter 3 moves the end hour forward
                // by one, modulo 24.
                newPlanning = new BornePlanning
                {
                    HeureDebut = newStartHour,
                    HeureFin = newStartQuart == 3 ? (byte)((newStartHour + 1) % 24) : newStartHour,
                    QuartHeureDebut = newStartQuart,
                    QuartHeureFin = (byte)((newStartQuart + 1) % 4),
                    FullCharge = true,
                    Intensite = CurrentStation.CourantAssigne,
                    ListeIntensites = CurrentStation.CourantCharge
                };
            }
            else
            {
                newPlanning = (BornePlanning)planning;

                // A given planning without intensities gets the station's charge current list.
                if (newPlanning.ListeIntensites == null)
                {
                    newPlanning.ListeIntensites = CurrentStation.CourantCharge;
                }
            }

            // Kept so a failed SetPlanning can restore it.
            var oldStationPlanning = CurrentStation.Planning;

            newPlanning = await _uiService.ShowPicker<CreateNewProgramPageModel, BornePlanning>(newPlanning);

            // A null picker result leaves the station and its planning unchanged.
            if (newPlanning != null)
            {
                // Without a fetched entity, the edit is applied to the CurrentStation object
                // itself.
                if (_lastLoadedStationEntity == null)
                    _lastLoadedStationEntity = CurrentStation;

                _lastLoadedStationEntity.Planning = newPlanning;

                await LaunchStationCommand(async entity =>
                {
                    _ableToRefreshScreen = true;

                    try
                    {
                        await _stationService.SetPlanning(CurrentStation, newPlanning);
                    }
                    catch (Exception)
                    {
                        _lastLoadedStationEntity.Planning = oldStationPlanning;
                        throw;
                    }
                    finally
                    {
                        // Runs whether or not SetPlanning succeeds, so the displayed station is
                        // the edited or restored entity.
                        CurrentStation = _lastLoadedStationEntity;
                    }
                });
            }
        }

        public ICommand RefreshHome => new SafeCommand().Async(async () => await CheckIfScreenUpdateIsAble());

        public ICommand RefreshHomeBySliding => new SafeCommand().Async(async () => await CheckIfScreenUpdateIsAble());

        private async Task CheckIfScreenUpdateIsAble()
        {
            // Even when polling is paused, a manual refresh turns it back on.
            _ableToRefreshScreen = true;
            _continueRefreshData = true;

            var canUpdate = !_loopingForLoadData;
            // If a refresh is running, its completion is awaited; its result is always true, so
            // the update follows.
            if (!canUpdate)
                canUpdate = await _loadDataLoopTaskCompletionSource.Task;

            if (canUpdate)
            {
                // Held as a pass, like the timer's, so a tick meanwhile does not start another.
                _loadDataLoopTaskCompletionSource = new TaskCompletionSource<bool>();
                _loopingForLoadData = true;
                try
                {
                    await UpdateLastStationEntityData();

                    if (_ableToRefreshScreen)
                    {
                        if (_lastLoadedStationEntity != null)
                        {
                            this.CurrentStation = _lastLoadedStationEntity;
                            this.RaisePropertyChanged(nameof(CurrentStation));
                        }
                        _stationService.SetCurrentBluetoothDeviceFromCache(CurrentStation);
                        _stationService.UpdateStationInList(CurrentStation);
                    }

                    this.ReconnectingBySliding = IsConnecting = false;
                }
                finally
                {
                    _loadDataLoopTaskCompletionSource.SetResult(true);
                    _loopingForLoadData = false;
                }
            }

            // Also clears the sliding indicator when UpdateLastStationEntityData throws.
            ReconnectingBySliding = false;
        }

        /// <summary>
        /// Runs a station command on CurrentStation, then refreshes at once. A connection failure
        /// during the command marks the station disconnected and is rethrown. Timeout and frame
        /// errors from the follow-up refresh are swallowed, since the command itself has already
        /// completed.
        /// </summary>
        private async Task LaunchStationCommand(Func<StationEntity, Task> command)
        {
            using (new ScreenUnavailabilityContext(this))
            {
                try
                {
                    await command(CurrentStation);
                }
                catch (BluetoothConnectionException)
                {
                    IsConnected = false;
                    throw;
                }

                try
                {
                    _ableToRefreshScreen = true;

                    await CheckIfScreenUpdateIsAble();
                }
                catch (Exception ex)
                {
                    if (ex is BluetoothCommandTimeoutException
                        || ex is BluetoothTrameFormatIncorrect
                        || ex is BluetoothTrameResultIncorrect
                        || ex is BluetoothWaitingForCommandResultException)
                    {
                        return;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Fetches the station and derives the connection state. A not-activated error marks the
        /// station disconnected and is rethrown to the caller. Other errors are kept in error.
        /// Command errors and firmware mode are then cleared, so the method goes on to the firmware
        /// check and marks the station connected. Any other error pauses polling, marks the station
        /// disconnected and is reported through OnLoadDataError.
        /// </summary>
        private async Task UpdateLastStationEntityData()
        {
            Exception error = null;

            try
            {
                if (!IsConnected)
                    IsConnecting = true;
                _lastLoadedStationEntity = await _stationService.GetBluetoothStationInfo(CurrentStation);
            }
            catch (BluetoothNotActivatedException)
            {
                IsConnected = false;
                throw;
            }
            catch (Exception e)
            {
                if (!(e is GreenUpException))
                {
                    // Breaks into an attached debugger for exceptions that are not
                    // GreenUpException.
                    System.Diagnostics.Debugger.Break();
                }

                // An exact type match: only BluetoothConnectionException itself, not a subclass,
                // marks the station disconnected here.
                this.IsConnected = e.GetType() != typeof(BluetoothConnectionException);

                // A station in firmware update mode is shown with unknown state and a
                // waiting-firmware error, and polling pauses.
                if (e is BluetoothBornInUpdateFirmwareMode)
                {
                    this.NewFirmwareAvailable = true;
                    _lastLoadedStationEntity = CurrentStation;
                    _lastLoadedStationEntity.EtatBorne = CurrentStation.EtatBorne = EtatBorne.Inconnu;
                    _lastLoadedStationEntity.ChargeStatus = CurrentStation.ChargeStatus = ChargeStatus.Inconnu;
                    _lastLoadedStationEntity.ErrorCodification = CurrentStation.ErrorCodification = ErreurCodification.WaitingFirmwareUpdate;
                    RaisePropertyChanged(nameof(CurrentStation));
                    _continueRefreshData = false;
                    await OnLoadDataError(e);
                }
                error = e;
            }
            finally
            {
                if (error != null
                    && !(error is BluetoothCommandException)
                    && !(error is BluetoothBornInUpdateFirmwareMode)
                    && !(error is BluetoothNotActivatedException))
                {
                    _continueRefreshData = false;
                    IsConnected = false;

                    await OnLoadDataError(error);
                }
                else
                    error = null;
            }

            if (error != null)
                return;

            // Compares the version with the configured one after each successful fetch.
            var newFirmware = _appSettingsProvider.Get().Borne.BorneFirmwareVersion;
            NewFirmwareAvailable = CurrentStation.VersionLogicielle < newFirmware || CurrentStation.ErrorUpdateFirmwareDetected;

            // Only on a change from disconnected to connected is the device model sent to the
            // account service.
            if (IsConnected == false)
            {
                // We're [re]connected, update account informations on server side
                await _eliotAccountService.UpdateDevice(_lastLoadedStationEntity.ToDeviceModel());
            }
            IsConnected = true;
        }

    }
}
