/*
 * Code-behind of a confirmation popup: the constructor only loads its compiled XAML, so all of the
 * popup's content comes from the markup.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleConfirmationPopupPage : PopupPageBase
    {
        public SimpleConfirmationPopupPage()
        {
            InitializeComponent();
        }
    }
}
