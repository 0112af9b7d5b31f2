// Stand-in for the Android Support v7 library as Xamarin exposes it: Android.Support.V7.App.
// AppCompatDialog, AlertDialog and its Builder. The content is kept in the same AlertController as
// the framework AlertDialog's, so the host prints it and presses its buttons and items alike.
using Android.App;
using Android.Content;
using Android.Widget;

namespace Android.Support.V7.App
{
    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }

        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
    }

    public class AlertDialog : AppCompatDialog
    {
        AlertDialog(AlertController alert) : base(alert.Context)
        {
            Alert = alert;
        }

        public virtual Button GetButton(int whichButton)
        {
            return Alert.GetButton(whichButton);
        }

        public class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }

            public override AlertDialog Create() { return new AlertDialog(P); }
        }
    }
}
