// Stand-in for the Android Support v7 library as Xamarin exposes it: Android.Support.V7.App.
// AppCompatDialog, AlertDialog and its Builder. The content is kept in the same AlertController as
// the framework AlertDialog's, so the host prints it and presses its buttons and items alike.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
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

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Alert.Title);
            Alert.Install(this);
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertController p;

            public Builder(Context context)
            {
                p = new AlertController(context);
            }

            string Text(int id) { return p.Context.GetString(id); }

            public virtual Builder SetTitle(int titleId) { p.Title = Text(titleId); return this; }
            public Builder SetTitle(string title) { p.Title = title; return this; }
            public virtual Builder SetMessage(int messageId) { p.Message = Text(messageId); return this; }
            public Builder SetMessage(string message) { p.Message = message; return this; }
            public virtual Builder SetView(View view) { p.View = view; return this; }
            public virtual Builder SetCancelable(bool cancelable) { p.Cancelable = cancelable; return this; }
            public virtual Builder SetOnDismissListener(IDialogInterfaceOnDismissListener onDismissListener) { p.DismissListener = onDismissListener; return this; }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Positive, Text(textId), handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Negative, Text(textId), handler); return this; }
            public virtual Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) { p.SetButton(DialogButtonType.Negative, Text(textId), listener); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Neutral, Text(textId), handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Neutral, text, handler); return this; }
            public virtual Builder SetNeutralButton(int textId, IDialogInterfaceOnClickListener listener) { p.SetButton(DialogButtonType.Neutral, Text(textId), listener); return this; }

            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) { p.SetItems(p.Context.Resources.GetStringArray(itemsId), handler); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { p.SetItems(items, handler); return this; }
            public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) { p.SetSingleChoiceItems(p.Context.Resources.GetStringArray(itemsId), checkedItem, handler); return this; }

            public virtual AlertDialog Create() { return new AlertDialog(p); }

            public virtual AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }
}
