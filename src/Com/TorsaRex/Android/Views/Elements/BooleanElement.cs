/*
 * Shows a caption and a check box as one list element and keeps them in step with the Caption and
 * Value properties. Each property setter copies both fields to the widgets. Ticking the box, or
 * clicking the row, ends in the check box handler, which stores the new state and raises
 * ValueChanged.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.TorsaRex.Android.Views.Elements
{
    class BooleanElement : LinearLayout
    {
        public event EventHandler ValueChanged;

        private CheckBox valueCheckBox = null;
        private TextView captionTextView = null;
        private LinearLayout mainLayout = null;

        private string caption;
        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                ValuesToControls();
            }
        }

        private bool value;
        public bool Value
        {
            get { return value; }
            set
            {
                this.value = value;
                ValuesToControls();
            }
        }

        public BooleanElement(Context context, string caption, bool value)
            : base(context, null, Resource.Attribute.BooleanElementStyle)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.element_boolean, this);
            mainLayout = (LinearLayout)FindViewById(Resource.Id.LlBooleanElementMain);
            captionTextView = (TextView)FindViewById(Resource.Id.TvBooleanElementCaption);
            valueCheckBox = (CheckBox)FindViewById(Resource.Id.CbBooleanElementValue);

            // Subscribed before the first sync, so a true start value already passes through the
            // handler, though no listener can be attached yet.
            valueCheckBox.CheckedChange += ValueCheckBox_CheckedChange;

            this.caption = caption;
            this.value = value;

            ValuesToControls();

            mainLayout.Click += mainLayout_Click;
        }

        /// <summary>
        /// Writes the field rather than Value, so the check box is not set again from inside its
        /// own event.
        /// </summary>
        private void ValueCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            this.value = e.IsChecked;
            if (ValueChanged != null) ValueChanged(this, null);
        }

        private void mainLayout_Click(object sender, EventArgs e)
        {
            // Goes through the property, so the box follows and ValueChanged fires.
            Value = !value;
        }

        /// <summary>
        /// Setting Checked to a new state fires ValueCheckBox_CheckedChange. So a code change of
        /// Value, say false to true, also raises ValueChanged, while setting the same value raises
        /// nothing.
        /// </summary>
        private void ValuesToControls()
        {
            if (captionTextView != null)
            {
                captionTextView.Text = caption;
            }

            if (valueCheckBox != null)
            {
                valueCheckBox.Checked = value;
            }
        }
    }
}
