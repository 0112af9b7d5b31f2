// Stand-in for the Android platform as Xamarin exposes it: Android.Views.ViewGroup with its children
// and layout params, and the decor view an activity's or dialog's content goes into.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual int ChildCount { get { return children.Count; } }

        public virtual View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public virtual int IndexOfChild(View child) { return children.IndexOf(child); }

        public virtual void AddView(View child) { AddView(child, -1); }

        public virtual void AddView(View child, int index)
        {
            AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        }

        public virtual void AddView(View child, int width, int height)
        {
            AddView(child, -1, GenerateLayoutParams(new LayoutParams(width, height)));
        }

        public virtual void AddView(View child, LayoutParams @params) { AddView(child, -1, @params); }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            // The params are stored as given; Android first checks them with checkLayoutParams and
            // replaces failing ones through generateLayoutParams.
            child.LayoutParameters = @params;
            child.Parent = this;
            // An index past the end appends the child in this stub, where Android throws
            // IndexOutOfBoundsException.
            if (index < 0 || index > children.Count)
                children.Add(child);
            else
                children.Insert(index, child);
            if (IsAttachedToWindow)
                child.DispatchAttached(true);
        }

        public virtual void RemoveView(View view)
        {
            RemoveViewAt(children.IndexOf(view));
        }

        public virtual void RemoveViewAt(int index)
        {
            if (index < 0 || index >= children.Count)
                return;
            var child = children[index];
            children.RemoveAt(index);
            child.Parent = null;
            child.DispatchAttached(false);
        }

        public virtual void RemoveViews(int start, int count)
        {
            for (int i = 0; i < count; i++)
                RemoveViewAt(start);
        }

        public virtual void RemoveAllViews()
        {
            while (children.Count > 0)
                RemoveViewAt(children.Count - 1);
        }

        /// <summary>
        /// Does nothing in this stub; Android records the request so the group skips
        /// onInterceptTouchEvent, and passes it on to its parent.
        /// </summary>
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) { return p; }

        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        internal override View FindViewTraversal(int id)
        {
            if (id == Id)
                return this;
            foreach (var c in children)
            {
                var v = c.FindViewTraversal(id);
                if (v != null)
                    return v;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null)
                return self;
            foreach (var c in children)
            {
                var v = c.FindViewWithTagTraversal(tag);
                if (v != null)
                    return v;
            }
            return null;
        }

        internal override void DispatchAttached(bool attached)
        {
            base.DispatchAttached(attached);
            foreach (var c in children.ToArray())
                c.DispatchAttached(attached);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }

            public LayoutParams(Context c, IAttributeSet attrs)
            {
                Width = Size(c, attrs, "layout_width");
                Height = Size(c, attrs, "layout_height");
            }

            static int Size(Context c, IAttributeSet attrs, string name)
            {
                var v = attrs == null ? null : attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, name);
                // A missing layout_width or layout_height gives WrapContent here, where Android
                // throws because the attribute must be supplied.
                if (v == null || v == "wrap_content")
                    return WrapContent;
                if (v == "match_parent" || v == "fill_parent")
                    return MatchParent;
                return (int)Android.Content.Res.Resources.App.ResolveDimension(v);
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public MarginLayoutParams(LayoutParams source) : base(source) { }

            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public virtual void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
            }
        }
    }

    /// <summary>The window's root: activities and dialogs put their content here.</summary>
    internal sealed class DecorView : ViewGroup
    {
        public DecorView(Context context) : base(context)
        {
            DispatchAttached(true);
        }

        /// <summary>Replaces the content with the layout inflated from that resource.</summary>
        public void SetContent(int layoutResID)
        {
            RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, this, true);
        }

        public void SetContent(View view, LayoutParams @params = null)
        {
            RemoveAllViews();
            if (@params == null)
                AddView(view);
            else
                AddView(view, @params);
        }
    }
}
