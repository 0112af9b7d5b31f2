// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.Graphics.
// Drawable.DrawableCompat (the drawable keeps the tint it is given).
namespace Android.Support.V4.Graphics.Drawable
{
    public class DrawableCompat : Java.Lang.Object
    {
        public static global::Android.Graphics.Drawables.Drawable Wrap(global::Android.Graphics.Drawables.Drawable drawable)
        {
            return drawable;
        }

        public static void SetTint(global::Android.Graphics.Drawables.Drawable drawable, int tint)
        {
            drawable.Tint = tint;
        }
    }
}
