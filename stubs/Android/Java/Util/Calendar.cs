// Stand-in for the Android platform as Xamarin exposes it: Java.Util.Calendar and Locale. The time
// is the host's clock (Android.OS.SystemClock.CurrentTimeMillis), so `wait` moves it too.
namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        public static Locale Default { get; set; } = new Locale();
    }

    public abstract class Calendar : Java.Lang.Object
    {
        public virtual long TimeInMillis { get; set; }

        public static Calendar GetInstance(Locale aLocale)
        {
            return new GregorianCalendar { TimeInMillis = Android.OS.SystemClock.CurrentTimeMillis() };
        }
    }

    public class GregorianCalendar : Calendar
    {
    }
}
