/*
 * Defines a page, derived from PageBase, whose constructor only loads its XAML-declared content.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
    public partial class BlankPage : PageBase
    {
        public BlankPage()
        {
            InitializeComponent();
        }
    }
}
