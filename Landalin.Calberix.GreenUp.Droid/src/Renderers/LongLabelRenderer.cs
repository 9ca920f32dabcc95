/*
 * Registered as the renderer for Label, it lets label text run to 1000 lines once the native
 * TextView exists. Everything else is left to the standard label renderer.
 */
using Android.Content;
using Android.Widget;
using Android.Runtime;
using Android.Views;

using Landalin.Calberix.GreenUp.Droid.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Label), typeof(LongLabelRenderer))]
namespace Landalin.Calberix.GreenUp.Droid.Renderers
{
    class LongLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e) 
        {
            base.OnElementChanged(e);
            //Multilines
            Control?.SetMaxLines(1000);           
        }
    }
}
