/*
 * User sign-in token handling built on Microsoft.Identity.Client. It covers silent and interactive
 * token acquisition, password reset, profile editing and token release, and it sets the
 * IPlatformParameters used by the identity library.
 */
using System.Threading.Tasks;
using Microsoft.Identity.Client;

namespace Landalin.Calberix.GreenUp.Providers.Contracts
{
    public interface IOAuthAuthenticationTokenProvider
    {
        Task<EliotAuthenticationResult> AcquireTokenSilentAsync();

        void SetPlatformParameters(IPlatformParameters parameters);

        Task<EliotAuthenticationResult> AcquireTokenAsync();

        Task<EliotAuthenticationResult> ForgotPasswordAsync();

        void ReleaseToken();

        Task EditEliotProfile();
    }
}
