
/*
 * Holds a device component's name and its firmware and hardware version strings.
 */
namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class DeviceComponentModel
	{
		public string Name { get; set; }

		public string FirmwareVersion { get; set; }

		public string HardwareVersion { get; set; }
	}
}
