// Stand-in for SKGlyphIcon (SkiaSharp.Extended.Iconify), which no registry here serves: a canvas
// view drawing one glyph, as large as its height allows, centred across and placed up and down by
// VerticalTextAlignment, in FillColor, with the typeface registered in SKTextRunLookup for
// FontFamily (else the system's). Flip mirrors it left to right. It repaints when a property
// changes; the pixels are in Snapshot (see SKCanvasView).
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace SkiaSharp.Extended.Iconify
{
    public class SKGlyphIcon : SKCanvasView
    {
        public static readonly BindableProperty GlyphProperty = BindableProperty.Create(
            nameof(Glyph), typeof(string), typeof(SKGlyphIcon), null, propertyChanged: Repaint);

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(
            nameof(FontFamily), typeof(string), typeof(SKGlyphIcon), null, propertyChanged: Repaint);

        public static readonly BindableProperty FillColorProperty = BindableProperty.Create(
            nameof(FillColor), typeof(Color), typeof(SKGlyphIcon), Color.Black, propertyChanged: Repaint);

        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(
            nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(SKGlyphIcon), TextAlignment.Center, propertyChanged: Repaint);

        public static readonly BindableProperty FlipProperty = BindableProperty.Create(
            nameof(Flip), typeof(bool), typeof(SKGlyphIcon), false, propertyChanged: Repaint);

        public string Glyph
        {
            get { return (string)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        public TextAlignment VerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }

        public bool Flip
        {
            get { return (bool)GetValue(FlipProperty); }
            set { SetValue(FlipProperty, value); }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);

            if (!string.IsNullOrEmpty(Glyph))
            {
                var typeface = SKTextRunLookup.Instance.GetTypeface(FontFamily) ?? SKTypeface.FromFamilyName(FontFamily);
                using (var paint = new SKPaint { Typeface = typeface, TextSize = e.Info.Height, IsAntialias = true, Color = FillColor.ToSKColor() })
                {
                    var bounds = new SKRect();
                    paint.MeasureText(Glyph, ref bounds);

                    float y;
                    switch (VerticalTextAlignment)
                    {
                        case TextAlignment.Start:
                            y = -bounds.Top;
                            break;
                        case TextAlignment.End:
                            y = e.Info.Height - bounds.Bottom;
                            break;
                        default:
                            y = (e.Info.Height - bounds.Height) / 2 - bounds.Top;
                            break;
                    }
                    var x = (e.Info.Width - bounds.Width) / 2 - bounds.Left;

                    canvas.Save();
                    if (Flip)
                        canvas.Scale(-1, 1, e.Info.Width / 2f, 0);
                    canvas.DrawText(Glyph, x, y, paint);
                    canvas.Restore();
                }
            }

            base.OnPaintSurface(e);
        }

        static void Repaint(BindableObject bindable, object oldValue, object newValue)
        {
            ((SKGlyphIcon)bindable).InvalidateSurface();
        }
    }
}
