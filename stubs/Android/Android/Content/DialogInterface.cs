// Stand-in for the Android platform as Xamarin exposes it: Android.Content.IDialogInterface, its
// listeners, DialogClickEventArgs and DialogButtonType.
using System;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Declarations only: button ids, dialog and listener interfaces, and click arguments holding
    /// the id.
    /// </summary>
    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1,
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; private set; }
    }
}
