/*
 * Declares the Bluetooth exception family. BluetoothException derives from GreenUpException, and
 * the connection, command, firmware and frame exceptions derive from it in turn. Most
 * parameterless constructors pass localized popup text from GreenUpLoc.
 */
using Landalin.Calberix.GreenUp.UI.Resources.Locations;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth
{
	public class BluetoothConnectionException : BluetoothException
	{
		public BluetoothConnectionException() : base(GreenUpLoc.OhOhPopup_BluetoothConnection)
		{
		}
		public BluetoothConnectionException(string message) : base(message)
		{
		}
	}

	public class BluetoothConnectionTimeoutException : BluetoothConnectionException
	{
		/// <summary>
		/// The implicit base call uses the parameterless BluetoothConnectionException constructor,
		/// so this exception carries the connection popup text.
		/// </summary>
		public BluetoothConnectionTimeoutException()
		{
		}
	}

	public class BluetoothException : GreenUpException
	{
		public BluetoothException() : base(GreenUpLoc.OhOhPopup_Bluetooth)
		{
		}
		public BluetoothException(string message) : base(message)
		{
		}
	}

	public class BluetoothCommandTimeoutException : BluetoothCommandException
	{
		public BluetoothCommandTimeoutException() : base(GreenUpLoc.OhOhPopup_BluetoothCommandTimeout)
		{
		}
		public BluetoothCommandTimeoutException(string message) : base(message)
		{
		}
	}

	public class BluetoothSerialPortCharacteristicNotFound : BluetoothConnectionException
	{
		/// <summary>
		/// Also inherits the connection popup text through the parameterless base constructor.
		/// </summary>
		public BluetoothSerialPortCharacteristicNotFound()
		{
		}
	}

	/// <summary>
	/// Both frame exceptions show the same sync popup text.
	/// </summary>
	public class BluetoothTrameFormatIncorrect : BluetoothCommandException
	{
		public BluetoothTrameFormatIncorrect() : base(GreenUpLoc.OhOhPopup_BluetoothSync)
		{
		}
	}

	public class BluetoothTrameResultIncorrect : BluetoothCommandException
	{
		public BluetoothTrameResultIncorrect() : base(GreenUpLoc.OhOhPopup_BluetoothSync)
		{
		}
	}

	public class BluetoothWaitingForCommandResultException : BluetoothCommandException
	{
		public BluetoothWaitingForCommandResultException() : base(GreenUpLoc.OhOhPopup_BluetoothCommandAlreadySent)
		{
		}
	}
}
