/*
 * One key/value string pair in a device's tag list.
 */
namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class TagModel
	{
		public string Key { get; set; }

		public string Value { get; set; }
	}
}
