using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Com.TorsaRex.Android.Views
{
    /// <summary>
    /// Round dial for a value from MinValue to MaxValue (thermostat in half degrees, dimmer in
    /// percent). The dial runs clockwise over 270 degrees from bottom left to bottom right.
    /// </summary>
    public class KnobView : AbsDragView
    {
        public delegate void ValueChangedHandler(KnobView v, int value);

        /// <summary>
        /// Raised while dragging, at the end of a drag, and when Value is set to another value.
        /// </summary>
        public event ValueChangedHandler OnValueChanged;

        private const double StartAngle = 135;
        private const double SweepAngle = 270;

        private int value;

        public KnobView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            MaxValue = 100;
        }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }

        public int Value
        {
            get { return value; }
            set
            {
                if (this.value != value)
                    DragTo(value);
            }
        }

        protected override void DragTo(int value)
        {
            this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
            Invalidate();
            RaiseValueChanged();
        }

        protected override void RaiseValueChanged()
        {
            if (OnValueChanged != null)
                OnValueChanged(this, value);
        }

        protected override void TrackTouch(float x, float y)
        {
            var angle = (Math.Atan2(y - Height / 2f, x - Width / 2f) * 180 / Math.PI - StartAngle + 720) % 360;
            // A touch in the gap at the bottom goes to the nearer end of the dial.
            if (angle > SweepAngle)
                angle = angle > SweepAngle + (360 - SweepAngle) / 2 ? 0 : SweepAngle;
            var v = MinValue + (int)Math.Round(angle / SweepAngle * (MaxValue - MinValue));
            if (v != value)
                DragTo(v);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var fraction = MaxValue > MinValue ? Math.Max(0, Math.Min(1, (value - MinValue) / (double)(MaxValue - MinValue))) : 0;
            paint.Color = Enabled ? RangeSeekBar.DefaultColor : Color.Gray;
            DrawPointer(canvas, StartAngle, Radius);
            DrawPointer(canvas, StartAngle + SweepAngle, Radius);
            DrawPointer(canvas, StartAngle + fraction * SweepAngle, Radius * 0.8f);
        }
    }
}
