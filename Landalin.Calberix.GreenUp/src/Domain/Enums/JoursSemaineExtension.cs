namespace Landalin.Calberix.GreenUp.Domain.Enums
{
	public static class JoursSemaineExtension
	{
		/// <summary>
		/// Adds one to the day's value and wraps anything above Dimanche back to Lundi, so Dimanche gives
		/// Lundi.
		/// </summary>
		public static JoursSemaine Tomorrow(this JoursSemaine jour)
		{
			var result = (JoursSemaine)((int)jour + 1);
			if (result > JoursSemaine.Dimanche)
				result = JoursSemaine.Lundi;
			return result;
		}
	}
}
