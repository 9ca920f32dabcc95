/*
 * Wrong-platform registration error for Android: the parameterless constructor supplies the
 * GreenUpLoc.OhOhPopup_DeviceRegisteredOnAndroid text, and the other passes the caller's message
 * to the abstract base.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{

    public class BluetoothDeviceRegisteredOnAndroidPlatformException : BluetoothDeviceRegisteredOnWrongPlatformException
    {
        public BluetoothDeviceRegisteredOnAndroidPlatformException() : base(GreenUpLoc.OhOhPopup_DeviceRegisteredOnAndroid)
        {
        }

        public BluetoothDeviceRegisteredOnAndroidPlatformException(string message) : base(message)
        {
        }
    }
}
