// Stand-in for SKCanvasView (SkiaSharp.Views.Forms), which no registry here serves. There is no
// renderer, so the view paints into an in-memory SkiaSharp surface: InvalidateSurface() (and a new
// size, as a platform would on layout) creates a raster surface of the view's size in
// device-independent units (one pixel per unit; nothing is painted while Width or Height is
// below one), raises PaintSurface on it at once and keeps the result in Snapshot, where a host or
// test reads the pixels.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public static readonly BindableProperty IgnorePixelScalingProperty = BindableProperty.Create(
            nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false);

        public static readonly BindableProperty EnableTouchEventsProperty = BindableProperty.Create(
            nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

        readonly object paintLock = new object();

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Whether the canvas is sized in units rather than pixels. Here both are the same.
        /// </summary>
        public bool IgnorePixelScaling
        {
            get { return (bool)GetValue(IgnorePixelScalingProperty); }
            set { SetValue(IgnorePixelScalingProperty, value); }
        }

        public bool EnableTouchEvents
        {
            get { return (bool)GetValue(EnableTouchEventsProperty); }
            set { SetValue(EnableTouchEventsProperty, value); }
        }

        /// <summary>
        /// Size of the surface painted on, in pixels: the view's size.
        /// </summary>
        public SKSize CanvasSize
        {
            get
            {
                var info = CreateInfo();
                return new SKSize(info.Width, info.Height);
            }
        }

        /// <summary>
        /// The image painted by the last PaintSurface (null before the first one).
        /// </summary>
        public SKImage Snapshot { get; private set; }

        /// <summary>
        /// Paints the view now: raises PaintSurface on a fresh surface of the view's size and
        /// keeps what was drawn in Snapshot.
        /// </summary>
        public void InvalidateSurface()
        {
            lock (paintLock)
            {
                var info = CreateInfo();
                if (info.Width <= 0 || info.Height <= 0)
                    return;

                using (var surface = SKSurface.Create(info))
                {
                    OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                    surface.Canvas.Flush();
                    Snapshot = surface.Snapshot();
                }
            }
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        SKImageInfo CreateInfo()
        {
            var width = Width > 0 ? (int)Math.Round(Width) : 0;
            var height = Height > 0 ? (int)Math.Round(Height) : 0;
            return new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
        }
    }
}
