/*
 * Restyles a native text field for a dark background. It sets white hint and text, a transparent
 * background in place of the underlined drawable, and centered text. Detaching changes nothing
 * back.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Landalin.Calberix.GreenUp.Droid.Effects;
using Color = Android.Graphics.Color;

[assembly: ExportEffect(typeof(PickerNoLineEffect), nameof(PickerNoLineEffect))]
namespace Landalin.Calberix.GreenUp.Droid.Effects
{
    public class PickerNoLineEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // The cast requires the native control to be an EditText; any other type throws here.
            EditText entryControl = (EditText)Control;

            entryControl.SetHintTextColor(Color.White);
            entryControl.SetBackgroundColor(Color.Transparent);
            entryControl.SetTextColor(Color.White);
            entryControl.TextAlignment = Android.Views.TextAlignment.Center;
        }

        protected override void OnDetached()
        {
        }
    }
}
