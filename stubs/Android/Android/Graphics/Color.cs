// Stand-in for the Android platform as Xamarin exposes it: Android.Graphics.Color.
namespace Android.Graphics
{
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
        }

        public Color(int argb) : this((argb >> 16) & 0xff, (argb >> 8) & 0xff, argb & 0xff, (argb >> 24) & 0xff) { }

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(red, green, blue, alpha);
        }

        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public static implicit operator int(Color color)
        {
            return color.ToArgb();
        }
    }
}
