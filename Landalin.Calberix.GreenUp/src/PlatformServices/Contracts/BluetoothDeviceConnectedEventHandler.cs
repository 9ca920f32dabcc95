/*
 * Event signature raised with the station a Bluetooth link has just connected to.
 */
using Landalin.Calberix.GreenUp.Domain;

namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public delegate void BluetoothDeviceConnectedEventHandler(object sender, StationEntity device);
}
