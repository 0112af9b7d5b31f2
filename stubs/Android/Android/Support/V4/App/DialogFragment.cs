// Stand-in for the Android Support v4 library as Xamarin exposes it: Android.Support.V4.App.
// DialogFragment. Shown with Show(manager, tag), it shows OnCreateDialog's dialog (with
// OnCreateView's view as its content, if any) while started; added to a container instead, it is
// a plain fragment. Dismissing the dialog, from code or from the host, removes the fragment.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = global::Android.Views.View;

    public class DialogFragment : Fragment
    {
        bool dismissed;

        public DialogFragment() { }

        public virtual Dialog Dialog { get; private set; }

        // As on Android: a dialog fragment shows a dialog unless it was added to a container.
        public bool ShowsDialog { get { return Id == 0; } }

        public virtual void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual void Dismiss()
        {
            if (dismissed)
                return;
            dismissed = true;
            if (Dialog != null)
                Dialog.Dismiss();
            if (FragmentManager != null)
                FragmentManager.BeginTransaction().Remove(this).Commit();
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            Dismiss();
        }

        internal override void CreateView()
        {
            if (!ShowsDialog)
            {
                base.CreateView();
                return;
            }
            Dialog = OnCreateDialog(null);
            View = OnCreateView(LayoutInflater.From(Activity), null, null);
            if (View != null)
                Dialog.SetContentView(View);
            Dialog.DismissEvent += (s, e) => OnDismiss(Dialog);
        }

        internal override void PerformStart()
        {
            base.PerformStart();
            if (Dialog != null)
                Dialog.Show();
        }

        internal override void PerformStop()
        {
            if (Dialog != null)
                Dialog.Hide();
            base.PerformStop();
        }

        internal override void DestroyView()
        {
            var dialog = Dialog;
            if (dialog != null)
            {
                dismissed = true;
                dialog.Dismiss();
                Dialog = null;
            }
            base.DestroyView();
        }
    }
}
