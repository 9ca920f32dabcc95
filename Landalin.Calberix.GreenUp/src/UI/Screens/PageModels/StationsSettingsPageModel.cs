/*
 * Backs the station settings screen. LoadDataAsync reads the current station over Bluetooth and
 * refreshes the cached stations. It then sets up the charging-current slider from the station's
 * CourantCharge list, which holds the allowed current values, and loads the stored peak and
 * off-peak prices. Moving the slider changes CourantAssigne, the station's assigned current, right
 * away. Sending it to the station waits one second, so only the last change in a burst is written
 * and then cached. A loading flag keeps the values set during load from being sent back. The
 * language and price setters write straight through to the data provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class StationsSettingsPageModel : PageModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IUIService _uiService;
        private readonly IStationService _stationService;
        private readonly ILocalize _localizeService;
        private readonly IDataProvider _dataProvider;
        private readonly IApplicationService _applicationService;
        private readonly IAppSettingsProvider _appSettingsProvider;

        /// <summary>
        /// Debounce delay in milliseconds used by OnSliderValueChangedExecute.
        /// </summary>
        private const int timeToWaitBeforChangingPower = 1 * 1000;
        /// <summary>
        /// Holds the token for the pending debounced send, or null when no send is waiting.
        /// </summary>
        private CancellationTokenSource cancelUpdatePower = null;

        private bool loading;
        private List<CourantChargeString> _courantChargeStringList;
        private string _offPeakPrice;
        private string _peakPrice;
        private int _powerValue;
        private StationEntity _currentStation;

        private IEliotAccountService _eliotAccountService;

        public StationsSettingsPageModel(
            INavigationService navigationService,
            IUIService uiService,
            IStationService stationService,
            ILocalize localizeService,
            IDataProvider dataProvider,
            IApplicationService applicationService,
            IEliotAccountService eliotAccountService,
            IAppSettingsProvider appSettingsProvider)
        {
            _navigationService = navigationService;
            _uiService = uiService;
            _stationService = stationService;
            _localizeService = localizeService;
            _dataProvider = dataProvider;
            _eliotAccountService = eliotAccountService;
            _appSettingsProvider = appSettingsProvider;
            _applicationService = applicationService;
        }


        /// <summary>
        /// Whenever a station is loaded, the value passed in is ignored and the list is rebuilt
        /// from the station's CourantCharge. For example, [6, 10, 16] becomes "6A", "10A", "16A".
        /// </summary>
        public List<CourantChargeString> CourantChargeListToString
        {
            get
            {
                return _courantChargeStringList ?? new List<CourantChargeString>();
            }
            set
            {
                if (Equals(CourantChargeListToString, value))
                    return;
                if (CurrentStation == null)
                {
                    _courantChargeStringList = value;
                }
                else
                {
                    var courantChargeList = new List<CourantChargeString>();
                    foreach (var courantCharge in CurrentStation.CourantCharge)
                    {
                        courantChargeList.Add(new CourantChargeString(courantCharge));
                    }
                    _courantChargeStringList = courantChargeList;
                }
                RaisePropertyChanged("CourantChargeListToString");
            }
        }

        /// <summary>
        /// Replaces both '.' and ',' with the culture's decimal separator for display. With a ","
        /// separator, "0.15" is shown as "0,15". The unmodified input is parsed, and the provider
        /// is updated only if parsing succeeds.
        /// </summary>
        public string OffPeakPrice
        {
            get { return _offPeakPrice; }
            set
            {
                if (string.Equals(_offPeakPrice, value, StringComparison.Ordinal))
                    return;

                float outValue;
                string decimalSeparator = GreenUpLoc.Culture.NumberFormat.NumberDecimalSeparator;
                _offPeakPrice = value.Replace(".", decimalSeparator).Replace(",", decimalSeparator);

                if (value.TryParseToFloat(out outValue))
                {
                    _dataProvider.OffPeakPrice = outValue;
                }

                RaisePropertyChanged("OffPeakPrice");
            }
        }

        /// <summary>
        /// Same handling as OffPeakPrice, but stored in the provider's PeakPrice.
        /// </summary>
        public string PeakPrice
        {
            get { return _peakPrice; }
            set
            {
                if (string.Equals(_peakPrice, value, StringComparison.Ordinal))
                    return;

                float outValue;
                string decimalSeparator = GreenUpLoc.Culture.NumberFormat.NumberDecimalSeparator;
                _peakPrice = value.Replace(".", decimalSeparator).Replace(",", decimalSeparator);

                if (value.TryParseToFloat(out outValue))
                {
                    _dataProvider.PeakPrice = outValue;
                }

                RaisePropertyChanged("PeakPrice");
            }
        }


        public List<AvailableLanguages> AllCulture => _dataProvider.AllCulture.ToList();

        /// <summary>
        /// Changes the language only when the new value differs from the provider's current
        /// culture.
        /// </summary>
        public AvailableLanguages CurrentCulture
        {
            get { return _dataProvider.CurrentCulture; }
            set
            {
                if (CurrentCulture == value)
                    return;
                if (!value.Equals(_dataProvider.CurrentCulture))
                {
                    ChangeLanguage(value);
                }

                RaisePropertyChanged("CurrentCulture");
            }
        }

        /// <summary>
        /// Holds an index into CurrentStation.CourantCharge, not a current value. With [6, 10, 16],
        /// index 2 sets CourantAssigne to 16. Without a station the stored index is left as it was,
        /// but the notification and the debounced send still run.
        /// </summary>
        public int PowerValue
        {
            get { return _powerValue; }
            set
            {
                if (_powerValue == value)
                    return;
                if (CurrentStation != null)
                {
                    _powerValue = value;
                    CurrentStation.CourantAssigne = CurrentStation.CourantCharge[value];
                }
                RaisePropertyChanged("PowerValue");
                OnSliderValueChangedExecute();
            }
        }


        /// <summary>
        /// Also notifies the properties derived from the station, so the current list and slider
        /// bindings are refreshed.
        /// </summary>
        public StationEntity CurrentStation
        {
            get { return _currentStation; }
            private set
            {
                if (Equals(_currentStation, value))
                    return;
                _currentStation = value;
                RaisePropertyChanged("CourantChargeListToString");
                RaisePropertyChanged("PowerValue");
                RaisePropertyChanged("CurrentStation");
            }
        }

        public string Version => _applicationService?.GetVersion();
        public Core.Environment Environment => Providers.AppSettingsProvider.Environment;


        /// <summary>
        /// Upper bound of the slider. LoadDataAsync sets it to the last valid CourantCharge index.
        /// </summary>
        private int _maximumPower = 1;

        public int MaximumPower
        {
            get { return _maximumPower; }
            set
            {
                if (_maximumPower == value)
                    return;

                _maximumPower = value;
                RaisePropertyChanged("MaximumPower");
            }
        }

        /// <summary>
        /// Starts a test session through the running App instance.
        /// </summary>
        public ICommand SwitchMockCommand => new SafeCommand().Async(async () =>
        {
            var application = (App)Xamarin.Forms.Application.Current;
            await application.TryBeginTestSession();
        });

        /// <summary>
        /// Updates the stored culture, the localization service and the resource culture, then
        /// shows a confirmation popup in the new language.
        /// </summary>
        private async void ChangeLanguage(AvailableLanguages value)
        {
            _dataProvider.CurrentCulture = value;
            _localizeService.SetLocale(value.ToCultureInfo());
            GreenUpLoc.Culture = value.ToCultureInfo();

            await _uiService.ShowConfirmPopup<SimpleConfirmationPopupPageModel>(new SimpleConfirmationPopupModel()
            {
                TextToShow = GreenUpLoc.Setting_LanguageChange,
                PrimaryButtonText = GreenUpLoc.Global_Ok,
            });
        }

        /// <summary>
        /// Returns immediately while LoadDataAsync is setting PowerValue. Each call cancels the
        /// previous delay, so the one-second wait starts again on every move. Moves at 0, 400 and
        /// 900 ms lead to a single send at about 1900 ms. A cancelled wait ends in the catch and
        /// does not send.
        /// </summary>
        private async void OnSliderValueChangedExecute()
        {
            if (loading)
                return;
            cancelUpdatePower?.Cancel(false);
            cancelUpdatePower = new CancellationTokenSource();
            try
            {
                await Task.Delay(timeToWaitBeforChangingPower, cancelUpdatePower.Token);
            }
            catch
            {
                return;
            }
            cancelUpdatePower = null;

            if (CurrentStation != null)
            {
                // The screen is marked unavailable while the new current is written to the
                // station. After that the cached copy of the station is updated.
                using (new ScreenUnavailabilityContext(this, true))
                {
                    await _stationService.SetCourantChargeAssigne(CurrentStation, CurrentStation.CourantAssigne);
                }
                CacheHelper.UpdateStation(CurrentStation);
            }
        }

        /// <summary>
        /// The try/finally clears the loading flag even when loading fails, so slider changes are
        /// sent again afterwards.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            try
            {
                loading = true;
                using (new ScreenUnavailabilityContext(this, true))
                {
                    CurrentStation = await _stationService.GetBluetoothStationInfo(_stationService.GetCurrentStation());

                    // Let's download the station from server
                    await CacheHelper.CacheStationsRefresh(_navigationService, _eliotAccountService, _dataProvider, _stationService);
                    // The slider bound is set before PowerValue, so the index is within range when
                    // it is assigned.
                    MaximumPower = CurrentStation.CourantCharge.Count - 1;
                    int currentPowerIndex = CurrentStation.CourantCharge.FindIndex(data =>
                    {
                        return data == CurrentStation.CourantAssigne;
                    });
                    // If the assigned current is not in the list, FindIndex returns -1, and the
                    // slider then falls back to the first entry.
                    currentPowerIndex = currentPowerIndex < 0 ? 0 : currentPowerIndex;
                    PowerValue = currentPowerIndex;
                    // Passing an empty list makes the setter rebuild the display list from the
                    // loaded station.
                    CourantChargeListToString = new List<CourantChargeString>();
                    // A missing stored price is shown as 0.
                    OffPeakPrice = (_dataProvider.OffPeakPrice ?? 0f).ToString();
                    PeakPrice = (_dataProvider.PeakPrice ?? 0f).ToString();
                }
            }
            finally
            {
                loading = false;
            }

        }



    }

    /// <summary>
    /// Wraps one charging-current value as text for display, adding the unit suffix "A" (10 becomes
    /// "10A").
    /// </summary>
    public class CourantChargeString
    {
        private readonly string _valeurDeCharge;

        public CourantChargeString(int valeurDeCharge)
        {
            _valeurDeCharge = valeurDeCharge.ToString();
        }

        public string ValeurDeCharge
        {
            get { return _valeurDeCharge + "A"; }
        }
    }
}
