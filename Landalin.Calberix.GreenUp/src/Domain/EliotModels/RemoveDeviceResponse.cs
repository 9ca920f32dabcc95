/*
 * Reply type for removing a device. It declares no members.
 */
namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class RemoveDeviceResponse
	{
	}
}
