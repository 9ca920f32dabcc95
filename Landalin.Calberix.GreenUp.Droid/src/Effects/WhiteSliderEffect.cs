using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Landalin.Calberix.GreenUp.Droid.Effects;
using Android.Graphics;
using Android.Widget;

[assembly: ExportEffect(typeof(WhiteSliderEffect), nameof(WhiteSliderEffect))]
namespace Landalin.Calberix.GreenUp.Droid.Effects
{
    /// <summary>
    /// OnAttached does nothing here, so attaching this effect does not change the slider.
    /// </summary>
    public class WhiteSliderEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
        }

        protected override void OnDetached()
        {
        }
    }
}
