/*
 * Carries the device identifier and the two keys returned when a device is commissioned.
 */
using Newtonsoft.Json;
using Landalin.Calberix.GreenUp.Domain.EliotModels.Enums;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class DeviceCommissioningResponse
	{
		public string DeviceId { get; set; }
		public string PrimaryKey { get; set; }
		public string SecondaryKey { get; set; }
	}
}
