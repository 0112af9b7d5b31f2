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

        public static Color Gray { get { return new Color(0x88, 0x88, 0x88); } }

        public static Color White { get { return new Color(255, 255, 255); } }

        // "#RRGGBB" or "#AARRGGBB", as Android parses it.
        public static Color ParseColor(string colorString)
        {
            // Only the "#" forms are accepted here, so a colour name such as "red" or "gray"
            // throws ArgumentException; Android also parses those names.
            if (colorString == null || !colorString.StartsWith("#") || (colorString.Length != 7 && colorString.Length != 9))
                throw new System.ArgumentException("Unknown color");
            var v = System.Convert.ToUInt32(colorString.Substring(1), 16);
            if (colorString.Length == 7)
                v |= 0xff000000;
            return new Color(unchecked((int)v));
        }

        public override string ToString()
        {
            return "#" + ToArgb().ToString("x8");
        }

        public static implicit operator int(Color color)
        {
            return color.ToArgb();
        }
    }
}
