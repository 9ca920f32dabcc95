/*
 * Code-behind for a popup page whose layout is defined in XAML.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
    public partial class CustomPopupPage : PopupPageBase
    {
        public CustomPopupPage()
        {
            // Builds the content declared in the XAML.
            InitializeComponent();
		}
	}
}
