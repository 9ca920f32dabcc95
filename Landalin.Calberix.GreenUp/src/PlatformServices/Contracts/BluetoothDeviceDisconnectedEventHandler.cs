/*
 * Event signature raised with the station whose Bluetooth link has dropped.
 */
using Landalin.Calberix.GreenUp.Domain;

namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public delegate void BluetoothDeviceDisconnectedEventHandler(object sender, StationEntity device);
}
