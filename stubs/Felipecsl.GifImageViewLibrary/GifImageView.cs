// Stand-in for the GifImageView Android library (namespace Felipecsl.GifImageViewLibrary, not served by NuGet here): an ImageView holding the GIF it was given and whether it is animating.
using System;
using Android.Content;
using Android.Widget;

namespace Felipecsl.GifImageViewLibrary
{
    public class GifImageView : ImageView
    {
        public GifImageView(Context context) : base(context) { }

        /// <summary>The GIF file being shown (null before SetBytes).</summary>
        public byte[] Bytes { get; private set; }
        public bool IsAnimating { get; private set; }

        /// <summary>Takes a GIF file's bytes; throws ArgumentException, keeping the previous image, when they are not a GIF (no "GIF87a"/"GIF89a" header).</summary>
        public void SetBytes(byte[] bytes)
        {
            if (bytes == null) throw new ArgumentNullException(nameof(bytes));
            if (bytes.Length < 6 || bytes[0] != 'G' || bytes[1] != 'I' || bytes[2] != 'F' || bytes[3] != '8' || (bytes[4] != '7' && bytes[4] != '9') || bytes[5] != 'a')
                throw new ArgumentException("Not a GIF image");
            Bytes = bytes;
        }

        /// <summary>Animates once there is an image.</summary>
        public void StartAnimation() => IsAnimating = Bytes != null;
        public void StopAnimation() => IsAnimating = false;
    }
}
