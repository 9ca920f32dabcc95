/*
 * Wrong-platform registration error for iOS: the parameterless constructor supplies the
 * GreenUpLoc.OhOhPopup_DeviceRegisteredOniOS text, and the other passes the caller's message to
 * the abstract base.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{

    public class BluetoothDeviceRegisteredOniOsPlatformException : BluetoothDeviceRegisteredOnWrongPlatformException
    {
        public BluetoothDeviceRegisteredOniOsPlatformException() : base(GreenUpLoc.OhOhPopup_DeviceRegisteredOniOS)
        {
        }

        public BluetoothDeviceRegisteredOniOsPlatformException(string message) : base(message)
        {
        }
    }
}
