/*
 * A popup page whose XAML is compiled at build time and whose constructor loads it.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;

namespace Landalin.Calberix.GreenUp.UI.Pickers.Pages
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CreatePlantPickerPage : PopupPageBase
    {
        private Xamarin.Forms.Button GeolocButton;
        private Xamarin.Forms.Button ValidateButton;

        public CreatePlantPickerPage()
        {
            // Builds the page's elements from its XAML, so it must run before any of them is used.
            InitializeComponent();
        }
    }
}
