using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views
{
    /// <summary>
    /// Colour wheel: the hue (0 to 65535) goes round the circle from 3 o'clock, the saturation (0
    /// to 255) grows from the center out. Values set in code raise no event.
    /// </summary>
    public class HueKnobView : AbsDragView
    {
        public delegate void ValueChangedHandler(HueKnobView knob);

        public event ValueChangedHandler OnValueChanged;

        public HueKnobView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }

        public ushort HueValue { get; set; }
        public byte SatValue { get; set; }

        protected override void DragTo(int value)
        {
            HueValue = (ushort)Math.Max(0, Math.Min(ushort.MaxValue, value));
            Invalidate();
            RaiseValueChanged();
        }

        protected override void RaiseValueChanged()
        {
            if (OnValueChanged != null)
                OnValueChanged(this);
        }

        protected override void TrackTouch(float x, float y)
        {
            float dx = x - Width / 2f, dy = y - Height / 2f;
            SatValue = (byte)Math.Min(255, Math.Sqrt(dx * dx + dy * dy) / Radius * 255);
            // 182.04 hue steps per degree, as in HueConverter.
            DragTo((int)((Math.Atan2(dy, dx) * 180 / Math.PI + 360) % 360 * 182.04));
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            paint.Color = HueConverter.ColorFromHue(HueValue, SatValue, 255);
            DrawPointer(canvas, HueValue / 182.04, Radius * SatValue / 255);
        }
    }
}
