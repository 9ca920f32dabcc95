/*
 * Popup page whose content comes entirely from its compiled XAML markup.
 */
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteValidationPage : Core.UI.Pages.PopupPageBase
	{
		public DeleteValidationPage ()
		{
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent ();
		}
	}
}
