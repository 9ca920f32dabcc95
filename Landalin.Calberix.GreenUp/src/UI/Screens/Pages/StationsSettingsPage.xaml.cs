/*
 * Code-behind of StationsSettingsPage: its constructor only loads the XAML, compiled at build time
 * because of XamlCompilation.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StationsSettingsPage : PageBase
    {
        public StationsSettingsPage()
        {
            InitializeComponent();
        }
    }
}
