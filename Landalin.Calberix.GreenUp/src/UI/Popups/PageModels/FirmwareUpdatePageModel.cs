/*
 * Runs a firmware update on the station given to Init and shows its progress. LoadDataAsync starts
 * StartUpdateCommand after base loading. The service's progress callback clears IsStarting on its
 * first report and writes the percentage to Avancement, and a successful result forces it to 100.
 * Closing confirms only when Avancement is 100, whatever argument the caller passes. If the update
 * throws after progress has begun but before it completes, the station is marked as waiting for a
 * firmware update in the service's cache and list, and then the error is shown.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Services.Contracts;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class FirmwareUpdatePageModel : PopupPageModelBase
    {
        #region Constructor

        public FirmwareUpdatePageModel(IStationService stationService)
        {
            _stationService = stationService;
        }

        #endregion

        #region Service

        private readonly IStationService _stationService;

        #endregion

        #region Properties

        private StationEntity _currentStation;

        public int Avancement
        {
            get { return _avancement; }
            set
            {
                if (_avancement == value) return;
                _avancement = value;
                RaisePropertyChanged();
            }
        }

        private int _avancement;

        public bool IsStarting
        {
            get { return _isStarting; }
            set
            {
                if (_isStarting == value) return;
                _isStarting = value;
                RaisePropertyChanged();
            }
        }

        private bool _isStarting;

        public bool UpdateCompleted
        {
            get { return _updateCompleted; }
            set
            {
                if (_updateCompleted == value) return;
                _updateCompleted = value;
                RaisePropertyChanged();
            }
        }

        private bool _updateCompleted;


        public ICommand LeavePageCommand => new SafeCommand(() => { Close(true); });

        public ICommand StartUpdateCommand => new SafeCommand().Async(StartUpdateCommandExecute);


        #endregion

        #region Overrides of PopupPageModelBase

        /// <summary>
        /// The confirm argument is ignored. LeavePageCommand's true and the catch block's default
        /// both become true only at 100%, so leaving at 73% closes unconfirmed.
        /// </summary>
        protected override void Close(bool confirm = false)
        {
            base.Close(Avancement == 100);
        }

        #endregion

        #region Overrides of PopupPageModelBase

        public override void Init(object data)
        {
            _currentStation = data as StationEntity;
        }

        #endregion

        #region Overrides of PageModelBase

        public override async Task LoadDataAsync()
        {
            await base.LoadDataAsync();
            // ICommand.Execute returns void, so the update keeps running after LoadDataAsync has
            // returned.
            StartUpdateCommand.Execute(null);
        }

        #endregion

        #region Commands

        private async Task StartUpdateCommandExecute()
        {
            try
            {
                IsStarting = true;
                var result = await _stationService.UpdateStationFirmware(_currentStation, percent =>
                {
                    // The first progress report marks the transfer as begun; the catch block
                    // relies on this flag.
                    IsStarting = false;
                    Avancement = Convert.ToInt32(percent);
                }, null);
                UpdateCompleted = result;
                if (UpdateCompleted)
                {
                    // Forced to 100 so that Close confirms even if the last progress report was
                    // lower.
                    Avancement = 100;
                }
            }
            catch (Exception exception)
            {
                // A failure before any progress, with IsStarting still true, leaves the station
                // untouched.
                if (!IsStarting && !UpdateCompleted)
                {
                    _currentStation.EtatBorne = EtatBorne.Actif;
                    _currentStation.ChargeStatus = ChargeStatus.ErreurResetable;
                    _currentStation.ErrorCodification = ErreurCodification.WaitingFirmwareUpdate;
                    _stationService.SetCurrentBluetoothDeviceFromCache(_currentStation);
                    _stationService.UpdateStationInList(_currentStation);
                }

                await OnLoadDataError(exception);
                Close();
            }
        }

        #endregion
    }
}
