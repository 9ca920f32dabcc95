/*
 * Replaces the standard switch renderer so the thumb and track are tinted with fixed grey and
 * green colours by state. When the element is attached, only the thumb is tinted to match the
 * current state. After that, a native CheckedChange handler retints both thumb and track on each
 * toggle, and the handler is removed again before disposal.
 */
using Android.Webkit;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Runtime;
using Android.Preferences;
using Android.App;
using Java.Lang;
using Landalin.Calberix.GreenUp.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Landalin.Calberix.GreenUp.UI.Renderers;
using Landalin.Calberix.GreenUp.UI.UserControls;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Switch), typeof(SwitchCustomRenderer))]

namespace Landalin.Calberix.GreenUp.Droid.Renderers
{
    public class SwitchCustomRenderer : SwitchRenderer
    {
        /// <summary>
        /// The colours are RGB triples: a light grey (215, 218, 220) and a green (32, 156, 68).
        /// </summary>
        Color greyColor = new Color(215, 218, 220);
        Color greenColor = new Color(32, 156, 68);

        /// <summary>
        /// The handler is detached before the base dispose, when there is a Control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Control != null)
            {
                Control.CheckedChange -= OnCheckedChange;
            }
            base.Dispose(disposing);
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // Only the thumb is coloured here; the track keeps its default look until the
                // first toggle.
                if (Control.Checked)
                {
                    Control.ThumbDrawable.SetColorFilter(greenColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    Control.ThumbDrawable.SetColorFilter(greyColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
                }

                // The handler is attached only when a native control exists, which matches the
                // check in Dispose.
                Control.CheckedChange += OnCheckedChange;
            }
        }

        /// <summary>
        /// SrcAtop tints only the drawable's visible pixels. A checked switch shows a green thumb
        /// on a grey track, and an unchecked one shows a grey thumb on a green track.
        /// </summary>
        void OnCheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            if (Control.Checked)
            {
                Control.ThumbDrawable.SetColorFilter(greenColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
                Control.TrackDrawable.SetColorFilter(greyColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
            }
            else
            {
                Control.ThumbDrawable.SetColorFilter(greyColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
                Control.TrackDrawable.SetColorFilter(greenColor, Android.Graphics.PorterDuff.Mode.SrcAtop);
            }
        }
    }
}
