/*
 * Declares a Request subtype that adds no members or constructor.
 */
namespace Landalin.Calberix.GreenUp.Domain.STK
{
    internal class LoadAddressRequest : Request
    {
    }
}
