/*
 * Wraps an untyped command object for a device.
 */
namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class DeviceCommandModel
	{
		public object Command { get; set; }
	}
}
