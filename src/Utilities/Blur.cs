/*
 * Produces a blurred copy of a bitmap by averaging each colour channel, alpha included, over a
 * square window. BlurImage reads the pixels into an int array, BlurLines averages them along each
 * row, and a second BlurLines call averages that result down each column. The final array is
 * written into a new bitmap, and the input bitmap is only read.
 */
using System;
using Android.Content;
using Android.Graphics;

namespace docxresumecreator.Utilities
{
    /// <summary>
    /// Blurs bitmaps (the splash GIF frames) with a box blur, run across the rows and then down
    /// the columns.
    /// </summary>
    public class Blur
    {
        /// <summary>
        /// With 8, an interior pixel ends up as the mean of a 17 by 17 block.
        /// </summary>
        private const int Radius = 8;

        private Blur()
        {
        }

        public static Blur NewInstance(Context context)
        {
            return new Blur();
        }

        /// <summary>
        /// Returns a new bitmap in which each pixel is the mean of the pixels within Radius of it.
        /// </summary>
        public Bitmap BlurImage(Bitmap input)
        {
            int width = input.Width;
            int height = input.Height;
            var pixels = new int[width * height];
            input.GetPixels(pixels, 0, width, 0, 0, width, height);
            pixels = BlurLines(pixels, width, height, true);
            pixels = BlurLines(pixels, width, height, false);
            // The output is always ARGB_8888, whatever the input's config.
            var output = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            output.SetPixels(pixels, 0, width, 0, 0, width, height);
            return output;
        }

        private static int[] BlurLines(int[] source, int width, int height, bool alongRows)
        {
            // Writing into a separate array keeps every window reading only this pass's input
            // values.
            var result = new int[source.Length];
            int lines = alongRows ? height : width;
            int length = alongRows ? width : height;
            for (int line = 0; line < lines; line++)
            {
                for (int i = 0; i < length; i++)
                {
                    // The window is clipped at the ends: for i = 0 it spans 0..8 and count is 9,
                    // so edge pixels are averaged over fewer neighbours.
                    int first = Math.Max(0, i - Radius);
                    int last = Math.Min(length - 1, i + Radius);
                    int a = 0, r = 0, g = 0, b = 0;
                    for (int k = first; k <= last; k++)
                    {
                        int pixel = source[alongRows ? line * width + k : k * width + line];
                        a += (pixel >> 24) & 0xFF;
                        r += (pixel >> 16) & 0xFF;
                        g += (pixel >> 8) & 0xFF;
                        b += pixel & 0xFF;
                    }
                    int count = last - first + 1;
                    // Division binds tighter than the shift, so each truncated channel mean (at
                    // most 255) lands in its own byte.
                    result[alongRows ? line * width + i : i * width + line] =
                        (a / count << 24) | (r / count << 16) | (g / count << 8) | (b / count);
                }
            }
            return result;
        }
    }
}
