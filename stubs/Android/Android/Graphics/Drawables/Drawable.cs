// Stand-in for the Android platform as Xamarin exposes it: Android.Graphics.Drawables.Drawable,
// GradientDrawable and ColorDrawable. A drawable keeps its level, color, tint and the resource
// it came from; nothing is drawn.
using Android.Graphics;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        // The Resources.Drawable id this drawable was loaded from (0 when made in code).
        public int ResourceId { get; set; }

        public int Level { get; private set; }

        public int? Tint { get; internal set; }

        public virtual Drawable Current { get { return this; } }

        public virtual int IntrinsicWidth { get { return -1; } }

        public virtual int IntrinsicHeight { get { return -1; } }

        public virtual Drawable Mutate()
        {
            return this;
        }

        public bool SetLevel(int level)
        {
            if (Level == level)
                return false;
            Level = level;
            return true;
        }
    }

    public class GradientDrawable : Drawable
    {
        public GradientDrawable() { }

        public int Color { get; private set; }

        public virtual void SetColor(int argb)
        {
            Color = argb;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public virtual Color Color { get; set; }
    }
}
