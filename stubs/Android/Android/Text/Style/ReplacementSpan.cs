// Stand-in for the Android platform as Xamarin exposes it: Android.Text.Style.ReplacementSpan and
// its bases.
using Android.Graphics;
using Java.Lang;

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
    }

    public abstract class ReplacementSpan : MetricAffectingSpan
    {
        public abstract void Draw(Canvas canvas, ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint);

        public abstract int GetSize(Paint paint, ICharSequence text, int start, int end, Paint.FontMetricsInt fm);
    }
}
