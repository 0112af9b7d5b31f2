// Stand-in for the Android platform as Xamarin exposes it: Android.Widget.RadioGroup. Its direct
// RadioButton children are exclusive: checking one unchecks the one before and raises
// CheckedChange with the new id.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class RadioGroup : LinearLayout
    {
        int checkedId = -1;
        bool updating;

        public RadioGroup(Context context) : base(context) { }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual int CheckedRadioButtonId { get { return checkedId; } }

        public virtual void Check(int id)
        {
            if (id != -1 && id == checkedId)
                return;
            if (checkedId != -1)
                SetButtonChecked(checkedId, false);
            if (id != -1)
                SetButtonChecked(id, true);
            SetCheckedId(id);
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            var button = child as RadioButton;
            if (button != null)
            {
                if (button.Checked)
                {
                    if (checkedId != -1)
                        SetButtonChecked(checkedId, false);
                    SetCheckedId(button.Id);
                }
                // A button added without an id keeps View.NO_ID (-1) here; Android gives such a
                // child a generated id when it joins the group.
                button.CheckedChange += OnChildCheckedChange;
            }
            base.AddView(child, index, @params);
        }

        void OnChildCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (updating || !e.IsChecked)
                return;
            var id = ((View)sender).Id;
            if (checkedId != -1 && checkedId != id)
                SetButtonChecked(checkedId, false);
            SetCheckedId(id);
        }

        void SetButtonChecked(int id, bool value)
        {
            var button = FindViewById(id) as RadioButton;
            if (button == null)
                return;
            updating = true;
            try { button.Checked = value; }
            finally { updating = false; }
        }

        void SetCheckedId(int id)
        {
            checkedId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; private set; }
        }
    }
}
