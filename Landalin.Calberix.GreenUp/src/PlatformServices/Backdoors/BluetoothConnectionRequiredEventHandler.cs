/*
 * Event signature asking for a Bluetooth connection to the given station.
 */
using Landalin.Calberix.GreenUp.Domain;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors
{
    public delegate void BluetoothConnectionRequiredEventHandler(object sender, StationEntity device);
}
