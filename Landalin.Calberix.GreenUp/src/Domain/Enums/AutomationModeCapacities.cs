/*
 * Byte capability codes; Both (0x03) equals HP_HC (0x01) OR Linky (0x02).
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums
{
	public enum AutomationModeCapacities : byte
	{
		None = 0x00,
		HP_HC = 0x01,
		Linky = 0x02,
		Both = 0x03
	}
}
