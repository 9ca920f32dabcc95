using Felipecsl.GifImageViewLibrary;
using Landalin.Calberix.GreenUp.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.IO;
using Landalin.Calberix.GreenUp.Helpers;
using Android.Content.Res;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Image), typeof(GifImageViewRenderer))]
namespace Landalin.Calberix.GreenUp.Droid.Renderers
{
    /// <summary>
    /// Registered for every Xamarin.Forms Image, so all images go through the GIF view, not only
    /// animated ones.
    /// </summary>
    public class GifImageViewRenderer : ViewRenderer<Xamarin.Forms.Image, GifImageView>
    {
        private GifImageView gif;

        protected async override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
        {
            base.OnElementChanged(e);

            // Builds the native view once, for the first element attached.
            if (e.OldElement != null || Element == null)
                return;

            gif = new GifImageView(Xamarin.Forms.Forms.Context);
            await ChangeGif();

            SetNativeControl(gif);
        }

        protected async override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == Xamarin.Forms.Image.SourceProperty.PropertyName)
            {
                // A new view replaces the old one on every Source change, so animation state does
                // not carry over.
                gif = new GifImageView(Xamarin.Forms.Forms.Context);
                await ChangeGif();
                //Give it time to load
                await Task.Delay(10);

                //Set the new gif
                SetNativeControl(gif);
            }
        }

        /// <summary>
        /// File sources are looked up by name as fields of Resource.Drawable. The name without its
        /// extension has to match a drawable exactly. An unknown name makes GetField return null,
        /// which throws on GetValue.
        /// </summary>
        private async Task ChangeGif()
        {
            byte[] bytes = null;

            var imageSource = Element.Source;
            var fileImageSource = imageSource as FileImageSource;
            // Other source types, and file sources with a blank name, leave the view empty.
            if (imageSource is StreamImageSource || !string.IsNullOrWhiteSpace(fileImageSource?.File))
            {
                //Look to see if its a streamImageSource or FileimageSource
                if (imageSource is StreamImageSource)
                {
                    var stream = await ((StreamImageSource)imageSource).Stream(new System.Threading.CancellationToken());

                    //Save stream as byte array
                    bytes = Utils.GetBytesFromStream(stream);
                }
                else if (imageSource is FileImageSource)
                {
                    //Load as Type Drawable
                    var drawableType = typeof(Resource.Drawable);
                    //Load resource from file (must be in drawable folder, named without its extension)
                    var resourceID = (int)drawableType.GetField(System.IO.Path.GetFileNameWithoutExtension(fileImageSource.File)).GetValue(null);
                    //Save stream as byte array
                    bytes = Utils.GetBytesFromStream(this.Resources.OpenRawResource(resourceID));
                }
                else 
                {
                    return;
                }
                if (bytes == null)
                    return;
                // Errors from bytes that cannot be decoded are swallowed, so that image stays
                // blank.
                try
                {
                    gif.StopAnimation();
                    gif.SetBytes(bytes);
                    gif.StartAnimation();
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
