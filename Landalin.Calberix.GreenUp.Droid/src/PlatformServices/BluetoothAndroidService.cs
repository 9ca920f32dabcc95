/*
 * Android Bluetooth LE service for stations reached over a serial-port GATT service. Scan results
 * from BluetoothReceiver become OnBluetoothDeviceDetected with a StationEntity. The GATT
 * callback's connect, disconnect and characteristic-changed events become the matching events
 * here, the last as raw bytes. Commands go to the FIFO characteristic, which is looked up lazily
 * with notifications turned on so replies come back. Connect, send and disconnect share
 * _remoteDevice and fifoCharacteristic, and a disconnect clears both.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Plugin.CurrentActivity;
using System;
using System.Threading.Tasks;

using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.PlatformServices;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Xamarin.Forms;
using Landalin.Calberix.GreenUp.Droid.BroadcastReceivers;
using Android.Bluetooth.LE;
using Java.Util;

namespace Landalin.Calberix.GreenUp.Droid.PlatformServices
{
    public class BluetoothAndroidService : Java.Lang.Object, IBluetoothService
    {
        public event BluetoothFifoReceivedEventHandler OnBluetoothFifoReceived;
        public event BluetoothDeviceDetectedEventHandler OnBluetoothDeviceDetected;
        public event BluetoothDeviceConnectedEventHandler OnBluetoothDeviceConnected;
        public event BluetoothDeviceDisconnectedEventHandler OnBluetoothDeviceDisconnected;

        private BluetoothManager _bluetoothManager;
        private BluetoothAdapter _bluetoothAdapter;
        private BluetoothReceiver _bluetoothReceiver;
        private Service.BluetoothLeService _gattCallback;
        private BluetoothDevice _remoteDevice;
        private BluetoothGattCharacteristic fifoCharacteristic;

        private bool _scanIsStarted;

        private byte[] fifoLastResult;

        private TaskCompletionSource<bool> _waitPermissionTask;

        /// <summary>
        /// Each instance adds one more handler to the static found event, and it stays there until
        /// BluetoothReceiver.UnregisterAllEventHandlers clears it.
        /// </summary>
        public BluetoothAndroidService()
        {
            var context = Android.App.Application.Context;

            _bluetoothManager = (BluetoothManager)context.GetSystemService(Context.BluetoothService);
            _bluetoothAdapter = _bluetoothManager.Adapter;

            _gattCallback = new Service.BluetoothLeService();
            _gattCallback.OnBluetoothDeviceConnected += (object sender, BluetoothDevice device) => OnBluetoothDeviceConnection(device);
            _gattCallback.OnBluetoothDeviceDisconnected += (object sender, BluetoothDevice device) => OnBluetoothDeviceDisconnection(device);
            _gattCallback.OnBluetoothCharacteristicChanged += (object sender, BluetoothGattCharacteristic characteristic) => OnFifoRead(characteristic);

            _bluetoothReceiver = new BluetoothReceiver();
            BluetoothReceiver.OnBluetoothDeviceFound += (object sender, BluetoothDevice device) => OnBluetoothDeviceFound(device);
        }

        public void StartSanBluetooth()
        {
            // Only devices advertising the serial-port service UUID are reported, through
            // _bluetoothReceiver.OnLeScan. StopLeScan must get the same callback object.
            _bluetoothAdapter.StartLeScan(new UUID[] { UUID.FromString(GattAttributes.UUID_SERVICE_SERIAL_PORT) }, _bluetoothReceiver);
        }

        public void StopScanBluetooth()
        {
            _bluetoothAdapter.StopLeScan(_bluetoothReceiver);
            // All detection subscribers are dropped here, so callers must subscribe again before
            // the next scan.
            OnBluetoothDeviceDetected = null;
        }

        public bool IsBluetoothLowEnergySupported()
        {
            var context = CrossCurrentActivity.Current.Activity;
            return context.PackageManager.HasSystemFeature(PackageManager.FeatureBluetoothLe);
        }

        public bool IsBluetoothActivated()
        {
            var manager = (BluetoothManager)Android.App.Application.Context.GetSystemService(Context.BluetoothService);
            // Blocks the calling thread, polling every 500 ms while the adapter is turning on.
            // Only On returns true, so TurningOff or Off give false.
            while (manager.Adapter.State == State.TurningOn)
            {
                Task.Delay(500).Wait();
                manager = (BluetoothManager)Android.App.Application.Context.GetSystemService(Context.BluetoothService);
            }
            return manager.Adapter.State == State.On;
        }

        public void TurnBluetoothOnOff(bool b)
        {
            var manager = (BluetoothManager)Android.App.Application.Context.GetSystemService(Context.BluetoothService);
            if (b)
            {
                manager.Adapter.Enable();
            }
            else
            {
                manager.Adapter.Disable();
            }

        }

        public void ConnectToDevice(StationEntity device)
        {
            // Addresses are six raw bytes, as ToStationEntity builds them. A null address or any
            // other length throws before the adapter is touched.
            if (device.DeviceAddress == null || device.DeviceAddress.Length != 6)
            {
                throw new BluetoothDeviceRegisteredOniOsPlatformException();
            }
            else
            {
                // A link up to another station is closed first, so the station asked for is
                // connected.
                if (!_gattCallback.IsDisonnected && !_bluetoothAdapter.GetRemoteDevice(device.DeviceAddress).Equals(_remoteDevice))
                {
                    _gattCallback.Close();
                    fifoCharacteristic = null;
                }
                // While the GATT link to this station is up, no new connection is made: the
                // connected event is re-raised once the FIFO is known, or service discovery runs
                // again.
                if (_gattCallback.IsDisonnected)
                {
                    _remoteDevice = _bluetoothAdapter.GetRemoteDevice(device.DeviceAddress);
                    // autoConnect false asks for a direct connection attempt. The outcome arrives
                    // later through _gattCallback's connected or disconnected event.
                    _remoteDevice.ConnectGatt(Forms.Context, false, _gattCallback);
                }
                else
                {
                    if (fifoCharacteristic != null)
                    {
                        // Raised synchronously with the caller's station, so listeners handle it
                        // as they would a fresh connection.
                        OnBluetoothDeviceConnected?.Invoke(this, device);
                    }
                    else
                    {
                        _gattCallback.DiscoverServices();
                    }

                }
            }

        }


        /// <summary>
        /// With null, the station is rebuilt from _remoteDevice; with no remote device stored the
        /// listeners are told with null.
        /// </summary>
        public void DisconnectDevice(StationEntity device)
        {
            device = device ?? (_remoteDevice == null ? null : ToStationEntity(_remoteDevice));
            // Listeners are told before the link is closed and the stored device is released.
            OnBluetoothDeviceDisconnected?.Invoke(this, device);

            _gattCallback.Close();
            _remoteDevice?.Dispose();
            _remoteDevice = null;

            fifoCharacteristic?.Dispose();
            _remoteDevice = null;
            fifoCharacteristic = null;
        }

        public void Dispose()
        {
            // Disconnecting first lets listeners hear of the closed link before stopping the scan
            // drops detection subscribers.
            DisconnectDevice(null);
            StopScanBluetooth();
        }

        public void SendCommandToDevice(byte[] command)
        {
            SendCommand(command);
        }

        public IntPtr Handle
        {
            get;
        }

        private void SendCommand(byte[] command)
        {
            // The characteristic is found on first use and reused until a disconnect clears it.
            // With no match the call throws and nothing is written.
            if (fifoCharacteristic == null)
            {
                if (!GetFifoCharacteristic())
                {
                    throw new BluetoothSerialPortCharacteristicNotFound();
                }
            }
            // Logs the bytes as dash-separated hex; for example, { 0x01, 0xA0 } prints 01-A0.
            System.Console.WriteLine(string.Format("Sending command to device {0}", BitConverter.ToString(command)));

            _gattCallback.WriteCharacteristic(fifoCharacteristic, command);
        }

        private bool GetFifoCharacteristic()
        {
            System.Console.WriteLine("Start GetFifoCharacteristic");
            
            foreach (var characteristic in _gattCallback.GetSerialPortService().Characteristics)
            {
                // Exact string equality with UUID.ToString(), which Java produces in lowercase, so
                // the constant must be lowercase to match.
                if (characteristic.Uuid.ToString().Equals(GattAttributes.UUID_CHARACTERISTIC_FIFO))
                {
                    fifoCharacteristic = characteristic;
                    // Turning notification on here makes device replies arrive as characteristic
                    // changes, which reach OnFifoRead.
                    _gattCallback.SetCharacteristicNotification(fifoCharacteristic, true);
                    return true;
                }
            }

            return false;
        }

        private StationEntity ToStationEntity(BluetoothDevice androidBluetoothDevice)
        {
            // "00:11:22:33:44:55" loses its colons to "001122334455" and becomes six bytes, the
            // length ConnectToDevice requires.
            return new StationEntity()
            {
                ScanningName = androidBluetoothDevice.Name,
                DeviceName = androidBluetoothDevice.Name,
                DeviceAddress = HexadecimalHelper.HexStringToByteArray(androidBluetoothDevice.Address.Replace(":", string.Empty))
            };
        }

        private void OnBluetoothDeviceFound(BluetoothDevice bluetoothDevice)
        {
            var device = ToStationEntity(bluetoothDevice);

            OnBluetoothDeviceDetected?.Invoke(this, device);
        }

        private void OnBluetoothDeviceConnection(BluetoothDevice bluetoothDevice)
        {
            var device = ToStationEntity(bluetoothDevice);

            OnBluetoothDeviceConnected?.Invoke(this, device);
        }

        private void OnBluetoothDeviceDisconnection(BluetoothDevice bluetoothDevice)
        {
            // The reported device is kept only if none is stored, so DisconnectDevice(null) still
            // has a station to report.
            _remoteDevice = _remoteDevice ?? bluetoothDevice;

            DisconnectDevice(null);
        }

        private void OnFifoRead(BluetoothGattCharacteristic characteristic)
        {
            var res = characteristic.GetValue();
            OnBluetoothFifoReceived?.Invoke(this, res);
        }

    }
}
