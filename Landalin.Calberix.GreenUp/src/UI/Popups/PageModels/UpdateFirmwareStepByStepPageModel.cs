/*
 * Runs a station firmware update while letting the user step through the Bluetooth frames one at a
 * time. When the provider is the concrete BluetoothProvider, the constructor switches it into
 * direct debug mode and subscribes to its events. Those handlers turn each outgoing and incoming
 * frame into hex text in NextCommandToSend and ResultFromCommand, and they show provider
 * exceptions in an oh-oh popup. Init must store the station before LoadDataAsync starts the
 * update. After that, the send, continue and stop commands act on the pending frame.
 */
using Landalin.Calberix.GreenUp.Core.UI.PageModels;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Helpers.SafeFormsCommand;
using Landalin.Calberix.GreenUp.Providers;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using Landalin.Calberix.GreenUp.UI.Popups.Models;
using JWT;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Landalin.Calberix.GreenUp.UI.Resources.Other;

namespace Landalin.Calberix.GreenUp.UI.Popups.PageModels
{
    public class UpdateFirmwareStepByStepPageModel : PopupPageModelBase
    {
        private readonly IUIService _uiService;
        private readonly IBluetoothProvider _bluetoothProvider;
        private readonly IStationService _stationService;

        private StationEntity _currentStation;
        private string _nextCommandToSend;
        private string _resultFromCommand;
        private float _currentPercentage;

        public UpdateFirmwareStepByStepPageModel(IUIService uiService, IBluetoothProvider bluetoothProvider, IStationService stationService)
        {
            _uiService = uiService;
            _bluetoothProvider = bluetoothProvider;
            _stationService = stationService;

            // With any other IBluetoothProvider no events are wired, and the send, stop and
            // continue commands below return without effect.
            if (_bluetoothProvider is BluetoothProvider)
            {
                var concreteBluetoothProvider = _bluetoothProvider as BluetoothProvider;
                concreteBluetoothProvider.DirectDebugMode = true;
                concreteBluetoothProvider.OnBluetoothFifoReceivedEvent += OnBluetoothFifoReceivedEvent;
                concreteBluetoothProvider.OnBluetoothFifoReadyToBeSend += OnBluetoothFifoReadyToBeSend;
                concreteBluetoothProvider.OnBluetoothException += OnBluetoothException;
            }
        }

        public string NextCommandToSend
        {
            get => _nextCommandToSend;
            set
            {
                // Hex text compares without regard to case, so "0a1b" replacing "0A1B" counts as
                // unchanged and is not notified again.
                if (String.Equals(_nextCommandToSend, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                _nextCommandToSend = value;
                RaisePropertyChanged();
            }
        }

        public string ResultFromCommand
        {
            get => _resultFromCommand;
            set
            {
                if (String.Equals(_resultFromCommand, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                _resultFromCommand = value;
                RaisePropertyChanged();
            }
        }

        public float CurrentPercentage
        {
            get => _currentPercentage;
            set
            {
                // The float comparison is exact, so a repeated progress value such as 42.5 raises
                // no notification.
                if (_currentPercentage == value)
                    return;
                _currentPercentage = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SendNewCommand
            =>
            new SafeCommand().Async(SendNewCommandExecute);

        /// <summary>
        /// Parses the hex text currently held in NextCommandToSend into bytes and hands them to the
        /// provider as the next command to send.
        /// </summary>
        private async Task SendNewCommandExecute()
        {
            if (!(_bluetoothProvider is BluetoothProvider)) return;
            (_bluetoothProvider as BluetoothProvider).DebugModeContinueSendCommand(HexadecimalHelper.HexStringToByteArray(NextCommandToSend));
        }

        public ICommand StopSendingCommand
            =>
            new SafeCommand().Async(StopSendingCommandExecute);

        private async Task StopSendingCommandExecute()
        {
            if (!(_bluetoothProvider is BluetoothProvider)) return;

            var concreteBluetoothProvider = _bluetoothProvider as BluetoothProvider;

            concreteBluetoothProvider.DebugModeStopSendCommand();
            concreteBluetoothProvider.DirectDebugMode = false;
            // Closes the popup with false after stopping the pending send and turning debug mode
            // off.
            Close(false);
        }

        public ICommand ContinueWithoutStepByStepCommand
            =>
                new SafeCommand().Async(ContinueWithoutStepByStepCommandExecute);

        private async Task ContinueWithoutStepByStepCommandExecute()
        {
            // Debug mode is turned off first, and then the frame already held in NextCommandToSend
            // is sent.
            if (!(_bluetoothProvider is BluetoothProvider)) return;

            (_bluetoothProvider as BluetoothProvider).DirectDebugMode = false;

            await SendNewCommandExecute();
        }

        public ICommand StartFirmwareUpdateCommand
          =>
          new SafeCommand().Async(StartFirmwareUpdateCommandExecute);

        private async Task StartFirmwareUpdateCommandExecute()
        {
            // The callback copies each reported progress value into CurrentPercentage, and the
            // station's VersionLogicielle is passed as the third argument. This reads
            // _currentStation, so Init must have received a StationEntity.
            await _stationService.UpdateStationFirmware(_currentStation, (percentage) => { CurrentPercentage = percentage; }, _currentStation.VersionLogicielle);
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            _currentStation = initData as StationEntity;
        }

        public override Task LoadDataAsync()
        {
            // Execute starts the async update without awaiting it, so base.LoadDataAsync runs
            // while the update is still in progress.
            StartFirmwareUpdateCommand.Execute(null);
            return base.LoadDataAsync();
        }

        private void OnBluetoothFifoReceivedEvent(object sender, byte[] bytes)
        {
            // Raised by the provider for each received frame, and each one replaces the previous
            // result text.
            ResultFromCommand = HexadecimalHelper.ToHexString(bytes);
        }
        private void OnBluetoothFifoReadyToBeSend(object sender, byte[] bytes)
        {
            // Each frame the provider is about to send appears here, and the send command later
            // parses this same text back into bytes.
            NextCommandToSend = HexadecimalHelper.ToHexString(bytes);
        }
        private void OnBluetoothException(object sender, Exception exception)
        {
            // Only the exception message is shown, together with the PictoTutoConnexion image.
            _uiService.ShowOhOhPopup(ImagePaths.PictoTutoConnexion, exception.Message);
        }
    }
}
