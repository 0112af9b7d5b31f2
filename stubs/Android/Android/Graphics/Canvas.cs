// Stand-in for the Android platform as Xamarin exposes it: Android.Graphics.Canvas, Paint and
// Typeface. Headless: drawing records nothing; text is measured at a fixed width per character.
using Java.Lang;

namespace Android.Graphics
{
    public class Canvas : Java.Lang.Object
    {
        public virtual void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }

        public virtual void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }

        public virtual void DrawText(ICharSequence text, int start, int end, float x, float y, Paint paint) { }
    }

    [System.Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }

        public Paint(PaintFlags flags) { }

        public virtual Color Color { get; set; }

        public virtual float StrokeWidth { get; set; }

        public virtual float TextSize { get; set; } = 12;

        public virtual void SetStyle(Style style) { }

        public virtual float MeasureText(string text)
        {
            // Each character counts as half the text size, so "abc" at the default size 12
            // measures 3 * 12 * 0.5 = 18. Android measures the real glyphs of the typeface.
            return text == null ? 0 : text.Length * TextSize * 0.5f;
        }

        public virtual float MeasureText(ICharSequence text, int start, int end)
        {
            return (end - start) * TextSize * 0.5f;
        }

        public class FontMetricsInt : Java.Lang.Object
        {
            public int Ascent;
            public int Bottom;
            public int Descent;
            public int Leading;
            public int Top;
        }

        public sealed class Style : Java.Lang.Object
        {
            readonly string name;

            Style(string name)
            {
                this.name = name;
            }

            public static Style Fill { get; } = new Style("FILL");

            public static Style Stroke { get; } = new Style("STROKE");

            public override string ToString()
            {
                return name;
            }
        }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(TypefaceStyle style)
        {
            Style = style;
        }

        public TypefaceStyle Style { get; private set; }

        public static Typeface Default { get; } = new Typeface(TypefaceStyle.Normal);

        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            // The family is ignored, and only the style is kept. Android derives the new typeface
            // from the given family.
            return new Typeface(style);
        }
    }
}
