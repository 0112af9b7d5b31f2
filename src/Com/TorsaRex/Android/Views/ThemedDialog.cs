/*
 * A base DialogFragment that shows either as a dialog or, when IsFullScreen is true, as a fragment
 * placed over the activity's content with a back-stack entry. Dialog and view creation are sealed:
 * they wrap the context in DialogTheme and then hand off to OnCreateThemedDialog and
 * OnCreateThemedView. A null result from those falls back to the base DialogFragment behaviour.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Support.V7.App;
using Android.Support.V4.App;

namespace Com.TorsaRex.Android.Views
{
    public abstract class ThemedDialog : global::Android.Support.V4.App.DialogFragment
    {
        public ThemedDialog()
        {
            // Defaults to the runtime subclass name, so each dialog type gets its own tag.
            FragmentTag = GetType().Name;
        }

        public string FragmentTag { get; set; }

        public void Show(Activity activity)
        {
            if (IsFullScreen)
            {
                // Because of the cast, the activity passed in must be an AppCompatActivity, in
                // both branches.
                var transaction = ((AppCompatActivity) activity).SupportFragmentManager.BeginTransaction();
                transaction.SetTransition(global::Android.Support.V4.App.FragmentTransaction.TransitFragmentOpen); //frag trasition
                transaction.Add(global::Android.Resource.Id.Content, this, FragmentTag);
                transaction
                    .AddToBackStack(null)
                    .Commit();
            }
            else
                Show(((AppCompatActivity) activity).SupportFragmentManager, FragmentTag);
        }

        public override void Dismiss()
        {
            base.Dismiss();

            if (IsFullScreen && Activity != null)
            {
                // Full-screen instances were added with AddToBackStack, so popping the back stack
                // takes their entry off as well.
                Activity.SupportFragmentManager.PopBackStack();
            }
        }

        public sealed override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var theme = new ContextThemeWrapper(Activity, DialogTheme);
            var dialog = OnCreateThemedDialog(theme, savedInstanceState);
            if (dialog != null)
                return dialog;

            return base.OnCreateDialog(savedInstanceState);
        }

        public sealed override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Layouts inflate with DialogTheme applied over the context of the inflater passed in.
            var themedInflater = LayoutInflater.From(new ContextThemeWrapper(inflater.Context, DialogTheme));
            var view = OnCreateThemedView(themedInflater, container, savedInstanceState);
            if (view != null)
                return view;

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        protected virtual bool IsFullScreen
        {
            get
            {
                return false;
            }
        }
        protected virtual int DialogTheme
        {
            get { return Resource.Style.DialogTheme;  }
        }

        protected virtual Dialog OnCreateThemedDialog(ContextThemeWrapper c, Bundle savedInstanceState)
        {
            return null;
        }

        protected virtual View OnCreateThemedView(LayoutInflater themedInflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

    }
}
