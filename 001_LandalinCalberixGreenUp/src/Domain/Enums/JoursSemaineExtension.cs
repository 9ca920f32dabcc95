namespace Landalin.Calberix.GreenUp.Domain.Enums
{
	public static class JoursSemaineExtension
	{
		/// <summary>
		/// Adds one to the day's value and wraps anything above 7 back to Lundi, so day 7 gives
		/// Lundi.
		/// </summary>
		public static JoursSemaine Tomorrow(this JoursSemaine jour)
		{
			var result = (JoursSemaine)((int)jour + 1);
			if ((int)result > 7)
				result = JoursSemaine.Lundi;
			return result;
		}
	}
}
