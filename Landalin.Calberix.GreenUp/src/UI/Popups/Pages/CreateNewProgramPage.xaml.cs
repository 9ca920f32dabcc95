/*
 * Popup page with an intensity slider bound to a CurrentLevel property, whose value handler snaps
 * every change to the nearest multiple of StepValue.
 */
using System;
using Landalin.Calberix.GreenUp.Core.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Landalin.Calberix.GreenUp.UI.Renderers;

namespace Landalin.Calberix.GreenUp.UI.Popups.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateNewProgramPage : PopupPageBase
    {
        private double StepValue = 1d;
        public CreateNewProgramPage()
		{
            InitializeComponent();
            SliderIntensite.Value = 0;
            SliderIntensite.SetBinding(Slider.ValueProperty, "CurrentLevel");
        }

        private void Slider_OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Math.Round uses banker's rounding by default, so 2.6 snaps to 3 but 2.5 snaps to 2.
            var newStep = Math.Round(e.NewValue / StepValue);
            // Writing an already-snapped value changes nothing further, so this assignment does
            // not keep re-triggering the handler.
            SliderIntensite.Value = newStep * StepValue;
        }
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
