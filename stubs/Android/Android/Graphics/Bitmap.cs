// Stand-in for the Android platform as Xamarin exposes it: Android.Graphics.Bitmap and BitmapFactory
// (a bitmap is only a size; nothing is decoded or drawn).
using Android.Content.Res;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        public Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public void Recycle() { }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        // Headless: every resource decodes to a 48x48 bitmap (a thumb-sized image at mdpi).
        public static Bitmap DecodeResource(Resources res, int id)
        {
            return new Bitmap(48, 48);
        }
    }

    public enum Format
    {
        Rgba8888 = 1
    }
}
