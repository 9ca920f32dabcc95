/*
 * A Grid-based XAML control that, once its markup is loaded, keeps a reference to its child check
 * box named "CheckBox"; binding-context changes pass straight to the base.
 */
using Landalin.Calberix.GreenUp.UI.Renderers;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CheckBox = Landalin.Calberix.GreenUp.UI.Renderers.CheckBox;

namespace Landalin.Calberix.GreenUp.UI.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CGUBlockUserControl : Grid
	{
        CheckBox _currentCheckBox = null;

		public CGUBlockUserControl()
		{
			InitializeComponent ();
            // This lookup must follow InitializeComponent, because the named element only exists
            // after the XAML is loaded.
            _currentCheckBox = this.FindByName<CheckBox>("CheckBox");
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
