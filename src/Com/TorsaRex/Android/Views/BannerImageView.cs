/*
 * Sizes an image view so its height follows the aspect ratio of its image, or of its background
 * when no image is set, while taking the full width the parent offers. Without a drawable that
 * reports a positive intrinsic size, it measures as a plain ImageView.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.TorsaRex.Android.Views
{
    public class BannerImageView : ImageView
    {
        public BannerImageView(Context context)
            : base(context)
        {

        }

        public BannerImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {

        }

        public BannerImageView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var drawable = this.Drawable ?? this.Background;
            if (drawable != null && drawable.IntrinsicWidth > 0 && drawable.IntrinsicHeight > 0)
            {
                var width = MeasureSpec.GetSize(widthMeasureSpec);
                // Integer math, multiplying before dividing: width 1080 and a 600×200 drawable
                // give 1080*200/600 = 360.
                var height = width * drawable.IntrinsicHeight / drawable.IntrinsicWidth;
                SetMeasuredDimension(width, height);
            }
            else
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            }
        }
    }
}
