/*
 * Loads a typeface by name, first from the app's assets and then as a file path. If both fail it
 * falls back to the default typeface. Failures are only written to the console and are never
 * rethrown.
 */
using System;
using Android.Content;
using Android.Graphics;

namespace Landalin.Calberix.GreenUp.Droid.Helpers
{
    public class FontHelper
    {
        static public Typeface TrySetFont(string fontName, Context context)
        {
            var typeFace = Typeface.Default;

            try
            {
                typeFace = Typeface.CreateFromAsset(context.Assets, fontName);
            }
            catch (Exception e)
            {
                Console.Write("not found in assets {0}", e);
                try
                {
                    typeFace = Typeface.CreateFromFile(fontName);
                }
                catch (Exception e1)
                {
                    Console.Write(e1);
                    typeFace = Typeface.Default;
                }
            }
            return typeFace;
        }
    }
}
