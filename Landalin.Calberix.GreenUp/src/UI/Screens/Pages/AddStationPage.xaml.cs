/*
 * Code-behind for a XAML page derived from PageBase; the page's only logic is building the view
 * declared in its markup.
 */
namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
    using Landalin.Calberix.GreenUp.Core.UI.Pages;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Landalin.Calberix.GreenUp.Helpers;
    using Landalin.Calberix.GreenUp.UI.Resources.Other;

    [XamlCompilation(XamlCompilationOptions.Compile)]
	
	/// <summary>
	/// Station selection screen
	/// </summary>
	public partial class AddStationPage : PageBase
    {
        public AddStationPage()
        {
            // Loads the controls declared in the page's XAML, so it must run before any of those
            // elements are used.
            InitializeComponent();
        }
    }
}
