// Stand-in for the Android platform as Xamarin exposes it: Android.Views.View. A view holds its
// state (id, tag, visibility, enabled, layout params) and raises Click/LongClick/Touch when
// performed; nothing is measured or drawn, so sizes are what the stand-in last set.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum FeedbackConstants
    {
        LongPress = 0,
        VirtualKey = 1,
        KeyboardTap = 3,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000),
    }

    public interface IViewParent : IJavaObject
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class View : Java.Lang.Object
    {
        Context context;
        int width, height, measuredWidth, measuredHeight;

        public View(Context context) { this.context = context; }

        /// <summary>
        /// The attributes are ignored, unlike Android's View constructor, which reads padding,
        /// background, visibility and others from them; LayoutInflater sets a few of these after
        /// construction.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        EventHandler click;
        Action clickListener;

        /// <summary>As in Xamarin, adding a handler sets the view's one click listener (replacing one set
        /// by the framework, e.g. a dialog button's or android:onClick's).</summary>
        public event EventHandler Click
        {
            add { click += value; Clickable = true; clickListener = () => { var h = click; if (h != null) h(this, EventArgs.Empty); }; }
            remove { click -= value; if (click == null) clickListener = null; }
        }

        EventHandler<LongClickEventArgs> longClick;
        bool longPressed;

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add { longClick += value; LongClickable = true; }
            remove { longClick -= value; }
        }

        public event EventHandler<TouchEventArgs> Touch;

        public Context Context { get { return context; } }

        public virtual Resources Resources { get { return Resources.App; } }

        public virtual int Id { get; set; } = -1;

        public virtual Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public virtual bool Clickable { get; set; }

        public virtual bool LongClickable { get; set; }

        public virtual bool Focusable { get; set; }

        public virtual bool FocusableInTouchMode { get; set; }

        public virtual bool Pressed { get; set; }

        public virtual bool Selected { get; set; }

        public virtual float Alpha { get; set; } = 1;

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get { return Left + width; } }
        public int Bottom { get { return Top + height; } }
        public int MeasuredHeight { get { return measuredHeight; } }

        public bool IsAttachedToWindow { get; private set; }

        /// <summary>Visible itself and in every parent (what the screen shows).</summary>
        public bool IsShown
        {
            get
            {
                // A view with no parent counts as shown here, while Android's IsShown is false for
                // a view not attached to a window.
                for (View v = this; v != null; v = v.Parent as View)
                    if (v.Visibility != ViewStates.Visible)
                        return false;
                return true;
            }
        }

        public virtual Android.Graphics.Drawables.Drawable Background { get; set; }

        public virtual void SetBackgroundColor(Color color) { Background = new Android.Graphics.Drawables.ColorDrawable(color); }

        public virtual void SetBackgroundResource(int resid) { Background = resid == 0 ? null : Resources.GetDrawable(resid); }

        public virtual void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable background) { Background = background; }

        /// <summary>
        /// Only OnDraw runs; Android's Draw also draws the background, scrollbars and, in a
        /// ViewGroup, the children.
        /// </summary>
        public virtual void Draw(Canvas canvas) { OnDraw(canvas); }

        protected virtual void OnDraw(Canvas canvas) { }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        /// <summary>Sets the click listener the framework installs (dialog buttons, android:onClick).</summary>
        internal void SetClickAction(Action action)
        {
            click = null;
            clickListener = action;
            Clickable = true;
        }

        public virtual bool PerformClick()
        {
            var l = clickListener;
            if (l == null)
                return false;
            l();
            return true;
        }

        public virtual bool PerformLongClick()
        {
            var h = longClick;
            if (h == null)
                return false;
            var e = new LongClickEventArgs(true);
            h(this, e);
            return e.Handled;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            var h = Touch;
            if (h != null && Enabled)
            {
                var a = new TouchEventArgs(true, e);
                h(this, a);
                if (a.Handled)
                    return true;
            }
            return OnTouchEvent(e);
        }

        /// <summary>As Android's: a release on an enabled clickable view is a click, unless a long press took it.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            bool clickable = Clickable || LongClickable;
            if (Enabled && clickable && e.Action == MotionEventActions.Up && !longPressed)
                PerformClick();
            return clickable;
        }

        /// <summary>A finger's tap (or long press) on the view: the down goes to the view and then up
        /// its parents until one takes it (a text inside a clickable row); that view gets the rest:
        /// held past the long-press time when long (gesture timers run, and its own long click fires
        /// unless its touch listener took the down), then up.</summary>
        internal void Tap(bool longPress)
        {
            View target = this;
            bool byListener;
            while (!target.Touched(MotionEventActions.Down, out byListener))
            {
                target = target.Parent as View;
                if (target == null)
                    return;
            }
            if (longPress)
            {
                UiQueue.Advance(ViewConfiguration.LongPressTimeout + 100);
                target.longPressed = !byListener && target.Enabled && target.LongClickable && target.PerformLongClick();
                // The finger stays down while what the long click started (a request) finishes.
                UiQueue.RunUntilIdle();
            }
            target.Touched(MotionEventActions.Up, out byListener);
            target.longPressed = false;
        }

        /// <summary>Dispatches a touch at the view's middle; true when it took it (<paramref name="byListener"/>: its touch listener did).</summary>
        bool Touched(MotionEventActions action, out bool byListener)
        {
            var e = MotionEvent.Obtain(UiQueue.Now, UiQueue.Now, action, Width / 2f, Height / 2f, 0);
            var h = Touch;
            byListener = false;
            if (h != null && Enabled)
            {
                var a = new TouchEventArgs(true, e);
                h(this, a);
                if (a.Handled)
                    return byListener = true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool PerformHapticFeedback(FeedbackConstants feedbackConstant)
        {
            // Always reports true, where Android returns false when no feedback was performed, as
            // with haptic feedback turned off for the view.
            return true;
        }

        public bool Post(Action action)
        {
            UiQueue.Post(action, 0, this);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            UiQueue.Post(action, delayMillis, this);
            return true;
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return id == Id ? this : null;
        }

        public View FindViewWithTag(Java.Lang.Object tag)
        {
            return FindViewWithTagTraversal(tag);
        }

        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            return tag != null && tag.Equals(Tag) ? this : null;
        }

        /// <summary>
        /// Invalidate and RequestLayout do nothing here; in Android they schedule a redraw and a
        /// new layout pass.
        /// </summary>
        public virtual void Invalidate() { }

        public virtual void RequestLayout() { }

        public virtual void RefreshDrawableState() { }

        /// <summary>The states the view's drawables show now (enabled, pressed and the view's own).</summary>
        public int[] GetDrawableState()
        {
            return OnCreateDrawableState(0);
        }

        public virtual void JumpDrawablesToCurrentState() { }

        protected virtual int[] OnCreateDrawableState(int extraSpace)
        {
            var state = new List<int>();
            if (Enabled) state.Add(16842910);
            if (Pressed) state.Add(16842919);
            for (int i = 0; i < extraSpace; i++) state.Add(0);
            return state.ToArray();
        }

        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            int i = baseState.Length - 1;
            while (i >= 0 && baseState[i] == 0)
                i--;
            Array.Copy(additionalState, 0, baseState, i + 1, Math.Min(additionalState.Length, baseState.Length - i - 1));
            return baseState;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Always takes the size part of each spec, also in Unspecified mode, where Android's
            // default uses the view's suggested minimum size instead.
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            this.measuredWidth = measuredWidth;
            this.measuredHeight = measuredHeight;
        }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l; Top = t; width = r - l; height = b - t;
            // OnLayout always gets changed as true, even when the bounds equal the previous ones,
            // unlike Android, which passes whether they changed.
            OnLayout(true, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        protected virtual void OnAttachedToWindow() { }

        protected virtual void OnDetachedFromWindow() { }

        internal virtual void DispatchAttached(bool attached)
        {
            if (attached == IsAttachedToWindow)
                return;
            IsAttachedToWindow = attached;
            if (attached)
                OnAttachedToWindow();
            else
                OnDetachedFromWindow();
        }

        protected virtual Android.OS.IParcelable OnSaveInstanceState() { return null; }

        protected virtual void OnRestoreInstanceState(Android.OS.IParcelable state) { }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; private set; }
        }

        public static class MeasureSpec
        {
            public static MeasureSpecMode GetMode(int measureSpec) { return (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000)); }
            public static int GetSize(int measureSpec) { return measureSpec & 0x3FFFFFFF; }
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) { return (size & 0x3FFFFFFF) | (int)mode; }
        }
    }
}
