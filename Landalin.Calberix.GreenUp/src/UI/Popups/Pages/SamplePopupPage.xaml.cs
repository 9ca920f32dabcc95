/*
 * Popup page code-behind; its layout lives in XAML.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
    public partial class SamplePopupPage : PopupPageBase
    {
        public SamplePopupPage()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
