/*
 * Code-behind for a XAML page that is compiled at build time and derives from PageBase.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SampleEliotPage : Core.UI.Pages.PageBase
	{
		public SampleEliotPage ()
		{
			// Builds the controls declared in the XAML, so it must run before any named element is
			// used.
			InitializeComponent ();
		}
	}
}
