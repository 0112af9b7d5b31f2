using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Com.TorsaRex.Android.Views
{
    public class DailyScheduleEventArgs : EventArgs
    {
        /// <summary>
        /// The entry tapped or dragged; null for a tap on empty space.
        /// </summary>
        public View View { get; set; }
        /// <summary>
        /// Minute of the day, on the 15-minute grid of the week schedule.
        /// </summary>
        public int Minute { get; set; }
        public bool Dragging { get; set; }
    }

    /// <summary>
    /// One day as a column from 00:00 at the top to 24:00 at the bottom; each child sits at the
    /// minute of its LayoutParams. A tap raises Tap (with the entry under it, if any); dragging an
    /// entry moves it and raises Drag while dragging and once more with Dragging false.
    /// </summary>
    public class DailyScheduleView : ViewGroup
    {
        public event EventHandler<DailyScheduleEventArgs> Tap;
        public event EventHandler<DailyScheduleEventArgs> Drag;

        private const int MinutesPerDay = 24 * 60;
        private const int Step = 15;

        private View pressedView;
        private float mDownMotionY;
        private bool mIsDragging;
        private int mScaledTouchSlop;

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public int minute;

            public LayoutParams(int minute)
                : base(MatchParent, WrapContent)
            {
                this.minute = minute;
            }

            public LayoutParams(ViewGroup.LayoutParams source)
                : base(source)
            {
                this.minute = ((LayoutParams)source).minute;
            }
        }

        public DailyScheduleView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            mScaledTouchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        /// <summary>
        /// A tap at that minute of the day: on the entry at that minute, else on empty space.
        /// </summary>
        public void Seek(int minute)
        {
            if (!Enabled)
                return;
            minute = Snap(minute);
            View entry = null;
            for (int i = 0; i < ChildCount; i++)
                if (MinuteOf(GetChildAt(i)) == minute)
                    entry = GetChildAt(i);
            OnTap(entry, minute);
        }

        private void OnTap(View entry, int minute)
        {
            if (Tap != null)
                Tap(this, new DailyScheduleEventArgs { View = entry, Minute = entry != null ? MinuteOf(entry) : minute });
        }

        private void OnDrag(bool dragging)
        {
            if (Drag != null)
                Drag(this, new DailyScheduleEventArgs { View = pressedView, Minute = MinuteOf(pressedView), Dragging = dragging });
        }

        private static int MinuteOf(View v)
        {
            return ((LayoutParams)v.LayoutParameters).minute;
        }

        private static int Snap(int minute)
        {
            return Math.Max(0, Math.Min(MinutesPerDay - Step, (minute + Step / 2) / Step * Step));
        }

        private int YToMinute(float y)
        {
            var height = Height - PaddingTop - PaddingBottom;
            return height > 0 ? Snap((int)((y - PaddingTop) * MinutesPerDay / height)) : 0;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled)
                return false;

            MotionEventActions action = e.Action & (MotionEventActions)RangeSeekBar.InvalidPointerId;
            var y = e.GetY(0);
            if (action == MotionEventActions.Down)
            {
                mDownMotionY = y;
                pressedView = null;
                for (int i = 0; i < ChildCount; i++)
                    if (GetChildAt(i).Top <= y && y < GetChildAt(i).Bottom)
                        pressedView = GetChildAt(i);
                if (Parent != null)
                    Parent.RequestDisallowInterceptTouchEvent(true);
            }
            else if (action == MotionEventActions.Move)
            {
                if (pressedView != null && (mIsDragging || Math.Abs(y - mDownMotionY) > mScaledTouchSlop))
                {
                    mIsDragging = true;
                    var minute = YToMinute(y);
                    if (minute != MinuteOf(pressedView))
                    {
                        ((LayoutParams)pressedView.LayoutParameters).minute = minute;
                        RequestLayout();
                        OnDrag(true);
                    }
                }
            }
            else if (mIsDragging)
            {
                // Up or Cancel ends the drag where the entry is.
                mIsDragging = false;
                OnDrag(false);
            }
            else if (action == MotionEventActions.Up)
            {
                OnTap(pressedView, YToMinute(y));
            }
            return true;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            for (int i = 0; i < ChildCount; i++)
                GetChildAt(i).Measure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var height = b - t - PaddingTop - PaddingBottom;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                var top = PaddingTop + MinuteOf(child) * height / MinutesPerDay;
                child.Layout(PaddingLeft, top, r - l - PaddingRight, top + child.MeasuredHeight);
            }
        }
    }
}
