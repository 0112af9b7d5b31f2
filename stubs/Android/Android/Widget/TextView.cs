// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.TextView, EditText and
// Button. The text is held as a string; text-changed listeners hear every change.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Text
        {
            get { return text; }
            set { SetText(value); }
        }

        public virtual void SetText(string value)
        {
            var before = text;
            text = value ?? "";
            OnTextChanged(before);
        }

        public void SetText(int resid) { Text = Context.GetString(resid); }

        /// <summary>Called after each change of the text (EditText tells its watchers here).</summary>
        internal virtual void OnTextChanged(string before) { }

        public virtual string Hint { get; set; }

        public void SetHint(int resid) { Hint = Context.GetString(resid); }

        public virtual GravityFlags Gravity { get; set; }

        public virtual float TextSize { get; set; } = 14;

        public virtual int CompoundPaddingLeft { get { return PaddingLeft; } }

        public virtual int CompoundPaddingRight { get { return PaddingRight; } }

        public int CurrentTextColor { get; private set; }

        public virtual void SetTextColor(Color color) { CurrentTextColor = color.ToArgb(); }

        public virtual void SetTextSize(ComplexUnitType unit, float size) { TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics); }

        public virtual void SetTextAppearance(Context context, int resId) { }

        public virtual void SetIncludeFontPadding(bool includepad) { }

        public virtual void SetSingleLine(bool singleLine) { }

        public virtual void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetSelection(int index) { }

        public void SelectAll() { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
