/*
 * Signs the user in with MSAL's public client, using a different policy from the Azure settings
 * for each flow: sign-in, password reset and profile editing. The authority is built from the
 * tenant name, and one client, with its token cache, is shared by all calls. Token results are
 * wrapped in EliotAuthenticationResult, which exposes the token, whether one was returned, and
 * whether it has expired.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Microsoft.Identity.Client;

namespace Landalin.Calberix.GreenUp.Providers
{
    public class OAuthAuthenticationTokenProvider : IOAuthAuthenticationTokenProvider
    {
        #region Variables

        /// <summary>
        /// The tenant name replaces {0} as the subdomain when the authority is built in the
        /// constructor.
        /// </summary>
        private static string AadInstance = "https://login.microsoftonline.com/{0}.onmicrosoft.com/";

        private readonly PublicClientApplication _publicClientApplication;
        private readonly AzureSettings _azureSettings;
        private readonly string _authority;


        #endregion
        #region Methods

        public OAuthAuthenticationTokenProvider(IAppSettingsProvider settingsProvider)
        {
            _azureSettings = settingsProvider.Get().Azure;
            _authority = string.Format(AadInstance, _azureSettings.TenantName);
            // The silent and interactive calls all use this instance, so a token cached by one is
            // available to the others until ReleaseToken clears the cache.
            _publicClientApplication = new PublicClientApplication(_authority, _azureSettings.ClientId);
        }

        public async Task<EliotAuthenticationResult> AcquireTokenSilentAsync()
        {
            // Looks in the token cache with an empty user identifier and the sign-in policy; the
            // final false does not force a refresh.
            AuthenticationResult authenticationResult = await _publicClientApplication.AcquireTokenSilentAsync(_azureSettings.Scopes, "", _authority, _azureSettings.SignInPolicy, false).ConfigureAwait(false);
            return new EliotAuthenticationResult(authenticationResult);
        }

        public async Task<EliotAuthenticationResult> AcquireTokenAsync()
        {
            // ForceLogin always shows the sign-in prompt, even when a cached token exists.
            var authenticationResult = await _publicClientApplication.AcquireTokenAsync(_azureSettings.Scopes, "", UiOptions.ForceLogin, string.Empty, null, _authority, _azureSettings.SignInPolicy);
            return new EliotAuthenticationResult(authenticationResult);
        }

        public async Task<EliotAuthenticationResult> ForgotPasswordAsync()
        {
            // Same interactive flow as sign-in, but under the password-reset policy.
            var authenticationResult = await _publicClientApplication.AcquireTokenAsync(_azureSettings.Scopes, "", UiOptions.ForceLogin, string.Empty, null, _authority, _azureSettings.ResetPasswordPolicy);
            return new EliotAuthenticationResult(authenticationResult);
        }

        public async Task EditEliotProfile()
        {
            // Runs the profile policy with account selection; the resulting token is discarded.
            await _publicClientApplication.AcquireTokenAsync(_azureSettings.Scopes, string.Empty, UiOptions.SelectAccount, null, null, _authority, _azureSettings.ProfilePolicy).ConfigureAwait(false);
        }

        public void ReleaseToken()
        {
            // After clearing, a silent call cannot reuse the cleared tokens and a new interactive
            // sign-in is needed.
            _publicClientApplication.UserTokenCache.Clear(_azureSettings.ClientId);
        }

        public void SetPlatformParameters(IPlatformParameters parameters)
        {
            _publicClientApplication.PlatformParameters = parameters;
        }
        #endregion
    }

    public class EliotAuthenticationResult
    {
        #region Variables

        private AuthenticationResult _authenticationResult;

        #endregion
        #region Methods

        public EliotAuthenticationResult(AuthenticationResult authenticationResult)
        {
            _authenticationResult = authenticationResult;
        }

        /// <summary>
        /// A null result, meaning no token was returned, reports false here and a null Token.
        /// </summary>
        public virtual bool TokenRetrieved => _authenticationResult != null;
        public virtual string Token => _authenticationResult?.Token;
        /// <summary>
        /// Compares with the local current time, so a token whose expiry equals the present moment
        /// counts as expired.
        /// </summary>
        public virtual bool IsExpired => _authenticationResult.ExpiresOn <= System.DateTimeOffset.Now;

        #endregion
    }
}
