using Xamarin.Forms;

namespace Landalin.Calberix.GreenUp.UI.Renderers
{
    /// <summary>
    /// An Image that shows an animated picto (loading, synchronising, charging). It adds nothing
    /// to Image: the Android head's GifImageViewRenderer is exported for every Image and plays
    /// the drawable named by a FileImageSource, so this type only marks where an animation is
    /// expected. Source takes a drawable name without extension, e.g. ImagePaths.PictoLoadLarge.
    /// </summary>
    public class GifImageViewControl : Image
    {
    }
}
