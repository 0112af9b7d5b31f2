/*
 * Runs a timed alarm as a rule that moves through states: idle, arming delay, armed, then a series
 * of timed phases once a sensor reports activity. Each UpdateTriggerState call counts the active
 * input sensors, reports the count to the Alarm device, and advances the state from that device's
 * mode and the elapsed UTC time. The Clock is used to schedule follow-up evaluations when a delay
 * or phase ends. Notifications are returned from UpdateTriggerState, while device actions reach
 * devices through GetAction from the activeActions and rollBackActions lists. AlarmPhase holds the
 * settings for each phase, and AlarmMessage is the compact JSON payload sent to the phone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(TorsaRex.Core.Lib.Model.Alarm), ValueTypeOnInput = ValueLogType.AlarmMode, OnInput = true, OnOutput = false, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(MotionSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(MotionAndBrightnessSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(WindowSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(TiltSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(GenericSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(PushButton), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(Device), OnInput = false, OnOutput = true)]
    public class AlarmTrigger : Trigger
    {
        /// <summary>
        /// Time between arming and Armed; a zero or negative value skips the Arming state and its
        /// notification.
        /// </summary>
        public TimeSpan StartDelay { get; set; }
        public bool BeepsOnDelay { get; set; }
        /// <summary>
        /// Sole receiver of every alarm notification built by CreateNotifyAction.
        /// </summary>
        public long BeepMobileDeviceId { get; set; }
        /// <summary>
        /// Actions active only during the arming delay; they are turned off again when the delay
        /// ends or the alarm is disarmed.
        /// </summary>
        public List<BaseAction> DelayActions { get; set; }
        public List<AlarmPhase> AlarmPhases { get; set; }
        public bool PasswordOnArm { get; set; }
        public bool PasswordOnDisarm { get; set; }
        public string Passcode { get; set; }

        [JsonIgnore]
        public override int DefaultPriority { get { return 100; } }

        public AlarmTrigger()
        {
            Icon = DeviceIcon.Alarm;
            AlarmPhases = new List<AlarmPhase>();
            DelayActions = new List<BaseAction>();
            StartDelay = TimeSpan.FromSeconds(30);
            BeepsOnDelay = true;
            BeepMobileDeviceId = 0;
            PasswordOnArm = true;
            PasswordOnDisarm = true;
            Passcode = string.Empty;
            startTime = DateTime.MinValue;
            startDelayPassed = false;
            activePhase = -1;
            phaseStartTime = DateTime.MinValue;
            lastPhasePassed = false;
            rollBackActions = new List<BaseAction>();
            activeActions = new List<BaseAction>();
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                // Union of every phase's and every delay action's output devices, with duplicates
                // removed.
                return AlarmPhases.SelectMany(phase => phase.PhaseActions).SelectMany(action => action.OutputDeviceIDs).Distinct()
                    .Union(DelayActions.SelectMany(action => action.OutputDeviceIDs).Distinct()).ToList();
            }
        }

        /// <summary>
        /// DateTime.MinValue means the alarm has not started; any other value is the UTC time
        /// arming began.
        /// </summary>
        private DateTime startTime;
        private bool startDelayPassed;
        /// <summary>
        /// -1 means no phase has begun; a value equal to AlarmPhases.Count means every phase has
        /// run.
        /// </summary>
        private int activePhase;
        /// <summary>
        /// DateTime.MinValue means the phase at activePhase has not been started yet.
        /// </summary>
        private DateTime phaseStartTime;
        private bool lastPhasePassed;
        /// <summary>
        /// Turn-off actions built during the current evaluation; cleared at the start of every
        /// UpdateTriggerState call.
        /// </summary>
        private List<BaseAction> rollBackActions;
        /// <summary>
        /// Actions GetAction hands out; phase actions are inserted at the front so the newest phase
        /// comes first.
        /// </summary>
        private List<BaseAction> activeActions;

        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
            {
                { "startTime", startTime },
                { "startDelayPassed", startDelayPassed },
                { "activePhase", (long)activePhase },
                { "phaseStartTime", phaseStartTime },
                { "lastPhasePassed", lastPhasePassed },
                { "activeActions", activeActions }
            };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            startTime = (DateTime)state["startTime"];
            startDelayPassed = (bool)state["startDelayPassed"];
            activePhase = (int)(long)state["activePhase"];
            phaseStartTime = (DateTime)state["phaseStartTime"];
            lastPhasePassed = (bool)state["lastPhasePassed"];
            activeActions = (List<BaseAction>)state["activeActions"];
        }

        internal override List<BaseAction> UpdateTriggerState(TorsaRex.Core.Lib.Astronomy.GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            rollBackActions.Clear();
            // IDs that no longer resolve to a device are dropped.
            var inputDevices = InputDeviceIDs.Select(dn => deviceManager.GetDevice(dn)).Where(d => d != null).ToList();
            var activeDevices = inputDevices.Where(d => (d is MotionSensor) && ((MotionSensor)d).GetMotion()
                || (d is MotionAndBrightnessSensor) && ((MotionAndBrightnessSensor)d).GetMotion()
                || (d is WindowSensor) && ((WindowSensor)d).GetWindowState()
                || (d is TiltSensor) && ((TiltSensor)d).GetTiltState()
                || (d is GenericSensor) && ((GenericSensor)d).GetSensorState()).ToList();
            // A push button only counts for the event that triggered this evaluation, and only
            // when its State value is nonzero and it is one of this rule's inputs.
            if (triggerEvent.Device is PushButton && (triggerEvent.ValueLog.Type == ValueLogType.State) && triggerEvent.ValueLog.Value != 0 && this.InputDeviceIDs.Contains(triggerEvent.Device.ID))
                activeDevices.Add(triggerEvent.Device);
            // The inputs must include an Alarm device; First throws InvalidOperationException
            // otherwise.
            var alarmDevice = inputDevices.OfType<Alarm>().First();
            // The count is reported on every call, even while disarmed.
            alarmDevice.SetActiveDevicesCount(activeDevices.Count, ChangeOrigin.SmartRule);
            if ((AlarmState)alarmDevice.GetAlarmMode() == AlarmState.Disarmed)
            {
                // Disarming a started alarm turns off whatever the current stage switched on,
                // resets all state and cancels open notifications; disarming an idle alarm returns
                // null.
                if (startTime != DateTime.MinValue)
                {
                    //Send STOP
                    rollBackActions.AddRange(GetAlarmStopActions(deviceManager));
                    startTime = DateTime.MinValue;
                    startDelayPassed = false;
                    activePhase = -1;
                    phaseStartTime = DateTime.MinValue;
                    lastPhasePassed = false;
                    activeActions.Clear();
                    alarmDevice.SetAlarmState(AlarmState.Disarmed, ChangeOrigin.SmartRule);
                    return new List<BaseAction> { CreateNotifyAction(AlarmMessageAction.Cancel) }; //cancel notifications
                }
                return null;
            }
            // Example with StartDelay 30 s: the first call sets startTime, enters Arming,
            // schedules a Clock update in 30 s and returns an Arming notice that expires at
            // startTime + 30 s.
            if (this.startTime == DateTime.MinValue)
            {
                //start
                this.startTime = DateTime.UtcNow;
                this.activeActions.AddRange(DelayActions);
                if (this.StartDelay.TotalSeconds > 0)
                {
                    alarmDevice.SetAlarmState(AlarmState.Arming, ChangeOrigin.SmartRule);
                    inputDevices.OfType<Clock>().First().ScheduleUpdateDelay(StartDelay, ValueLogType.SmartRuleUpdate, ID);
                    return new List<BaseAction> { CreateNotifyAction(AlarmMessageAction.Arming, this.BeepsOnDelay, this.startTime + this.StartDelay, "Arming alarm in {countdown} seconds.") };
                }
            }

            // Calls made during the delay return null without changing state.
            if (this.StartDelay.TotalSeconds > 0 && DateTime.UtcNow - this.startTime < this.StartDelay)
                return null;
            List<BaseAction> result = null;
            AlarmState? newState = null;

            // This runs once after the delay: it moves the device to Armed, turns off the delay
            // actions and cancels the countdown notice. With no delay, the delay actions added
            // above are cleared again here.
            if (!this.startDelayPassed)
            {
                this.startDelayPassed = true;
                newState = AlarmState.Armed;
                this.rollBackActions.AddRange(GetAlarmStopActions(deviceManager));
                this.activeActions.Clear();
                if (StartDelay.TotalSeconds > 0)
                    result = new List<BaseAction>() { CreateNotifyAction(AlarmMessageAction.Cancel) };
            }
            if (this.activePhase == -1)
            {
                // Without activity the alarm stays Armed, and the device state is set only on the
                // call that ends the delay.
                if (activeDevices.Count == 0)
                {
                    if (newState != null)
                        alarmDevice.SetAlarmState(newState.Value, ChangeOrigin.SmartRule);
                    return result;
                }
                alarmDevice.SetAlarmState(AlarmState.Active, ChangeOrigin.SmartRule);
                this.activePhase = 0;
                this.phaseStartTime = DateTime.MinValue;
            }
            // Example with phases of 30 s and 60 s: phase 0 starts and returns its notices, and
            // calls within 30 s return null. The next call advances to phase 1 and starts it in
            // the same loop.
            while (this.activePhase < AlarmPhases.Count)
            {
                AlarmPhase phase = AlarmPhases[activePhase];
                if (this.phaseStartTime == DateTime.MinValue)
                {
                    this.phaseStartTime = DateTime.UtcNow;
                    this.activeActions.InsertRange(0, phase.PhaseActions);

                    // Schedules an evaluation for when this phase ends, so the loop can advance
                    // without other input events.
                    inputDevices.OfType<Clock>().First().ScheduleUpdateDelay(phase.Duration, ValueLogType.SmartRuleUpdate, ID);
                    var res = new List<BaseAction>();
                    res.Add(CreateNotifyAction(AlarmMessageAction.PhaseActivated, phase.Beeps, this.phaseStartTime+phase.Duration, phase.InfoText, phase.Name));
                    if (phase.Notification != null)
                        res.Add(phase.Notification);
                    return res;
                }
                if (DateTime.UtcNow - this.phaseStartTime < phase.Duration)
                    return null;
                this.activePhase++;
                this.phaseStartTime = DateTime.MinValue;
            }
            // After the last phase, every phase's actions are turned off once and notifications
            // are cancelled. Later calls return null until the alarm is disarmed.
            if (!this.lastPhasePassed)
            {
                this.lastPhasePassed = true;
                this.rollBackActions.AddRange(GetAlarmStopActions(deviceManager));
                this.activeActions.Clear();
                //Cancel Messages, to allow new notifications of same type.
                return new List<BaseAction> { CreateNotifyAction(AlarmMessageAction.Cancel) };
            }

            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // Filters to actions that address affectedDevice; the turn-off actions follow the
            // active ones.
            return this.activeActions.Concat(rollBackActions).Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID)).ToList();
        }

        private List<BaseAction> GetAlarmStopActions(IDeviceManager deviceManager)
        {
            var actions = new List<BaseAction>();
            // When phases have run, this covers phases 0 through activePhase, capped at the phase
            // count; otherwise it covers the delay actions if the alarm had started.
            if (this.activePhase != -1)
            {
                for (int i = 0; i <= this.activePhase && i < AlarmPhases.Count; i++)
                {
                    actions.AddRange(AlarmPhases[i].PhaseActions.Select(a => TurnOffAction(a)).Where(a=>a!=null));
                }
            }
            else if (startTime != DateTime.MinValue)
            {
                actions.AddRange(DelayActions.Select(a => TurnOffAction(a)).Where(a=>a!=null));
            }
            return actions;
        }

        /// <summary>
        /// Builds an Off copy of a switch, dimmer or Hue action, or an Off group from a group's
        /// convertible children; it returns null for other action types and for groups with nothing
        /// convertible.
        /// </summary>
        private BaseAction TurnOffAction(BaseAction action)
        {
            if (action is SwitchAction)
            {
                var clone = (SwitchAction)action.CloneAction();
                // Adds the source's output device IDs to the clone's set.
                foreach (var device in action.OutputDeviceIDs)
                    clone.OutputDeviceIDs.Add(device);
                clone.ActionType = SwitchAction.SwitchActionType.Off;
                return clone;
            }
            else if (action is DimmerAction)
            {
                var clone = (DimmerAction)action.CloneAction();
                foreach (var device in action.OutputDeviceIDs)
                    clone.OutputDeviceIDs.Add(device);
                clone.ActionType = TorsaRex.Core.Lib.IFTTT.Actions.SwitchAction.SwitchActionType.Off;
                return clone;
            }
            else if (action is HueAction)
            {
                var clone = (HueAction)action.CloneAction();
                foreach (var device in action.OutputDeviceIDs)
                    clone.OutputDeviceIDs.Add(device);
                clone.ActionType = TorsaRex.Core.Lib.IFTTT.Actions.SwitchAction.SwitchActionType.Off;
                return clone;
            }
            else if (action is ActionGroup)
            {
                var group = new ActionGroup();
                foreach (var child in ((ActionGroup)action).ChildActions)
                {
                    var childclone = TurnOffAction(child);
                    if (childclone != null)
                        group.ChildActions.Add(childclone);
                }
                if (group.ChildActions.Count > 0)
                    return group;
            }
            return null;
        }

        NotifyAction CreateNotifyAction(AlarmMessageAction action, bool beep = false, DateTime? expires = null, string message=null, string phase = null)
        {
            // A missing expiry is serialized as DateTime.MinValue.
            AlarmMessage alarmMessage = new AlarmMessage { Action = action, Beep = beep, Expires = expires.HasValue ? expires.GetValueOrDefault() : DateTime.MinValue, Message=message, PhaseName=phase };

            NotifyAction notifyAction = new NotifyAction();
            // Every alarm notice is silent, of type "alarm", and is sent only to
            // BeepMobileDeviceId.
            notifyAction.Silent = true;
            notifyAction.Type = "alarm";
            notifyAction.Title = "Alarm";
            notifyAction.JsonData = Newtonsoft.Json.JsonConvert.SerializeObject(alarmMessage);
            notifyAction.Receivers = new[] { BeepMobileDeviceId };

            return notifyAction;
        }
    }

    public class AlarmPhase
    {
        public string Name { get; set; }
        public string InfoText { get; set; }
        public TimeSpan Duration { get; set; }
        public bool Beeps { get; set; }
        public List<BaseAction> PhaseActions { get; set; }
        public NotifyAction Notification { get; set; }
        public string NotificationMessage { get; set; }

        public AlarmPhase()
        {
            Name = string.Empty;
            InfoText = string.Empty;
            // New phases default to 30 s and beeping.
            Duration = TimeSpan.FromSeconds(30);
            Beeps = true;
            PhaseActions = new List<BaseAction>();
            Notification = null;
        }

    }

    public class AlarmMessage
    {
        /// <summary>
        /// The public properties are ignored by the serializer, and the private properties below
        /// write them under one-letter keys in compact form.
        /// </summary>
        [JsonIgnore]
        public bool Beep { get; set; }
        [JsonIgnore]
        public DateTime Expires { get; set; }
        [JsonIgnore]
        public AlarmMessageAction Action { get; set; }
        [JsonProperty(PropertyName = "p")]
        public string PhaseName { get; set; }

        [JsonProperty(PropertyName = "b")]
        private int SerializedBeep
        {
            get
            {
                // Beep is written as 1 or 0, and any nonzero value reads back as true.
                return Beep ? 1 : 0;
            }
            set
            {
                Beep = value != 0;
            }
        }
        [JsonProperty(PropertyName = "e")]
        private double SerializedExpires
        {
            get
            {
                // Expires is written as an OLE Automation date number and read back through
                // Utils.UtcFromOADate.
                return Expires.ToOADate();
            }
            set
            {
                Expires = Utils.UtcFromOADate(value);
            }
        }

        [JsonProperty(PropertyName = "a")]
        private int SerializedAction
        {
            get
            {
                // The enum is written as its integer value.
                return (int)Action;
            }
            set
            {
                Action = (AlarmMessageAction)value;
            }
        }

        [JsonProperty(PropertyName = "m")]
        public string Message { get; set; }
    }
}
