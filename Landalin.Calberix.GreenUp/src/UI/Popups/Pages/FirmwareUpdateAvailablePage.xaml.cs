/*
 * Popup page deriving from PopupPageBase; its constructor only builds the XAML-declared content
 * and adds no behavior.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FirmwareUpdateAvailablePage : Landalin.Calberix.GreenUp.Core.UI.Pages.PopupPageBase
    {
		public FirmwareUpdateAvailablePage()
		{
			// Creates the XAML-declared elements, so it must run before any of them is used.
			InitializeComponent();
		}
	}
}
