// Stand-in for the Android platform as Xamarin exposes it: Android.App.Dialog. A shown dialog is in
// StandIn.Dialogs (the host prints it and presses its buttons); its content sits in a decor view.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly Context context;
        Window window;
        bool created;
        IDialogInterfaceOnDismissListener dismissListener;

        /// <summary>The root the dialog's content goes into.</summary>
        internal readonly DecorView Decor;

        public Dialog(Context context) : this(context, 0) { }

        public Dialog(Context context, int themeResId)
        {
            this.context = context;
            Decor = new DecorView(context);
            Cancelable = true;
        }

        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;

        public Context Context { get { return context; } }

        /// <summary>What an alert dialog shows beside its views (title, message, items, buttons); null for a plain dialog.</summary>
        public AlertController Alert { get; protected set; }

        /// <summary>The dialog's content root (the host prints and searches it).</summary>
        public ViewGroup ContentRoot { get { return Decor; } }

        public string Title { get; private set; }

        public bool Cancelable { get; private set; }

        public virtual bool IsShowing { get; private set; }

        public virtual Window Window { get { return window ?? (window = new PhoneWindow()); } }

        public LayoutInflater LayoutInflater { get { return LayoutInflater.From(context); } }

        public virtual void SetTitle(string title) { Title = title; if (Alert != null) Alert.Title = title; }

        public virtual void SetTitle(int titleId) { SetTitle(context.GetString(titleId)); }

        public virtual void SetCancelable(bool flag) { Cancelable = flag; }

        public virtual void SetCanceledOnTouchOutside(bool cancel) { }

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { dismissListener = listener; }

        public virtual void SetContentView(int layoutResID)
        {
            Decor.SetContent(layoutResID);
        }

        public virtual void SetContentView(View view)
        {
            Decor.SetContent(view);
        }

        public virtual View FindViewById(int id) { return Decor.FindViewById(id); }

        public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

        // An alert dialog (framework or V7) takes its title and content from its controller here.
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            if (Alert == null)
                return;
            SetTitle(Alert.Title);
            Alert.Install(this);
        }

        protected virtual void OnStart() { }

        protected virtual void OnStop() { }

        public virtual void OnBackPressed()
        {
            if (Cancelable)
                Cancel();
        }

        public virtual void Show()
        {
            if (IsShowing)
                return;
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            OnStart();
            IsShowing = true;
            StandIn.Dialogs.Add(this);
            var h = ShowEvent;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        public virtual void Hide()
        {
            IsShowing = false;
            StandIn.Dialogs.Remove(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            StandIn.Dialogs.Remove(this);
            OnStop();
            var h = DismissEvent;
            if (h != null)
                h(this, EventArgs.Empty);
            if (dismissListener != null)
                dismissListener.OnDismiss(this);
        }

        public virtual void Cancel()
        {
            Dismiss();
        }
    }
}
