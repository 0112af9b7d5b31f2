/*
 * Edits a link trigger that pairs master devices, kept in InputDeviceIDs, with slave devices, kept
 * in SlaveIds, each shown in its own list. Both lists are filled from storage at construction and
 * keep only devices implementing one of SupportedDeviceTypes. Each add button opens a device
 * picker tagged KeyAddMaster or KeyAddSlave. The returned tag decides which list and which ID
 * collection receive the picked devices. Row removal updates the matching collection, every change
 * marks the hosting SmartRuleActivity dirty, and so UpdateSmartRule has nothing left to copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Model = TorsaRex.Core.Lib.Model;
using Android.App;
using Android.Views;
using Android.Content;
using Android.Widget;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailLink : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        private const string KeyAddMaster = "KeyAddMaster";
        private const string KeyAddSlave = "KeyAddSlave";

        /// <summary>
        /// Types accepted in both lists; their names are also handed to the picker as the offered
        /// interfaces.
        /// </summary>
        private static readonly Type[] SupportedDeviceTypes = new[]
        {
            typeof (Thermostat), typeof (Slide), typeof (Blinds), typeof (AdvancedBlinds), typeof (Model.Switch),
            typeof (Dimmer), typeof (HueBulb)
        };

        /// <summary>
        /// Maps interface names to group numbers for the picker, which runs with
        /// DisableOtherInterfaces. Slide, Blinds and AdvancedBlinds share group 0, while Dimmer,
        /// Switch and HueBulb share group 1. Thermostat has no entry.
        /// </summary>
        private static readonly Dictionary<string, int> InterfaceGroups = new Dictionary<string, int>
        {
            { typeof(Slide).Name,             0 },
            { typeof(Blinds).Name,            0 },
            { typeof(AdvancedBlinds).Name,    0 },

            { typeof(Dimmer).Name,            1 },
            { typeof(Model.Switch).Name,      1 },
            { typeof(HueBulb).Name,           1 },
        };

        private readonly LinkTrigger smartRule;

        private LinearLayout mastersList;
        private LinearLayout slavesList;

        public SmartRuleDetailLink(Context context, LinkTrigger smartRule)
            : base(context)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.smart_rule_update_setting_link, this, true);

            mastersList = FindViewById<LinearLayout>(Resource.Id.masterList);
            slavesList = FindViewById<LinearLayout>(Resource.Id.slaveList);

            // Each button passes its own list, and addDevice_Click compares that reference to
            // choose the request tag.
            FindViewById(Resource.Id.linkButtonMaster).Click += (sender, args) => addDevice_Click(mastersList);

            FindViewById(Resource.Id.linkButtonSlave).Click += (sender, args) => addDevice_Click(slavesList);

            // Any with IsInterface admits a device implementing at least one supported type; a
            // Dimmer passes, a device with none of these interfaces is dropped.
            foreach (var d in smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedDeviceTypes.Any(d.IsInterface)))
            {
                AddSensor(inflater, d, mastersList);
            }

            foreach (var d in smartRule.SlaveIds.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedDeviceTypes.Any(d.IsInterface)))
            {
                AddSensor(inflater, d, slavesList);
            }
        }

        private void addDevice_Click(LinearLayout list)
        {
            // The picker is configured to close on the first pick and receives OutputDeviceIDs as
            // its ID list, plus the group map and the supported type names.
            var i = DeviceListActivity.NewInstance(
                Context,
                list == mastersList ? KeyAddMaster : KeyAddSlave,
                DeviceListActivity.Behaviour.DisableOtherInterfaces | DeviceListActivity.Behaviour.CloseOnFirstClick | DeviceListActivity.Behaviour.CheckDisabledIds, 
                smartRule.OutputDeviceIDs, 
                InterfaceGroups,
                SupportedDeviceTypes.Select(t => t.Name).ToArray());

            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void AddSensor(LayoutInflater inflater, Device dev, LinearLayout list)
        {
            ViewHelper.AddDeviceToLayout(list, inflater, dev, (s, e) =>
            {
                // The list captured when the row was created decides whether the ID leaves the
                // masters or the slaves.
                if (list == mastersList)
                {
                    smartRule.InputDeviceIDs.Remove(dev.ID);
                }
                else
                {
                    smartRule.SlaveIds.Remove(dev.ID);
                }

                SetDirty();
            });
        }

        protected void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        /// <summary>
        /// Handlers already write every change into the trigger, so nothing remains to copy here.
        /// </summary>
        public void UpdateSmartRule(Trigger smartRule)
        {
            // nothing to update
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            // Computed before the switch, so any tag other than KeyAddMaster maps to slavesList.
            // The switch then acts only on the two known tags.
            var list = e.RequestTag == KeyAddMaster ? mastersList : slavesList;

            switch (e.RequestTag)
            {
                case KeyAddMaster:
                case KeyAddSlave:
                {
                    // An empty selection returns without marking the rule dirty.
                    if (e.SelectedDevices.Length == 0)
                    {
                        return;
                    }

                    var inflater = LayoutInflater.From(Context);

                    // Unresolved IDs are skipped; each resolved device gets a row and is added to
                    // the collection that matches its list.
                    foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(dev => dev != null))
                    {
                        AddSensor(inflater, dev, list);

                        if (list == mastersList)
                        {
                            smartRule.InputDeviceIDs.Add(dev.ID);
                        }
                        else
                        {
                            smartRule.SlaveIds.Add(dev.ID);
                        }
                    }

                    SetDirty();

                    break;
                }
            }

        }

        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
            // nothing to do here
        }
    }
}
