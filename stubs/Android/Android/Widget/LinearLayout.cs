// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.LinearLayout,
// FrameLayout, RelativeLayout and the scroll views, each with its own LayoutParams (children get
// them from XML, from AddView(child, w, h) and by default, as on Android). Nothing is measured.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs != null && attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "orientation") == "vertical")
                Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// defStyleAttr is dropped here, where Android applies that default style under the XML
        /// attributes.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Orientation Orientation { get; set; }

        public GravityFlags Gravity { get; private set; }

        public virtual void SetGravity(GravityFlags gravity)
        {
            Gravity = gravity;
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return Orientation == Orientation.Horizontal
                ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
                : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return p as LayoutParams ?? new LayoutParams(p);
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }

            /// <summary>
            /// Never read from android:layout_gravity here and 0 by default, whereas Android reads
            /// the attribute and starts at -1, meaning unspecified.
            /// </summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return p as LayoutParams ?? new LayoutParams(p);
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }

            /// <summary>
            /// As in LinearLayout, Gravity is not read from android:layout_gravity and starts at 0
            /// here; Android reads it and starts at -1, meaning unspecified.
            /// </summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum LayoutRules
    {
        AlignParentRight = 11,
        CenterInParent = 13
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return p as LayoutParams ?? new LayoutParams(p);
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }

            /// <summary>
            /// Both AddRule overloads are ignored here, so a child's position rules are lost;
            /// Android stores each rule and RelativeLayout places the child by it.
            /// </summary>
            public virtual void AddRule(LayoutRules verb) { }

            public virtual void AddRule(LayoutRules verb, int subject) { }
        }
    }

    /// <summary>
    /// Android's ScrollView and HorizontalScrollView throw IllegalStateException when a second
    /// direct child is added; here they accept any number.
    /// </summary>
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        /// <summary>
        /// Does nothing here; Android animates the scroll position to (x, y).
        /// </summary>
        public virtual void SmoothScrollTo(int x, int y) { }
    }
}
