/*
 * Abstract base for wrong-platform registration errors, so every subclass must pass a message
 * through its protected constructor.
 */
namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
    public abstract class BluetoothDeviceRegisteredOnWrongPlatformException : BluetoothConnectionException
    {
        protected BluetoothDeviceRegisteredOnWrongPlatformException(string message) : base(message)
        {
        }
    }
}
