using System.Net.Http;
using Landalin.Calberix.GreenUp.Domain.EliotModels;
using Landalin.Calberix.GreenUp.Core.ParamModels;
using Newtonsoft.Json;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Domain.Enums;

namespace Landalin.Calberix.GreenUp.Core.EliotClient
{
    /// <summary>
    /// Client for the terms-of-use endpoints. Every path below is relative to the endpoint given to
    /// the base constructor.
    /// </summary>
    public class CguApiClient : HttpClient
    {
        #region Constructor

        public CguApiClient(string endpoint, string authorizationToken, string ApiKey)
            : base(endpoint, authorizationToken, ApiKey)
        {
        }

        public CguApiClient(System.Uri endpoint, string authorizationToken, string ApiKey)
            : base(endpoint, authorizationToken, ApiKey)
        {
        }

        /// <summary>
        /// Créé une instance de client API intégrant une authentification Bearer.
        /// </summary>
        /// <param name="endpoint">End point de l'API.</param>
        /// <param name="authorizationToken">Token d'authentification.</param>
        /// <param name="ApiKey">Api key d'accès aux API Eliot.</param>
        /// <param name="bearerToken">Api key Bear d'accès aux API Eliot.</param>
        public CguApiClient(string endpoint, string authorizationToken, string ApiKey, string bearerToken)
            : base(endpoint, authorizationToken, ApiKey)
        {
            // The Bearer and UserToken headers are added only for non-null values, so a null
            // bearerToken leaves DefaultRequestHeaders.Authorization untouched.
            if (bearerToken != null) this.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", bearerToken);
            // The user token is also sent in its own "UserToken" header, besides being passed to
            // the base constructor.
            if (authorizationToken != null) this.DefaultRequestHeaders.Add("UserToken", authorizationToken);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Récupérer la dernière version des CGU.
        /// </summary>
        /// <param name="cguApiParamModel">Récupérer la dernière version des CGU située sur le endpoint "termsofuse/version?appId=gu&documentType=ToU"</param>
        /// <returns>Objet représentant la dernière version des CGU.</returns>
        public async System.Threading.Tasks.Task<GetCguResponse> GetLastCgu(CGUApiParamModel cguApiParamModel)
        {
            // Appel au service REST.
            var result = await RequestWithResult<GetCguResponse>(HttpMethod.Get,
                string.Format("termsofuse/version?appId={0}&documentType={1}&extension={2}", cguApiParamModel.AppId, cguApiParamModel.DocumentType, cguApiParamModel.Extension), null);

            // Null arguments are formatted as empty text. With AppId "gu", DocumentType "ToU" and
            // no Extension, the path is "termsofuse/version?appId=gu&documentType=ToU&extension=".
            return result;
        }

        /// <summary>
        /// Récupérer la dernière version des CGU consenti.
        /// </summary>
        /// <param name="cguApiParamModel">Récupérer la dernière version des CGU consenti située sur le endpoint "consent?appId=gu&documentType=ToU&language=fr"</param>
        /// <returns>Objet représentant la dernière version des CGU consenti.</returns>
        public async System.Threading.Tasks.Task<GetCguConsentResponse> GetLastCguConsent(CGUApiParamModel cguApiParamModel)
        {
            // Appel au service REST.
            GetCguConsentResponse result;
            // Language must be the exact, case-sensitive name of an AvailableLanguages member,
            // such as "fr". Any other text, "FR" included, makes Enum.Parse throw
            // ArgumentException before the request is sent.
            if (!string.IsNullOrEmpty(cguApiParamModel.Language))
            {
                // On traduit la langue au format GreenUp en format CultureIso.
                result = await RequestWithResult<GetCguConsentResponse>(HttpMethod.Get,
                string.Format("consent?appId={0}&documentType={1}&language={2}", cguApiParamModel.AppId, cguApiParamModel.DocumentType, ((AvailableLanguages)System.Enum.Parse(typeof(AvailableLanguages), cguApiParamModel.Language)).ToCultureIso()));
            }
            else
            {
                // With no language, the enum name "en" is appended as it is and is not passed
                // through ToCultureIso.
                result = await RequestWithResult<GetCguConsentResponse>(HttpMethod.Get,
                string.Format("consent?appId={0}&documentType={1}&language="+ AvailableLanguages.en.ToString(), cguApiParamModel.AppId, cguApiParamModel.DocumentType));
            }

            return result;
        }

        /// <summary>
        /// Accepter la dernière version des CGU.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> AcceptLastCgu(CGUApiParamModel cguApiParamModel)
        {
            // Appel au service REST.
            var response = await Request(HttpMethod.Post,
                                         string.Format("consent?appId={0}&documentType={1}&version={2}", cguApiParamModel.AppId, cguApiParamModel.DocumentType, cguApiParamModel.Version));

            // Success is read from the status code only, and the response body is not read.
            return response.IsSuccessStatusCode;
        }

        #endregion
    }

}
