/*
 * Backs a popup that shows the charge status of the current station and lets the user go on to
 * create a new program. LoadDataAsync takes the station from the station service, refreshes it
 * over Bluetooth and stores it in CurrentStation. The setter of CurrentStation also notifies the
 * StationState and CreateNewProgramCommand bindings, which depend on it. The create command opens
 * the program creation popup with the station's planning and then closes this one.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class ListProgramPageModel : PopupPageModelBase
    {
        private readonly IUIService _uiService;
        private readonly IStationService _stationService;

        private StationEntity _currentStation;
        private bool _isBusy;

        public ListProgramPageModel(IUIService uiService, IStationService stationService)
        {
            _uiService = uiService;
            _stationService = stationService;
        }

        public StationEntity CurrentStation
        {
            get => _currentStation;
            private set
            {
                if (object.Equals(_currentStation, value)) return;
                _currentStation = value;

                // StationState and the command are computed from CurrentStation, so their bindings
                // must be told to read them again whenever the station changes.
                RaisePropertyChanged(nameof(StationState));
                RaisePropertyChanged(nameof(CreateNewProgramCommand));
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns an empty string while no station has been loaded.
        /// </summary>
        public string StationState => CurrentStation?.ChargeStatus.ToString() ?? string.Empty;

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

        public override async Task LoadDataAsync()
        {
            IsBusy = true;

            // The finally block clears IsBusy even when the Bluetooth query throws, and the
            // exception still reaches the caller.
            try
            {
                var tempStation = _stationService.GetCurrentStation();
                CurrentStation = await _stationService.GetBluetoothStationInfo(tempStation);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public ICommand CreateNewProgramCommand
            =>
            new SafeCommand(() =>
            {
                // LoadDataAsync must have set CurrentStation before this runs. The new popup is
                // pushed before this one is popped.
                _uiService.PushPopup<CreateNewProgramPageModel>(CurrentStation.Planning);
                PopupNavigation.PopAsync();
            });

        public ICommand CloseButtonClicked
            =>
            new SafeCommand(() =>
            {
                PopupNavigation.PopAsync();
            });
    }
}
