// Stand-in for the Android platform as Xamarin exposes it: Android.App.Fragment (the framework
// fragment, base of the preference fragments), attached to an activity by its host.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; private set; }

        public View View { get; private set; }

        public void StartActivity(Intent intent) { Activity.StartActivity(intent); }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }

        /// <summary>Attaches the fragment to its activity and puts its view into the container, as a fragment transaction would.</summary>
        internal void PerformAttach(Activity activity, ViewGroup container)
        {
            Activity = activity;
            OnCreate(null);
            View = OnCreateView(LayoutInflater.From(activity), container, null);
            if (View != null && container != null)
                container.AddView(View);
        }

        /// <summary>Takes the fragment down and its view out of its container.</summary>
        internal void PerformDetach()
        {
            if (View != null && View.Parent is ViewGroup)
                ((ViewGroup)View.Parent).RemoveView(View);
            Activity = null;
        }
    }
}
