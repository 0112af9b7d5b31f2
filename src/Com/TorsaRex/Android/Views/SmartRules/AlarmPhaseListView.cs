/*
 * Shows a vertical list of alarm phases with an add button, and passes taps on to listeners as
 * ActionClick or AddClick events. Initialize adds a header divider, the add button and a closing
 * divider. It then has AddPhase slot each phase row and a thin divider in before the last two
 * children. The views are built from Phases only when Initialize runs. Callers that change the
 * list must call NotifyDataSetChanged, which removes every child and runs Initialize again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Com.TorsaRex.Android.Views;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Actions;
using Android.Graphics;
using Android.Content.PM;
using Android.Support.V7.App;
using Newtonsoft.Json;
using Android.Views.InputMethods;
using Android.Util;
using Android.Text;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class AlarmPhaseListView : LinearLayout
    {
        public event EventHandler<AlarmPhaseEventArgs> ActionClick;
        public event EventHandler AddClick;

        public class AlarmPhaseEventArgs : EventArgs
        {
            public readonly AlarmPhase Phase;

            public AlarmPhaseEventArgs(AlarmPhase phase)
            {
                this.Phase = phase;
            }
        }

        public AlarmPhaseListView(Context context, List<AlarmPhase> phases)
            : base(context)
        {
            Orientation = Orientation.Vertical;
            this.Phases = phases;
            Initialize();
        }

        /// <summary>
        /// Held by reference, so changes to the caller's list show only after NotifyDataSetChanged
        /// rebuilds the views.
        /// </summary>
        public List<AlarmPhase> Phases { get; private set; }

        public void NotifyDataSetChanged()
        {
            RemoveAllViews();
            Initialize();
        }

        protected void OnActionClick(AlarmPhaseEventArgs e)
        {
            if (ActionClick != null)
                ActionClick(this, e);
        }
        protected void OnAddClick(EventArgs e)
        {
            if (AddClick != null)
                AddClick(this, e);
        }

        private void Initialize()
        {
            //header:
            AddView(CreateDivider(true), LayoutParams.FillParent, DeviderHeight);
            var imageButton = LayoutInflater.From(Context).Inflate(Resource.Layout.list_item_add_icon, this, false);
            imageButton.Click += delegate
            {
                OnAddClick(EventArgs.Empty);
            };
            AddView(imageButton, LayoutParams.FillParent, LayoutParams.WrapContent);
            AddView(CreateDivider(true), LayoutParams.FillParent, DeviderHeight);

            //phases:
            foreach (var phase in Phases)
                AddPhase(phase);
        }

        private void AddPhase(AlarmPhase phase)
        {
            var count = phase.PhaseActions.Count;
            // The action count serves as both the plural quantity and the format argument, so the
            // resource picks the right wording and also shows the number.
            var countText = Resources.GetQuantityString(Com.TorsaRex.Android.Resource.Plurals.smartrules_actions_text, count, count);

            var view = CreatePhase(phase.Name, countText);

            view.Click += delegate
            {
                OnActionClick(new AlarmPhaseEventArgs(phase));
            };

            // Inserting at ChildCount - 2 keeps the add button and closing divider last. From
            // [div, add, div] the first phase goes to index 1 and its divider to index 2, giving
            // [div, p1, d, add, div]. The second phase then lands at index 3, after p1's divider.
            AddView(view, ChildCount - 2, new LayoutParams(LayoutParams.FillParent, LayoutParams.WrapContent));
            AddView(CreateDivider(false), ChildCount - 2, new LayoutParams(LayoutParams.FillParent, DeviderHeight));
        }

        private View CreatePhase(string phaseName, string phaseText)
        {
            var rootView = LayoutInflater.From(Context).Inflate(Resource.Layout.phasealarm_phase_item, this, false);
            rootView.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = phaseName;
            rootView.FindViewById<TextView>(global::Android.Resource.Id.Text2).Text = phaseText;

            return rootView;
        }

        /// <summary>
        /// Header and footer dividers use a fixed gray, while dividers between phase rows take the
        /// border_gray color resource.
        /// </summary>
        private View CreateDivider(bool headerFooter)
        {
            var devider = new View(Context);
            if (headerFooter)
                devider.SetBackgroundColor(new Color(unchecked((int)0xFF919191)));
            else
                devider.SetBackgroundResource(Resource.Color.border_gray);
            return devider;
        }

        int DeviderHeight
        {
            // Density rounded to whole pixels and never below 1. Density 2.625 gives 3, while 0.5
            // rounds to 0 and is raised to 1.
            get { return (int)Math.Max(Math.Round(Context.Resources.DisplayMetrics.Density), 1); }
        }
    }

}
