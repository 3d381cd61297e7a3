// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: bitmaps, decoding, drawing and colours handed on to SkiaSharp.
using System.IO;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color Gray => new Color(unchecked((int)0xFF888888));

        internal SKColor ToSKColor()
        {
            return new SKColor(R, G, B, A);
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        public sealed class CompressFormat
        {
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);

            private CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }

            internal SKEncodedImageFormat Format { get; }
        }

        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();

            private Config()
            {
            }
        }

        public Bitmap(SKBitmap bitmap)
        {
            SKBitmap = bitmap;
        }

        /// <summary>
        /// The SkiaSharp bitmap that holds the pixels.
        /// </summary>
        public SKBitmap SKBitmap { get; }

        public int Width => SKBitmap.Width;

        public int Height => SKBitmap.Height;

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var bitmap = new SKBitmap(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
            bitmap.Erase(SKColors.Transparent);
            return new Bitmap(bitmap);
        }

        /// <summary>
        /// Writes the whole image file into the stream.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var data = SKBitmap.Encode(format.Format, quality))
            {
                if (data == null)
                {
                    return false;
                }
                data.SaveTo(stream);
                return true;
            }
        }

        /// <summary>
        /// Copies the colours (ARGB) of a rectangle into pixels, one row every stride entries.
        /// </summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    pixels[offset + row * stride + col] = unchecked((int)(uint)SKBitmap.GetPixel(x + col, y + row));
                }
            }
        }

        public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    SKBitmap.SetPixel(x + col, y + row, new SKColor(unchecked((uint)pixels[offset + row * stride + col])));
                }
            }
        }
    }

    /// <summary>
    /// Decodes PNG, JPEG, GIF and the other formats SkiaSharp reads; null when the data is no image.
    /// </summary>
    public static class BitmapFactory
    {
        public class Options
        {
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            using var copy = SKData.CreateCopy(new System.ReadOnlySpan<byte>(data, offset, length));
            using var codec = SKCodec.Create(copy);
            var bitmap = codec == null ? null : SKBitmap.Decode(codec);
            return bitmap == null ? null : new Bitmap(bitmap);
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }
            var data = File.ReadAllBytes(pathName);
            return DecodeByteArray(data, 0, data.Length);
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;

        public float StrokeWidth { get; set; }

        internal SKPaint ToSKPaint()
        {
            return new SKPaint
            {
                Color = Color.ToSKColor(),
                StrokeWidth = StrokeWidth,
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeCap = SKStrokeCap.Round
            };
        }
    }

    public class Canvas : Java.Lang.Object
    {
        private readonly SKCanvas mCanvas;

        public Canvas(Bitmap bitmap)
        {
            mCanvas = new SKCanvas(bitmap.SKBitmap);
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            using (var skPaint = paint.ToSKPaint())
            {
                mCanvas.DrawLine(startX, startY, stopX, stopY, skPaint);
            }
            mCanvas.Flush();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}
