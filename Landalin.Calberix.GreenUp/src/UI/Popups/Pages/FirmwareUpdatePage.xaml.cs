/*
 * Declares a popup page whose layout comes from its paired XAML file, compiled at build time.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirmwareUpdatePage : PopupPageBase
    {
        public FirmwareUpdatePage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
