/*
 * Side of a charging point, encoded 0x00 for Left, 0x01 for Right.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum ChargingPointSide
    {
        Left = 0x00,
        Right = 0x01
    }
}
