/*
 * A XAML-compiled page that builds its markup, then hides any hosting NavigationPage's bar.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SynchronizingPage : PageBase
	{
		public SynchronizingPage ()
		{
			InitializeComponent ();

            // Without this, a NavigationPage parent would draw its title bar above this page.
            NavigationPage.SetHasNavigationBar(this, false);
		}
	}
}
