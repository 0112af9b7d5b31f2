using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Com.TorsaRex.Android.Views
{
    /// <summary>
    /// Base of the drawn controls that take a value by dragging (KnobView, HueKnobView, BlindView).
    /// The touch handling follows RangeSeekBar: a move counts as a drag once it passes the touch
    /// slop, a touch up that never did is a tap to that point, and each drag ends with one more
    /// value event with IsBeingDragged false, so the screens send the value on release only.
    /// </summary>
    public abstract class AbsDragView : View
    {
        protected readonly Paint paint = new Paint(PaintFlags.AntiAlias);

        private float mDownMotionX;
        private float mDownMotionY;
        private int mActivePointerId = RangeSeekBar.InvalidPointerId;
        private int mScaledTouchSlop;

        protected AbsDragView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            mScaledTouchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        public bool IsBeingDragged { get; private set; }

        /// <summary>
        /// Moves the value to the touch point, raising the value event if it changes.
        /// </summary>
        protected abstract void TrackTouch(float x, float y);

        /// <summary>
        /// Sets the value as a drag would, kept within the view's range, and raises the value event.
        /// </summary>
        protected abstract void DragTo(int value);

        protected abstract void RaiseValueChanged();

        /// <summary>
        /// Called when a drag starts, before the first value event.
        /// </summary>
        protected virtual void OnStartTrackingTouch()
        { }

        /// <summary>
        /// A finished drag to the value: the value event while dragging, then once more on release.
        /// </summary>
        public void Seek(int value)
        {
            StartDrag();
            DragTo(value);
            StopDrag();
        }

        private void StartDrag()
        {
            IsBeingDragged = true;
            Pressed = true;
            OnStartTrackingTouch();
        }

        private void StopDrag()
        {
            IsBeingDragged = false;
            Pressed = false;
            RaiseValueChanged();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!this.Enabled)
                return false;

            MotionEventActions action = e.Action & (MotionEventActions)RangeSeekBar.InvalidPointerId;
            if (action == MotionEventActions.Down)
            {
                mActivePointerId = e.GetPointerId(e.PointerCount - 1);
                var downIndex = e.FindPointerIndex(mActivePointerId);
                mDownMotionX = e.GetX(downIndex);
                mDownMotionY = e.GetY(downIndex);
                // A scrolling parent must not take the gesture over.
                if (Parent != null)
                    Parent.RequestDisallowInterceptTouchEvent(true);
                return true;
            }
            if (action == MotionEventActions.Cancel)
            {
                // Cancel ends the drag without reporting, as in RangeSeekBar.
                IsBeingDragged = false;
                Pressed = false;
                return true;
            }

            var pointerIndex = e.FindPointerIndex(mActivePointerId);
            var x = e.GetX(pointerIndex);
            var y = e.GetY(pointerIndex);
            if (action == MotionEventActions.Move)
            {
                if (!IsBeingDragged && Math.Abs(x - mDownMotionX) + Math.Abs(y - mDownMotionY) > mScaledTouchSlop)
                    StartDrag();
                if (IsBeingDragged)
                    TrackTouch(x, y);
            }
            else if (action == MotionEventActions.Up)
            {
                // A touch up that never passed the slop is a tap to that point.
                if (!IsBeingDragged)
                    StartDrag();
                TrackTouch(x, y);
                StopDrag();
            }
            return true;
        }

        /// <summary>
        /// Draws a line from the center, at the given angle in degrees (clockwise from 3 o'clock).
        /// </summary>
        protected void DrawPointer(Canvas canvas, double degrees, float length)
        {
            var radians = degrees * Math.PI / 180;
            paint.StrokeWidth = 4;
            canvas.DrawLine(Width / 2f, Height / 2f, Width / 2f + (float)(Math.Cos(radians) * length), Height / 2f + (float)(Math.Sin(radians) * length), paint);
        }

        protected float Radius
        {
            get { return Math.Min(Width, Height) / 2f; }
        }
    }
}
