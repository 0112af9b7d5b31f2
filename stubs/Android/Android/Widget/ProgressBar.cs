// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.ProgressBar, AbsSeekBar
// and SeekBar. Progress stays within 0..Max; a seek bar raises ProgressChanged when its progress
// changes, with FromUser true only when the user moved it (Seek, which the host calls).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ProgressBar : View
    {
        int max = 100;
        int progress;

        public ProgressBar(Context context) : base(context) { }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual int Max
        {
            get { return max; }
            set
            {
                max = Math.Max(0, value);
                if (progress > max)
                    SetProgress(max, false);
            }
        }

        public virtual int Progress
        {
            get { return progress; }
            set { SetProgress(value, false); }
        }

        internal void SetProgress(int value, bool fromUser)
        {
            value = Math.Max(0, Math.Min(max, value));
            if (value == progress)
                return;
            progress = value;
            OnProgressRefresh(fromUser);
        }

        internal virtual void OnProgressRefresh(bool fromUser) { }
    }

    public abstract class AbsSeekBar : ProgressBar
    {
        public AbsSeekBar(Context context) : base(context) { }

        public AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public AbsSeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context) { }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public SeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        /// <summary>
        /// The user drags the thumb to <paramref name="progress"/> and lets go (the host's `seek`):
        /// ProgressChanged with FromUser, then StopTrackingTouch. A disabled bar
        /// does not move.
        /// </summary>
        public bool Seek(int progress)
        {
            // Android raises StartTrackingTouch when a drag begins, before ProgressChanged; Seek
            // raises no such event.
            if (!Enabled)
                return false;
            SetProgress(progress, true);
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
            return true;
        }

        internal override void OnProgressRefresh(bool fromUser)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; private set; }

            public int Progress { get; private set; }

            public bool FromUser { get; private set; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar)
            {
                SeekBar = seekBar;
            }

            public SeekBar SeekBar { get; private set; }
        }
    }
}
