// Stand-in for SKPaintSurfaceEventArgs (SkiaSharp.Views.Forms), which no registry here serves: the
// surface an SKCanvasView is painting and its size and format.
using System;
using SkiaSharp;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}
