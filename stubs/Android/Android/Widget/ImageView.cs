// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.ImageView and
// ImageButton. An image view keeps its drawable (resource id, level, alpha, color filter).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        Drawable drawable;

        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        // android:src from the layout.
        public ImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            int src = attrs == null ? 0 : attrs.GetAttributeResourceValue(XmlAttributeSet.AndroidNs, "src", 0);
            if (src != 0)
                SetImageResource(src);
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Drawable Drawable { get { return drawable; } }

        public virtual void SetImageResource(int resId)
        {
            SetImageDrawable(resId == 0 ? null : Resources.GetDrawable(resId));
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            this.drawable = drawable;
        }

        public virtual void SetImageLevel(int level)
        {
            if (drawable != null)
                drawable.SetLevel(level);
        }

        /// <summary>
        /// Ignored here; Android sets the alpha, 0 to 255, at which the image is drawn.
        /// </summary>
        public virtual void SetAlpha(int alpha) { }

        /// <summary>
        /// Ignored here; Android tints the drawn image with this color.
        /// </summary>
        public void SetColorFilter(Color color) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public ImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Clickable = true;
        }

        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
