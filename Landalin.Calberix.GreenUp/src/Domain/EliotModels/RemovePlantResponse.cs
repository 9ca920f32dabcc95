/*
 * Reply type for removing a plant. It declares no members.
 */
namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class RemovePlantResponse
	{
	}
}
