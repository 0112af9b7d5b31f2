// Stand-in for the Android platform as Xamarin exposes it: Android.App.AlertDialog and its Builder,
// and ProgressDialog.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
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

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Alert.Title);
            Alert.Install(this);
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertController p;

            public Builder(Context context) : this(context, 0) { }

            public Builder(Context context, int themeResId) { p = new AlertController(context); }

            public Context Context { get { return p.Context; } }

            string Text(int id) { return p.Context.GetString(id); }

            public virtual Builder SetTitle(int titleId) { p.Title = Text(titleId); return this; }
            public Builder SetTitle(string title) { p.Title = title; return this; }
            public virtual Builder SetMessage(int messageId) { p.Message = Text(messageId); return this; }
            public Builder SetMessage(string message) { p.Message = message; return this; }
            public virtual Builder SetView(View view) { p.View = view; return this; }
            public virtual Builder SetCancelable(bool cancelable) { p.Cancelable = cancelable; return this; }
            public virtual Builder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { p.DismissListener = l; return this; }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Positive, Text(textId), handler); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Positive, text, handler); return this; }
            public virtual Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) { p.SetButton(DialogButtonType.Positive, Text(textId), listener); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Negative, Text(textId), handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Negative, text, handler); return this; }
            public virtual Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) { p.SetButton(DialogButtonType.Negative, Text(textId), listener); return this; }
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { p.SetButton(DialogButtonType.Negative, text, listener); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Neutral, Text(textId), handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { p.SetButton(DialogButtonType.Neutral, text, handler); return this; }

            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) { p.SetItems(p.Context.Resources.GetStringArray(itemsId), handler); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { p.SetItems(items, handler); return this; }
            public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) { p.SetSingleChoiceItems(p.Context.Resources.GetStringArray(itemsId), checkedItem, handler); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { p.SetSingleChoiceItems(items, checkedItem, handler); return this; }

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
