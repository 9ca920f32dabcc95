/*
 * Two ping answers, client 0x01 and station 0x02, the type PingBorne resolves to.
 */
namespace Landalin.Calberix.GreenUp.Domain.Enums
{
    public enum PingValue
    {
        ClientValue = 0x01,
        BorneValue = 0x02
    }

}
