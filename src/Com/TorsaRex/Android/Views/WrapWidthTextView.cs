/*
 * A TextView that shrinks its measured width to its widest laid-out line plus compound padding, so
 * wrapped text leaves no empty space beside it. The height stays as the base measured it.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;

namespace Com.TorsaRex.Android.Views
{
    public class WrapWidthTextView: TextView
    {
        public WrapWidthTextView(Context context) : base(context)
        {
            
        }

        public WrapWidthTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
        }

        public WrapWidthTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            if (Layout != null)
            {
                int width = (int) Math.Ceiling(getMaxLineWidth(Layout)) + CompoundPaddingLeft + CompoundPaddingRight;
                SetMeasuredDimension(width, MeasuredHeight);
            }
        }

        /// <summary>
        /// Returns 0 for a layout with no lines.
        /// </summary>
        private static double getMaxLineWidth(Layout layout)
        {
            var max_width = 0.0f;
            for (int i = 0; i < layout.LineCount; i++)
            {
                if (layout.GetLineWidth(i) > max_width)
                    max_width = layout.GetLineWidth(i);
            }

            return max_width;
        }
    }
}
