// Stand-in for the Xamarin Google Analytics v3 binding (EasyTracker screen tracking). Calls are
// accepted and nothing is sent.
using Android.App;
using Android.Content;

namespace Xamarin.GoogleAnalyticsV3.Tracking
{
    public class EasyTracker : Java.Lang.Object
    {
        static readonly EasyTracker instance = new EasyTracker();

        public static EasyTracker GetInstance(Context ctx)
        {
            return instance;
        }

        public virtual void ActivityStart(Activity activity) { }

        public virtual void ActivityStop(Activity activity) { }
    }
}
