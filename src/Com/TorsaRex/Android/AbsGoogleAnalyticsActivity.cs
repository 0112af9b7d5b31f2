using Android.OS;
using Android.Support.V7.App;

namespace Com.TorsaRex.Android
{
    /// <summary>
    /// Base class of all activities. Sends Analytics events.
    /// </summary>
    public abstract class AbsGoogleAnalyticsActivity : AppCompatActivity
    {
        /// <summary>
        /// Called when the activity is starting.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // EasyTracker counts a screen view from ActivityStart, so every activity deriving from
            // this class is reported without code of its own.
            Xamarin.GoogleAnalyticsV3.Tracking.EasyTracker.GetInstance(this).ActivityStart(this);
        }

        /// <summary>
        /// Called when the activity is finished.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            // ActivityStop pairs with the ActivityStart call in OnStart and ends the tracked visit
            // of this activity.
            Xamarin.GoogleAnalyticsV3.Tracking.EasyTracker.GetInstance(this).ActivityStop(this);
        }
    }
}
