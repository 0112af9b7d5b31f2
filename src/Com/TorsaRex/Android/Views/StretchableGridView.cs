/*
 * A GridView that, after each layout change, picks a column count and a column width so columns
 * stay close to a nominal card width, within minimum and maximum widths read from dimension
 * resources.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Com.TorsaRex.Android.Views
{
    public class StretchableGridView : GridView 
    {

        public StretchableGridView(Context context) : base(context)
        {
            Init();
        }

        public StretchableGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public StretchableGridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        protected StretchableGridView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private int columnWidth;
        private int minColumnWidth;
        private int maxColumnWidth;

        private void Init()
        {
            columnWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.card_width);
            minColumnWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.card_width_min);
            maxColumnWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.card_width_max);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            // Runs only when the bounds changed, so repeated layouts at the same size keep the
            // last choice.
            if (!changed)
                return;

            var numColumns = Math.Max(Width / columnWidth, 1);

            var calculatedWidth = Math.Max(Width / (numColumns + 1), minColumnWidth);
            var calculatedWidth2 = Math.Min(Width / numColumns, maxColumnWidth);

            var i = columnWidth - calculatedWidth;
            var i2 = calculatedWidth2 - columnWidth;
            // Compares adding a column (narrower, but at least the minimum) with keeping the count
            // (wider, but at most the maximum) and takes whichever lies closer to the nominal
            // width; a tie adds a column. Width 1000 with widths 300/250/400: 3 columns,
            // candidates 250 and 333, gaps 50 and 33, so the result is 3 columns of 333.
            var resultWidth = i <= i2 ? calculatedWidth : calculatedWidth2;

            numColumns = resultWidth == calculatedWidth ? numColumns + 1 : numColumns;

            SetNumColumns(numColumns);
            SetColumnWidth(resultWidth);
        }


    }

}
