/*
 * Event signature raised with each station that a Bluetooth scan detects.
 */
using Landalin.Calberix.GreenUp.Domain;

namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public delegate void BluetoothDeviceDetectedEventHandler(object sender, StationEntity device);
}
