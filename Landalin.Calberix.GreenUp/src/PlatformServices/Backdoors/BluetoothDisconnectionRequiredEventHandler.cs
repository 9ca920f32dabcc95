/*
 * Event signature asking to drop the Bluetooth connection; no station is passed.
 */
using Landalin.Calberix.GreenUp.Domain;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors
{
    public delegate void BluetoothDisconnectionRequiredEventHandler(object sender);
}
