/*
 * Carries the JSON reply of a consent request: the required action, the language, the file
 * extension, the URL and the version.
 */
using Newtonsoft.Json;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class GetCguConsentResponse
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
