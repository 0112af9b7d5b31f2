// Stand-in for the Android platform as Xamarin exposes it: Android.App.AlertDialog and its Builder,
// and ProgressDialog.
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : this(context, 0) { }

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
            Alert = new AlertController(context);
        }

        internal AlertDialog(AlertController alert) : base(alert.Context)
        {
            Alert = alert;
        }

        public Button GetButton(int whichButton) { return Alert.GetButton(whichButton); }

        public class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : this(context, 0) { }

            public Builder(Context context, int themeResId) : base(context) { }

            public override AlertDialog Create() { return new AlertDialog(P); }
        }
    }
}

namespace Android.App
{
    /// <summary>An alert dialog with a spinner (the host shows its title and message).</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public ProgressDialog(Context context, int theme) : base(context, theme) { }

        public bool Indeterminate { get; set; }
    }
}
