/*
 * Bluetooth exception whose default message is the
 * GreenUpLoc.OhOhPopup_CommissioningFailPleaseManualReset text; the second constructor replaces it
 * with a message from the caller.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
    public class BluetoothCommissionningAlreadyExists : BluetoothException
    {
        public BluetoothCommissionningAlreadyExists() : base(GreenUpLoc.OhOhPopup_CommissioningFailPleaseManualReset)
        {
        }

        public BluetoothCommissionningAlreadyExists(string message) : base(message)
        {
        }
    }
}
