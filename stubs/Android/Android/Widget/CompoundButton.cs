// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.CompoundButton and the
// two-state buttons (CheckBox, RadioButton, ToggleButton). Setting Checked to a new value
// raises CheckedChange, as Android does; a tap toggles and then raises Click.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public abstract class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                OnCheckedChanged(value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        internal virtual void OnCheckedChanged(bool value) { }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; private set; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        // A tap checks a radio button but never unchecks it.
        public override void Toggle()
        {
            if (!Checked)
                base.Toggle();
        }
    }

    // TextOn/TextOff become the button's text as it is checked and unchecked.
    public class ToggleButton : CompoundButton
    {
        string textOn, textOff;

        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual string TextOn
        {
            get { return textOn; }
            set { textOn = value; ShowState(); }
        }

        public virtual string TextOff
        {
            get { return textOff; }
            set { textOff = value; ShowState(); }
        }

        internal override void OnCheckedChanged(bool value)
        {
            ShowState();
        }

        void ShowState()
        {
            var text = Checked ? textOn : textOff;
            if (text != null)
                Text = text;
        }
    }
}
