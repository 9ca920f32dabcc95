/*
 * Carries the JSON reply about terms-of-use consent: the action required, the language, a file
 * extension, a URL and a version, each as a string.
 */
using Newtonsoft.Json;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class CguConsentStatusResponse
	{
		[JsonProperty("requiredAction")]
		public string RequiredAction { get; set; }

		[JsonProperty("language")]
		public string Language { get; set; }

		[JsonProperty("extension")]
		public string Extension { get; set; }

		[JsonProperty("url")]
		public string Url { get; set; }

		[JsonProperty("version")]
		public string Version { get; set; }
	}
}
