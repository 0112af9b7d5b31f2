// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.App.Fragment.
// A fragment is moved through its lifecycle by its FragmentManager as its activity moves (created,
// started, resumed and back down); its OnCreateView result goes into its container view.
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = global::Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        internal const int Initial = 0, Created = 1, Started = 2, Resumed = 3;

        internal int State;
        internal ViewGroup Container;

        public Fragment() { }

        public FragmentActivity Activity { get; internal set; }

        public virtual Bundle Arguments { get; set; }

        public virtual View View { get; internal set; }

        public string Tag { get; internal set; }

        // The id of the container the fragment was added to (0 when it has none).
        public int Id { get; internal set; }

        public FragmentManager FragmentManager { get; internal set; }

        public Resources Resources { get { return RequireActivity().Resources; } }

        FragmentActivity RequireActivity()
        {
            if (Activity == null)
                throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to Activity");
            return Activity;
        }

        public string GetString(int resId)
        {
            return RequireActivity().GetString(resId);
        }

        public string GetString(int resId, params Java.Lang.Object[] formatArgs)
        {
            return RequireActivity().GetString(resId, formatArgs);
        }

        public virtual void StartActivity(Intent intent)
        {
            RequireActivity().StartActivity(intent);
        }

        public static Fragment Instantiate(Context context, string fname)
        {
            return Instantiate(context, fname, null);
        }

        // The class name is a Java name (Java.Lang.Class.FromType(t).Name) or a .NET full name.
        public static Fragment Instantiate(Context context, string fname, Bundle args)
        {
            var type = Java.Lang.Class.TypeByName(fname);
            if (type == null || !typeof(Fragment).IsAssignableFrom(type))
                throw new InstantiationException("Unable to instantiate fragment " + fname + ": make sure class name exists, is public, and has an empty constructor that is public");
            var fragment = (Fragment)Activator.CreateInstance(type);
            if (args != null)
                fragment.Arguments = args;
            return fragment;
        }

        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }

        /// <summary>Moves the fragment up or down its lifecycle to <paramref name="target"/>, in Android's order.</summary>
        internal void MoveToState(int target)
        {
            while (State < target)
            {
                switch (State)
                {
                    // Compressed here: attach, create and the view come in one step, every
                    // callback gets a null Bundle, and there are no OnActivityCreated,
                    // OnViewCreated or OnDestroyView calls as in the support library.
                    case Initial:
                        OnAttach(Activity);
                        OnCreate(null);
                        CreateView();
                        OnViewStateRestored(null);
                        break;
                    case Created:
                        PerformStart();
                        break;
                    case Started:
                        OnResume();
                        break;
                }
                State++;
            }
            while (State > target)
            {
                State--;
                switch (State)
                {
                    case Started:
                        OnPause();
                        break;
                    case Created:
                        PerformStop();
                        break;
                    case Initial:
                        DestroyView();
                        OnDestroy();
                        OnDetach();
                        Activity = null;
                        break;
                }
            }
        }

        internal virtual void PerformStart()
        {
            OnStart();
        }

        internal virtual void PerformStop()
        {
            OnStop();
        }

        internal virtual void CreateView()
        {
            View = OnCreateView(LayoutInflater.From(Activity), Container, null);
            if (View != null && Container != null)
                Container.AddView(View);
        }

        internal virtual void DestroyView()
        {
            if (View != null && View.Parent is ViewGroup)
                ((ViewGroup)View.Parent).RemoveView(View);
            View = null;
        }

        public class InstantiationException : Java.Lang.RuntimeException
        {
            public InstantiationException(string message) : base(message) { }
        }
    }
}
