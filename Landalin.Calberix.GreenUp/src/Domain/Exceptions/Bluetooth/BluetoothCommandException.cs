/*
 * Bluetooth exception whose parameterless constructor uses the
 * GreenUpLoc.OhOhPopup_BluetoothCommandTimeout text as its message, while the second constructor
 * passes the caller's message instead.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
    public class BluetoothCommandException : BluetoothException
    {
        public BluetoothCommandException() : base(GreenUpLoc.OhOhPopup_BluetoothCommandTimeout)
        {
        }

        public BluetoothCommandException(string message) : base(message)
        {
        }
    }
}
