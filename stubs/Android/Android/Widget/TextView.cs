// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.TextView, EditText and
// Button. The text is held in an editable (spans kept); its watchers and the TextChanged event hear
// every change, and the input filters (length) apply to it. Nothing is laid out, so Layout is null.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        readonly SpannableStringBuilder editable = new SpannableStringBuilder("");
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        IInputFilter[] filters = new IInputFilter[0];
        Drawable[] compoundDrawables = new Drawable[4];

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return editable.ToString(); }
            set { SetText(value); }
        }

        /// <summary>Replaces the whole text, telling the watchers before, on and after the change.</summary>
        public virtual void SetText(string value)
        {
            value = value ?? "";
            // Only length filters act here, cutting the text to Max; Android runs every filter in
            // the array on the new text.
            foreach (var f in filters.OfType<InputFilterLengthFilter>())
                if (value.Length > f.Max)
                    value = value.Substring(0, f.Max);
            int before = editable.Length();
            foreach (var w in watchers.ToArray())
                w.BeforeTextChanged(editable, 0, before, value.Length);
            editable.Replace(0, before, value);
            foreach (var w in watchers.ToArray())
                w.OnTextChanged(editable, 0, before, value.Length);
            var h = TextChanged;
            if (h != null)
                h(this, new TextChangedEventArgs(editable, 0, before, value.Length));
            foreach (var w in watchers.ToArray())
                w.AfterTextChanged(editable);
        }

        public void SetText(int resid) { Text = Context.GetString(resid); }

        public virtual void AddTextChangedListener(ITextWatcher watcher) { watchers.Add(watcher); }

        public virtual void RemoveTextChangedListener(ITextWatcher watcher) { watchers.Remove(watcher); }

        /// <summary>
        /// A null array clears the filters here, where Android throws IllegalArgumentException.
        /// </summary>
        public virtual void SetFilters(IInputFilter[] filters) { this.filters = filters ?? new IInputFilter[0]; }

        public virtual InputTypes InputType { get; set; } = InputTypes.ClassText;

        public virtual PaintFlags PaintFlags { get; set; }

        public virtual Typeface Typeface { get; set; }

        /// <summary>Null: the stand-in lays nothing out.</summary>
        public Layout Layout { get { return null; } }

        public virtual Drawable[] GetCompoundDrawables() { return (Drawable[])compoundDrawables.Clone(); }

        public virtual void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            compoundDrawables = new[] { left, top, right, bottom };
        }

        public virtual string Hint { get; set; }

        public virtual GravityFlags Gravity { get; set; }

        public virtual float TextSize { get; set; } = 14;

        /// <summary>
        /// Only the view's padding here; Android adds the compound drawable's width and the
        /// drawable padding on that side.
        /// </summary>
        public virtual int CompoundPaddingLeft { get { return PaddingLeft; } }

        public virtual int CompoundPaddingRight { get { return PaddingRight; } }

        public int CurrentTextColor { get; private set; }

        public virtual void SetTextColor(Color color) { CurrentTextColor = color.ToArgb(); }

        public virtual void SetTextSize(ComplexUnitType unit, float size) { TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics); }

        /// <summary>
        /// Ignored here, where Android applies the style's text color, size and typeface to the
        /// view.
        /// </summary>
        public virtual void SetTextAppearance(Context context, int resId) { }

        public virtual void SetIncludeFontPadding(bool includepad) { }

        public virtual void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
            Func<int, Drawable> d = id => id == 0 ? null : Resources.GetDrawable(id);
            SetCompoundDrawablesWithIntrinsicBounds(d(left), d(top), d(right), d(bottom));
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
