using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Single-choice row of ButtonGroupButtons: a tap checks the tapped button, unchecks the others
    /// and calls the button's android:onClick handler on the context with that button.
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
                if (child != null)
                    child.Checked = child == button;
            }
            ((ButtonGroupButton)button).CallOnClick();
        }
    }

    public class ButtonGroupButton : RadioButton
    {
        private readonly string onClick;

        public ButtonGroupButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            onClick = attrs.GetAttributeValue("http://schemas.android.com/apk/res/android", "onClick");
        }

        /// <summary>
        /// A tap goes to the group, which checks this button and calls the handler once.
        /// </summary>
        public override bool PerformClick()
        {
            ((ButtonGroup)Parent).ButtonClicked(this, EventArgs.Empty);
            return true;
        }

        internal void CallOnClick()
        {
            if (onClick != null)
                Context.GetType().GetMethod(onClick).Invoke(Context, new object[] { this });
        }
    }
}
