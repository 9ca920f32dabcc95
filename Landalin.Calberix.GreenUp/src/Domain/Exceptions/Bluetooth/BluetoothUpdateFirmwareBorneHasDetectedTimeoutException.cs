namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
	/// <summary>
	/// Its implicit base call carries the generic firmware-update popup text.
	/// </summary>
	public class BluetoothUpdateFirmwareBorneHasDetectedTimeoutException : BluetoothUpdateFirmwareException
	{
		public BluetoothUpdateFirmwareBorneHasDetectedTimeoutException()
		{
		}
	}
}
