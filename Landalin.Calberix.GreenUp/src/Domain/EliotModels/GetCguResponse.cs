using Newtonsoft.Json;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class GetCguResponse
	{
		[JsonProperty("version")]
		public string Version { get; set; }

		[JsonProperty("url")]
		public string Url { get; set; }

		[JsonProperty("message")]
		public string Message { get; set; }
		[JsonProperty("modelErrors")]
		public string[] ModelErrors { get; set; }
		/// <summary>
		/// JsonIgnore keeps this computed flag out of serialization. It is true whenever Message is
		/// set.
		/// </summary>
		[JsonIgnore]
		public bool IsOnError => !string.IsNullOrEmpty(Message);
	}
}
