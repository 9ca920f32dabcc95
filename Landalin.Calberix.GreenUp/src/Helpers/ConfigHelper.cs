/*
 * Holds authentication settings as a nested object carrying one resource identifier string.
 */
namespace Landalin.Calberix.GreenUp.Helpers
{
    public class ConfigHelper
    {
        public TranslateExtension AuthenticationSettings { get; set; }
        public class TranslateExtension
        {
            public string ResourceId { get; set; }
        }
    }
}
