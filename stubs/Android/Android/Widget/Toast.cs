// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.Toast, printed as a line
// when shown.
using Android.Content;
using Android.Runtime;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly Context context;
        string text;

        public Toast(Context context) { this.context = context; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context) { text = text, Duration = duration };
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return MakeText(context, context.GetString(resId), duration);
        }

        public ToastLength Duration { get; set; }

        public void SetText(string s) { text = s; }

        public virtual void SetText(int resId) { text = context.GetString(resId); }

        public virtual void Show()
        {
            StandIn.Print("toast: " + text);
        }

        /// <summary>
        /// Does nothing here; Android hides the toast if shown or drops it if still queued.
        /// </summary>
        public virtual void Cancel() { }
    }
}
