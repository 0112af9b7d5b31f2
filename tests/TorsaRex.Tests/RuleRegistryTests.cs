/*
 * Checks the rule registry behind IftttManager: which smart-rule types each device interface is
 * offered, and whether a set of rules survives a JSON round trip with its nested actions and enum
 * values intact. Each test builds its own manager with a logger that discards everything, so the
 * two tests share no state.
 */
using System.Linq;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Xunit;

namespace TorsaRex.Tests
{
    public class RuleRegistryTests
    {
        /// <summary>
        /// Every log call is discarded, so the manager can be built without any output sink.
        /// </summary>
        class NullLogger : ILogger
        {
            public void Log(LogLevel level, string msg) { }
        }

        [Fact]
        public void EveryRuleTypeIsRegisteredAndOfferedForItsDevices()
        {
            var ifttt = new IftttManager(null, new NullLogger(), 1);
            // The interfaces that sit next to Device in its own namespace; their bare names are
            // the keys that GetSmartRuleTypes is asked with.
            var interfaces = typeof(Device).Assembly.GetTypes().Where(t => t.IsInterface && t.Namespace == typeof(Device).Namespace);

            // Distinct counts a rule type once even when several interfaces offer it, so 33 is the
            // number of different rule types across all interfaces; adding or removing a rule type
            // changes it.
            Assert.Equal(33, interfaces.SelectMany(i => ifttt.GetSmartRuleTypes(i.Name)).Distinct().Count());
            Assert.Contains(typeof(SwitchTrigger), ifttt.GetSmartRuleTypes("Switch"));
            // Advanced blinds are offered the rules for blinds as well.
            Assert.Contains(typeof(BlindsAccordingToSunTrigger), ifttt.GetSmartRuleTypes("AdvancedBlinds"));
            // An unknown interface name yields an empty collection rather than an exception.
            Assert.Empty(ifttt.GetSmartRuleTypes("NoSuchInterface"));
        }

        [Fact]
        public void RuleWrittenToJsonReadsBackWithItsEnumValues()
        {
            var ifttt = new IftttManager(null, new NullLogger(), 1);
            // The switch trigger gets one action in its toggle list and another in its on list, so
            // the read-back can show that each child lands in the list it came from.
            var toggle = new SwitchAction { ActionType = SwitchAction.SwitchActionType.Toggle };
            toggle.OutputDeviceIDs.Add(6);
            var tilt = new BlindsAction { LevelAction = BlindsAction.LevelActionType.NoAction, SlopeAction = BlindsAction.SlopeActionType.Set, Slope = 0.25 };
            tilt.OutputDeviceIDs.Add(8);
            var onSwitch = new SwitchTrigger { ID = 11 };
            onSwitch.InputDeviceIDs.Add(5);
            onSwitch.ToggleActions.ChildActions.Add(toggle);
            onSwitch.OnActions.ChildActions.Add(tilt);
            // Both enum properties are set explicitly, so their read-back is checked for a value
            // that was actually written.
            var schedule = new WeekScheduleTrigger { ID = 12, InputMode = WeekScheduleInputMode.Hourly, InputZoom = WeekScheduleInputZoom.Detailed };
            ifttt.AddRule(onSwitch);
            ifttt.AddRule(schedule);

            var json = ifttt.ToJson();
            var restored = new IftttManager(null, new NullLogger(), 1);
            restored.FromJson(json, false);

            // Type names carry no assembly, so stored rules stay readable by any build.
            Assert.DoesNotContain("TorsaRex.Core,", json);
            // Single also asserts that exactly one switch trigger came back.
            var onSwitch2 = restored.Rules.OfType<SwitchTrigger>().Single();
            // Icon is never set on the trigger that was written, so this checks the value the
            // restored trigger carries for its type.
            Assert.Equal(DeviceIcon.SwitchTrigger, onSwitch2.Icon);
            // The casts prove the concrete action classes were rebuilt, not just a base action
            // type.
            Assert.Equal(SwitchAction.SwitchActionType.Toggle, ((SwitchAction)onSwitch2.ToggleActions.ChildActions.Single()).ActionType);
            Assert.Equal(BlindsAction.SlopeActionType.Set, ((BlindsAction)onSwitch2.OnActions.ChildActions.Single()).SlopeAction);
            var schedule2 = restored.Rules.OfType<WeekScheduleTrigger>().Single();
            Assert.Equal(WeekScheduleInputMode.Hourly, schedule2.InputMode);
            Assert.Equal(WeekScheduleInputZoom.Detailed, schedule2.InputZoom);
        }
    }
}
