/*
 * Code-behind for a page deriving from PopupPageBase, whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Landalin.Calberix.GreenUp.Core.UI.Pages;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateFirmwareStepByStepPage : PopupPageBase
	{
		public UpdateFirmwareStepByStepPage()
		{
			// Builds the elements declared in the paired XAML; named elements stay null until this
			// call runs.
			InitializeComponent();
		}
	}
}
