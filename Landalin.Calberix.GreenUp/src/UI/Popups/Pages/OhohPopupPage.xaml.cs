/*
 * Popup page whose constructor only builds the layout declared in its XAML file.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OhohPopupPage : PopupPageBase
	{
		public OhohPopupPage()
		{
			// Builds the XAML-declared controls; named elements are null until this runs.
			InitializeComponent();
		}
	}
}
