/*
 * After every layout pass of the page, the hosting activity's action bar gets the TopBarColor
 * drawable as its background. A context that is not an Activity, or has no action bar, is skipped.
 */
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Landalin.Calberix.GreenUp.Droid.Renderers
{
    public class ContentPageRenderer : PageRenderer
    {
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Changing Bar background colour
            (Context as Activity)?.ActionBar?.SetBackgroundDrawable(Android.App.Application.Context.Resources.GetDrawable(Resource.Drawable.TopBarColor));
        }
    }
}
