// Stand-in for Syncfusion's drawing types (Syncfusion.Drawing, in Syncfusion.Pdf), which no
// registry here serves: a colour, and points, sizes and rectangles in PDF points.
namespace Syncfusion.Drawing
{
    /// <summary>
    /// Plain structs for an ARGB colour and float points, sizes and rectangles; FromArgb and the
    /// named colours give opaque colours (alpha 255).
    /// </summary>
    public struct Color
    {
        Color(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public byte A { get; }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public static Color Black => new Color(255, 0, 0, 0);

        public static Color LightGray => new Color(255, 211, 211, 211);

        /// <summary>
        /// An opaque colour.
        /// </summary>
        public static Color FromArgb(int red, int green, int blue)
        {
            return new Color(255, (byte)red, (byte)green, (byte)blue);
        }
    }

    public struct PointF
    {
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }

    public struct SizeF
    {
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }

        public float Height { get; set; }
    }

    public struct RectangleF
    {
        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }
    }
}
