/*
 * Builds the parameters of a consent-document API request. The model is five strings. The static
 * helper takes the app id from the Azure client id, takes the document type and extension from the
 * API settings, and takes the language from the data provider's current culture.
 */
using Landalin.Calberix.GreenUp.Providers.Contracts;

namespace Landalin.Calberix.GreenUp.Core.ParamModels
{
    public class CGUApiParamModel
    {
        public string AppId { get; set; }

        public string DocumentType { get; set; }

        public string Extension { get; set; }

        public string Language { get; set; }

        public string Version { get; set; }
    }

    static class CGUApiParamModelExtensions
    {
        public static CGUApiParamModel GetNewParamForConsent(IAppSettingsProvider appSettings, IDataProvider dataProvider)
        {
           return new CGUApiParamModel()
            {
                AppId = appSettings.Get().Azure.ClientId,
                DocumentType = appSettings.Get().Api.CguParamDocType,
                Extension = appSettings.Get().Api.CguParamExtension,
                Language = dataProvider.CurrentCulture.ToString(),
                Version = "0"
            };
        }
    }
}
