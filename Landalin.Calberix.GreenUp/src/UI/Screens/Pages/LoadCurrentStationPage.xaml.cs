/*
 * Code-behind for a page that loads its compiled XAML layout and hides the navigation bar.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadCurrentStationPage : PageBase
    {
        public LoadCurrentStationPage()
        {
            InitializeComponent();

            // Set on this page only, so other pages in the same NavigationPage stack keep their
            // bar.
            NavigationPage.SetHasNavigationBar(this, false);
        }

    }
}
