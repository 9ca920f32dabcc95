/*
 * Drives a Bluetooth test screen for station commands. Scanning loops the station service's
 * nearby-station scan, and each newly reported station is added to the model's list and becomes
 * the send target. The other commands build a StationEntity from the model's hex address and
 * selected station name. Depending on the command, that entity is queried for its firmware
 * version, sent a command string, or passed to the firmware update popup with a target version.
 * Init must run before any command, because every command reads Model and the station list handler
 * writes into it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using Landalin.Calberix.GreenUp.UI.Popups.PageModels;
using Landalin.Calberix.GreenUp.UI.Screens.Models;
using Rg.Plugins.Popup.Services;

namespace Landalin.Calberix.GreenUp.UI.Screens.PageModels
{
    public class SampleBluetoothPageModel : PageModelBase
    {
        private readonly IUIService _uiService;
        private readonly IAppSettingsProvider _appSettingsProvider;
        private readonly IStationService _stationService;

        public SampleBluetoothPageModel(IUIService uiService, IStationService stationService, IAppSettingsProvider appSettingsProvider)
        {
            _uiService = uiService;
            _stationService = stationService;
            _appSettingsProvider = appSettingsProvider;
        }

        private SampleModel _model;

        /// <summary>
        /// Besides Model itself, this also notifies the two firmware-launch command properties, so
        /// their bindings are read again against the new model.
        /// </summary>
        public SampleModel Model
        {
            get { return _model; }
            set
            {
                if (Equals(_model, value))
                    return;
                _model = value;
                RaisePropertyChanged("SendLancementMaj");
                RaisePropertyChanged("SendLancementDowngrade");
                RaisePropertyChanged("Model");
            }
        }

    
        private bool _scanning;

        /// <summary>
        /// Works as the stop flag for the scan loop: clearing it ends ScanDevicesCommand before its
        /// next pass. It also notifies StopScanDevicesCommand so that binding is read again.
        /// </summary>
        public bool Scanning
        {
            get { return _scanning; }
            set
            {
                if (_scanning == value)
                    return;

                _scanning = value;
                RaisePropertyChanged("StopScanDevicesCommand");
                RaisePropertyChanged("Scanning");
            }
        }

        private BorneFirmwareVersion _previousVersion;

        /// <summary>
        /// Target version for SendLancementMaj. Init sets it to the stored firmware version with
        /// its build number lowered by one.
        /// </summary>
        public BorneFirmwareVersion PreviousVersion
        {
            get { return _previousVersion; }
            private set
            {
                if (_previousVersion == value)
                    return;
                _previousVersion = value;
                RaisePropertyChanged("SendLancementMaj");
                RaisePropertyChanged("PreviousVersion");
            }
        }

        /// <summary>
        /// Downgrade target, fixed at 1.0.4. A new instance is built on every read.
        /// </summary>
        public BorneFirmwareVersion OriginVersion => new BorneFirmwareVersion()
        {
            MajorVersion = 1,
            MinorVersion = 0,
            BuildVersion = 4
        };

        /// <summary>
        /// Runs at most 10 scan passes of 20 seconds each, so about 200 seconds in total. Scanning
        /// is checked before each pass, so a stop takes effect only once the current pass has
        /// returned.
        /// </summary>
        public ICommand ScanDevicesCommand => new SafeCommand().Async(async () =>
        {
            Scanning = true;
            for (int i = 0; i < 10; i++)
            {
                if (!Scanning)
                    break;
                await _stationService.ScanNearStations(new TimeSpan(0, 0, 0, 20));
            }

            Scanning = false;
        });

        /// <summary>
        /// Does nothing if no scan is running. Otherwise it asks the service to stop and clears
        /// Scanning so the loop in ScanDevicesCommand breaks.
        /// </summary>
        public ICommand StopScanDevicesCommand => new SafeCommand(() =>
        {
           
            if (!Scanning)
                return;
            _stationService.StopScanNearStations();

            Scanning = false;
        });

        /// <summary>
        /// Uses the first listed station's address when no target address is set. The reported
        /// version is shown as "V{major}.{minor}.{build}", for example "V1.0.4".
        /// </summary>
        public ICommand GetStationInfoCommand => new SafeCommand().Async(async () =>
        {

            if (string.IsNullOrEmpty(Model.DeviceToSend))
            {
                Model.DeviceToSend = Model.Stations.First().StationAddress?.ToHexString();
            }

            // An empty address string is sent as a null DeviceAddress rather than being converted
            // to bytes.
            var result = await _stationService.GetBluetoothStationInfo(new StationEntity() { ScanningName = Model.SelectedStation?.StationName ,DeviceAddress = string.IsNullOrEmpty(Model.DeviceToSend)? null:Model.DeviceToSend.HexStringToByteArray()});

            var borneFirmwareVersion = result.VersionLogicielle;


            await PopupNavigation.PushAsync(new SamplePopupModel()
            {
                TextToShow = $"V{borneFirmwareVersion.MajorVersion}.{borneFirmwareVersion.MinorVersion}.{borneFirmwareVersion.BuildVersion}"
            }.ResolvePopup<SamplePopupPageModel>());
        });

        /// <summary>
        /// Turns off the scan loop and opens the step-by-step firmware update popup, carrying
        /// PreviousVersion as the station's VersionLogicielle.
        /// </summary>
        public ICommand SendLancementMaj => new SafeCommand(() =>
        {
            Scanning = false;
            var station = new StationEntity()
            {
                DeviceAddress = string.IsNullOrEmpty(Model.DeviceToSend) ? null : Model.DeviceToSend.HexStringToByteArray(),
                ScanningName = Model.SelectedStation?.StationName,
                VersionLogicielle = PreviousVersion
            };


            _uiService.PushPopup<UpdateFirmwareStepByStepPageModel>(station);

        });

        /// <summary>
        /// Same as SendLancementMaj, except the version carried is OriginVersion.
        /// </summary>
        public ICommand SendLancementDowngrade => new SafeCommand(() =>
         {
             Scanning = false;
             var station = new StationEntity()
             {
                 DeviceAddress = string.IsNullOrEmpty(Model.DeviceToSend) ? null : Model.DeviceToSend.HexStringToByteArray(),
                 ScanningName = Model.SelectedStation?.StationName,
                 VersionLogicielle = OriginVersion
             };

             _uiService.PushPopup<UpdateFirmwareStepByStepPageModel>(station);
         });

        /// <summary>
        /// Sends Model.CommandToSend with false as the last argument and shows the returned result
        /// in a popup. SendBluetoothCommandToDevice differs only in passing true.
        /// </summary>
        public ICommand SendSTKCommand => new SafeCommand().Async(async () =>
        {

            Scanning = false;
            var result = await _stationService.SendSampleCommand(new StationEntity()
            { DeviceAddress = string.IsNullOrEmpty(Model.DeviceToSend) ? null : Model.DeviceToSend.HexStringToByteArray(), ScanningName = Model.SelectedStation?.StationName }, Model.CommandToSend, false);

            await PopupNavigation.PushAsync(new SamplePopupModel()
            {
                TextToShow = "RESULT : " + result
            }.ResolvePopup<SamplePopupPageModel>());
        });

        public ICommand SendBluetoothCommandToDevice => new SafeCommand().Async(async () =>
        {
            Scanning = false;
            var result = await _stationService.SendSampleCommand(new StationEntity()
            { DeviceAddress = string.IsNullOrEmpty(Model.DeviceToSend) ? null : Model.DeviceToSend.HexStringToByteArray(), ScanningName = Model.SelectedStation?.StationName }, Model.CommandToSend, true);

            await PopupNavigation.PushAsync(new SamplePopupModel()
            {
                TextToShow = "RESULT : " + result
            }.ResolvePopup<SamplePopupPageModel>());
        });

        /// <summary>
        /// Starts with a fixed hex string as the target address and subscribes to the service's
        /// nearby-station list.
        /// </summary>
        public override void Init(object data)
        {
            Model = new SampleModel();
            Model.DeviceToSend = "D4CA6EB11620";
            _stationService.NearStationsList.CollectionChanged += NearStationsListOnCollectionChanged;

            PreviousVersion = _appSettingsProvider.Get().Borne.BorneFirmwareVersion;
            // Lowers the build part of the stored version by one, for example 2.3.5 becomes 2.3.4.
            // This happens after the setter ran, so no change notification is raised for it.
            PreviousVersion.BuildVersion -= 1;
        }

        /// <summary>
        /// Removes duplicates by comparing the new item's DeviceName with the names already listed.
        /// Each station that gets added also becomes the current target, so the most recently found
        /// station wins.
        /// </summary>
        private void NearStationsListOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            foreach (StationEntity newItem in notifyCollectionChangedEventArgs.NewItems)
            {
                if (!Model.Stations.Any(s => s.StationName == newItem.DeviceName))
                {
                    Model.Stations.Add(new SampleModel.SampleStationModel
                    {
                        StationName = newItem.DeviceName,
                        StationAddress =  newItem.DeviceAddress,
                        PlatformiOsIdentifier = newItem.PlatformiOsDeviceIdentifiers
                    });
                    Model.DeviceToSend = newItem.DeviceAddress.ToHexString();
                }
            }
        }
    }
}
