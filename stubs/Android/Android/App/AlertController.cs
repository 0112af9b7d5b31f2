// Stand-in for the Android platform as Xamarin exposes it: what an alert dialog holds (title,
// message, items, custom view, buttons) and does when a button or item is pressed. The framework
// AlertDialog and the support V7 one both keep their content here, so the host prints and presses
// them alike.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
    }

    public class AlertController
    {
        readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();
        readonly Dictionary<int, Action<IDialogInterface>> buttonActions = new Dictionary<int, Action<IDialogInterface>>();
        Action<IDialogInterface, int> itemAction;

        public AlertController(Context context) { Context = context; }

        public Context Context { get; private set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public View View { get; set; }
        public string[] Items { get; set; }
        public ChoiceMode ChoiceMode { get; set; }
        public int CheckedItem { get; set; } = -1;
        public bool Cancelable { get; set; } = true;
        public IDialogInterfaceOnDismissListener DismissListener { get; set; }

        public void SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButton(which, text, handler == null ? null : (Action<IDialogInterface>)(d => handler(d, new DialogClickEventArgs((int)which))));
        }

        public void SetButton(DialogButtonType which, string text, IDialogInterfaceOnClickListener listener)
        {
            SetButton(which, text, listener == null ? null : (Action<IDialogInterface>)(d => listener.OnClick(d, (int)which)));
        }

        void SetButton(DialogButtonType which, string text, Action<IDialogInterface> action)
        {
            buttons[(int)which] = new Button(Context) { Text = text };
            buttonActions[(int)which] = action;
        }

        public void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
        {
            Items = items;
            ChoiceMode = ChoiceMode.None;
            itemAction = handler == null ? null : (Action<IDialogInterface, int>)((d, i) => handler(d, new DialogClickEventArgs(i)));
        }

        public void SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
        {
            SetItems(items, handler);
            ChoiceMode = ChoiceMode.Single;
            CheckedItem = checkedItem;
        }

        /// <summary>The positive (-1), negative (-2) or neutral (-3) button, once the dialog is created.</summary>
        public Button GetButton(int whichButton)
        {
            Button b;
            return buttons.TryGetValue(whichButton, out b) ? b : null;
        }

        /// <summary>Puts the content into the dialog and wires the buttons (called when it is created).</summary>
        public void Install(Dialog dialog)
        {
            dialog.SetCancelable(Cancelable);
            if (DismissListener != null)
                dialog.SetOnDismissListener(DismissListener);
            // A view that already has a parent is silently left out here, whereas on Android
            // adding it to the dialog throws IllegalStateException because the child already has a
            // parent.
            if (View != null && View.Parent == null)
                dialog.ContentRoot.AddView(View);
            foreach (var kv in buttons)
            {
                var action = buttonActions[kv.Key];
                kv.Value.SetClickAction(() =>
                {
                    if (action != null)
                        action(dialog);
                    dialog.Dismiss();
                });
            }
        }

        /// <summary>Presses "positive", "negative", "neutral" or an item's index; returns an error text or null.</summary>
        public string Press(Dialog dialog, string which)
        {
            int index;
            if (int.TryParse(which, out index))
            {
                if (Items == null || index < 0 || index >= Items.Length)
                    return "the dialog has no item " + which;
                bool single = ChoiceMode == ChoiceMode.Single;
                if (single)
                    CheckedItem = index;
                if (itemAction != null)
                    itemAction(dialog, index);
                if (!single)
                    dialog.Dismiss();
                return null;
            }
            DialogButtonType type;
            if (!Enum.TryParse(which, true, out type))
                return "no such dialog button: " + which;
            var button = GetButton((int)type);
            if (button == null || button.Visibility != ViewStates.Visible)
                return "the dialog has no " + which.ToLowerInvariant() + " button";
            if (!button.Enabled)
                return "the dialog's " + which.ToLowerInvariant() + " button is disabled";
            button.PerformClick();
            return null;
        }

        /// <summary>Lines describing the title, message, items and buttons.</summary>
        public IEnumerable<string> Describe()
        {
            if (!string.IsNullOrEmpty(Title))
                yield return "title: " + Title;
            if (!string.IsNullOrEmpty(Message))
                yield return "message: " + Message;
            for (int i = 0; Items != null && i < Items.Length; i++)
            {
                string mark = ChoiceMode == ChoiceMode.Single ? (i == CheckedItem ? "(*) " : "( ) ") : "";
                yield return "item " + i + ": " + mark + Items[i];
            }
            foreach (var kv in buttons.OrderByDescending(k => k.Key))
                if (kv.Value.Visibility == ViewStates.Visible)
                    yield return "button " + ((DialogButtonType)kv.Key).ToString().ToLowerInvariant() + ": " + kv.Value.Text + (kv.Value.Enabled ? "" : " (disabled)");
        }
    }

    /// <summary>
    /// What the framework and the support V7 AlertDialog.Builder do alike: each call sets the
    /// content in the controller and returns the builder; Create makes the builder's own dialog.
    /// </summary>
    public abstract class AlertBuilder<TBuilder, TDialog> : Java.Lang.Object
        where TBuilder : AlertBuilder<TBuilder, TDialog> where TDialog : Dialog
    {
        internal readonly AlertController P;

        protected AlertBuilder(Context context) { P = new AlertController(context); }

        public Context Context { get { return P.Context; } }

        string Text(int id) { return P.Context.GetString(id); }

        TBuilder Set(Action set) { set(); return (TBuilder)this; }

        public virtual TBuilder SetTitle(int titleId) { return Set(() => P.Title = Text(titleId)); }
        public TBuilder SetTitle(string title) { return Set(() => P.Title = title); }
        public virtual TBuilder SetMessage(int messageId) { return Set(() => P.Message = Text(messageId)); }
        public TBuilder SetMessage(string message) { return Set(() => P.Message = message); }
        public virtual TBuilder SetView(View view) { return Set(() => P.View = view); }
        public virtual TBuilder SetCancelable(bool cancelable) { return Set(() => P.Cancelable = cancelable); }
        public virtual TBuilder SetOnDismissListener(IDialogInterfaceOnDismissListener l) { return Set(() => P.DismissListener = l); }

        public TBuilder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(Text(textId), handler); }
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Set(() => P.SetButton(DialogButtonType.Positive, text, handler)); }
        public virtual TBuilder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) { return Set(() => P.SetButton(DialogButtonType.Positive, Text(textId), listener)); }
        public TBuilder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(Text(textId), handler); }
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Set(() => P.SetButton(DialogButtonType.Negative, text, handler)); }
        public virtual TBuilder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) { return SetNegativeButton(Text(textId), listener); }
        public TBuilder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { return Set(() => P.SetButton(DialogButtonType.Negative, text, listener)); }
        public TBuilder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNeutralButton(Text(textId), handler); }
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { return Set(() => P.SetButton(DialogButtonType.Neutral, text, handler)); }
        public virtual TBuilder SetNeutralButton(int textId, IDialogInterfaceOnClickListener listener) { return Set(() => P.SetButton(DialogButtonType.Neutral, Text(textId), listener)); }

        public TBuilder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) { return SetItems(P.Context.Resources.GetStringArray(itemsId), handler); }
        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { return Set(() => P.SetItems(items, handler)); }
        public TBuilder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) { return SetSingleChoiceItems(P.Context.Resources.GetStringArray(itemsId), checkedItem, handler); }
        public TBuilder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { return Set(() => P.SetSingleChoiceItems(items, checkedItem, handler)); }

        public abstract TDialog Create();

        public virtual TDialog Show()
        {
            var d = Create();
            d.Show();
            return d;
        }
    }
}
