// Stand-in for the Android platform as Xamarin exposes it: Android.App.Fragment (the framework
// fragment, base of the preference fragments), attached to an activity by its host.
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; private set; }

        public Bundle Arguments { get; set; }

        public View View { get; private set; }

        public Resources Resources { get { return Resources.App; } }

        public string GetString(int resId) { return Resources.GetString(resId); }

        public void StartActivity(Intent intent) { Activity.StartActivity(intent); }

        public virtual void OnAttach(Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }

        /// <summary>Attaches the fragment to its activity and puts its view into the container, as a fragment transaction would.</summary>
        public void PerformAttach(Activity activity, ViewGroup container)
        {
            Activity = activity;
            OnAttach(activity);
            OnCreate(Arguments);
            View = OnCreateView(LayoutInflater.From(activity), container, null);
            if (View != null && container != null)
                container.AddView(View);
            OnActivityCreated(null);
            OnStart();
            OnResume();
        }

        /// <summary>Takes the fragment down and its view out of its container.</summary>
        public void PerformDetach()
        {
            OnPause();
            OnStop();
            if (View != null && View.Parent is ViewGroup)
                ((ViewGroup)View.Parent).RemoveView(View);
            OnDestroy();
            OnDetach();
            Activity = null;
        }
    }
}
