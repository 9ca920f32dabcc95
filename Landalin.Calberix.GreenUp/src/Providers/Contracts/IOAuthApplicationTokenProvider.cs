/*
 * Supplies an application token string asynchronously.
 */
using System.Threading.Tasks;

namespace Landalin.Calberix.GreenUp.Providers.Contracts
{
    public interface IOAuthApplicationTokenProvider
    {
        Task<string> GetToken();
    }
}
