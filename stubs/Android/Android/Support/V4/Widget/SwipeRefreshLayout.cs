// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.Widget.
// SwipeRefreshLayout. PullToRefresh is the user's pull: it shows the spinner (Refreshing) and
// tells the listener and the Refresh event.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
    using View = global::Android.Views.View;

    public class SwipeRefreshLayout : ViewGroup
    {
        IOnRefreshListener listener;

        public SwipeRefreshLayout(Context context) : base(context) { }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler Refresh;

        public virtual bool Refreshing { get; set; }

        public virtual void SetOnRefreshListener(IOnRefreshListener listener)
        {
            this.listener = listener;
        }

        /// <summary>The user pulls the content down; false when disabled or already refreshing.</summary>
        public bool PullToRefresh()
        {
            if (!Enabled || Refreshing)
                return false;
            Refreshing = true;
            if (listener != null)
                listener.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public interface IOnRefreshListener : IJavaObject
        {
            void OnRefresh();
        }
    }
}
