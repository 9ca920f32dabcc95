/*
 * Low-level Bluetooth layer for each platform. Callers scan, connect to a StationEntity and send
 * raw bytes. Scan results, connection changes and received bytes all come back through the four
 * events rather than as return values. SendCommandToDevice takes no station argument, and the
 * on/off and support checks are synchronous.
 */
namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public interface IBluetoothService
    {
        event BluetoothFifoReceivedEventHandler OnBluetoothFifoReceived;

        event BluetoothDeviceDetectedEventHandler OnBluetoothDeviceDetected;

        event BluetoothDeviceConnectedEventHandler OnBluetoothDeviceConnected;

        event BluetoothDeviceDisconnectedEventHandler OnBluetoothDeviceDisconnected;

        void ConnectToDevice(Domain.StationEntity device);

        void DisconnectDevice(Domain.StationEntity bluetoothDevice);

        void SendCommandToDevice(byte[] command);

        void StartSanBluetooth();

        void StopScanBluetooth();

        bool IsBluetoothLowEnergySupported();

        bool IsBluetoothActivated();

        void TurnBluetoothOnOff(bool b);
    }
}
