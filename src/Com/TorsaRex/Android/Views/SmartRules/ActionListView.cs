/*
 * Shows a rule's actions as a vertical list of tappable rows above an add button, and reports taps
 * as ActionClick and AddClick. The constructor builds the list once from the given actions.
 * NotifyDataSetChanged removes every child and runs Initialize again, so no row is ever updated in
 * place.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.IFTTT.Actions;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Vertical list of actions, laid out as AlarmPhaseListView lays out phases: a header divider,
    /// an add button and a footer divider, with each action row and its divider in between.
    /// </summary>
    public class ActionListView : LinearLayout
    {
        public event EventHandler<ActionEventArgs> ActionClick;
        public event EventHandler AddClick;

        public class ActionEventArgs : EventArgs
        {
            public readonly BaseAction Action;

            public ActionEventArgs(BaseAction action)
            {
                this.Action = action;
            }
        }

        public ActionListView(Context context, List<BaseAction> actions)
            : base(context)
        {
            Orientation = Orientation.Vertical;
            this.Actions = actions;
            Initialize();
        }

        /// <summary>
        /// The caller's own list: edits to it show after NotifyDataSetChanged.
        /// </summary>
        public List<BaseAction> Actions { get; private set; }

        public void NotifyDataSetChanged()
        {
            RemoveAllViews();
            Initialize();
        }

        /// <summary>
        /// Builds the fixed frame first: header divider, add button and footer divider. That makes
        /// ChildCount - 2 the add button's index, so each row and then its divider are inserted
        /// just above the button, in list order. With two actions the children end as divider, row
        /// 1, divider, row 2, divider, add button, footer divider.
        /// </summary>
        private void Initialize()
        {
            AddView(CreateDivider(true), LayoutParams.FillParent, DeviderHeight);
            var imageButton = LayoutInflater.From(Context).Inflate(Resource.Layout.list_item_add_icon, this, false);
            imageButton.Click += delegate
            {
                if (AddClick != null)
                    AddClick(this, EventArgs.Empty);
            };
            AddView(imageButton, LayoutParams.FillParent, LayoutParams.WrapContent);
            AddView(CreateDivider(true), LayoutParams.FillParent, DeviderHeight);

            foreach (var action in Actions)
            {
                // Each click handler captures its own action, so a tap reports that row's action.
                var item = action;
                var view = ActionGroupAdapter.GetView(item, null, this);
                view.Click += delegate
                {
                    if (ActionClick != null)
                        ActionClick(this, new ActionEventArgs(item));
                };
                AddView(view, ChildCount - 2, new LayoutParams(LayoutParams.FillParent, LayoutParams.WrapContent));
                AddView(CreateDivider(false), ChildCount - 2, new LayoutParams(LayoutParams.FillParent, DeviderHeight));
            }
        }

        private View CreateDivider(bool headerFooter)
        {
            var devider = new View(Context);
            if (headerFooter)
                devider.SetBackgroundColor(new Color(unchecked((int)0xFF919191)));
            else
                devider.SetBackgroundResource(Resource.Color.border_gray);
            return devider;
        }

        /// <summary>
        /// One pixel per density unit, rounded and never below one: density 2.625 gives 3, and 0.4
        /// rounds to 0 and is raised to 1.
        /// </summary>
        int DeviderHeight
        {
            get { return (int)Math.Max(Math.Round(Context.Resources.DisplayMetrics.Density), 1); }
        }
    }
}
