/*
 * Base for request frames, which carry their encoded bytes in the settable Bytes array.
 */
namespace Landalin.Calberix.GreenUp.Domain.STK
{
    public abstract class Request
    {
        public byte[] Bytes { get; set; }
    }
}
