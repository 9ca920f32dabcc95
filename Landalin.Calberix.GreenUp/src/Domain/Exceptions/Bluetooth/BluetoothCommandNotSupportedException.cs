/*
 * Bluetooth exception whose default message is the
 * GreenUpLoc.OhOhPopup_BluetoothCommandNotSupported text; the second constructor replaces it with
 * a message from the caller.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{

    public class BluetoothCommandNotSupportedException : BluetoothException
    {
        public BluetoothCommandNotSupportedException() : base(GreenUpLoc.OhOhPopup_BluetoothCommandNotSupported)
        {
        }

        public BluetoothCommandNotSupportedException(string message) : base(message)
        {
        }
    }
}
