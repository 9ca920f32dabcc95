/*
 * Exception for a station that shuts down during a firmware update. It carries its own localized
 * popup text.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
	public class BluetoothUpdateFirmwareBorneShuttingDownException : BluetoothUpdateFirmwareException
	{
		public BluetoothUpdateFirmwareBorneShuttingDownException()
			 : base(GreenUpLoc.OhOhPopup_BluetoothUpdateFirmware_StationShuttingDown)
		{
		}
	}
}
