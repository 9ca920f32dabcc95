using Landalin.Calberix.GreenUp.Core.UI.Pages;

using FreshMvvm;
using Xamarin.Forms.Xaml;
namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComsumptionPage : PageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComsumptionPage"/> class.
        /// </summary>
        public ComsumptionPage()
        {
            // Builds the controls declared in the paired XAML; their bindings show values only
            // after a BindingContext is assigned.
            InitializeComponent();
        }

    }
}
