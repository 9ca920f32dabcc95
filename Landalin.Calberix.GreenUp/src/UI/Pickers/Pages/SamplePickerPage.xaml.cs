/*
 * Code-behind that only loads the XAML layout of a popup page.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;

namespace Landalin.Calberix.GreenUp.UI.Pickers.Pages
{
	public partial class SamplePickerPage : PopupPageBase
	{
		public SamplePickerPage()
		{
			InitializeComponent();
		}
	}
}
