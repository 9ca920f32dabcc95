/*
 * Backs a popup that collects a plant's name, country, zip code and address, and turns them into a
 * CreatePlantPickerModel result. The location fields can be filled from a GPS fix by reverse
 * geocoding. Each text setter raises NextButtonOpacity and NextButtonEnabled, which both need all
 * four texts and SelectedTypePlant to be non-empty. While the popup is visible, a three-second
 * timer copies the platform GPS state into IsGpsActivated, and a generation counter stops older
 * timers. IsBusy lets only one geolocation lookup run at a time.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Enums;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.UI.Pickers.Models;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Landalin.Calberix.GreenUp.UI.Pickers.PageModels
{
    public class CreatePlantPickerPageModel : PickerPageModelBase<CreatePlantPickerModel>
    {
        /// <summary>
        /// Platform service that reports whether GPS is switched on.
        /// </summary>
        private readonly ISetupPlatformService _setupPlateformService;

        /// <summary>
        /// Queried on each read and never raised, unlike IsGpsActivated, which is cached and
        /// notifies on change.
        /// </summary>
        public bool IsGpsEnabled => _setupPlateformService.IsGpsActivated();

        private bool _isBusy;
        /// <summary>
        /// True while GetGpsData runs; the command and GetGpsData both return early while it is
        /// set.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                RaisePropertyChanged();
            }
        }

        private bool _isGpsActivated;

        public bool IsGpsActivated
        {
            get => _isGpsActivated;
            set
            {
                if (_isGpsActivated == value) return;
                _isGpsActivated = value;
                RaisePropertyChanged();
            }
        }

        TimeSpan refreshInterval = TimeSpan.FromSeconds(3.0);
        /// <summary>
        /// Generation counter, incremented on each appear and disappear; each timer captures its
        /// value and stops once the two differ.
        /// </summary>
        int _refreshTimerNumber;

        public CreatePlantPickerPageModel(ISetupPlatformService setupPlatformService)
        {
            _setupPlateformService = setupPlatformService;
        }

        private string _textField;
        public string TextField
        {
            get => _textField;
            set
            {
                // The comparison ignores case, so changing "rose" to "Rose" is dropped and the old
                // casing stays.
                if (string.Equals(_textField, value, StringComparison.OrdinalIgnoreCase))
                    return;

                _textField = value;
                // The button properties depend on this field, so they are raised with it.
                RaisePropertyChanged(nameof(NextButtonOpacity));
                RaisePropertyChanged(nameof(NextButtonEnabled));
                RaisePropertyChanged(nameof(TextField));
            }
        }

        private string _plantCountry;
        public string PlantCountry
        {
            get => _plantCountry;
            set
            {
                if (string.Equals(_plantCountry, value, StringComparison.OrdinalIgnoreCase))
                    return;

                _plantCountry = value;
                RaisePropertyChanged(nameof(NextButtonOpacity));
                RaisePropertyChanged(nameof(NextButtonEnabled));
                RaisePropertyChanged(nameof(PlantCountry));
            }
        }
        
        private string _plantZipCode;
        public string PlantZipCode
        {
            get => _plantZipCode;
            set
            {
                if (string.Equals(_plantZipCode, value, StringComparison.OrdinalIgnoreCase))
                    return;

                _plantZipCode = value;
                RaisePropertyChanged(nameof(NextButtonOpacity));
                RaisePropertyChanged(nameof(NextButtonEnabled));
                RaisePropertyChanged(nameof(PlantZipCode));
            }
        }
        
        private string _plantAddress;
        public string PlantAddress
        {
            get => _plantAddress;
            set
            {
                if (string.Equals(_plantAddress, value, StringComparison.OrdinalIgnoreCase))
                    return;

                _plantAddress = value;
                RaisePropertyChanged(nameof(NextButtonOpacity));
                RaisePropertyChanged(nameof(NextButtonEnabled));
                RaisePropertyChanged(nameof(PlantAddress));
            }
        }
        
        private bool _retrieveResult;

        public bool retrieveResult
        {
            get => _retrieveResult;
            set { 
                if (_retrieveResult == value) return; 
                _retrieveResult = value; 
                RaisePropertyChanged(); 
            }
        }
        
        /// <summary>
        /// Defaults to House and is the type copied into Result.
        /// </summary>
        private PlantType _plantType = PlantType.House;

        public PlantType PlantType
        {
            get => _plantType;
            set
            {
                if (_plantType == value) return;
                _plantType = value;
                RaisePropertyChanged();
            }
        }
        
        // The popup has no control that sets this; it starts as the type shown (PlantType), or
        // Validate would stay disabled.
        private string _selectedTypePlant = PlantType.House.ToString();

        public string SelectedTypePlant
        {
            get => _selectedTypePlant;
            set
            {
                if (string.Equals(_selectedTypePlant, value, StringComparison.OrdinalIgnoreCase))
                    return;

                _selectedTypePlant = value;
                RaisePropertyChanged(nameof(NextButtonOpacity));
                RaisePropertyChanged(nameof(NextButtonEnabled));
                RaisePropertyChanged(nameof(SelectedTypePlant));
            }
        }

        /// <summary>
        /// Only a PlantModel prefills the name; any other init data leaves the fields empty. IsBusy
        /// is cleared so a lookup can start.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is PlantModel plant)
            {
                TextField = plant.Name;
            }

            IsBusy = false;
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            UpdateIsGpsActivated();
            // Reading status.Result blocks until the permission check finishes; the permission
            // request is not awaited, so the timer starts before the user answers.
            var status = CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (status.Result != PermissionStatus.Granted)
                CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
            // Returning true keeps the timer repeating at refreshInterval, until the popup disappears
            // or appears again, which starts the next timer.
            var timer = ++_refreshTimerNumber;
            Device.StartTimer(refreshInterval, () =>
            {
                // For example, appearing sets the counter to 1 and this timer captures 1;
                // disappearing makes it 2, so on its next tick the timer returns false and stops.
                if (timer != _refreshTimerNumber)
                    return false;
                UpdateIsGpsActivated();
                return true;
            });
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            // Stops the running refresh timer before the view goes away.
            _refreshTimerNumber++;
            base.ViewIsDisappearing(sender, e);
        }

        private void UpdateIsGpsActivated()
        {
            IsGpsActivated = _setupPlateformService.IsGpsActivated();
        }

        protected override void SetResult()
        {
            // Keeps only ASCII letters, digits, spaces and hyphens; "Rue de l'Église 12" becomes
            // "Rue de lglise 12". Regex.Replace throws on null, so all four fields must be set,
            // which NextButtonEnabled requires.
            Regex rgx = new Regex("[^a-zA-Z0-9 -]");
            Result = new CreatePlantPickerModel()
            {
                Text = rgx.Replace(TextField, ""),
                TypePlant = PlantType,
                ZipCode = rgx.Replace(PlantZipCode, ""),
                Address = rgx.Replace(PlantAddress, ""),
                Country = rgx.Replace(PlantCountry, ""),
            };
        }

        public ICommand GeoLocButtonCmd => new SafeCommand(GeoLocButtonCmdExecute);

        private async void GeoLocButtonCmdExecute()
        {
            // IsGpsActivated is first set to true, then set back to false if the platform reports
            // GPS off.
            if (IsBusy) return;
            IsGpsActivated = true;
            if (_setupPlateformService.IsGpsActivated())
            {
                // Runs with i = 1 and 2, so there are at most two attempts, ending at the first
                // success; GetGpsData returns false on any exception, including a timeout.
                for (var i = 1; i < 3; i++)
                {
                    if (await GetGpsData())
                    {
                        break;
                    }
                }
            }
            else
            {
                IsGpsActivated = false;
            }
        }

        private async Task<bool> GetGpsData()
        {
            if (IsBusy)
                return false;

            IsBusy = true;
            try
            {
                var locator = CrossGeolocator.Current;

                // Desired accuracy, in metres, for the position request.
                locator.DesiredAccuracy = 20;

                var position = new Position();

                // Both branches wait up to 15 seconds for a fix.
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    position = await locator.GetPositionAsync(TimeSpan.FromSeconds(15));
                }
                else
                    position = await locator.GetPositionAsync(TimeSpan.FromSeconds(15));

                var addressList = await CrossGeolocator.Current.GetAddressesForPositionAsync(position);
                // An empty list leaves address null; reading it throws, the catch reports failure,
                // and the loop tries again.
                var address = addressList.FirstOrDefault();

                PlantCountry = address.CountryName;
                // Street and locality are joined by a space: "Main Street" and "Springfield" give
                // "Main Street Springfield".
                PlantAddress =   address.Thoroughfare + " " +  address.Locality;
                PlantZipCode = address.PostalCode;
                // Fills a default name, when none was typed, so a successful fix can satisfy the name
                // field.
                if (string.IsNullOrEmpty(TextField))
                    TextField = GreenUpLoc.CreatePlantPopUp_DefaultPlantName;
                // IsBusy is reset on both paths; otherwise the loop's second attempt would return
                // false at once.
                IsBusy = false;
                return true;
            }
            catch (Exception)
            {
                IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Dims the button to 0.3 under the same condition that disables it in NextButtonEnabled.
        /// </summary>
        public double NextButtonOpacity
        {
            get
            {
                if (string.IsNullOrEmpty(TextField) || string.IsNullOrEmpty(PlantCountry) ||
                    string.IsNullOrEmpty(PlantAddress)
                    || string.IsNullOrEmpty(PlantZipCode) || string.IsNullOrEmpty(SelectedTypePlant))
                    return 0.3;
                return 1;
            }
        }

        public bool NextButtonEnabled
        {
            get
            {
                return !string.IsNullOrEmpty(TextField) && !string.IsNullOrEmpty(PlantCountry) &&
                       !string.IsNullOrEmpty(PlantAddress)
                       && !string.IsNullOrEmpty(PlantZipCode) && !string.IsNullOrEmpty(SelectedTypePlant);
            }
        }

    }
}
