/*
 * Attaching paints the native control's background transparent. This replaces the background
 * drawable that draws the entry's underline. Detaching restores nothing.
 */
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Landalin.Calberix.GreenUp.Droid.Effects;
using Color = Android.Graphics.Color;

[assembly: ExportEffect(typeof(EntryNoLineEffect), nameof(EntryNoLineEffect))]
namespace Landalin.Calberix.GreenUp.Droid.Effects
{
    public class EntryNoLineEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            Control?.SetBackgroundColor(Color.Transparent);
        }

        protected override void OnDetached()
        {
        }
    }
}
