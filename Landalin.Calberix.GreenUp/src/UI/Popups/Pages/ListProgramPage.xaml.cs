/*
 * Code-behind for a popup page whose layout is XAML compiled at build time.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListProgramPage : PopupPageBase
    {
        public ListProgramPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
