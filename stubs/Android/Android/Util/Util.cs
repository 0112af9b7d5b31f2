// Stand-in for the Android platform as Xamarin exposes it: Android.Util.Log (to standard error),
// DisplayMetrics, TypedValue and AndroidRuntimeException.
using System;

namespace Android.Util
{
    public sealed class Log
    {
        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            // Always returns 0, where Android's Log methods return the number of bytes written.
            return 0;
        }

        public static int Verbose(string tag, string msg) { return Write("V", tag, msg); }
        public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
        public static int Info(string tag, string msg) { return Write("I", tag, msg); }
        public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
        public static int Error(string tag, string msg) { return Write("E", tag, msg); }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public int DensityDpi { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        /// <summary>
        /// Derived from DensityDpi, whereas Android's Xdpi holds the screen's exact physical pixels
        /// per inch across, which can differ from the density bucket.
        /// </summary>
        public float Xdpi { get { return DensityDpi; } }

        public void SetTo(DisplayMetrics o)
        {
            Density = o.Density; ScaledDensity = o.ScaledDensity; DensityDpi = o.DensityDpi; WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels;
        }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }

    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException(string message) : base(message) { }
    }
}
