/*
 * Lets the user name a station, choose or create a plant for it, and update the station's firmware
 * before moving on to synchronization. Init takes the station entity and sets up empty plant and
 * device collections. LoadDataAsync then fetches plants and devices from the account service once.
 * If no plant exists, it tries to create one from the device location in the background. Plants
 * can also be created through a picker, and both creation paths share the isBusy flag so that only
 * one runs at a time. NextCommand hands the chosen plant and station to the synchronizing page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using MvvmHelpers;
using Landalin.Calberix.GreenUp.UI.Pickers.Models;
using Landalin.Calberix.GreenUp.UI.Pickers.PageModels;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.Core;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Enums;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

using Xamarin.Forms;
using Plugin.Settings.Abstractions;

using Landalin.Calberix.GreenUp.Core.UI;
using Landalin.Calberix.GreenUp.Navigation;
using Landalin.Calberix.GreenUp.UI.Resources.Other;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using static System.String;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    /// <summary>
    /// The page model for the station info page.
    /// </summary>
    public class StationInfoPageModel : PageModelBase
    {
        #region >--------------------- Constructors ----------------------------------

        /// <summary>
        /// Only stores the injected services. Loading waits for Init and LoadDataAsync.
        /// </summary>
        public StationInfoPageModel(
            INavigationService navigationService,
            IUIService uiService,
            IEliotAccountService eliotAccountService,
            IStationService stationService,
            ISetupPlatformService setupPlatformService,
            IAppSettingsProvider appSettingsProvider)
        {

            _navigationService = navigationService;
            _uiService = uiService;
            _stationService = stationService;
            _eliotAccountService = eliotAccountService;
            _setupProvider = setupPlatformService;
            _appSettingsProvider = appSettingsProvider;
        }



        #endregion

        #region >--------------------- Commands ----------------------------------

        /// <summary>
        /// Command called when next button is pressed.
        /// </summary>
        public ICommand NextCommand => new SafeCommand(
            () =>
            {
                // The command is built without an enable rule of its own, so this guard keeps the
                // command from navigating while the name, plant owner id or firmware state check
                // in NextButtonEnabled fails.
                if (!NextButtonEnabled)
                    return;

                // The name typed on this screen is written onto the station entity before it is
                // handed to the synchronizing page.
                SelectedStation.DeviceName = StationName ?? "Default";

                var model = new SynchronizingModel()
                {
                    Plant = SelectedPlant,
                    Station = SelectedStation
                };

                // The synchronizing page receives both the plant and the station through one
                // SynchronizingModel.
                _navigationService.NavigateTo<SynchronizingPageModel>(this, model);
            });

        /// <summary>
        /// Command called when back button is pressed.
        /// </summary>
        public ICommand BackCommand => new SafeCommand(
            () => { _navigationService.NavigateToRoot(this, NavigationContainerName.AddStationContainer); });

        /// <summary>
        /// Command called when a plant is selected from the dropdown list.
        /// </summary>
        public ICommand SelectPlantCommand => new SafeCommand(
            (object plant) => { SelectedPlant = (PlantModel)plant; });

        /// <summary>
        /// Command called when the button to toggle the plant drop down menu visibility is pressed.
        /// </summary>
        public ICommand TogglePlantListVisibilityCommand => new SafeCommand(
            () =>
            {
                // Both flags flip together, so the plant list and the create button swap places.
                // The SelectedPlant setter later hides both.
                IsPlantsListVisible = !IsPlantsListVisible;
                IsCreatePlantButtonVisible = !IsCreatePlantButtonVisible;
            });

        /// <summary>
        /// The command queried to create a new plant.
        /// </summary>
        public ICommand CreateNewPlantCommand => new SafeCommand().Async(async () =>
        {
            try
            {
                // The picker model is created once and then reused. OnPickerReturn stores the
                // returned model back, so the picker reopens with the values last entered.
                if (SamplePickerModel == null)
                    SamplePickerModel = new CreatePlantPickerModel();

                var pickerModel = await _uiService.ShowPicker<CreatePlantPickerPageModel, CreatePlantPickerModel>(SamplePickerModel);
                // A null result from the picker is ignored and nothing is created.
                if (pickerModel != null)
                {
                    // OnPickerReturn is async void and is not awaited, so this command finishes
                    // before the plant creation call returns.
                    OnPickerReturn(pickerModel);
                }
            }
            catch (Exception)
            {
            }
        });

        public ICommand FirmwareUpdateCommand => new SafeCommand().Async(FirmwareUpdateCommandExecute);

        private async Task FirmwareUpdateCommandExecute()
        {
            // Two confirmations are asked in turn. Declining either one leaves the station and the
            // Next button state unchanged.
            var result = await _uiService.ShowConfirmPopup<FirmwareUpdateAvailablePageModel>();
            if (result)
            {
                result = await _uiService.ShowConfirmPopup<FirmwareUpdatePageModel>(SelectedStation);

                if (result)
                {
                    // The using block disposes the context on every exit, including the exception
                    // thrown below when the versions differ.
                    using (new ScreenUnavailabilityContext(this))
                    {
                        // The expected firmware version comes from the app settings, not from the
                        // station.
                        var expectedFirmwareVersion = _appSettingsProvider.Get().Borne.BorneFirmwareVersion;

                        // The station is replaced by freshly read info, and its setter raises the
                        // Next button notifications.
                        SelectedStation = await _stationService.GetCommissionningStationInfo(SelectedStation);
                        // Only an exact match clears the mandatory update flag. Any other version
                        // throws BluetoothUpdateFirmwareException and leaves the flag as read from
                        // the station.
                        if (expectedFirmwareVersion == SelectedStation.VersionLogicielle)
                        {
                            // The flag is changed on the same object, so the SelectedStation
                            // setter does not run. The three notifications are therefore raised by
                            // hand.
                            SelectedStation.MandatoryUpdateNeeded = false;
                            RaisePropertyChanged("SelectedStation");
                            RaisePropertyChanged("NextButtonEnabled");
                            RaisePropertyChanged("NextButtonOpacity");
                        }
                        else
                            throw new BluetoothUpdateFirmwareException();
                    }
            }
            }
        }

        #endregion
        #region >--------------------- OVERRIDES ----------------------------------

        protected override bool OnBackPressed()
        {
            // The hardware back key goes through the same command as the on-screen back button.
            // Returning true marks the key as handled.
            BackCommand.Execute(null);
            return true;
        }
        #endregion

        /// <summary>
        /// Ensures the account fetch runs only once per page model instance, even though
        /// LoadDataAsync is called again.
        /// </summary>
        private bool _isFirstLoad = true;

        public override async Task LoadDataAsync()
        {
            // A call made while busy skips the fetch but leaves _isFirstLoad true, so a later call
            // can still run it.
            if (_isFirstLoad && !isBusy)
            {
                _isFirstLoad = false;
                isBusy = true;
                // The localized default name is set first, so Next can become enabled as soon as a
                // plant is selected.
                StationName = GreenUpLoc.StationInfo_DefaultNameStation;

                try
                {
                    // Both fetches replace the empty collections created in Init. If either
                    // throws, the exception leaves this method after the finally block, so the
                    // refresh and the automatic creation are skipped.
                    Plants = await _eliotAccountService.GetAllsPlants();
                    Devices = await _eliotAccountService.GetAllModule();
                }
                finally
                {
                    // The busy flag is cleared, also after a failed fetch, before the automatic
                    // plant creation, because CreatePlantByGps returns false at once while isBusy
                    // is set, and every GPS attempt would then fail.
                    isBusy = false;
                }
                RefreshPlantListDropDown();
                // An account with no plants starts the location-based creation, which keeps
                // running after this method returns.
                if (Plants.Count == 0)
                {
                    await AutomaticPlantCreator();
                }
            }

            // Runs on every load. With plants [A, B] and nothing selected, A is selected. With no
            // plants, SelectedPlant stays null and Next stays disabled.
            if (SelectedPlant == null)
            {
                SelectedPlant = Plants.FirstOrDefault();
                SelectedStation.DeviceName = StationName ?? GreenUpLoc.StationInfo_DefaultNameStation;
            }

            await base.LoadDataAsync();
        }

        private async Task AutomaticPlantCreator()
        {
            // The status is checked, requested if it is not granted, then checked again, because
            // the request's own result is not read.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (status != PermissionStatus.Granted)
            {
                await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

            }
            status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

            // Both location permission and active GPS are needed. Otherwise nothing is created and
            // the user has to use the create button.
            if (status == PermissionStatus.Granted && _setupProvider.IsGpsActivated())
            {
                // CreatePlantByGpsWithRetries is async void and is not awaited, so
                // AutomaticPlantCreator and LoadDataAsync carry on while the GPS attempts are
                // still running.
                CreatePlantByGpsWithRetries();
            }
        }

        private async void CreatePlantByGpsWithRetries()
        {
            // The counter runs 1, 2, 3, so there are at most three attempts. The loop stops at the
            // first attempt that returns true.
            for (int i = 1; i < 4; i++)
            {
                // CreatePlantByGps returns true whenever the account call completes without an
                // exception, even if no plant id comes back. Such a run also ends the retries.
                var creationActivated = await CreatePlantByGps();
                if (creationActivated)
                    break;
                if (i == 4)
                {
                    isBusy = false;
                }
            }
            // If no plant was added by the attempts, the list is fetched once more from the
            // account. This method is async void, so a failed fetch is shown here.
            if (Plants.Count == 0)
            {
                try
                {
                    Plants = await _eliotAccountService.GetAllsPlants();
                }
                catch (Exception ex)
                {
                    await OnLoadDataError(ex);
                }
            }
            // Runs whether or not the extra fetch took place, so the visibility flags match the
            // final lists.
            RefreshPlantListDropDown();

        }

        bool bIsGpsActivated;

        /// <summary>
        /// Derives the visibility from the collection contents. The create button shows only when
        /// there are no plants, the dropdown only when there is at least one, and HasStations
        /// reflects whether any device exists.
        /// </summary>
        private void RefreshPlantListDropDown()
        {
            HasStations = Devices.Any();
            IsCreatePlantButtonVisible = !Plants.Any();
            IsDropDownVisible = Plants.Any();
            // The setters return early when a value is unchanged. These explicit notifications
            // make bound views update anyway.
            RaisePropertyChanged("HasStations");
            RaisePropertyChanged("IsDropDownVisible");
            RaisePropertyChanged("IsCreatePlantButtonVisible");
        }

        private App app;

        /// <summary>
        /// Init method, called by FreshMvvm.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            app = Application.Current as App;
            // initData must be a StationEntity. Anything else leaves SelectedStation null, while
            // NextButtonEnabled and the load path read its members without a null check.
            SelectedStation = initData as StationEntity;
            // Empty collections give the bindings and RefreshPlantListDropDown non-null lists
            // before LoadDataAsync fills them.
            Plants = new ObservableRangeCollection<PlantModel>();
            Devices = new ObservableRangeCollection<DeviceModel>();
            RefreshPlantListDropDown();
        }

        #region >--------------------- Observable properties ----------------------------------

        // User properties
        public ObservableRangeCollection<PlantModel> Plants
        {
            get => _plants;
            set
            {
                // Assigning the same collection instance again raises no notification. Changes to
                // items inside it are reported by the collection itself.
                if (Equals(_plants, value))
                    return;

                _plants = value;
                RaisePropertyChanged("Plants");
            }
        }

        public ObservableRangeCollection<DeviceModel> Devices
        {
            get => _devices;
            set
            {
                if (Equals(_devices, value))
                    return;

                _devices = value;
                RaisePropertyChanged("Devices");
            }
        }

        private PlantModel _selectedPlant;
        public PlantModel SelectedPlant
        {
            get => _selectedPlant;
            set
            {
                if (Equals(_selectedPlant, value))
                    return;

                _selectedPlant = value;

                // A new plant changes the OwnerId check, so the dependent Next properties are
                // notified. Selecting a plant also closes the list and hides the create button.
                RaisePropertyChanged("NextButtonEnabled");
                RaisePropertyChanged("NextButtonOpacity");
                RaisePropertyChanged("NextCommand");
                RaisePropertyChanged("SelectedPlant");

                IsCreatePlantButtonVisible = false;
                IsPlantsListVisible = false;
            }
        }

        private PlantModel _createdPlant;
        public PlantModel CreatedPlant
        {
            get => _createdPlant;
            set
            {
                if (Equals(_createdPlant, value))
                    return;

                _createdPlant = value;
                RaisePropertyChanged("CreatedPlant");
            }
        }

        /// <summary>
        /// The icon follows the list state. The IsPlantsListVisible setter raises DropDownIcon
        /// whenever that state changes.
        /// </summary>
        public string DropDownIcon => IsPlantsListVisible
            ? ImagePaths.PictoBtnSmallUp
            : ImagePaths.PictoBtnSmallDown;

        private string _stationName;
        public string StationName
        {
            get => _stationName;
            set
            {
                // The comparison is ordinal, so a change only in letter case still counts as a new
                // name and notifies.
                if (String.Equals(_stationName, value, StringComparison.Ordinal))
                    return;

                _stationName = value;
                RaisePropertyChanged("NextButtonEnabled");
                RaisePropertyChanged("NextButtonOpacity");
                RaisePropertyChanged("NextCommand");
                RaisePropertyChanged("StationName");
            }
        }

        private StationEntity _selectedStation;
        public StationEntity SelectedStation
        {
            get => _selectedStation;
            set
            {
                if (Equals(_selectedStation, value))
                    return;

                _selectedStation = value;
                RaisePropertyChanged("NextButtonEnabled");
                RaisePropertyChanged("NextButtonOpacity");
                RaisePropertyChanged("NextCommand");
                RaisePropertyChanged("SelectedStation");
            }
        }

        private bool _isPlantsListVisible;
        public bool IsPlantsListVisible
        {
            get => _isPlantsListVisible;
            set
            {
                if (_isPlantsListVisible == value)
                    return;

                _isPlantsListVisible = value;
                RaisePropertyChanged("DropDownIcon");
                RaisePropertyChanged("TogglePlantListVisibilityCommand");
                RaisePropertyChanged("IsPlantsListVisible");
            }
        }

        private bool _isCreatePlantButtonVisible;
        public bool IsCreatePlantButtonVisible
        {
            get => _isCreatePlantButtonVisible;
            set
            {
                if (_isCreatePlantButtonVisible == value)
                    return;

                _isCreatePlantButtonVisible = value;
                RaisePropertyChanged("TogglePlantListVisibilityCommand");
                RaisePropertyChanged("IsCreatePlantButtonVisible");
            }
        }

        private bool _hasStations;
        public bool HasStations
        {
            get => _hasStations;
            set
            {
                if (_hasStations == value)
                    return;

                _hasStations = value;
                RaisePropertyChanged("HasStations");
            }
        }

        private bool _isDropDownVisible;
        public bool IsDropDownVisible
        {
            get => _isDropDownVisible;
            set
            {
                if (_isDropDownVisible == value)
                    return;

                _isDropDownVisible = value;
                RaisePropertyChanged("IsDropDownVisible");
            }
        }

        public bool NextButtonEnabled
        {
            get
            {
                // Example: a name of "Station 1", a plant with a non-empty OwnerId and
                // MandatoryUpdateNeeded false give true. An empty name, a missing plant or owner
                // id, or a pending update each give false.
                return ((!IsNullOrEmpty(StationName)) && (!IsNullOrEmpty(SelectedPlant?.OwnerId))&&(SelectedStation.MandatoryUpdateNeeded==false));

            }
        }


        public double NextButtonOpacity
        {
            get
            {
                // The button stays visible but is dimmed to 0.3 when disabled.
                if (NextButtonEnabled)
                    return 1.0;
                else
                    return 0.3;
            }
        }


        
        private bool _isFirstAppearing = true;

        



        #endregion


        #region >--------------------- Services ----------------------------------

        private readonly INavigationService _navigationService;
        private readonly IUIService _uiService;
        private readonly IEliotAccountService _eliotAccountService;
        private readonly IStationService _stationService;
        private readonly IAppSettingsProvider _appSettingsProvider;
        private readonly ISetupPlatformService _setupProvider;
        #endregion

        #region >--------------------- Automatic plant creator ----------------------------------
        /// <summary>
        /// The actual busy state.
        /// </summary>
        public bool isBusy {
            // A shared guard for LoadDataAsync, CreatePlantByGps and OnPickerReturn. Every path
            // that sets it to true must clear it again on each exit, or the later guarded calls
            // return at once.
            get { return _isBusy; }
            set {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                RaisePropertyChanged("isBusy");
            }
        }

        /// <summary>
        /// Creates a plant from the user's location.
        /// </summary>
        public async Task<bool> CreatePlantByGps()
        {
            // A call made while busy returns false straight away, and the retry loop counts that
            // as a failed attempt.
            if (!isBusy)
            {
                isBusy = true;
            }
            else
            {
                return false;
            }
            try
            {
                // Desired accuracy is 50 metres and the position request times out after 15
                // seconds. A timeout or lookup failure lands in the catch and returns false, which
                // CreatePlantByGpsWithRetries retries.
                CrossGeolocator.Current.DesiredAccuracy = 50;

                Position userPosition;
                userPosition = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(15));

                var addresses = await CrossGeolocator.Current.GetAddressesForPositionAsync(userPosition);

                // FirstOrDefault yields null when the lookup returns no address.
                Address myAddress = addresses.FirstOrDefault();
                if (myAddress == new Address())
                {
                    isBusy = false;
                    return false;
                }

                // The plant is built from the first address: its locality, country name and postal
                // code, plus the localized default name and the House type.
                var newPlant = new PlantModel()
                {
                    Address = myAddress.Locality,
                    Country = myAddress.CountryName,
                    ZipCode = myAddress.PostalCode,
                    Name = GreenUpLoc.CreatePlantPopUp_DefaultPlantName,
                    Type = PlantType.House
                };
                TextToShowOnButton = "CreateNewPlant";
                var result = await _eliotAccountService.CreateNewPlant(newPlant);

                if (!IsNullOrEmpty(result?.Id))
                {
                    // The add is queued to the main thread because the collection drives the UI.
                    // It may run after SelectedPlant is set and the lists are refreshed just
                    // below.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Plants.Add(result);
                    });
                    SelectedPlant = result;
                    SelectedStation.DeviceName = StationName ?? "Default";
                    RefreshPlantListDropDown();
                    isBusy = false;
                    return true;
                }
                // A result without an id adds nothing, yet still returns true, so the retry loop
                // stops here.
                RefreshPlantListDropDown();
                isBusy = false;
                return true;
            }
            catch (Exception e)
            {
                // Any failure in positioning, address lookup or the account call ends here with
                // false, and the retry loop tries again.
                isBusy = false;
                return false;

            }
        }

        public string TextToShowOnButton
        {
            get
            {
                return _textShow;
            }
            set
            {
                if (string.Equals(_textShow, value, StringComparison.Ordinal))
                    return;

                _textShow = value;
                RaisePropertyChanged("TextToShowOnButton");
            }
        }


        #endregion

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
        }

        /// <summary>
        /// Is the page model busy?
        /// </summary>
        private bool _isBusy;
        private string _textShow;

        #region Helper methods

        /// <summary>
        /// Called when an item has been able to return from the picker.
        /// </summary>
        private async void OnPickerReturn(CreatePlantPickerModel pickerModel)
        {
            // Uses the same busy guard as the GPS creation, so a plant picked while that is
            // running is dropped without a message.
            if (isBusy)
                return;
            isBusy = true;
            try
            {
                if (pickerModel != null)
                {
                    // Stored back so that the next CreateNewPlantCommand opens the picker with
                    // these values.
                    SamplePickerModel = pickerModel;
                    var creationModel = new PlantModel()
                    {
                        Name = SamplePickerModel.Text,
                        Address = SamplePickerModel.Address,
                        Country = SamplePickerModel.Country,
                        Type = SamplePickerModel.TypePlant,
                        ZipCode = SamplePickerModel.ZipCode,
                        
                    };
                    var result = await _eliotAccountService.CreateNewPlant(creationModel);

                    // A plant counts as created only when it has a non-empty id. It is then added,
                    // selected and given the station name.
                    if (result != null && !IsNullOrEmpty(result.Id))
                    {
                        Plants.Add(result);
                        SelectedPlant = result;
                        SelectedStation.DeviceName = StationName ?? GreenUpLoc.StationInfo_DefaultNameStation;
                        isBusy = false;
                    }
                }
                else
                {
                    isBusy = false;
                }
            }
            catch (Exception e)
            {
                // Any failure shows the error popup and returns before the dropdown refresh.
                await _uiService.ShowOhOhPopup(ImagePaths.PictoModalOhoh, GreenUpLoc.StationInfo_ErrorPlantCreation);
                isBusy = false;
                return;
            }
            // Reached after a successful creation and after a result without an id, so the
            // visibility flags follow the current list.
            RefreshPlantListDropDown();

            isBusy = false;
        }
        #endregion



        /// <summary>
        /// Holds the values last entered in the create-plant picker, shared between
        /// CreateNewPlantCommand and OnPickerReturn.
        /// </summary>
        public CreatePlantPickerModel SamplePickerModel
        {
            set
            {
                if (Equals(_samplePickerModel, value))
                    return;

                _samplePickerModel = value;
                RaisePropertyChanged("SamplePickerModel");
            }
            get => _samplePickerModel;
        }

        private CreatePlantPickerModel _samplePickerModel;
        private ObservableRangeCollection<PlantModel> _plants;
        private ObservableRangeCollection<DeviceModel> _devices;
    }
}
