using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Single-choice row of ButtonGroupButtons: a tap checks the tapped button, unchecks the others
    /// and runs the tapped button's android:onClick handler with that button.
    /// </summary>
    public class ButtonGroup : LinearLayout
    {
        public ButtonGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }

        /// <summary>
        /// Selects the button as a tap would, so the onClick handler runs here too.
        /// </summary>
        public void ButtonClicked(View button, EventArgs e)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i) as ButtonGroupButton;
                if (child != null && child != button)
                    child.Checked = false;
            }
            ((ButtonGroupButton)button).Select();
        }
    }

    public class ButtonGroupButton : RadioButton
    {
        public ButtonGroupButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }

        /// <summary>
        /// A tap goes through the group, which unchecks the other buttons.
        /// </summary>
        public override bool PerformClick()
        {
            ((ButtonGroup)Parent).ButtonClicked(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Checks the button and calls its click listener (the layout's onClick handler).
        /// </summary>
        internal void Select()
        {
            base.PerformClick();
        }
    }
}
