/*
 * Builds a vertical list of device variables, each row showing the device name, the variable's
 * display name and optionally its current value, with an add button below the rows. Children run
 * as a top divider, the variable rows each followed by a thin divider, the add button, and a
 * bottom divider. Rows are inserted just above the button. Taps on a row or on the button are
 * raised as VariableClick and AddClick. The list passed in is kept as Variables, and
 * NotifyDataSetChanged rebuilds every row from it.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android
{
    public class VariableListView : LinearLayout
    {
        /// <summary>
        /// When false, rows show only the title line and an empty value text.
        /// </summary>
        private readonly bool showValues;

        public event EventHandler<VariableEventArgs> VariableClick;
        public event EventHandler AddClick;

        public VariableListView(Context context, List<DeviceVariable> variables, bool showValues = true) : base(context)
        {
            Orientation = Orientation.Vertical;
            Variables = variables;
            this.showValues = showValues;
            Initialize();
        }



        public List<DeviceVariable> Variables { get; private set; }


        /// <summary>
        /// Callers change Variables and then call this; all child views are dropped and recreated
        /// in list order.
        /// </summary>
        public void NotifyDataSetChanged()
        {
            RemoveAllViews();
            Initialize();
        }

        protected void OnVariableClick(VariableEventArgs e)
        {
            if (VariableClick != null)
            {
                VariableClick(this, e);
            }
        }
        protected void OnAddClick(EventArgs e)
        {
            if (AddClick != null)
            {
                AddClick(this, e);
            }
        }

        private void Initialize()
        {
            AddView(CreateDivider(true), LayoutParams.MatchParent, DeviderHeight);
            
            var btn_view = LayoutInflater.From(Context).Inflate(Resource.Layout.viewvariable_btnadd, this, false);
            btn_view.Click += (a, b) => OnAddClick(EventArgs.Empty);
            this.AddView(btn_view, LayoutParams.MatchParent, LayoutParams.WrapContent);

            AddView(CreateDivider(true), LayoutParams.MatchParent, DeviderHeight);

            foreach (var item in Variables)
            {
                AddVariable(item);
            }
        }
        private void AddVariable(DeviceVariable variable)
        {
            var inflatedView = CreateVariable(variable);
            inflatedView.Click += (a, b) => OnVariableClick(new VariableEventArgs(variable));
            // Inserting at ChildCount - 2 keeps the button and bottom divider last. Trace: after
            // Initialize the children are divider, button, divider (3), so the first row goes to
            // index 1 and its divider to index 2, giving divider, row, divider, button, divider.
            this.AddView(inflatedView, ChildCount - 2, new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));
            this.AddView(CreateDivider(false), ChildCount - 2, new LayoutParams(LayoutParams.MatchParent, DeviderHeight));
        }

        private View CreateVariable(DeviceVariable variable)
        {
            var inflatedView = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.viewvariable_item, null);

            // Looks the device up in the current installation by the variable's ID, then finds its
            // property by exact name among the properties for the device's interface.
            var device = Storage.GetDevice(Storage.InstallationID, variable.ID);
            DeviceProperty property = null;

            if (device != null)
            {
                property = DeviceProperties.GetProperties(device.Interface).FirstOrDefault(p => p.Name.Equals(variable.Variable));
            }

            var subText = "";
            // Three title forms: no device gives the no-device text; a device without the named
            // property gets the deleted-property prefix; otherwise "Name > variable", e.g. "Lamp >
            // " followed by the localized variable name.
            var mainText = device == null ? Context.GetString(Resource.String.deviceconfig_no_device_selected) : device.Name;
            if (device != null)
            {
                if (property == null) mainText = Context.GetString(Resource.String.deviceconfig_deleted_property) + " " + mainText;
                else
                {
                    mainText = mainText + " > " + GetVariableName(Context, property.Name);
                    if (showValues) subText = variable.Abbr + " = " + property.FormatValue(Context.GetApp(), device);
                }
            }

            inflatedView.FindViewById<TextView>(Resource.Id.variable_title).Text = mainText;
            inflatedView.FindViewById<TextView>(Resource.Id.variable_value).Text = subText;

            return inflatedView;
        }

        private View CreateDivider(bool headerFooter)
        {
            var divider = new View(Context);

            if (headerFooter)
            {
                divider.SetBackgroundColor(Color.ParseColor("#919191"));
            }
            else
            {
                divider.SetBackgroundResource(Resource.Color.item_divider);
            }

            return divider;
        }

        private int DeviderHeight
        {
            get
            {
                // One density unit rounded, never below 1 pixel: density 0.75 gives 1, and 2.625
                // gives 3.
                return (int)System.Math.Max(System.Math.Round(Context.Resources.DisplayMetrics.Density), 1);
            }
        }


        public static string GetVariableName(Context context, string variable)
        {
            // Looks for a string resource named from the lowercased variable, e.g. "Temperature"
            // looks for device_variable_temperature; GetIdentifier returns 0 when there is none,
            // and the raw name is returned.
            int variableName = context.Resources.GetIdentifier("device_variable_" + variable.ToLowerInvariant(), "string", context.PackageName);
            if (variableName != 0) return context.GetString(variableName);
            else return variable;
        }


        public class VariableEventArgs : EventArgs
        {
            public readonly DeviceVariable Variable;

            public VariableEventArgs(DeviceVariable variable)
            {
                this.Variable = variable;
            }
        }
    }
}
