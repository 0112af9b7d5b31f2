/*
 * Builds and maintains the smart-rule section of a device details screen. Setting Device fills a
 * header with the rows from GetSmartRulesAffectedByDevice, an optional "add rule" row, a separator
 * and a title. It also adds a footer once, with rename, display, dashboard and manual-override
 * buttons, and binds a drag-sortable adapter to the rules from GetSmartRulesAffectingDevice.
 * Dropping a dragged row reorders the adapter's list and pushes the new priority order through
 * SmartRuleUpdater. Every editing action first checks Storage.IsAdmin; if that fails it shows the
 * admin dialog, whose callback re-runs RefreshAdminMode. That method reads the adapter, so Device
 * must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xamarin.DSLV;

using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Core.Lib.IFTTT.Triggers;

using Com.TorsaRex.Android.Utils;

using AlertDialog = Android.Support.V7.App.AlertDialog;
using Log = Android.Util.Log;

namespace Com.TorsaRex.Android
{
    class DetailsSmartRules
    {
        /// <summary>
        /// Steps of the manual-override seek bar: the bar's progress is an index into this array,
        /// and the chosen entry is stored as whole minutes.
        /// </summary>
        static readonly TimeSpan[] ManualTimes = 
            {
                TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(5),
                TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(20), TimeSpan.FromMinutes(30), TimeSpan.FromHours(1),
                TimeSpan.FromHours(2), TimeSpan.FromHours(3), TimeSpan.FromHours(5), TimeSpan.FromHours(7),
                TimeSpan.FromHours(10), TimeSpan.FromHours(12)
            };
        /// <summary>
        /// Entry 8 is two hours; the seek bar starts there, and it is the fallback when a stored
        /// timeout is not in ManualTimes.
        /// </summary>
        const int ManualTimesDefaultIndex = 8;

        Device device;

        /// <summary>
        /// Rule types offered for this device paired with their display names, sorted by name. The
        /// selection dialog lists the names in this order, so OnSmartRuleSelected can use the
        /// dialog index directly.
        /// </summary>
        List<Tuple<Type, string>> availableSmartRules;

        DragSortListView listView;
        LinearLayout layoutSmartRules;
        Button buttonDashboard;

        SmartRuleUpdater updater;

        Context context;

        DetailsFragment fragment;

        Toast toast;

        View affectedByGroup;
        View affectedByGroupDivider;
        View assignedGroup;
        View assignedGroupDivider;
        View separatorGroup;
        View separatorGroupDivider;
        View footerDivider;

        LinearLayout footerLayout;
        LinearLayout headerLayout;

        SmartRulesAdapter adapter;

        /// <summary>
        /// The constructor only keeps references and prepares one reusable toast; no views are
        /// built until Device is assigned.
        /// </summary>
        public DetailsSmartRules(DragSortListView listView, LinearLayout headerLayout, Context context, DetailsFragment fragment)
        {
            updater = new SmartRuleUpdater(context.GetApp().IFTTT);

            this.listView = listView;
            this.headerLayout = headerLayout;
            this.context = context;
            this.fragment = fragment;
            toast = Toast.MakeText(context, string.Empty, ToastLength.Long);
        }

        public Device Device
        {
            get
            {
                return device;
            }
            set
            {
                // Serialises setter calls, so the one-time header and footer building and the list
                // rebuild cannot interleave.
                lock (this)
                {
                    device = value;

                    availableSmartRules =
                        context.GetApp().IFTTT.GetSmartRuleTypes(value.Interface)
                        .Select(type => Tuple.Create(type, Trigger.GetName(type, context.GetApp(), device)))
                        .OrderBy(tuple => tuple.Item2).ToList();

                    LayoutInflater inflater;

                    // The header is built only when it still holds exactly one child; the views
                    // added below raise that count, so later assignments skip this block and reuse
                    // the stored views.
                    if (headerLayout.ChildCount == 1)
                    {
                        inflater = LayoutInflater.From(context);
                        assignedGroup = inflater.Inflate(Resource.Layout.ListViewHeader, null);
                        (assignedGroup as TextView).Text = context.GetString(Resource.String.AssignedSmartRulesTitle);
                        headerLayout.AddView(assignedGroupDivider = CreateDivider());
                        headerLayout.AddView(assignedGroup);

                        layoutSmartRules = new LinearLayout(context);
                        layoutSmartRules.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                        layoutSmartRules.Orientation = Orientation.Vertical;

                        // The rows built from this list are cleared and rebuilt further down on
                        // every assignment.
                        var rules =
                            context.GetApp().IFTTT.GetSmartRulesAffectedByDevice(value.ID);

                        foreach (var t in rules)
                        {
                            var trigger = t;

                            var view = SmartRulesAdapter.CreateView(context, trigger, device, null, null);
                            view.Click += (sender, e) =>
                            {
                                ShowSmartRuleActivity(trigger.ID);
                            };
                            layoutSmartRules.AddView(view);
                        }

                        headerLayout.AddView(layoutSmartRules);

                        // The "add rule" row exists only when at least one rule type is available.
                        // Its dialog is built from availableSmartRules at tap time, so it shows
                        // the list of the most recent assignment.
                        if (availableSmartRules.Count > 0)
                        {
                            View view = inflater.Inflate(Resource.Layout.ListViewItemDetailsSmartRules, null);
                            view.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                            view.Click += (sender, e) =>
                            {
                                if (!Storage.IsAdmin)
                                {
                                    LoginActivity.ShowAdminDialog(context, (s, args) => RefreshAdminMode());
                                    return;
                                }
                                new AlertDialog.Builder(context)
                                    .SetTitle(Resource.String.SelectSmartRule)
                                    .SetItems(availableSmartRules.Select(tuple => tuple.Item2).ToArray(), OnSmartRuleSelected)
                                    .Show();
                            };

                            headerLayout.AddView(view);
                        }

                        separatorGroup = inflater.Inflate(Resource.Layout.ListViewHeader, null);
                        separatorGroup.SetBackgroundColor(context.Resources.GetColor(Resource.Color.diagnostics_row_bg));
                        headerLayout.AddView(separatorGroupDivider = CreateDivider());
                        headerLayout.AddView(separatorGroup);

                        affectedByGroup = LayoutInflater.From(context).Inflate(Resource.Layout.ListViewHeader, null);
                        (affectedByGroup as TextView).Text = context.GetString(Resource.String.AffectedBySmartRulesTitle);

                        headerLayout.AddView(affectedByGroupDivider = CreateDivider());
                        headerLayout.AddView(affectedByGroup);
                    }

                    // The footer is added once, detected by the list having no footer views yet.
                    if (listView.FooterViewsCount == 0)
                    {
                        inflater = LayoutInflater.From(context);

                        footerLayout = new LinearLayout(context);
                        footerLayout.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);
                        footerLayout.Orientation = Orientation.Vertical;

                        var footer = inflater.Inflate(Resource.Layout.ListViewFooter, null);
                        footer.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent);
                        footer.FindViewById(Resource.Id.ChangeName).Click += fragment.OnDeviceRename;
                        footer.FindViewById(Resource.Id.EditDisplay).Click += fragment.OnDisplaySettings;
                        buttonDashboard = footer.FindViewById<Button>(Resource.Id.Dashboard);
                        buttonDashboard.Click += ToggleDashboard;
                        // Manual override is offered only for devices that are not a PushButton
                        // and that implement at least one of SmartRuleActivity's supported action
                        // types. It is decided from the device present when the footer is first
                        // built.
                        if (!device.IsInterface(typeof(PushButton)) &&
                            SmartRuleActivity.SupportedActionTypes.Any(t => device.IsInterface(t)))
                        {
                            var button = footer.FindViewById(Resource.Id.ManualOverride);
                            button.Click += OnManualOverride;
                            button.Visibility = ViewStates.Visible;
                        }

                        // Sets the button's icon and label from whether the device ID is already
                        // in the stored dashboard list.
                        RefreshDashboard(Storage.GetDashboardDevices(Storage.InstallationID).Contains(device.ID));

                        footerLayout.AddView(footerDivider = CreateDivider());
                        footerLayout.AddView(footer);
                        listView.AddFooterView(footerLayout);
                    }

                    // Rows from a previous assignment are discarded before the header rows are
                    // rebuilt for the current device.
                    layoutSmartRules.RemoveAllViews();
                    var rulesWhereDeviceIsInput =
                        context.GetApp().IFTTT.GetSmartRulesAffectedByDevice(value.ID);

                    // The chained assignment hides the title, its divider and the rows together,
                    // only when there are no such rules and no rule type could be added.
                    assignedGroup.Visibility =
                    assignedGroupDivider.Visibility =
                    layoutSmartRules.Visibility =
                    rulesWhereDeviceIsInput.Count == 0 && availableSmartRules.Count == 0 ? ViewStates.Gone : ViewStates.Visible;

                    foreach (var t in rulesWhereDeviceIsInput)
                    {
                        var trigger = t;

                        var view = SmartRulesAdapter.CreateView(context, trigger, device, null, null);
                        view.Click += (sender, e) =>
                            {
                                ShowSmartRuleActivity(trigger.ID);
                            };
                        layoutSmartRules.AddView(view);
                        // Each header row is followed by its own one-pixel divider.
                        layoutSmartRules.AddView(CreateDivider());
                    }

                    var rulesWhereDeviceIsOutput =
                        context.GetApp().IFTTT.GetSmartRulesAffectingDevice(value.ID);

                    // The separator and the "affected by" title disappear together when the list
                    // below will be empty.
                    affectedByGroup.Visibility =
                    affectedByGroupDivider.Visibility =
                    separatorGroup.Visibility =
                    separatorGroupDivider.Visibility =
                    rulesWhereDeviceIsOutput.Count == 0 ? ViewStates.Gone : ViewStates.Visible;

                    // The footer divider is hidden only when no rule types are available, the
                    // header group is shown and the list group is hidden. For example, one header
                    // rule, zero available types and zero list rules gives Gone.
                    footerDivider.Visibility =
                        availableSmartRules.Count == 0 && assignedGroup.Visibility == ViewStates.Visible && affectedByGroup.Visibility == ViewStates.Gone ?
                        ViewStates.Gone : ViewStates.Visible;

                    // Unsubscribing before subscribing keeps repeated Device assignments from
                    // stacking duplicate handlers.
                    listView.ItemLongClick -= OnSmartRuleLongClicked;
                    listView.ItemLongClick += OnSmartRuleLongClicked;
                    listView.ItemClick -= OnSmartRuleClicked;
                    listView.ItemClick += OnSmartRuleClicked;

                    // The adapter is created on the first assignment only; afterwards Refresh
                    // swaps its device and list and notifies the ListView.
                    if (adapter == null)
                    {
                        adapter = new SmartRulesAdapter(this, value, rulesWhereDeviceIsOutput);
                        listView.Adapter = adapter;
                    }
                    else
                    {
                        adapter.Refresh(this, value, rulesWhereDeviceIsOutput);
                    }

                    // Runs last because it reads the adapter created or refreshed just above.
                    RefreshAdminMode();
                }
            }
        }

        /// <summary>
        /// A non-admin gets the admin dialog. An admin whose list cannot be dragged, because some
        /// trigger is unsupported, gets an explanatory toast instead.
        /// </summary>
        void OnSmartRuleLongClicked(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (!Storage.IsAdmin)
            {
                LoginActivity.ShowAdminDialog(context, (s, args) => RefreshAdminMode());
                return;
            }
            if (!listView.DragEnabled)
            {
                toast.SetText(Resource.String.AdminModeLongClickInfo);
                toast.Show();
            }
        }

        /// <summary>
        /// Builds a one-pixel, full-width line in the divider colour, used between header rows and
        /// above the footer.
        /// </summary>
        View CreateDivider()
        {
            var divider = new View(context);
            divider.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, 1);
            divider.SetBackgroundColor(context.Resources.GetColor(Resource.Color.divider));
            return divider;
        }

        /// <summary>
        /// Shows the remove icon and label when the device is on the dashboard, and the add icon
        /// and label otherwise.
        /// </summary>
        void RefreshDashboard(bool isOnDashboard)
        {
            var top = isOnDashboard ? Resource.Drawable.ic_action_remove : Resource.Drawable.ic_action_add;
            buttonDashboard.SetCompoundDrawablesWithIntrinsicBounds(0, top, 0, 0);
            buttonDashboard.Text = isOnDashboard ? context.GetString(Resource.String.RemoveFromDashboard) : context.GetString(Resource.String.AddToDashboard);
        }

        /// <summary>
        /// Edits the collection returned by GetDashboardDevices in place; PutDashboardDevices is
        /// then given only the installation ID. The button is redrawn from the flipped flag, not by
        /// reading storage again.
        /// </summary>
        void ToggleDashboard(object sender, EventArgs e)
        {
            var guid = Storage.InstallationID;
            var dashboard = Storage.GetDashboardDevices(guid);
            var isOnDashboard = dashboard.Contains(device.ID);

            if (isOnDashboard)
            {
                dashboard.Remove(device.ID);
                toast.SetText(context.GetString(Resource.String.DeviceWasRemovedFromDashboard, device.Name));
                toast.Show();
            }
            else
            {
                dashboard.Add(device.ID);
                toast.SetText(context.GetString(Resource.String.DeviceWasAddedToDashboard, device.Name));
                toast.Show();
            }

            Storage.PutDashboardDevices(guid);
            RefreshDashboard(!isOnDashboard);
        }

        /// <summary>
        /// Opens the timeout editor. The local manual variable is shared by the radio, seek-bar and
        /// OK handlers. Positive values are minutes from ManualTimes; -2, -1 and 0 correspond to
        /// the Manual4h, Manual1d and Manual2h radios.
        /// </summary>
        void OnManualOverride(object sender, EventArgs e)
        {
            if (!Storage.IsAdmin)
            {
                LoginActivity.ShowAdminDialog(context, (s, args) => RefreshAdminMode());
                return;
            }
            // Starts from the device's current timeout, so pressing OK without any change writes
            // the same value back.
            int manual = Device.ManualChangeTimeout;
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.ManualOverrideEditor, null);
            new AlertDialog.Builder(context)
                .SetTitle(Resource.String.ManualOverrideTitle)
                .SetView(view)
                .SetPositiveButton(Resource.String.Ok, (s, arg) =>
                {
                    Device.ManualChangeTimeout = manual;
                    Storage.PutDeviceManualChange(Storage.InstallationID, Device.ID, Device.ManualChangeTimeout);
                    // After the device is updated locally and the value is stored, the device is
                    // sent in a PATCH. Any reply other than 204 is logged. A 409 broadcasts core
                    // status 1; every other code, including other errors, broadcasts 0.
                    new Api(Api.Command.Devices).PatchAsync(null,
                        r =>
                        {
                            if (r.Code != 204)
                            {
                                Log.Error("TorsaRex", "Error setting ManualChangeTimeout: " + r.Content);
                            }
                            if (r.Code == 409)
                            {
                                App.SendBroadcastCoreStatus(context, Storage.InstallationID,
                                    string.Empty, 1);
                            }
                            else
                            {
                                App.SendBroadcastCoreStatus(context, Storage.InstallationID,
                                    string.Empty, 0);
                            }
                        }, Device);
                })
                .SetNeutralButton(Resource.String.Cancel, (EventHandler<DialogClickEventArgs>)null)
                .Show();

            // These lookups and handlers are attached after Show but before the user can interact,
            // so the initial selection below already goes through them.
            var group = view.FindViewById<RadioGroup>(Resource.Id.RadioGroup);
            var seek = view.FindViewById<SeekBar>(Resource.Id.Seek);
            var info = view.FindViewById<TextView>(Resource.Id.Info);

            // Progress ranges from 0 to 13, one step per ManualTimes entry.
            seek.Max = ManualTimes.Length - 1;

            group.CheckedChange += (s, arg) =>
            {
                // The seek bar is usable only while the custom radio is checked; choosing it takes
                // the minutes at the bar's current position.
                seek.Enabled = arg.CheckedId == Resource.Id.ManualCustom;
                switch (arg.CheckedId)
                {
                    case Resource.Id.ManualCustom:
                        manual = (int)ManualTimes[seek.Progress].TotalMinutes;
                        break;
                    case Resource.Id.Manual4h:
                        manual = -2;
                        break;
                    case Resource.Id.Manual1d:
                        manual = -1;
                        break;
                    case Resource.Id.Manual2h:
                        manual = 0;
                        break;
                }
            };

            seek.ProgressChanged += (s, arg) =>
            {
                // Label example: index 8 (two hours) shows "2:00", and index 0 shows "0:01".
                info.Text = ManualTimes[arg.Progress].ToString("h':'mm");

                if (group.CheckedRadioButtonId == Resource.Id.ManualCustom)
                {
                    manual = (int)ManualTimes[arg.Progress].TotalMinutes;
                }
            };

            // Setting the default position fires ProgressChanged, which fills the label. It
            // changes manual only if the custom radio is already checked.
            seek.Progress = ManualTimesDefaultIndex;

            // A timeout of 30 selects index 6. A timeout of 45, which is not in the table, shows
            // index 8, and checking the custom radio then sets manual to 120. The position is set
            // before Check so CheckedChange reads the right index. Negative values other than -1
            // and -2 check no radio and keep manual unchanged.
            if (manual > 0)
            {
                var i = Array.IndexOf(ManualTimes, TimeSpan.FromMinutes(manual));
                seek.Progress = i >= 0 ? i : ManualTimesDefaultIndex;
                group.Check(Resource.Id.ManualCustom);
            }
            else if (manual == -2)
            {
                group.Check(Resource.Id.Manual4h);
            }
            else if (manual == -1)
            {
                group.Check(Resource.Id.Manual1d);
            }
            else if (manual == 0)
            {
                group.Check(Resource.Id.Manual2h);
            }
        }

        /// <summary>
        /// e.Which indexes availableSmartRules in dialog order. The new rule's type is passed by
        /// full name together with the device ID. Admin rights were checked before the dialog
        /// opened.
        /// </summary>
        void OnSmartRuleSelected(object sender, DialogClickEventArgs e)
        {
            (context as Activity).StartActivity(
                new Intent(context, typeof(SmartRuleActivity))
                .PutExtra("torsarex.android.SmartRuleActivity.EXTRA_DEVICE_ID", device.ID)
                .PutExtra("torsarex.android.SmartRuleActivity.EXTRA_TYPE", availableSmartRules[e.Which].Item1.FullName));
        }

        /// <summary>
        /// Asks the ListView's own adapter, not the field, so the item ID matches the position
        /// counting the ListView reports.
        /// </summary>
        void OnSmartRuleClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            ShowSmartRuleActivity(listView.Adapter.GetItemId(e.Position));
        }

        /// <summary>
        /// Opens the editor for an existing rule by its trigger ID, whereas OnSmartRuleSelected
        /// passes a type for a new rule.
        /// </summary>
        void ShowSmartRuleActivity(long triggerId)
        {
            if (!Storage.IsAdmin)
            {
                LoginActivity.ShowAdminDialog(context, (s, args) => RefreshAdminMode());
                return;
            }
            (context as Activity).StartActivity(
                new Intent(context, typeof(SmartRuleActivity))
                .PutExtra("torsarex.android.SmartRuleActivity.EXTRA_DEVICE_ID", device.ID)
                .PutExtra("torsarex.android.SmartRuleActivity.EXTRA_ID", triggerId));
        }

        /// <summary>
        /// Applies the new order to the triggers for this device, then sends their IDs, in that
        /// order, under the installation ID.
        /// </summary>
        void UpdatePriorities(IEnumerable<Trigger> orderedRules)
        {
            Trigger.UpdatePriorities(orderedRules, device.ID);
            updater.UpdateRule(Storage.InstallationID, orderedRules.Select(r => r.ID));
        }

        /// <summary>
        /// Dragging is enabled only in admin mode and only when every listed trigger is supported;
        /// this needs the adapter that the Device setter creates.
        /// </summary>
        public void RefreshAdminMode()
        {
            listView.DragEnabled = Storage.IsAdmin && adapter.AreAllTriggersSupported();
        }

        /// <summary>
        /// Supplies the draggable rule rows. It holds its owner through a WeakReference, so a
        /// collected owner simply receives no priority updates after a drop.
        /// </summary>
        class SmartRulesAdapter : BaseAdapter<Trigger>, DragSortListView.IDropListener
        {
            WeakReference parent;
            Device device;
            List<Trigger> rules;

            public SmartRulesAdapter(DetailsSmartRules parent, Device device, List<Trigger> rules)
            {
                this.parent = new WeakReference(parent);
                this.device = device;
                this.rules = rules;
            }

            public void Refresh(DetailsSmartRules parent, Device device, List<Trigger> rules)
            {
                this.parent = new WeakReference(parent);
                this.device = device;
                this.rules = rules;
                NotifyDataSetChanged();
            }

            /// <summary>
            /// Moves the dragged rule, for example from 0 to 2 in [A, B, C], giving [B, C, A]. Only
            /// rules whose outputs include this device are then sent, in the new order.
            /// </summary>
            public void Drop(int from, int to)
            {
                var item = rules[from];
                rules.RemoveAt(from);
                rules.Insert(to, item);
                NotifyDataSetChanged();

                var details = parent.Target as DetailsSmartRules;

                if (details != null)
                {
                    var smartRulesOfDevice = rules.Where(r => r.OutputDeviceIDs.Contains(device.ID)).ToList();
                    details.UpdatePriorities(smartRulesOfDevice);
                }
            }

            public override int Count
            {
                get
                {
                    return rules.Count;
                }
            }

            public override long GetItemId(int position)
            {
                return rules[position].ID;
            }

            public override Trigger this[int position]
            {
                get
                {
                    return rules[position];
                }
            }

            /// <summary>
            /// Row IDs are trigger IDs, which stay the same when rows are reordered.
            /// </summary>
            public override bool HasStableIds
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// True when no trigger is unsupported, which also makes an empty list count as
            /// supported.
            /// </summary>
            public bool AreAllTriggersSupported()
            {
                return !rules.Any(trigger => !TriggerSupportInfo.Instance.IsTriggerSupported(trigger));
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                return CreateView(parent.Context, this[position], device, convertView, parent);
            }

            /// <summary>
            /// Shared by the header rows, which pass no convertView or parent, and by GetView,
            /// which can recycle a row.
            /// </summary>
            public static View CreateView(Context context, Trigger smartRule, Device device, View convertView, ViewGroup parent)
            {
                if (convertView == null)
                {
                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ListViewItemDetailsSmartRules, parent, false);
                }

                var isOutput = smartRule.OutputDeviceIDs.Contains(device.ID);
                var isInput = smartRule.InputDeviceIDs.Contains(device.ID);

                // The drawable is chosen by adding the rule's Icon value to the trigger_scene
                // resource ID, so the icon drawables must have consecutive IDs in Icon order.
                int id = (int)Resource.Drawable.trigger_scene + (int) smartRule.Icon; ;
                convertView.FindViewById<ImageView>(Resource.Id.Icon).SetImageResource(id);
                var text = convertView.FindViewById<TextView>(Resource.Id.Text);
                text.Text = smartRule.Name;
                text.Enabled = smartRule.Enabled;
                var textOther = convertView.FindViewById<TextView>(Resource.Id.TextOther);
                // A rule that is both output and input uses the multi text; an output-only rule
                // uses the assigned text; any other case uses the "affecting" text.
                var res = isOutput && isInput ? Resource.String.SmartRuleAssignedToDeviceMulti :
                    isOutput ? Resource.String.SmartRuleAssignedToDevice : Resource.String.SmartRuleAffectingDevice;
                textOther.Text = context.GetString(res, device.Name);
                textOther.Visibility = ViewStates.Visible;
                textOther.Enabled = smartRule.Enabled;

                return convertView;
            }
        }
    }
}
