/*
 * Exercises the smart-rule engine IftttManager against test devices defined at the end of the
 * file. Home registers each device and forwards every ValueChanged to Ifttt.Eval. It signals idle
 * when the engine raises EvalHappend, so Settle can make a change and block until the rules have
 * acted. TestClock acts as the controller clock: rules schedule wake-ups on it, and Tick replays
 * the due wake-ups as value changes, followed by a State tick. The tests cover saving and loading
 * rules and engine state, priority between rules that drive the same output, manual overrides with
 * timeouts, each kind of action, and action-group equality.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Tests.Controller;
using Xunit;

namespace TorsaRex.Tests
{
    public class RuleEngineTests
    {
        /// <summary>
        /// Builds a SwitchAction of the given kind aimed at the given output devices. With no ids
        /// the action targets nothing by itself, and the device is passed to Invoke directly.
        /// </summary>
        internal static SwitchAction Sw(SwitchAction.SwitchActionType type, params long[] ids)
        {
            var action = new SwitchAction { ActionType = type };
            action.OutputDeviceIDs.UnionWith(ids);
            return action;
        }

        /// <summary>
        /// From the time of the call, records each value announced for one value type, in order;
        /// values of other types are ignored.
        /// </summary>
        static List<double> Watch(Device device, ValueLogType type)
        {
            var seen = new List<double>();
            device.ValueChanged += (s, e) => { if (e.ValueLog.Type == type) seen.Add(e.ValueLog.Value); };
            return seen;
        }

        [Fact]
        public void RuleStoreReadsBackWhatItWroteKeepsUnreadableRulesAndOrdersByPriority()
        {
            var source = new IftttManager(null, new Home(), 1);
            var onSwitch = new SwitchTrigger { ID = 11, InputDeviceIDs = { 5 } };
            onSwitch.OnActions.ChildActions.Add(Sw(SwitchAction.SwitchActionType.On, 6));
            var schedule = new WeekScheduleTrigger { ID = 12, InputDeviceIDs = { 1 } };
            schedule.Actions.ChildActions.Add(Sw(SwitchAction.SwitchActionType.Off, 6));
            source.AddRule(schedule);
            source.AddRule(onSwitch);
            // Priorities are assigned per output device only after both rules are added, so the
            // two rules sharing device 6 get distinct slots.
            foreach (var rule in source.GetRules())
                rule.EnsureDefaultPriorities(source, null);
            // As stored: the switch rule under another key, and a rule of a type this build lacks.
            var stored = JObject.Parse(source.ToJson());
            // Moves the switch rule to key 21. The loaded rule reports ID 21, so the key decides
            // the rule's id, not the ID stored inside the rule.
            stored["21"] = stored["11"];
            stored.Remove("11");
            const string future = "{\"$type\":\"TorsaRex.Core.Lib.IFTTT.Triggers.FutureTrigger\",\"ID\":13}";
            // The $type names a class that does not exist. FromJson must skip it without failing,
            // and ToJson must write it back unchanged.
            stored["13"] = future;

            var store = new IftttManager(null, new Home(), 1);
            store.FromJson(stored.ToString(), false);

            Assert.Equal(new long[] { 12, 21 }, store.GetRules().Select(r => r.ID).OrderBy(id => id));
            // Rules affecting an output are listed highest priority first; here the switch rule
            // outranks the schedule for device 6. Only the switch rule reads device 5 as an input.
            Assert.Equal(new long[] { 21, 12 }, store.GetSmartRulesAffectingDevice(6).Select(r => r.ID));
            Assert.Equal(21, store.GetSmartRulesAffectedByDevice(5).Single().ID);
            // A new rule below both takes the lowest slot, and each rule above it moves up by one.
            var keep = new KeepDefaultValuesTrigger { ID = 14, Actions = { Sw(SwitchAction.SwitchActionType.Off, 6) } };
            store.AddRule(keep);
            keep.EnsureDefaultPriorities(store, null);
            // Before the insert, the switch rule held priority 1 and the schedule 0. Afterward
            // they hold 2 and 1, and the new rule holds 0.
            Assert.Equal(new[] { 2, 1, 0 }, store.GetSmartRulesAffectingDevice(6).Select(r => r.GetPriority(6)));
            var written = JObject.Parse(store.ToJson());
            Assert.Equal(future, (string)written["13"]);
            var again = new IftttManager(null, new Home(), 1);
            again.FromJson(written.ToString(), false);
            // A second load and save gives identical JSON, unknown rule included, so a round trip
            // loses or reorders nothing.
            Assert.Equal(written.ToString(), JObject.Parse(again.ToJson()).ToString());
            // A null document clears the rules rather than throwing.
            again.FromJson(null, false);
            Assert.Empty(again.GetRules());
        }

        [Fact]
        public void HighestPriorityRuleWinsEachValueTypeOfAnOutput()
        {
            var wall = new Lamp { ID = 5 };
            Lamp lamp = new Lamp { ID = 6 }, fan = new Lamp { ID = 7 };
            var onSwitch = new SwitchTrigger { InputDeviceIDs = { 5 } };
            onSwitch.OnActions.ChildActions.Add(Sw(SwitchAction.SwitchActionType.On, 6, 7));
            // The schedule switches the lamp off all week; it lists the fan without a slot for it.
            var schedule = new WeekScheduleTrigger { InputDeviceIDs = { 1 }, Minutes = { [0] = 0 } };
            schedule.Actions.ChildActions.Add(Sw(SwitchAction.SwitchActionType.Off, 6));
            schedule.Actions.ChildActions.Add(Sw(SwitchAction.SwitchActionType.Off, 7));
            var lampChanges = Watch(lamp, ValueLogType.State);
            // Run adds both rules and assigns default priorities. With those priorities the switch
            // rule ranks above the schedule for the lamp, so the wall switch turns the lamp on.
            using (var home = new Home(new TestClock(), wall, lamp, fan).Run(onSwitch, schedule))
            {
                home.Settle(() => wall.SetSwitchState(true, ChangeOrigin.Manual));

                Assert.True(fan.GetSwitchState());
                // Only one announcement is seen: the schedule's losing Off is never applied to the
                // lamp, so the lamp does not flicker off and back on.
                Assert.Equal(new double[] { 1 }, lampChanges);

                // Reorders device 6's priorities so the schedule ranks first. The next evaluation
                // switches the lamp off, while the fan, which is not part of this reordering,
                // stays on.
                Trigger.UpdatePriorities(new Trigger[] { schedule, onSwitch }, 6);
                home.Settle(() => wall.SetSwitchState(true, ChangeOrigin.Manual));

                Assert.Equal(new double[] { 1, 0 }, lampChanges);
                Assert.True(fan.GetSwitchState());
            }
        }

        [Fact]
        public void ManualChangeHoldsAgainstRulesUntilItsTimeout()
        {
            var clock = new TestClock();
            var wall = new Lamp { ID = 5 };
            // The override set below is checked to end 29 to 30 minutes later, which matches a
            // timeout of 30 minutes.
            var lamp = new Lamp { ID = 6, ManualChangeTimeout = 30 };
            var onSwitch = new SwitchTrigger { InputDeviceIDs = { 5 } };
            onSwitch.OnActions.ChildActions.Add(Sw(SwitchAction.SwitchActionType.On, 6));
            using (var home = new Home(clock, wall, lamp).Run(onSwitch))
            {
                home.Settle(() => wall.SetSwitchState(true, ChangeOrigin.Manual));
                Assert.True(lamp.GetSwitchState());

                // A change from the app starts a manual override on the lamp and schedules a
                // ManualOverrideUpdate wake-up on the clock for when it ends.
                lamp.SetSwitchState(false, ChangeOrigin.App);
                Assert.InRange(lamp.ManualTimeout, DateTime.UtcNow.AddMinutes(29), DateTime.UtcNow.AddMinutes(30));
                Assert.Contains(clock.WakeUps, w => w.Item2 == ValueLogType.ManualOverrideUpdate);
                home.Settle(() => wall.SetSwitchState(true, ChangeOrigin.Manual));
                // The rule fires again, but the override keeps the lamp off and puts it in Manual
                // mode.
                Assert.False(lamp.GetSwitchState());
                Assert.Equal(DeviceOperationMode.Manual, lamp.OperationMode);

                // The override travels in the engine state; brought back with its timeout near.
                var state = JObject.Parse(home.Ifttt.StateToJson());
                var overrides = JObject.Parse((string)state["overrides"]);
                overrides["6"]["Timeout"] = DateTime.UtcNow.AddMilliseconds(300);
                state["overrides"] = overrides.ToString();
                // Loading the edited state keeps the override, with a timeout only 300 ms away, so
                // the next change is still held.
                home.Ifttt.StateFromJson(state.ToString());
                home.Settle(() => wall.SetSwitchState(true, ChangeOrigin.Manual));
                Assert.False(lamp.GetSwitchState());

                // Once that timeout has passed, the next evaluation lets the rule win again and
                // returns the lamp to Automatic.
                Thread.Sleep(400);
                home.Settle(() => wall.SetSwitchState(true, ChangeOrigin.Manual));
                Assert.True(lamp.GetSwitchState());
                Assert.Equal(DeviceOperationMode.Automatic, lamp.OperationMode);
            }
        }

        [Fact]
        public void EachActionSetsWhatItShouldAndSkipsWhatIsAlreadySet()
        {
            var lamp = new Lamp();
            var lampChanges = Watch(lamp, ValueLogType.State);
            // On, On, then Toggle: the second On finds the lamp already on and announces nothing,
            // so only 1 and then 0 are seen.
            foreach (var type in new[] { SwitchAction.SwitchActionType.On, SwitchAction.SwitchActionType.On, SwitchAction.SwitchActionType.Toggle })
                Sw(type).Invoke(lamp, null, ChangeOrigin.SmartRule);
            // A Toggle limited to the HueValue type leaves State alone, so it adds no
            // announcement.
            Sw(SwitchAction.SwitchActionType.Toggle).Invoke(lamp, new[] { ValueLogType.HueValue }, ChangeOrigin.SmartRule);
            Assert.Equal(new double[] { 1, 0 }, lampChanges);

            var dimmer = new Dim();
            var levels = Watch(dimmer, ValueLogType.State);
            // The dimmer goes to 0.4, skips the repeated On, drops to 0 on Off, and Toggle from 0
            // restores the action's level of 0.4.
            foreach (var type in new[] { SwitchAction.SwitchActionType.On, SwitchAction.SwitchActionType.On, SwitchAction.SwitchActionType.Off, SwitchAction.SwitchActionType.Toggle })
                new DimmerAction { ActionType = type, DimLevel = 0.4 }.Invoke(dimmer, null, ChangeOrigin.SmartRule);
            Assert.Equal(new[] { 0.4, 0, 0.4 }, levels);

            // Only the hue is set: saturation and brightness stay the bulb's own.
            var bulb = new Bulb { CurrentValues = "{\"HueValue\":" + HueConverter.HsvToInt(0, 100, 200) + "}" };
            new HueAction { ActionType = SwitchAction.SwitchActionType.On, Hue = 90, ValuesSet = HueAction.HueValuesSet.Hue }.Invoke(bulb, null, ChangeOrigin.SmartRule);
            Assert.True(bulb.GetSwitchState());
            Assert.Equal(new[] { 90, 100 / 255.0, 200 / 255.0 }, new[] { Math.Round(bulb.GetHueDegrees()), bulb.GetSaturation(), bulb.GetBrightness() });
            var color = bulb.GetHueValue();
            // Off changes only the switch state and keeps the colour, even though the action
            // carries a different Hue.
            new HueAction { ActionType = SwitchAction.SwitchActionType.Off, Hue = 200 }.Invoke(bulb, null, ChangeOrigin.SmartRule);
            Assert.False(bulb.GetSwitchState());
            Assert.Equal(color, bulb.GetHueValue());

            // A move smaller than (slope range + start compensation) * 1.12 only turns the slats.
            var blind = new Blind { CurrentValues = "{\"State\":0.5,\"BlindsSlope\":0.2}" };
            var moves = Watch(blind, ValueLogType.State);
            // Worked example: (0.1 + 0.05) * 1.12 = 0.168. The move from 0.5 to 0.6 is 0.1, which
            // is below that, so State is not announced and only the slope changes to 0.8.
            new BlindsAction { Position = 0.6, SlopeAction = BlindsAction.SlopeActionType.Set, Slope = 0.8 }.Invoke(blind, null, ChangeOrigin.SmartRule);
            Assert.Empty(moves);
            Assert.Equal(0.8, blind.GetSlopeLevel());
            // The move from 0.5 to 1 is 0.5, above 0.168, so the blind moves. KeepOriginal leaves
            // the slope at 0.8.
            new BlindsAction { Position = 1, SlopeAction = BlindsAction.SlopeActionType.KeepOriginal }.Invoke(blind, null, ChangeOrigin.SmartRule);
            Assert.Equal(new double[] { 1 }, moves);
            Assert.Equal(0.8, blind.GetSlopeLevel());

            var thermostat = new Thermo();
            var setpoints = Watch(thermostat, ValueLogType.DesiredTemperature);
            new ThermostatAction { DesiredTemperature = 22.5 }.Invoke(thermostat, null, ChangeOrigin.SmartRule);
            // The same setpoint again is skipped, so only one announcement remains.
            new ThermostatAction { DesiredTemperature = 22.5 }.Invoke(thermostat, null, ChangeOrigin.SmartRule);
            Assert.Equal(new[] { 22.5 }, setpoints);

            var button = new Button();
            var clicks = Watch(button, ValueLogType.State);
            new PushButtonAction { ActionType = PushButtonAction.PushButtonActionType.LongClick }.Invoke(button, null, ChangeOrigin.SmartRule);
            // PerformClick announces the ClickKind as a State value instead of storing a level.
            Assert.Equal(new double[] { (int)ClickKind.Long }, clicks);
        }

        [Fact]
        public void GroupsCompareByTheirActionsAndClonesTakeNoDevices()
        {
            // Each call builds a new group with the same two actions, with the switch action aimed
            // at the given device.
            Func<long, ActionGroup> group = id => new ActionGroup { ChildActions = { Sw(SwitchAction.SwitchActionType.On, id), new ThermostatAction { DesiredTemperature = 20 } } };
            var other = group(8);
            // The order is reversed and the target device differs, yet ActionEquals and
            // ActionGetHashCode treat the groups as equal. Only the setpoint change below makes
            // them differ.
            other.ChildActions.Reverse();

            Assert.True(group(6).ActionEquals(other));
            Assert.Equal(group(6).ActionGetHashCode(), other.ActionGetHashCode());
            ((ThermostatAction)other.ChildActions[0]).DesiredTemperature = 21;
            Assert.False(group(6).ActionEquals(other));
            var clone = group(6).CloneAction();
            Assert.True(clone.ActionEquals(group(6)));
            // The clone compares equal to the original but targets no devices.
            Assert.Empty(clone.OutputDeviceIDs);
        }

        [Fact]
        public void SavedStateKeepsAWeekScheduleFromRepeatingItsOneTimeAction()
        {
            // The lamp is switched off once at the slot; the fan is toggled on every evaluation.
            var schedule = new WeekScheduleTrigger { InputDeviceIDs = { 1 }, Minutes = { [0] = 0, [1] = 1 } };
            var once = Sw(SwitchAction.SwitchActionType.Off, 6);
            once.OneTimeOnly = true;
            schedule.Actions.ChildActions.Add(once);
            schedule.Actions.ChildActions.Add(Sw(SwitchAction.SwitchActionType.Toggle, 7));
            Lamp lamp = new Lamp { ID = 6 }, fan = new Lamp { ID = 7 };
            var clock = new TestClock();
            string rules, state;
            using (var home = new Home(clock, lamp, fan).Run(schedule))
            {
                lamp.SetSwitchState(true, ChangeOrigin.Manual);
                // The lamp was switched on by hand, and the first tick turns it off through the
                // one-time action.
                home.Settle(clock.Tick);
                Assert.False(lamp.GetSwitchState());
                lamp.SetSwitchState(true, ChangeOrigin.Manual);
                // On the second tick the one-time action does not repeat, so the lamp stays on.
                // The fan has been toggled twice, so it is back to off.
                home.Settle(clock.Tick);
                Assert.True(lamp.GetSwitchState());
                Assert.False(fan.GetSwitchState());
                // Rules and engine state are saved while the one-time action is marked as done.
                rules = home.Ifttt.ToJson();
                state = home.Ifttt.StateToJson();
            }

            // A new lamp that is already on, and a new clock with no wake-ups.
            lamp = new Lamp { ID = 6, CurrentValues = "{\"State\":1}" };
            clock = new TestClock();
            using (var home = new Home(clock, lamp, new Lamp { ID = 7 }))
            {
                home.Ifttt.FromJson(rules, false);
                // The rules are loaded first, then the state that refers to them, then Start, so
                // the first tick already sees the action as done and the lamp stays on.
                home.Ifttt.StateFromJson(state);
                home.Ifttt.Start();
                home.Settle(clock.Tick);
                Assert.True(lamp.GetSwitchState());
            }
        }
    }
}

// The controller's side of the rule engine, as the rule tests give it; in a namespace of its own
// so its names do not shadow the Android types other tests use.
namespace TorsaRex.Tests.Controller
{
    /// <summary>
    /// What the controller gives the rule engine: its devices by id, the clock, a logger, and every
    /// change a device announces passed on to Eval.
    /// </summary>
    class Home : IDeviceManager, ILogger, IDisposable
    {
        /// <summary>
        /// Devices by id, taken from the constructor arguments; two devices with the same ID make
        /// ToDictionary throw.
        /// </summary>
        readonly Dictionary<long, Device> devices;
        /// <summary>
        /// Set on each EvalHappend. Settle resets it before a change, so an earlier signal cannot
        /// count, and then waits on it.
        /// </summary>
        readonly AutoResetEvent idle = new AutoResetEvent(false);
        /// <summary>
        /// Holds error-level messages only; they are shown in Settle's failure message.
        /// </summary>
        readonly ConcurrentQueue<string> errors = new ConcurrentQueue<string>();
        public readonly IftttManager Ifttt;

        public Home(params Device[] devices)
        {
            this.devices = devices.ToDictionary(d => d.ID);
            // Home serves the engine as both its device manager and its logger, for installation
            // 1.
            Ifttt = new IftttManager(this, this, 1);
            Ifttt.EvalHappend += (s, e) => idle.Set();
            // Every announced change is passed to Eval with its origin, which is how device
            // changes reach the rules here.
            foreach (var device in devices)
                device.ValueChanged += (s, e) => Ifttt.Eval((Device)s, e.ValueLog, e.Origin);
        }

        public IEnumerable<Device> Devices { get { return devices.Values; } }

        public Device GetDevice(long id)
        {
            Device device;
            return devices.TryGetValue(id, out device) ? device : null;
        }

        /// <summary>
        /// The engine's clock is the first device that implements Clock, or null if there is none.
        /// </summary>
        public Device GetClockDevice()
        {
            return devices.Values.FirstOrDefault(d => d is Clock);
        }

        public void Log(LogLevel level, string msg)
        {
            if (level == LogLevel.Error)
                errors.Enqueue(msg);
        }

        /// <summary>
        /// Adds all rules before assigning default priorities, then starts the engine. It returns
        /// this Home so the call can sit in a using statement.
        /// </summary>
        public Home Run(params Trigger[] rules)
        {
            foreach (var rule in rules)
                Ifttt.AddRule(rule);
            foreach (var rule in rules)
                rule.EnsureDefaultPriorities(Ifttt, null);
            Ifttt.Start();
            return this;
        }

        /// <summary>
        /// Makes a change and waits until the engine has invoked actions for it and gone idle.
        /// </summary>
        public void Settle(Action change)
        {
            idle.Reset();
            change();
            // Fails after five seconds if no evaluation happened, and lists any logged errors.
            Assert.True(idle.WaitOne(5000), "no rule acted; errors: " + string.Join(" | ", errors));
        }

        public static void Until(Func<bool> condition)
        {
            // Waits up to five seconds for the condition and fails the test otherwise.
            Assert.True(SpinWait.SpinUntil(condition, 5000));
        }

        public void Dispose()
        {
            Ifttt.Stop();
        }
    }

    // Controller devices as the engine sees them: values start from the cloud's CurrentValues
    // JSON, and each setter announces its change.
    class Lamp : Device, Switch
    {
        public bool GetSwitchState() { return GetValue(ValueLogType.State, 0) != 0; }
        public void SetSwitchState(bool on, ChangeOrigin origin) { OnValueChanged(ValueLogType.State, on ? 1 : 0, origin); }
    }

    class Dim : Device, Dimmer
    {
        public double GetDimLevel() { return GetValue(ValueLogType.State, 0); }
        public void SetDimLevel(double level, ChangeOrigin origin) { OnValueChanged(ValueLogType.State, level, origin); }
    }

    class Bulb : Lamp, HueBulb
    {
        public int GetHueValue() { return (int)GetValue(ValueLogType.HueValue, 0); }
        public void SetHueValue(int hue, ChangeOrigin origin) { OnValueChanged(ValueLogType.HueValue, hue, origin); }
        public void SetHueValueAndState(int hue, bool on, ChangeOrigin origin) { SetHueValue(hue, origin); SetSwitchState(on, origin); }
        public double GetHueDegrees() { return HueConverter.GetHueDegrees(GetHueValue()); }
        public double GetSaturation() { return HueConverter.GetSaturation(GetHueValue()); }
        public double GetBrightness() { return HueConverter.GetBrightness(GetHueValue()); }
    }

    class Blind : Device, Blinds
    {
        public double GetBlindLevel() { return GetValue(ValueLogType.State, 0); }
        public double GetSlopeLevel() { return GetValue(ValueLogType.BlindsSlope, 0); }
        /// <summary>
        /// A fixed slope range of 0.1 and start compensation of 0.05. BlindsAction uses them in its
        /// move threshold, as the blind test works out.
        /// </summary>
        public double GetSlopeRange() { return 0.1; }
        public double GetStartCompensation() { return 0.05; }
        public void SetBlindLevel(double level, ChangeOrigin origin) { OnValueChanged(ValueLogType.State, level, origin); }
        public void SetSlopeLevel(double slope, ChangeOrigin origin) { OnValueChanged(ValueLogType.BlindsSlope, slope, origin); }
        public void SetLevels(double level, double slope, ChangeOrigin origin) { SetBlindLevel(level, origin); SetSlopeLevel(slope, origin); }
    }

    class Thermo : Device, Thermostat
    {
        public double GetTemperature() { return GetValue(ValueLogType.RealTemperature, 0); }
        public double GetDesiredTemperature() { return GetValue(ValueLogType.DesiredTemperature, 0); }
        public int GetHumidity() { return (int)GetValue(ValueLogType.Humidity, 0); }
        public int GetValveState() { return (int)GetValue(ValueLogType.ValveState, 0); }
        /// <summary>
        /// The setter writes DesiredTemperature, while Measure writes RealTemperature, which
        /// GetTemperature reads back.
        /// </summary>
        public void SetTemperature(double temperature, ChangeOrigin origin) { OnValueChanged(ValueLogType.DesiredTemperature, temperature, origin); }
        public void Measure(double temperature) { OnValueChanged(ValueLogType.RealTemperature, temperature, ChangeOrigin.Manual); }
    }

    class Button : Device, PushButton
    {
        public bool GetButtonHeld() { return GetValue(ValueLogType.ButtonHeldState, 0) != 0; }
        public void SetButtonHeld(bool held, ChangeOrigin origin) { OnValueChanged(ValueLogType.ButtonHeldState, held ? 1 : 0, origin); }
        public void PerformClick(ClickKind kind, ChangeOrigin origin) { OnValueChanged(ValueLogType.State, (int)kind, origin); }
    }

    /// <summary>
    /// The controller's clock at Monday 10:00: a tick raises the rules' wake-ups that have fallen
    /// due, then its State tick.
    /// </summary>
    class TestClock : Device, Clock
    {
        /// <summary>
        /// Each wake-up holds its due time, the value type to raise and the rule id. The list is
        /// locked everywhere it is touched.
        /// </summary>
        public readonly List<Tuple<DateTime, ValueLogType, long>> WakeUps = new List<Tuple<DateTime, ValueLogType, long>>();

        public TestClock() { ID = 1; }

        /// <summary>
        /// Always 600; the minute never advances, so every tick evaluates the same point in the
        /// week.
        /// </summary>
        public int GetMinuteInWeek() { return 600; }

        public void ScheduleUpdateDelay(TimeSpan delay, ValueLogType type, long smartRuleId)
        {
            lock (WakeUps)
                WakeUps.Add(Tuple.Create(DateTime.UtcNow + delay, type, smartRuleId));
        }

        public void Tick()
        {
            List<Tuple<DateTime, ValueLogType, long>> due;
            lock (WakeUps)
            {
                // Due wake-ups are removed under the lock and raised only after the lock is
                // released.
                due = WakeUps.Where(w => w.Item1 <= DateTime.UtcNow).ToList();
                WakeUps.RemoveAll(due.Contains);
            }
            foreach (var wakeUp in due)
                OnValueChanged(wakeUp.Item2, BitConverter.Int64BitsToDouble(wakeUp.Item3), ChangeOrigin.SmartRule);
            // After the due wake-ups comes the regular State tick at minute 600, which is what
            // makes the week schedules in these tests act.
            OnValueChanged(ValueLogType.State, 600, ChangeOrigin.SmartRule);
        }
    }
}
