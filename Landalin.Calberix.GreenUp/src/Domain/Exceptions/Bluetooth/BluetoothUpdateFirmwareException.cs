/*
 * Base of the firmware-update exceptions. By default it uses the generic firmware-update popup
 * text, and a caller can pass its own message instead.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
	public class BluetoothUpdateFirmwareException : BluetoothException
	{
		public BluetoothUpdateFirmwareException()
			 : base(GreenUpLoc.OhOhPopup_BluetoothUpdateFirmware)
		{
		}

		public BluetoothUpdateFirmwareException(string message)
			 : base(message)
		{
		}
	}
}
