/*
 * Bluetooth exception whose default message is the
 * GreenUpLoc.OhOhPopup_DecommissioningFailPleaseManualReset text; the second constructor replaces
 * it with a message from the caller.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
    public class BluetoothDecommissionningError : BluetoothException
    {
        public BluetoothDecommissionningError() : base(GreenUpLoc.OhOhPopup_DecommissioningFailPleaseManualReset)
        {
        }

        public BluetoothDecommissionningError(string message) : base(message)
        {
        }
    }
}
