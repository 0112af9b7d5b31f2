/*
 * Draws a horizontal bar with two draggable thumbs that select an integer range from 0 to Max.
 * Both thumbs are stored as normalized positions between 0 and 1, snapped to steps of 1/Max and
 * kept in order by the two setters; screen coordinates, integer values and saved state are
 * converted to and from these. Touch handling picks a thumb, moves it with the active pointer, and
 * reports the range through both the RangeChanged event and an optional listener, either on
 * release or on every move when NotifyWhileDragging is set.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace Com.TorsaRex.Android.Views
{
    public class RangeSeekBar : ImageView
    {
        /// <summary>
        /// Carries the selected range as integers in 0..Max, already rounded from the normalized
        /// positions.
        /// </summary>
        public class RangeChangedEventArgs : EventArgs
        {
            public readonly int MinValue;
            public readonly int MaxValue;

            public RangeChangedEventArgs(int minValue, int maxValue)
            {
                this.MinValue = minValue;
                this.MaxValue = maxValue;
            }
        }

        public event EventHandler<RangeChangedEventArgs> RangeChanged;

        /// <summary>
        /// Callback alternative to RangeChanged; OnRangeChanged calls it after the event, with the
        /// same values.
        /// </summary>
        public interface OnRangeSeekBarChangeListener
        {
            void OnRangeSeekBarRangeChanged(RangeSeekBar bar, int minValue, int maxValue);
        }

        private enum Thumb
        {
            None,
            Min,
            Max
        }

        /// <summary>
        /// Starts as the "no active pointer" id and also serves in OnTouchEvent as the 0xFF mask
        /// that strips the pointer index from the action.
        /// </summary>
        public const int InvalidPointerId = 255; 

        private Paint paint;
        private Bitmap thumbImage;
        private Bitmap thumbPressedImage;
        private Bitmap thumbDisabledImage;

        /// <summary>
        /// All are derived from the normal thumb bitmap in Initialize; padding equals half a thumb,
        /// so a thumb at 0 or 1 is drawn fully inside the view.
        /// </summary>
        private float thumbWidth;
        private float thumbHalfWidth;
        private float thumbHalfHeight;
        private float lineHeight;
        private float padding;
        /// <summary>
        /// Thumb positions in 0..1; the setters below clamp them so that 0 &lt;= min &lt;= max
        /// &lt;= 1.
        /// </summary>
        private double normalizedMinValue;
        private double normalizedMaxValue;
        /// <summary>
        /// Which thumb the current gesture moves; it is reset to None on finger up.
        /// </summary>
        private Thumb pressedThumb;

        private const int ThumbNormalResId = Resource.Drawable.discrete_seekbar_thumb_normal_holo;
        private const int ThumbPressedResId = Resource.Drawable.discrete_seekbar_thumb_pressed_holo;
        private const int ThumbDisabledResId = Resource.Drawable.discrete_seekbar_thumb_disabled_holo;

        private OnRangeSeekBarChangeListener listener;

        /// <summary>
        /// Touch x at the start of the gesture, measured against the touch slop before a drag
        /// starts; the active pointer id chooses which finger TrackTouchEvent follows.
        /// </summary>
        private float mDownMotionX;
        private int mActivePointerId = InvalidPointerId;
        private int mScaledTouchSlop;
        private bool mIsDragging;

        public static readonly Color DefaultColor = Color.Argb(0xFF, 0x33, 0xB5, 0xE5);

        /// <summary>
        /// When false, listeners hear of changes only on finger up and from the
        /// SelectedMin/MaxValue setters.
        /// </summary>
        public bool NotifyWhileDragging { get; set; }

        private int max;
        /// <summary>
        /// Length of one integer step in normalized units, 1/Max; Max 100 gives 0.01.
        /// </summary>
        private double normalizedStepSize;

        public int Max
        {
            get { return max; }
            set
            {   
                max = value;
                this.normalizedStepSize = 1.0 / max;
                // Re-snapping the current positions to the new step keeps them on integer values;
                // no change event is raised here.
                SetNormalizedMinValue(normalizedMinValue);
                SetNormalizedMaxValue(normalizedMaxValue);
            }
        }
        public int SelectedMinValue
        {
            get { return NormalizedToValue(normalizedMinValue); }
            set
            {   
                // The setter snaps and clamps the value against the other thumb, then raises
                // RangeChanged even if nothing moved. With Max 100 and the max thumb at 80,
                // setting 150 normalizes to 1.5 and clamps to 0.8, so the min reads 80.
                SetNormalizedMinValue(ValueToNormalized(value));
                OnRangeChanged(new RangeChangedEventArgs(SelectedMinValue, SelectedMaxValue));
            }
        }
        public int SelectedMaxValue
        {
            get { return NormalizedToValue(normalizedMaxValue); }
            set
            {   
                SetNormalizedMaxValue(ValueToNormalized(value));
                OnRangeChanged(new RangeChangedEventArgs(SelectedMinValue, SelectedMaxValue));
            }
        }

        public RangeSeekBar(Context context)
            : this(context, null)
        { }

        public RangeSeekBar(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        { }

        public RangeSeekBar(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        /// <summary>
        /// Order matters: thumb sizes come from the decoded bitmap, and Max is set only after the
        /// normalized positions exist, so its setter can re-snap them.
        /// </summary>
        private void Initialize(IAttributeSet attrs, int defStyle)
        {
            // Paint
            this.paint = new Paint(PaintFlags.AntiAlias);

            // Bitmap
            this.thumbImage = BitmapFactory.DecodeResource(this.Resources, ThumbNormalResId);
            this.thumbPressedImage = BitmapFactory.DecodeResource(this.Resources, ThumbPressedResId);
            this.thumbDisabledImage = BitmapFactory.DecodeResource(this.Resources, ThumbDisabledResId);

            this.thumbWidth = thumbImage.Width;
            this.thumbHalfWidth = 0.5f * thumbWidth;
            this.thumbHalfHeight = 0.5f * thumbImage.Height;

            // Values related to the height of the progress line.
            this.lineHeight = 0.2f * thumbHalfHeight;

            this.padding = thumbHalfWidth;

            this.normalizedMinValue = 0.0;
            this.normalizedMaxValue = 1.0;

            this.pressedThumb = Thumb.None;

            NotifyWhileDragging = false;

            var styledAttributes = base.Context.ObtainStyledAttributes(attrs, Resource.Styleable.RangeSeekBar, defStyle, 0);
            try
            {
                // Max defaults to 100 when the attribute is absent; assigning through the property
                // also computes the step size.
                Max = styledAttributes.GetInt(Resource.Styleable.RangeSeekBar_max, 100);
            }
            finally
            {
                styledAttributes.Recycle();
            }
            Focusable = true;
            FocusableInTouchMode = true;
            // Distance in pixels a finger may move before a press counts as a drag, scaled for the
            // screen density.
            mScaledTouchSlop = ViewConfiguration.Get(Context).ScaledTouchSlop;
        }

        /// <summary>
        /// Bitmaps are released when the view leaves the window and are decoded again in
        /// OnAttachedToWindow; OnMeasure and DrawThumb read them, so they expect the attached
        /// state.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            if (this.thumbImage != null)
            {
                this.thumbImage.Recycle();
                this.thumbImage = null;
            }

            if (this.thumbPressedImage != null)
            {
                this.thumbPressedImage.Recycle();
                this.thumbPressedImage = null;
            }

            if (this.thumbDisabledImage != null)
            {
                this.thumbDisabledImage.Recycle();
                this.thumbDisabledImage = null;
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (this.thumbImage == null)
            {
                this.thumbImage = BitmapFactory.DecodeResource(this.Resources, ThumbNormalResId);
            }

            if (this.thumbPressedImage == null)
            {
                this.thumbPressedImage = BitmapFactory.DecodeResource(this.Resources, ThumbPressedResId);
            }

            if (this.thumbDisabledImage == null)
            {
                this.thumbDisabledImage = BitmapFactory.DecodeResource(this.Resources, ThumbDisabledResId);
            }
        }

        public void SetOnRangeSeekBarChangeListener(OnRangeSeekBarChangeListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Being protected virtual, it can be overridden to intercept every range report, whether
        /// it comes from touch or from the property setters.
        /// </summary>
        protected virtual void OnRangeChanged(RangeChangedEventArgs e)
        {
            if(RangeChanged != null)
                RangeChanged(this, e);

            if (this.listener != null)
            {
                this.listener.OnRangeSeekBarRangeChanged(this, e.MinValue, e.MaxValue);
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // A disabled bar ignores the whole gesture, so it keeps drawing the disabled thumbs
            // and never moves.
            if (!this.Enabled)
                return false;

            // For example, action 0x0106 (pointer 1 going up) masks to 6, which is PointerUp.
            MotionEventActions action = e.Action & (MotionEventActions)InvalidPointerId;
            
            switch (action)
            {
                case MotionEventActions.Down:
                    {
                        // The newest pointer becomes the one followed; on a fresh Down it is the
                        // only pointer.
                        mActivePointerId = e.GetPointerId(e.PointerCount - 1);
                        var pointerIndex = e.FindPointerIndex(mActivePointerId);
                        mDownMotionX = e.GetX(pointerIndex);

                        this.pressedThumb = EvalPressedThumb(mDownMotionX);

                        // Only handle thumb presses.
                        if (this.pressedThumb == Thumb.None)
                            return base.OnTouchEvent(e);

                        Pressed = true;

                        // Tracking starts at once on Down, so the first position is applied
                        // without waiting for the touch slop, and the parent is asked not to steal
                        // the gesture.
                        Invalidate();
                        OnStartTrackingTouch();
                        TrackTouchEvent(e);
                        AttemptClaimDrag();

                        if (NotifyWhileDragging)
                        {
                            this.OnRangeChanged(new RangeChangedEventArgs(SelectedMinValue, SelectedMaxValue));
                        }
                    }
                    break;
                case MotionEventActions.Move:
                    {
                        if (this.pressedThumb != Thumb.None)
                        {
                            if (mIsDragging)
                            {
                                TrackTouchEvent(e);

                            }
                            else
                            {
                                // Reached when a thumb is chosen but tracking is off; the drag
                                // starts only after the finger has moved farther than the touch
                                // slop from mDownMotionX.
                                var pointerIndex = e.FindPointerIndex(mActivePointerId);
                                if (System.Math.Abs(e.GetX(pointerIndex) - mDownMotionX) > mScaledTouchSlop)
                                {
                                    Pressed = true;
                                    Invalidate();
                                    OnStartTrackingTouch();
                                    TrackTouchEvent(e);
                                    AttemptClaimDrag();
                                }
                            }
                            if (NotifyWhileDragging)
                            {
                                this.OnRangeChanged(new RangeChangedEventArgs(SelectedMinValue, SelectedMaxValue));
                            }
                        }
                    }
                    break;
                case MotionEventActions.Up:
                    {
                        if (mIsDragging)
                        {
                            TrackTouchEvent(e);
                            OnStopTrackingTouch();
                            Pressed = false;
                        }
                        else
                        {
                            // Touch up when we never crossed the touch slop threshold should
                            // be interpreted as a tap-seek to that location.
                            OnStartTrackingTouch();
                            TrackTouchEvent(e);
                            OnStopTrackingTouch();
                        }

                        // Clearing the pressed thumb and redrawing switches the thumb back to its
                        // normal bitmap.
                        this.pressedThumb = Thumb.None;
                        this.Invalidate();

                        // The final range is reported on every release, whether or not
                        // NotifyWhileDragging sent updates during the move.
                        this.OnRangeChanged(new RangeChangedEventArgs(SelectedMinValue, SelectedMaxValue));

                    }
                    break;
                case MotionEventActions.PointerDown:
                    // A second finger takes over: later moves follow it, measured from where it
                    // touched.
                    var index = e.PointerCount - 1;
                    mDownMotionX = e.GetX(index);
                    mActivePointerId = e.GetPointerId(index);
                    this.Invalidate();
                    break;
                case MotionEventActions.PointerUp:
                    OnSecondaryPointerUp(e);
                    this.Invalidate();
                    break;
                case MotionEventActions.Cancel:
                    // Cancel ends tracking without moving a thumb or reporting a range.
                    if (mIsDragging)
                    {
                        OnStopTrackingTouch();
                        Pressed = false;
                    }
                    this.Invalidate();
                    break;
            }
            // Every event is consumed once the bar is enabled, apart from a Down that finds no
            // thumb.
            return true;
        }

        /// <summary>
        /// Bits 8–15 of the action hold the index of the pointer that lifted; an action of 0x0106
        /// gives index 1. If that was the followed pointer, the other of the first two pointers
        /// takes over, and its x becomes the new reference.
        /// </summary>
        private void OnSecondaryPointerUp(MotionEvent ev)
        {
            var pointerIndex = (((int)ev.Action & 0xff00) >> 8);

            if (ev.GetPointerId(pointerIndex) == mActivePointerId)
            {
                // This was our active pointer going up. Choose a new
                // active pointer and adjust accordingly.
                var newPointerIndex = pointerIndex == 0 ? 1 : 0;
                mDownMotionX = ev.GetX(newPointerIndex);
                mActivePointerId = ev.GetPointerId(newPointerIndex);
            }
        }

        /// <summary>
        /// Moves only the chosen thumb to the active pointer's x; the setters then snap it and keep
        /// it on its own side of the other thumb.
        /// </summary>
        private void TrackTouchEvent(MotionEvent e)
        {
            var pointerIndex = e.FindPointerIndex(mActivePointerId);
            var screenCoord = e.GetX(pointerIndex);

            if (this.pressedThumb == Thumb.Min)
            {
                SetNormalizedMinValue(ScreenToNormalized(screenCoord));
            }
            else if (this.pressedThumb == Thumb.Max)
            {
                SetNormalizedMaxValue(ScreenToNormalized(screenCoord));
            }
        }

        private void AttemptClaimDrag()
        {
            if (Parent != null)
            {
                Parent.RequestDisallowInterceptTouchEvent(true);
            }
        }

        private void OnStartTrackingTouch()
        {
            mIsDragging = true;
        }

        private void OnStopTrackingTouch()
        {
            mIsDragging = false;
        }

        /// <summary>
        /// Wants 200 px wide and exactly one thumb tall, honouring Exactly sizes and capping at
        /// AtMost limits; with AtMost 150 the width becomes 150.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var desiredWidth = 200;
            var desiredHeight = thumbImage.Height;
            var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var widthSize = MeasureSpec.GetSize(widthMeasureSpec);
            var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
            var heightSize = MeasureSpec.GetSize(heightMeasureSpec);

            int width;
            if (widthMode == MeasureSpecMode.Exactly)
            {
                width = widthSize;
            }
            else if (widthMode == MeasureSpecMode.AtMost)
            {
                width = System.Math.Min(desiredWidth, widthSize);
            }
            else
            {
                width = desiredWidth;
            }

            int height;
            if (heightMode == MeasureSpecMode.Exactly)
            {
                height = heightSize;
            }
            else if (heightMode == MeasureSpecMode.AtMost)
            {
                height = System.Math.Min(desiredHeight, heightSize);
            }
            else
            {
                height = desiredHeight;
            }

            SetMeasuredDimension(width, height);
        }

        /// <summary>
        /// Draws a 1 px grey track between the paddings, then a thicker line between the two thumb
        /// positions, then both thumbs on top, all centred vertically.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // draw seek bar background line
            paint.SetStyle(Paint.Style.Stroke);
            paint.Color = Color.Gray;
            paint.StrokeWidth = 1;
            canvas.DrawLine(padding, 0.5f * Height, Width - padding, 0.5f * Height, paint);

            // draw seek bar active range line
            paint.Color = DefaultColor;
            paint.StrokeWidth = lineHeight;
            canvas.DrawLine(NormalizedToScreen(normalizedMinValue), 0.5f * Height, NormalizedToScreen(normalizedMaxValue), 0.5f * Height, paint);


            // draw minimum thumb
            DrawThumb(NormalizedToScreen(normalizedMinValue), Thumb.Min == this.pressedThumb, canvas);

            // draw maximum thumb
            DrawThumb(NormalizedToScreen((normalizedMaxValue)), Thumb.Max == this.pressedThumb, canvas);
        }

        /// <summary>
        /// Saves the normalized positions rather than integer values, beside the base view state
        /// under its own key.
        /// </summary>
        protected override IParcelable OnSaveInstanceState()
        {
            var bundle = new Bundle();
            bundle.PutParcelable("SUPER", base.OnSaveInstanceState());
            bundle.PutDouble("MIN", this.normalizedMinValue);
            bundle.PutDouble("MAX", this.normalizedMaxValue);
            return bundle;
        }

        /// <summary>
        /// Positions are restored directly, without snapping, clamping or a change event.
        /// </summary>
        protected override void OnRestoreInstanceState(IParcelable parcel)
        {
            if (parcel is Bundle)
            {
                var bundle = parcel as Bundle;
                var superBundle = bundle.GetParcelable("SUPER");
                if (superBundle != null)
                {
                    base.OnRestoreInstanceState(superBundle as IParcelable);
                }

                normalizedMinValue = bundle.GetDouble("MIN");
                normalizedMaxValue = bundle.GetDouble("MAX");
            }
        }
   
        /// <summary>
        /// The disabled bitmap takes precedence over the pressed one; the bitmap's centre sits on
        /// screenCoord and on the view's vertical middle.
        /// </summary>
        private void DrawThumb(float screenCoord, bool pressed, Canvas canvas)
        {
            paint.SetStyle(Paint.Style.Fill);

            var bitmap = this.Enabled 
                ? (pressed
                ? this.thumbPressedImage 
                : this.thumbImage) : this.thumbDisabledImage;
            
            canvas.DrawBitmap(bitmap, screenCoord - thumbHalfWidth, (float)(0.5f * Height - thumbHalfHeight), paint);
        }

        /**
         * Decides which (if any) thumb is touched by the given x-coordinate.
         * 
         * @param touchX
         *            The x-coordinate of a touch event in screen space.
         * @return The pressed thumb or None if none has been touched.
         */
        private Thumb EvalPressedThumb(float touchX)
        {
            Thumb result = Thumb.None;
            bool minThumbPressed = IsInThumbRange(touchX, this.normalizedMinValue);
            bool maxThumbPressed = IsInThumbRange(touchX, this.normalizedMaxValue);
            // With Width 400 and a touch at 300 over both stacked thumbs, 300/400 = 0.75 > 0.5
            // picks Min, which has room to move left.
            if (minThumbPressed && maxThumbPressed)
            {
                // if both thumbs are pressed (they lie on top of each other), choose the one with
                // more room to drag. this avoids "stalling" the thumbs in a corner, not being
                // able to drag them apart anymore.
                result = (touchX / Width > 0.5f) ? Thumb.Min : Thumb.Max;
            }
            else if (minThumbPressed)
            {
                result = Thumb.Min;
            }
            else if (maxThumbPressed)
            {
                result = Thumb.Max;
            }
            else
            {
                // A touch outside both thumbs still grabs the nearer one.
                result = GetThumbCloserToTouch(touchX);
            }

            return result;
        }

        private Thumb GetThumbCloserToTouch(float touchX)
        {
            if (normalizedMinValue == normalizedMaxValue)
            {
                // when values are equal it only makes sense to drag to the right
                return touchX < NormalizedToScreen(normalizedMinValue) ? Thumb.Min : Thumb.Max;
            }

            // Compares horizontal distances to each thumb; a tie goes to Max.
            var dx1 = System.Math.Abs(touchX - NormalizedToScreen(normalizedMinValue));
            var dx2 = System.Math.Abs(touchX - NormalizedToScreen(normalizedMaxValue));
            if (dx2 > dx1)
            {
                return Thumb.Min;
            }
            else
            {
                return Thumb.Max;
            }
        }

        /**
         * Decides if given x-coordinate in screen space needs to be interpreted as "within" the
         * normalized thumb x-coordinate.
         * 
         * @param touchX
         *            The x-coordinate in screen space to check.
         * @param normThumbValue
         *            The normalized x-coordinate of the thumb to check.
         * @return true if x-coordinate is in thumb range, false otherwise.
         */
        private bool IsInThumbRange(float touchX, double normalizedThumbValue)
        {
            // A touch within half a thumb width of a thumb centre counts as a hit, so the hit zone
            // is one thumb wide.
            return System.Math.Abs(touchX - NormalizedToScreen(normalizedThumbValue)) <= thumbHalfWidth;
        }

        /**
         * Sets normalized min value to value so that 0 <= value <= normalized max value <= 1. The
         * View will get invalidated when calling this method.
         * 
         * @param value
         *            The new normalized min value to set.
         */
        private void SetNormalizedMinValue(double value)
        {
            // prevent thumbs from quantizing each other during dragging and from dragging each other away
            value = GetQuantizedNormalizedValue(value);

            // Clamps against the current max so the min never passes it: with max at 0.4, a
            // request of 0.7 leaves min at 0.4.
            normalizedMinValue = System.Math.Max(0.0, System.Math.Min(1.0, System.Math.Min(value, normalizedMaxValue)));
            Invalidate();
        }

        /**
         * Sets normalized max value to value so that 0 <= normalized min value <= value <= 1. The
         * View will get invalidated when calling this method.
         * 
         * @param value
         *            The new normalized max value to set.
         */
        private void SetNormalizedMaxValue(double value)
        {
            // prevent thumbs from quantizing each other during dragging and from dragging each other away
            value = GetQuantizedNormalizedValue(value);

            // Mirror of the min setter: with min at 0.6, a request of 0.3 leaves max at 0.6.
            normalizedMaxValue = System.Math.Max(0.0, System.Math.Min(1.0, System.Math.Max(value, normalizedMinValue)));
            Invalidate();
        }

        private double GetQuantizedNormalizedValue(double value)
        {
            // Rounds to the nearest step by adding half a step before truncating: with step 0.01,
            // 0.234 gives 0.239/0.01 → 23 steps = 0.23, and 0.236 gives 24 steps = 0.24.
            return (int)((value + 0.5 * this.normalizedStepSize) / this.normalizedStepSize) * this.normalizedStepSize;
        }

        private int NormalizedToValue(double normalized)
        {
            // 0.23 with Max 100 gives 23; rounding absorbs floating-point error such as 22.999999.
            return (int)System.Math.Round(normalized * Max);
        }

        private double ValueToNormalized(int value)
        {
            // Max 0 maps every value to 0 instead of dividing by zero.
            if (Max == 0)
            {
                return 0.0;
            }
            return value / (double)Max;
        }

        /**
         * Converts a normalized value into screen space.
         * 
         * @param normalizedCoord
         *            The normalized value to convert.
         * @return The converted value in screen space.
         */
        private float NormalizedToScreen(double normalizedCoord)
        {
            // Maps 0..1 onto the track between the paddings: Width 400 and padding 20 put 0.5 at
            // 20 + 0.5 * 360 = 200.
            return (float)(padding + normalizedCoord * (Width - 2 * padding));
        }

        /**
         * Converts screen space x-coordinates into normalized values.
         * 
         * @param screenCoord
         *            The x-coordinate in screen space to convert.
         * @return The normalized value.
         */
        private double ScreenToNormalized(float screenCoord)
        {
            var width = this.Width;
            if (width <= 2 * padding)
            {
                // prevent division by zero, simply return 0.
                return 0.0;
            }
            else
            {
                // Inverse of NormalizedToScreen, clamped to 0..1: x 110 with the same sizes gives
                // (110 - 20) / 360 = 0.25; touches beyond the ends pin to 0 or 1.
                var result = (screenCoord - padding) / (width - 2 * padding);
                return System.Math.Min(1.0, System.Math.Max(0.0, result));
            }
        }
    }
}
