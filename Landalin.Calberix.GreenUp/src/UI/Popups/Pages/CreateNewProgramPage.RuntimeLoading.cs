/*
 * Loads this popup's XAML at runtime, assigns its named elements to fields, and builds a template
 * that shows an item's ValeurDeCharge as a centered label. Call __InitComponentRuntime before
 * reading those fields.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
	public partial class CreateNewProgramPage : PopupPageBase
	{
		private void __InitComponentRuntime()
		{
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CreateNewProgramPage));
			// Each lookup needs the tree that LoadFromXaml just built, and each string must match
			// an x:Name in the XAML.
			CloseButton = this.FindByName<Xamarin.Forms.StackLayout>("CloseButton");
			ansPicker = this.FindByName<Landalin.Calberix.GreenUp.UI.Renderers.BindableRadioGroup>("ansPicker");
			CheckBox = this.FindByName<Landalin.Calberix.GreenUp.UI.Renderers.CheckBox>("CheckBox");
			SliderIntensite = this.FindByName<Xamarin.Forms.Slider>("SliderIntensite");
		}

		private Xamarin.Forms.DataTemplate CreateValeurDeChargeTemplate()
		{
			return new Xamarin.Forms.DataTemplate(() =>
			{
				var label = new Xamarin.Forms.Label();
				label.SetBinding(Xamarin.Forms.Label.TextProperty, "ValeurDeCharge");

				object style;
				// The page's resources win over the application's. If neither has BodyLabelStyle,
				// the label keeps its default style.
				if ((Resources != null && Resources.TryGetValue("BodyLabelStyle", out style))
					|| (Xamarin.Forms.Application.Current != null
						&& Xamarin.Forms.Application.Current.Resources != null
						&& Xamarin.Forms.Application.Current.Resources.TryGetValue("BodyLabelStyle", out style)))
				{
					label.Style = (Xamarin.Forms.Style)style;
				}

				// These are local values, which take precedence over any alignment setters in the
				// style.
				label.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
				label.HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
				return label;
			});
		}
	}
}
