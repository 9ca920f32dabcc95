/*
 * Converts an app language to .NET culture forms. ToCultureInfo gives the neutral culture, such as
 * "fr". ToCultureIso gives a culture with a region, such as "fr-FR".
 */
using System.Globalization;

namespace Landalin.Calberix.GreenUp.Domain.Enums
{
	public static class AvailableLanguagesExtension
	{
		public static CultureInfo ToCultureInfo(this AvailableLanguages lang)
		{
			switch (lang)
			{
				case AvailableLanguages.fr:
					return new CultureInfo("fr");
				case AvailableLanguages.en:
					return new CultureInfo("en");
				case AvailableLanguages.es:
					return new CultureInfo("es");
				case AvailableLanguages.it:
					return new CultureInfo("it");
				case AvailableLanguages.pt:
					return new CultureInfo("pt");
				case AvailableLanguages.nl:
					return new CultureInfo("nl");
				// Any value not listed falls back to English.
				default:
					return new CultureInfo("en");
			}
		}

		public static string ToCultureIso(this AvailableLanguages lang)
		{
			switch (lang)
			{
				case AvailableLanguages.fr:
					return "fr-FR";
				case AvailableLanguages.en:
					// English maps to the British region, and that region is also the fallback.
					return "en-GB";
				case AvailableLanguages.es:
					return "es-ES";
				case AvailableLanguages.it:
					return "it-IT";
				case AvailableLanguages.pt:
					return "pt-PT";
				case AvailableLanguages.nl:
					return "nl-NL";
				default:
					return "en-GB";
			}
		}
	}
}
