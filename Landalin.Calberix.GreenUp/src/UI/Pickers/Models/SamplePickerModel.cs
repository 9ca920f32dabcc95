/*
 * Picker item model that holds only a display text.
 */
namespace Landalin.Calberix.GreenUp.UI.Pickers.Models
{
	public class SamplePickerModel
	{
		public string Text { get; set; }
	}
}
