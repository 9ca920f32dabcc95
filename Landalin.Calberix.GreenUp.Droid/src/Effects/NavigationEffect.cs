/*
 * Sets the assembly-wide group name, so Forms resolves each exported effect as
 * "GreenUpEffects.<class name>". This effect paints the control's background green.
 */
using Landalin.Calberix.GreenUp.Droid.Effects;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ResolutionGroupName("GreenUpEffects")]
[assembly: ExportEffect(typeof(NavigationEffect), nameof(NavigationEffect))]
namespace Landalin.Calberix.GreenUp.Droid.Effects
{
    public class NavigationEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            Control?.SetBackgroundColor(Color.Green);
        }

        protected override void OnDetached()
        {
        }
    }
}
