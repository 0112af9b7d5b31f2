using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Com.TorsaRex.Android.Views
{
    /// <summary>
    /// Window with a blind that is dragged down from the top: Value is how far down it is, in
    /// percent. A value set in code raises no event.
    /// </summary>
    public class BlindView : AbsDragView
    {
        /// <summary>
        /// oldValue is the value when the drag started.
        /// </summary>
        public delegate void ValueChangedHandler(BlindView v, int value, int oldValue);

        public event ValueChangedHandler OnValueChanged;

        private int value;
        private int oldValue;

        public BlindView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }

        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                Invalidate();
            }
        }

        protected override void OnStartTrackingTouch()
        {
            oldValue = value;
        }

        protected override void DragTo(int value)
        {
            Value = Math.Max(0, Math.Min(100, value));
            RaiseValueChanged();
        }

        protected override void RaiseValueChanged()
        {
            if (OnValueChanged != null)
                OnValueChanged(this, value, oldValue);
        }

        protected override void TrackTouch(float x, float y)
        {
            var v = Height > 0 ? Math.Max(0, Math.Min(100, (int)Math.Round(y * 100 / Height))) : 0;
            if (v != value)
                DragTo(v);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            paint.Color = Enabled ? RangeSeekBar.DefaultColor : Color.Gray;
            paint.StrokeWidth = 2;
            // One slat every 8 pixels down to the blind's edge.
            for (float y = 0; y <= Height * value / 100f; y += 8)
                canvas.DrawLine(0, y, Width, y, paint);
        }
    }
}
