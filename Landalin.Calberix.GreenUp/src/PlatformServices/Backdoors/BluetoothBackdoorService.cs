/*
 * Simulates a Bluetooth LE link for tests: the IBluetoothService calls only raise request events
 * for a listener such as BluetoothReceiver, which answers through the BD_ methods to inject
 * detections, connections and FIFO data. A sent command is reassembled from fragments and answered
 * by a builder chosen by _commandType. The answer is replayed in 20-byte groups through
 * BD_SetFifoResult after _timeToWaitBeforeAnswer. Background response tasks read the shared
 * connected device, last command and mode.
 */
using System;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories;
using System.Collections.Generic;
using System.Linq;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors
{
    public class BluetoothBackdoorService : IBluetoothService
    {
        /// <summary>
        /// Delay in ms before any simulated reply; null means none.
        /// </summary>
        private int? _timeToWaitBeforeAnswer;
        private StationEntity _connectedDevice;
        private byte[] _lastCommandReceived;
        private List<byte> _incompleteCommand;
        /// <summary>
        /// Picks the builder in BuildResult; builders get it by ref, so one answer can change how
        /// the next command is handled.
        /// </summary>
        private BluetoothCommandType _commandType;

        #region Events

        public event BluetoothFifoReceivedEventHandler OnBluetoothFifoReceived;
        public event BluetoothDeviceDetectedEventHandler OnBluetoothDeviceDetected;
        public event BluetoothDeviceConnectedEventHandler OnBluetoothDeviceConnected;
        public event BluetoothDeviceDisconnectedEventHandler OnBluetoothDeviceDisconnected;

        // Events used by backdoor
        public event BluetoothCommandSentEventHandler OnBluetoothCommandSent;
        /// <summary>
        /// Request events: a connect, disconnect or scan does nothing more unless a listener
        /// answers through the BD_ methods.
        /// </summary>
        public event BluetoothConnectionRequiredEventHandler OnBluetoothConnectionRequired;
        public event BluetoothDisconnectionRequiredEventHandler OnBluetoothDisconnectionRequired;
        public event BluetoothScanStartedEventHandler OnBluetoothScanStarted;
        public event BluetoothScanStopedEventHandler OnBluetoothScanStoped;

        #endregion

        // Backdoor Parameters
        public const string BluetoothBackdoor_SetFifoResult = "BluetoothBackdoor_SetFifoResult";
        public const string BluetoothBackdoor_ConnectDevice = "BluetoothBackdoor_ConnectDevice";
        public const string BluetoothBackdoor_ShowNewDetectedDevice = "BluetoothBackdoor_ShowNewDetectedDevice";
        public const string BluetoothBackdoor_DisconnectDevice = "BluetoothBackdoor_DisconnectDevice";
        public const string BluetoothBackdoor_SetTimeToWait = "BluetoothBackdoor_SetTimeToWait";

        #region IBluetoothService

        /// <summary>
        /// Repeating a connect to the device already connected skips the listener and re-raises
        /// OnBluetoothDeviceConnected on a background task after the wait.
        /// </summary>
        public void ConnectToDevice(StationEntity device)
        {
            // Avoid two times the same connexion in a row
            if (_connectedDevice != null && device.Equals(_connectedDevice))
            {
                Task.Run(RespondToConnect);
                return;
            }

            // Add possibility to mock connexion through a simple function
            OnBluetoothConnectionRequired?.Invoke(this, device);
        }

        /// <summary>
        /// OnBluetoothDeviceDisconnected is raised only by BD_DisconnectDevice, not here.
        /// </summary>
        public void DisconnectDevice(StationEntity device)
        {
            OnBluetoothDisconnectionRequired?.Invoke(this);
            _connectedDevice = null;
        }

        public void SendCommandToDevice(byte[] command)
        {
            // Handlers run synchronously first, so a listener that blocks here, as
            // BluetoothReceiver does, delays the caller.
            OnBluetoothCommandSent?.Invoke(this, command);

            // In Normal mode a packet of 20 or more bytes whose byte 17 is not 0xFF is buffered
            // with no reply. Example: a 20-byte packet with byte 17 = 0x01 is kept, a following
            // 6-byte packet fails the length test, and the 26-byte whole becomes
            // _lastCommandReceived.
            if (command.Length >= 20 && command[17] != 0xFF && _commandType == BluetoothCommandType.Normal)
            {
                if (_incompleteCommand == null)
                {
                    _incompleteCommand = new List<byte>();
                }
                _incompleteCommand.AddRange(command);
                return;
            }
            _incompleteCommand?.AddRange(command);
            _lastCommandReceived = _incompleteCommand != null ? (_incompleteCommand.ToArray()) : command;
            // Cleared so the next packet starts a new command.
            _incompleteCommand = null;

            // Runs on the thread pool, so this returns before any FIFO data is raised.
            Task.Run(RespondToCommand);
        }

        public void StartSanBluetooth()
        {
            OnBluetoothScanStarted?.Invoke(this);
        }

        public void StopScanBluetooth()
        {
            OnBluetoothScanStoped?.Invoke(this);
        }

        /// <summary>
        /// The app never sees Bluetooth as missing or off here.
        /// </summary>
        public bool IsBluetoothLowEnergySupported()
        {
            return true;
        }

        public bool IsBluetoothActivated()
        {
            return true;
        }

        public void TurnBluetoothOnOff(bool b)
        {
        }

        #endregion

        #region Backdoor

        /// <summary>
        /// Sets the result of the command as a hexa string.
        /// </summary>
        /// <param name="commandAsHex">The result as a hexa string.</param>
        public void BD_SetFifoResult(string commandAsHex)
        {
            var result = HexadecimalHelper.HexStringToByteArray(commandAsHex);

            // RespondToCommand also sends every reply group through here.
            OnBluetoothFifoReceived?.Invoke(this, result);
        }
        
        /// <summary>
        /// Add a connected device
        /// </summary>
        /// <param name="param">name;DeviceId;Mark;Version;IsSwitch</param>
        public void BD_ConnectDevice(string param)
        {
            _connectedDevice = BluetoothDeviceBuilder.BuildFromFormattedString(param);
            // Each connection starts in the normal protocol, whatever the previous station left.
            _commandType = BluetoothCommandType.Normal;
            OnBluetoothDeviceConnected?.Invoke(this, _connectedDevice);
        }

        /// <summary>
        /// Add a new detected device
        /// </summary>
        /// <param name="param">name;DeviceId;Mark;Version;IsSwitch</param>
        public void BD_ShowNewDetectedDevice(string param)
        {
            var device = BluetoothDeviceBuilder.BuildFromFormattedString(param);

            OnBluetoothDeviceDetected?.Invoke(this, device);
        }

        public void BD_DisconnectDevice()
        {
            // Captured before clearing so handlers get the dropped device, or null if none was
            // connected.
            var device = _connectedDevice;
            _connectedDevice = null;
            OnBluetoothDeviceDisconnected?.Invoke(this, device);
        }

        public void BD_SetTimeToWait(string param)
        {
            // Convert.ToInt32 gives 0 for null and throws FormatException on non-numeric text.
            _timeToWaitBeforeAnswer = Convert.ToInt32(param);
        }
        #endregion

        #region Private Methods

        private async Task RespondToCommand()
        {
            if (_timeToWaitBeforeAnswer != null)
            {
                await Task.Delay(_timeToWaitBeforeAnswer.Value);
            }
            var result = BuildResult();
            if (result != null)
            {
                // Each group goes to hex and back through BD_SetFifoResult, with 50 ms after each.
                foreach (var resultSplittedIn20Bytes in result.SplitIntoGroup(20))
                {
                    BD_SetFifoResult(resultSplittedIn20Bytes.ToArray().ToHexString());
                    await Task.Delay(50);
                }
            }
        }
        private byte[] BuildResult()
        {
            // Reads _lastCommandReceived and _connectedDevice as they are when the task runs; any
            // other mode yields an empty array.
            switch (_commandType)
            {
                case BluetoothCommandType.Normal:
                    var normalBuilder = new BluetoothCommandBuilder(_lastCommandReceived, _connectedDevice);
                    return normalBuilder.BuildResult(ref _commandType);
                case BluetoothCommandType.STK:
                    var stkBuilder = new BluetoothCommandSTKBuilder(_lastCommandReceived, _connectedDevice);
                    return stkBuilder.BuildResult(ref _commandType);
                case BluetoothCommandType.Write:
                    var writeSTKBuilder = new BluetoothCommandSTKWriteBuilder(_lastCommandReceived, _connectedDevice);
                    return writeSTKBuilder.BuildResult(ref _commandType);
                default:
                    return new byte[] { };
            }
        }

        private async Task RespondToConnect()
        {
            if (_timeToWaitBeforeAnswer != null)
            {
                await Task.Delay(_timeToWaitBeforeAnswer.Value);
            }

            // Sends whatever _connectedDevice holds once the wait is over.
            OnBluetoothDeviceConnected?.Invoke(this, _connectedDevice);
        }

        #endregion


    }
}
