// Stand-in for the Felipecsl GifImageView, Xamarin.Controls SignaturePad and barteksc PdfViewer bindings: the views keep
// their content and state, and describe it on the device screen.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Color = Android.Graphics.Color;

namespace Felipecsl.GifImageViewLibrary
{
    public class GifImageView : ImageView
    {
        public GifImageView(Context context) : base(context)
        {
        }

        public GifImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IOnFrameAvailableListener
        {
            Bitmap OnFrameAvailable(Bitmap bitmap);
        }

        public IOnFrameAvailableListener OnFrameAvailableListener { get; set; }

        public byte[] Bytes { get; private set; }

        public bool IsAnimating { get; private set; }

        public void SetBytes(byte[] bytes)
        {
            Bytes = bytes;
        }

        /// <summary>
        /// Shows the first frame, passed through the frame listener as the library does for each frame.
        /// </summary>
        public void StartAnimation()
        {
            IsAnimating = true;
            var frame = Bytes == null ? null : BitmapFactory.DecodeByteArray(Bytes, 0, Bytes.Length);
            if (frame != null)
            {
                SetImageBitmap(OnFrameAvailableListener == null ? frame : OnFrameAvailableListener.OnFrameAvailable(frame));
            }
        }

        public void StopAnimation()
        {
            IsAnimating = false;
        }

        protected override void DescribeState(StringBuilder sb)
        {
            base.DescribeState(sb);
            sb.Append(" gif=").Append(Bytes?.Length ?? 0).Append(" bytes").Append(IsAnimating ? " animating" : " stopped");
        }
    }
}

namespace Xamarin.Controls
{
    public class SignaturePadView : View
    {
        private const float StrokeWidth = 3f;
        private readonly List<PointF[]> mStrokes = new List<PointF[]>();

        public SignaturePadView(Context context) : base(context)
        {
        }

        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool IsBlank => mStrokes.Count == 0;

        /// <summary>
        /// One stroke of the finger, as the points it passed through (the device's `draw` command).
        /// </summary>
        public void AddStroke(PointF[] points)
        {
            if (points.Length > 0)
            {
                mStrokes.Add(points);
            }
        }

        /// <summary>
        /// Draws the strokes in black on a transparent bitmap, cropped to them when asked; null when nothing is drawn.
        /// </summary>
        public Bitmap GetImage(bool shouldCrop = true, bool keepAspectRatio = true)
        {
            if (IsBlank)
            {
                return null;
            }
            var points = mStrokes.SelectMany(s => s).ToList();
            float left = shouldCrop ? points.Min(p => p.X) - StrokeWidth : 0;
            float top = shouldCrop ? points.Min(p => p.Y) - StrokeWidth : 0;
            int width = (int)Math.Ceiling(points.Max(p => p.X) + StrokeWidth - left);
            int height = (int)Math.Ceiling(points.Max(p => p.Y) + StrokeWidth - top);
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            var paint = new Paint { Color = Color.Black, StrokeWidth = StrokeWidth };
            foreach (var stroke in mStrokes)
            {
                for (int i = 0; i < stroke.Length; i++)
                {
                    var from = stroke[Math.Max(i - 1, 0)];
                    canvas.DrawLine(from.X - left, from.Y - top, stroke[i].X - left, stroke[i].Y - top, paint);
                }
            }
            return bitmap;
        }

        protected override void DescribeState(StringBuilder sb)
        {
            base.DescribeState(sb);
            sb.Append(IsBlank ? " blank" : " strokes=" + mStrokes.Count);
        }
    }
}

namespace PdfViewer
{
    public class PdfView : View
    {
        public PdfView(Context context) : base(context)
        {
        }

        public PdfView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The asset shown and its size in bytes, once loaded.
        /// </summary>
        public string AssetName { get; private set; }

        public long Length { get; private set; }

        public Configurator FromAsset(string assetName)
        {
            return new Configurator(this, assetName);
        }

        protected override void DescribeState(StringBuilder sb)
        {
            base.DescribeState(sb);
            if (AssetName != null)
            {
                sb.Append(" pdf=\"").Append(AssetName).Append("\" ").Append(Length).Append(" bytes");
            }
        }

        public class Configurator
        {
            private readonly PdfView mView;
            private readonly string mAssetName;

            internal Configurator(PdfView view, string assetName)
            {
                mView = view;
                mAssetName = assetName;
            }

            /// <summary>
            /// The fit policy is dropped here, whereas the library's viewer uses it to size pages
            /// to the view's width, height or both.
            /// </summary>
            public Configurator SetPageFitPolicy(PdfViewer.Util.FitPolicy policy)
            {
                return this;
            }

            /// <summary>
            /// Ignored here, whereas the library snaps scrolling to page edges when this is set.
            /// </summary>
            public Configurator SetPageSnap(bool pageSnap)
            {
                return this;
            }

            /// <summary>
            /// Ignored here, whereas the library zooms on a double tap when this is enabled.
            /// </summary>
            public Configurator EnableDoubletap(bool enable)
            {
                return this;
            }

            /// <summary>
            /// Opens the asset and reads it whole, as the viewer does before rendering.
            /// </summary>
            public void Load()
            {
                using (var stream = mView.Context.Assets.Open(mAssetName))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    mView.Length = memory.Length;
                }
                mView.AssetName = mAssetName;
            }
        }
    }
}

namespace PdfViewer.Util
{
    public enum FitPolicy
    {
        Width,
        Height,
        Both
    }
}
