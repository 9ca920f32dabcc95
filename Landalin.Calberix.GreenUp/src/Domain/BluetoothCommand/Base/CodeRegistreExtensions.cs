/*
 * Decides whether a station supports a register code. It reads the FirstSupportedFirmwareVersion
 * attribute on the matching enum field by reflection and compares that version with the station's
 * firmware version.
 */
using System.Reflection;
using Landalin.Calberix.GreenUp.Core.Attributes;

namespace Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base
{
	public static class CodeRegistreExtensions
	{
		public static bool IsSupportedByStation(this CodesRegistre registre, StationEntity station)
		{
			var attribut = typeof(CodesRegistre).GetRuntimeField(registre.ToString()).GetCustomAttribute(typeof(FirstSupportedFirmwareVersionAttribute)) as FirstSupportedFirmwareVersionAttribute;
			// A register with no attribute counts as unsupported on every station.
			if (attribut is null)
				return false;

			return attribut.FirmwareVersion <= station.VersionLogicielle;
		}
	}
}
