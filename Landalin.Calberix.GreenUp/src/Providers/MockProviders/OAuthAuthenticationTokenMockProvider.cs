using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Microsoft.Identity.Client;

namespace Landalin.Calberix.GreenUp.Providers.MockProviders
{
    /// <summary>
    /// Sign-in for the test session, without any server. The token is "MOCK_TOKEN", which
    /// EliotService does not decode. The provider starts signed in: the test session rebuilds the
    /// navigation right after the user confirms, and the silent check then goes straight on
    /// instead of sending the user back to the login screen.
    /// </summary>
    public class OAuthAuthenticationTokenMockProvider : IOAuthAuthenticationTokenProvider
    {
        #region Variables

        private readonly EliotAuthenticationResult _authenticationResult = new MockAuthenticationResult();

        /// <summary>
        /// Read and written from background threads.
        /// </summary>
        private volatile bool _isSignedIn = true;

        #endregion
        #region Methods

        /// <summary>
        /// While signed out this fails with MsalSilentTokenAcquisitionException, as the real
        /// provider does with an empty token cache, so the next navigation goes to the login
        /// screen.
        /// </summary>
        public Task<EliotAuthenticationResult> AcquireTokenSilentAsync()
        {
            return _isSignedIn
                ? Task.FromResult(_authenticationResult)
                : Task.FromException<EliotAuthenticationResult>(new MsalSilentTokenAcquisitionException());
        }

        public Task<EliotAuthenticationResult> AcquireTokenAsync()
        {
            _isSignedIn = true;
            return Task.FromResult(_authenticationResult);
        }

        /// <summary>
        /// The password reset ends signed in, like a sign-in.
        /// </summary>
        public Task<EliotAuthenticationResult> ForgotPasswordAsync()
        {
            _isSignedIn = true;
            return Task.FromResult(_authenticationResult);
        }

        public Task EditEliotProfile()
        {
            return Task.CompletedTask;
        }

        public void ReleaseToken()
        {
            _isSignedIn = false;
        }

        /// <summary>
        /// No sign-in UI is shown, so the parameters are not kept.
        /// </summary>
        public void SetPlatformParameters(IPlatformParameters parameters)
        {
        }

        #endregion

        /// <summary>
        /// A token that is always retrieved and never expires.
        /// </summary>
        private class MockAuthenticationResult : EliotAuthenticationResult
        {
            public MockAuthenticationResult() : base(null)
            {
            }

            public override bool TokenRetrieved => true;
            public override string Token => "MOCK_TOKEN";
            public override bool IsExpired => false;
        }
    }
}
