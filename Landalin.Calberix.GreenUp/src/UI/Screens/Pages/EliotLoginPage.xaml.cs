/*
 * Builds a login page whose layout comes from its compiled XAML and which shows no navigation bar
 * when hosted in a NavigationPage.
 */
using Xamarin.Forms;
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Landalin.Calberix.GreenUp.UI.Resources.Other;

namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class EliotLoginPage : PageBase
    {
        public EliotLoginPage()
        {
            InitializeComponent();
            // The setting has an effect only when a NavigationPage hosts this page.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
