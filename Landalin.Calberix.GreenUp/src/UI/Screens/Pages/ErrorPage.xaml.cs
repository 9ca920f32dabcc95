/*
 * Code-behind for an error page built on PageBase, whose constructor only loads the layout
 * compiled from its XAML.
 */
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#pragma warning disable 1591
namespace Landalin.Calberix.GreenUp.UI.Screens.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ErrorPage : PageBase
	{
		public ErrorPage ()
		{
			InitializeComponent ();
		}
	}
}
