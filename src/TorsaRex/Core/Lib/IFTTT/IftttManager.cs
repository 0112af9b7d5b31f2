/*
 * Keeps the installation's smart rules (Trigger objects in a TriggerList guarded by its Lock) and
 * applies them to device value changes on one background thread. Rules and their runtime state
 * load and save as JSON through SerializerSettings, whose binder limits the types a payload may
 * name. Eval queues each change and wakes the thread. The thread dequeues one entry at a time,
 * collects affected output devices from the rules and the ManualOverrideManager, picks one action
 * per value type by rule priority, lets overrides edit that choice, and invokes the result. Start
 * must run before queued entries are processed, and the thread posts the combined state to the Api
 * about once an hour.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Switch = TorsaRex.Core.Lib.Model.Switch;

namespace TorsaRex.Core.Lib.IFTTT
{
    public class IftttManager
    {
        /// <summary>
        /// Settings shared by rule JSON, rule state and override serialization, so all three
        /// resolve polymorphic types through the same restricting binder.
        /// </summary>
        public class SerializerSettings : JsonSerializerSettings
        {
            public SerializerSettings(ILogger logger)
            {
                // RoundtripKind keeps each DateTime's Kind, so a UTC timestamp in saved state
                // comes back as UTC rather than local time.
                DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind;
                // Auto writes a $type only when the runtime type differs from the declared one,
                // which is how concrete Trigger and BaseAction subclasses survive a round trip.
                TypeNameHandling = TypeNameHandling.Auto;
                Binder = new SmartRulesSerializationBinder();
            }
        }

        private class SmartRulesSerializationBinder : DefaultSerializationBinder
        {
            /// <summary>
            /// Drops the assembly part for types whose assembly name contains "TorsaRex", so saved
            /// JSON holds just the full type name.
            /// </summary>
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                base.BindToName(serializedType, out assemblyName, out typeName);
                if (assemblyName != null && assemblyName.Contains("TorsaRex"))
                    assemblyName = null;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type;
                // A missing assembly name is the form BindToName writes for this program's own
                // types, so both cases go through the same type-name lookup.
                if (assemblyName == null || assemblyName.Contains("TorsaRex"))
                {
                    // Type.GetType with a bare type name searches the calling assembly and the
                    // core library, and with throwOnError false it returns null instead of
                    // throwing.
                    type = Type.GetType(typeName, false);
                    if (type == null)
                        throw new UnknownTriggerException(typeName);
                }
                else
                {
                    type = base.BindToType(assemblyName, typeName);
                }
                // Every resolved type, from either branch, must still pass IsBindableType, so a
                // payload cannot name an arbitrary framework type.
                if (type == null || !IsBindableType(type))
                    throw new UnknownTriggerException(typeName);
                return type;
            }

            /// <summary>
            /// Accepts arrays and closed generics only when every element or argument type passes
            /// too. Beyond those it accepts types from this assembly, plus core-library value
            /// types, string, object, the generic collections in List&lt;&gt;'s namespace and Tuple&lt;,&gt;. For
            /// example, List&lt;Trigger&gt; passes and an array of Thread fails.
            /// </summary>
            private static bool IsBindableType(Type type)
            {
                if (type.IsArray)
                    return IsBindableType(type.GetElementType());
                // Open generic definitions skip this branch and go to the assembly checks. For
                // example, Tuple<int,string> passes because Tuple<,> is listed and both arguments
                // are value or string types, while Tuple<int,int,int> fails because its definition
                // is neither listed nor in List<>'s namespace.
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                    return IsBindableType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsBindableType);
                if (type.Assembly == typeof(IftttManager).Assembly)
                    return true;
                return type.Assembly == typeof(object).Assembly
                    && (type.IsValueType || type == typeof(string) || type == typeof(object) || type.Namespace == typeof(List<>).Namespace || type == typeof(Tuple<,>));
            }
        }

        /// <summary>
        /// Pairs a chosen action with the origin it will be invoked with and the rule that produced
        /// it.
        /// </summary>
        public class ActionEntry
        {
            public BaseAction Action { get; set; }
            public ChangeOrigin Origin { get; set; }
            public Trigger Source { get; set; }

            public ActionEntry(BaseAction action, ChangeOrigin origin, Trigger source)
            {
                Action = action;
                Origin = origin;
                Source = source;
            }

            /// <summary>
            /// Equality and hashing use only Action, so the ToLookup in EvalAffectedDevice puts
            /// value types whose entries hold equal actions into one group, whatever their Origin
            /// or Source.
            /// </summary>
            public override bool Equals(object obj)
            {
                var a = obj as ActionEntry;
                var b = a == null ? null : a.Action;
                return Action.Equals(b);
            }

            public override int GetHashCode()
            {
                return Action.GetHashCode();
            }
        }

        /// <summary>
        /// One queued change: the device, the value that changed, and who changed it.
        /// </summary>
        internal class EvalEntry
        {
            public Device Device { get; set; }
            public ValueLog ValueLog { get; set; }
            public ChangeOrigin Origin { get; set; }
        }

        /// <summary>
        /// Carries the rejected type name as its message.
        /// </summary>
        private class UnknownTriggerException : Exception
        {
            public UnknownTriggerException(string triggerTypeName) : base(triggerTypeName)
            {
            }
        }

        /// <summary>
        /// Filled by reflection in the constructor and filtered by GetSmartRuleTypes.
        /// </summary>
        private List<Type> TriggerTypes { get; set; }
        private List<Type> ActionTypes { get; set; }

        private readonly SerializerSettings serializeSettings;
        /// <summary>
        /// Reused for every evaluation. It is touched only inside EvaluateEntry while ruleList.Lock
        /// is held, so evaluations never overlap on it.
        /// </summary>
        private readonly Stopwatch stopwatch;
        private readonly object lockQueue = new object();
        /// <summary>
        /// Written by Eval on caller threads and drained by the eval thread, always under
        /// lockQueue.
        /// </summary>
        private readonly Queue<EvalEntry> evalQueue = new Queue<EvalEntry>();
        /// <summary>
        /// Non-null only between Start and Stop. Eval reads it into a local before signalling.
        /// </summary>
        private ThreadRunState evalThreadRunState;
        private Thread evalThread;

        private TriggerList ruleList;

        protected IDeviceManager deviceManager;
        protected ILogger logger;

        /// <summary>
        /// Hands out the list without locking. Code here that iterates it holds ruleList.Lock
        /// first.
        /// </summary>
        public IEnumerable<Trigger> Rules
        {
            get
            {
                return ruleList.Rules;
            }
        }

        public GpsLocation Location { get; set; }

        public ManualOverrideManager OverrideManager { get; protected set; }

        /// <summary>
        /// Invariant-culture text of the numeric id, used as the key of the hourly state post.
        /// </summary>
        private string installationId;

        /// <summary>
        /// Raised on the eval thread, at most once per drained batch in which some device received
        /// actions.
        /// </summary>
        public event EventHandler EvalHappend;

        public IftttManager(IDeviceManager deviceManager, ILogger logger, long installationId)
        {
            this.deviceManager = deviceManager;
            this.logger = logger;
            this.installationId = Utils.ToInvariantString(installationId);

            OverrideManager = new ManualOverrideManager(logger, deviceManager);

            serializeSettings = new SerializerSettings(logger);
            ruleList = new TriggerList(logger, serializeSettings);

            TriggerTypes = new List<Type>();
            ActionTypes = new List<Type>();

            stopwatch = new Stopwatch();

            // IsSubclassOf excludes Trigger and BaseAction themselves but includes every deeper
            // subclass, abstract ones too.
            foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.IsSubclassOf(typeof(Trigger)))
                {
                    logger.Log(LogLevel.Verbose, "IFTTT: Registering trigger " + type.Name);
                    TriggerTypes.Add(type);
                }
                if (type.IsSubclassOf(typeof(BaseAction)))
                {
                    logger.Log(LogLevel.Verbose, "IFTTT: Registering action " + type.Name);
                    ActionTypes.Add(type);
                }
            }
        }

        public void AddRule(Trigger rule)
        {
            // Hands the rule straight to TriggerList without taking ruleList.Lock here.
            ruleList.Add(rule);
        }

        public void RemoveRule(Trigger rule)
        {
            ruleList.Remove(rule);
        }

        public void FromJson(string json, bool preserveSmartRulesState)
        {
            // The whole reload runs under the rule lock, so the eval thread never sees a
            // half-replaced list.
            lock (ruleList.Lock)
            {
                Dictionary<long, Dictionary<string, object>> existingRulesState = null;
                try
                {
                    // Snapshots per-rule state by ID before the list is replaced, so rules whose
                    // IDs survive the reload keep their runtime state.
                    if (preserveSmartRulesState)
                        existingRulesState = GetRulesState();
                    if (!string.IsNullOrEmpty(json))
                    {
                        try
                        {
                            ruleList.FromJson(json);
                            logger.Log(LogLevel.Info, "IFTTT: Deserialized " + ruleList.Count + " smart rules");
                        }
                        catch (Exception e)
                        {
                            // A parse failure is logged with the full input and not rethrown. The
                            // finally block still restores the saved state onto whatever rules the
                            // list then holds.
                            logger.Log(LogLevel.Error, "IFTTT: Deserializing " + json + " failed: " + e);
                        }
                    }
                    else
                    {
                        // An empty or null payload means no rules at all.
                        ruleList.Clear();
                        logger.Log(LogLevel.Info, "IFTTT: Clearing smart rules");
                    }
                }
                finally
                {
                    if (preserveSmartRulesState)
                        SetRulesState(existingRulesState);
                }
                // Runs after state restore, on the rules now loaded, so each rule has its default
                // priorities whether or not it came from JSON.
                foreach (var rule in Rules)
                    rule.EnsureDefaultPriorities(this, null);
            }
        }

        public string ToJson(IEnumerable<long> ids = null)
        {
            try
            {
                string res;
                lock (ruleList.Lock)
                {
                    // A null ids serializes every rule. Otherwise the selection is left to
                    // TriggerList.ToJson.
                    res = ruleList.ToJson(ids);
                }
                // ids.Count() enumerates the sequence a second time just to log its size.
                logger.Log(LogLevel.Info, "IFTTT: Serialized " + (ids == null ? ruleList.Count : ids.Count()) + " smart rules");
                return res;
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "IFTTT: Serializing failed: " + e);
                // Callers get an empty string rather than an exception when serialization fails.
                return string.Empty;
            }
        }

        public List<Trigger> GetRules()
        {
            lock (ruleList.Lock)
            {
                // A copy, so callers can iterate after the lock is released.
                return Rules.ToList();
            }
        }

        private Dictionary<long, Dictionary<string, object>> GetRulesState()
        {
            var ruleCount = 0;
            var result = new Dictionary<long, Dictionary<string, object>>();
            lock (ruleList.Lock)
            {
                foreach (var rule in Rules)
                {
                    // Rules returning null from SaveState are left out. For example, rules 1, 2
                    // and 3 with 2 returning null give a map of IDs 1 and 3 and a logged count of
                    // 2. A repeated ID keeps the later rule's state.
                    var state = rule.SaveState();
                    if (state != null)
                    {
                        result[rule.ID] = state;
                        ruleCount++;
                    }
                }
            }
            logger.Log(LogLevel.Verbose, "IFTTT: Saved state for " + ruleCount + " smart rules");
            return result;
        }

        private void SetRulesState(Dictionary<long, Dictionary<string, object>> state)
        {
            var ruleCount = 0;
            lock (ruleList.Lock)
            {
                foreach (var rule in Rules)
                {
                    Dictionary<string, object> ruleState;
                    // Rules without an entry keep their current state, and entries whose ID
                    // matches no rule are ignored.
                    if (state.TryGetValue(rule.ID, out ruleState))
                    {
                        rule.RestoreState(ruleState);
                        ruleCount++;
                    }
                }
            }
            logger.Log(LogLevel.Verbose, "IFTTT: Restored state for " + ruleCount + " smart rules");
        }

        public string StateToJson()
        {
            var serializer = JsonSerializer.Create(serializeSettings);

            // Each value is itself a JSON string, so the result is an object whose "state" and
            // "overrides" fields hold nested JSON text.
            var data = new Dictionary<string, string>();

            try
            {
                // smart rules
                var rulesState = GetRulesState();
                var rulesStateStr = Utils.Serialize(serializer, rulesState);
                data["state"] = rulesStateStr;
                logger.Log(LogLevel.Info, "IFTTT: Serialized " + rulesState.Count + " states");
            }
            catch (Exception e)
            {
                // A rule-state failure drops only the "state" key. Overrides are still written
                // below.
                logger.Log(LogLevel.Error, "IFTTT: Serializing state failed: " + e);
            }

            // overrides
            var overrides = OverrideManager.ToJson(serializer);
            // An empty override result is left out instead of being stored as an empty key.
            if (!string.IsNullOrEmpty(overrides))
                data["overrides"] = overrides;

            try
            {
                return Utils.Serialize(serializer, data);
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "IFTTT: Serializing state failed: " + e);
                return string.Empty;
            }
        }

        public void StateFromJson(string json)
        {
            // No input leaves both rule state and overrides untouched.
            if (string.IsNullOrEmpty(json))
                return;
            var serializer = JsonSerializer.Create(serializeSettings);
            Dictionary<string, string> data;
            try
            {
                data = Utils.Deserialize<Dictionary<string, string>>(serializer, json);
            }
            catch (Exception e)
            {
                logger.Log(LogLevel.Error, "IFTTT: Deserializing state " + json + " failed: " + e);
                return;
            }
            if (data == null || data.Count == 0)
                return;

            string rulesStateStr;
            // The two keys are restored independently, so a bad "state" value does not stop
            // "overrides" from being applied.
            if (data.TryGetValue("state", out rulesStateStr))
            {
                try
                {
                    var rulesState = Utils.Deserialize<Dictionary<long, Dictionary<string, object>>>(serializer, rulesStateStr);
                    logger.Log(LogLevel.Info, "IFTTT: Deserialized " + rulesState.Count + " states");
                    SetRulesState(rulesState);
                }
                catch (Exception e)
                {
                    logger.Log(LogLevel.Error, "IFTTT: Deserializing state " + json + " failed: " + e);
                }
            }

            string overridesStateStr;
            if (data.TryGetValue("overrides", out overridesStateStr))
            {
                OverrideManager.FromJson(serializer, overridesStateStr);
            }
        }

        public void Start()
        {
            // Only one eval thread may exist, so a second Start just logs and returns.
            if (evalThread != null)
            {
                logger.Log(LogLevel.Error, "IFTTT: Start - Eval thread is already running");
                return;
            }
            evalThread = new Thread(EvalThread);
            evalThread.Name = "TorsaRex IFTTT eval thread";
            // ShouldRun is set before the thread starts, so the loop runs at least once. Interrupt
            // mode is what lets Eval and Stop wake the wait early.
            evalThreadRunState = new ThreadRunState(ThreadRunState.Mode.Interrupt) { ShouldRun = true };
            evalThread.Start(evalThreadRunState);
        }

        public void Stop()
        {
            if (evalThread == null)
            {
                logger.Log(LogLevel.Error, "IFTTT: Stop - Eval thread is not running");
                return;
            }
            // Clears the flag first and then wakes the thread, so its next loop check ends it.
            // Stop does not wait for the thread to finish.
            evalThreadRunState.ShouldRun = false;
            evalThreadRunState.SetInterrupt();
            // Dropping both references lets a later Start create a fresh thread. The old thread
            // keeps its own ThreadRunState from its start argument and disposes it on exit.
            evalThreadRunState = null;
            evalThread = null;

            lock (lockQueue)
            {
                // Changes queued but not yet evaluated are discarded.
                evalQueue.Clear();
            }
        }

        /// <summary>
        /// Evaluate device compound state observing all rules
        /// </summary>
        public void Eval(Device device, ValueLog valueLog, ChangeOrigin origin)
        {
            // Time-driven changes and ignored devices are never queued.
            if (origin == ChangeOrigin.ByTime || device.Type == DeviceType.Ignore)
            {
                return;
            }

            // store manual changes as overrides
            if (ManualOverrideManager.IsManualOrigin(origin))
                OverrideManager.CreateOverride(device, valueLog.Type);

            var entry = new EvalEntry { Device = device, ValueLog = valueLog, Origin = origin };
            lock (lockQueue)
            {
                evalQueue.Enqueue(entry);
            }

            // Read once into a local because Stop may null the field concurrently. With no running
            // thread the entry stays queued until a later Start.
            var trs = evalThreadRunState;
            if (trs != null)
                trs.SetInterrupt();
        }

        protected virtual void OnEvalHappend(EventArgs e)
        {
            // Copying the delegate first avoids a race with a handler unsubscribing between the
            // check and the call.
            var handler = EvalHappend;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Wait for eval request, dequeue and eval 
        /// </summary>
        private void EvalThread(object threadRunStateObj)
        {
            var threadName = Thread.CurrentThread.Name + "/" + Thread.CurrentThread.ManagedThreadId;
            logger.Log(LogLevel.Info, threadName + " enter");
            using (var threadRunState = ((ThreadRunState)threadRunStateObj))
            {
                var stateValueChanged = false;
                // Starting at now puts the first post about an hour after the thread starts.
                var lastStateSentToApi = DateTime.UtcNow;
                while (threadRunState.ShouldRun)
                {
                    var now = DateTime.UtcNow;
                    // Checked once per loop, and idle waits last at most 10 seconds. For example,
                    // with a start at 12:00:00 the post happens on the first pass after 13:00:00.
                    if (now > lastStateSentToApi.AddHours(1))
                    {
                        lastStateSentToApi = now; // prevent requests spam
                        // Fire-and-forget: the response is ignored, and StateToJson runs here on
                        // the eval thread, taking ruleList.Lock.
                        new Api(Api.Command.SmartRulesState)
                            .AddHeader("X-TorsaRex-LastTimeUpdated", now.ToString("s", CultureInfo.InvariantCulture))
                            .PostAsync(installationId, response => { }, new object[] { "smartRulesState", StateToJson() });
                    }

                    EvalEntry entry = null;
                    try
                    {
                        // Takes one entry per pass. While the queue is non-empty the loop repeats
                        // without waiting.
                        lock (lockQueue)
                        {
                            if (evalQueue.Count > 0)
                                entry = evalQueue.Dequeue();
                        }
                        if (entry != null)
                            stateValueChanged |= EvaluateEntry(entry);
                    }
                    catch (Exception e)
                    {
                        // A failing entry is logged and dropped, not requeued, and the loop
                        // carries on.
                        logger.Log(LogLevel.Error, threadName + " error: " + e);
                    }

                    if (entry == null)
                    {
                        // The event fires once per batch. For example, with three queued entries
                        // of which two produced actions, it fires once, on the pass that finds the
                        // queue empty.
                        if (stateValueChanged)
                        {
                            stateValueChanged = false;
                            OnEvalHappend(EventArgs.Empty);
                        }
                        // Sleeps up to 10 seconds or until Eval or Stop signals the interrupt.
                        threadRunState.Interrupt.WaitOne(10 * 1000);
                    }
                }
            }
            logger.Log(LogLevel.Info, threadName + " exit");
        }

        /// <summary>
        /// Handles one queued change entirely under the rule lock and returns true when at least
        /// one affected device received actions.
        /// </summary>
        private bool EvaluateEntry(EvalEntry entry)
        {
            var stateValueChanged = 0;
            lock (ruleList.Lock)
            {
                stopwatch.Restart();
                logger.Log(LogLevel.Verbose, "IFTTT: Handling " + entry.Device + " " + entry.ValueLog.Type + " change to " + entry.ValueLog.Value);
                var affectedDeviceIDs = new HashSet<long>();

                // GetAffectedDevices is a lazy iterator. Enumerating it here, inside the lock, is
                // also when rules without outputs get their trigger state updated.
                foreach (var affectedDeviceID in GetAffectedDevices(entry))
                    affectedDeviceIDs.Add(affectedDeviceID);

                // ask overrides to add additional devices to the list
                foreach (var affectedDeviceID in OverrideManager.GetAffectedDevices(entry.Device, entry.ValueLog))
                    affectedDeviceIDs.Add(affectedDeviceID);

                // update rule state and evaluate linked device states in order
                var rulesUpdated = new HashSet<Trigger>();
                logger.Log(LogLevel.Verbose, "IFTTT: Possibly affected devices are " + (affectedDeviceIDs.Count == 0 ? "none" : string.Join(", ", affectedDeviceIDs)));
                foreach (long affectedDeviceID in affectedDeviceIDs)
                {
                    var affectedDevice = deviceManager.GetDevice(affectedDeviceID);
                    if (affectedDevice == null)
                        logger.Log(LogLevel.Warning, "IFTTT: Can't find device " + affectedDeviceID);
                    else if (affectedDevice.Type == DeviceType.Ignore)
                        logger.Log(LogLevel.Warning, "IFTTT: Ignoring affected device " + affectedDevice + "/" + affectedDeviceID);
                    else if (EvalAffectedDevice(affectedDevice, entry, rulesUpdated))
                        stateValueChanged++;
                }
                // Runs after every device of the entry has been handled.
                OverrideManager.RemoveOutdated();
                logger.Log(LogLevel.Verbose, "IFTTT: Eval complete in " + stopwatch.ElapsedMilliseconds + "ms");
            }
            return stateValueChanged > 0;
        }

        /// <summary>
        /// Every enabled rule outputting to this device has its state updated, not only the rules
        /// that selected it. Rules come highest priority first, and GetActionsForRule never
        /// replaces a value type already claimed. For example, if rule P (priority 10) offers an
        /// on/off action and rule Q (priority 5) offers one action for on/off and brightness, P's
        /// action gets on/off and Q's gets only brightness.
        /// </summary>
        private bool EvalAffectedDevice(Device affectedDevice, EvalEntry entry, HashSet<Trigger> rulesUpdated)
        {
            // gather actions for all trigger rules having affected device as output
            var rules = GetSmartRulesAffectingDevice(affectedDevice.ID);
            var actions = new Dictionary<ValueLogType, ActionEntry>();
            foreach (var rule in rules)
            {
                // Disabled rules neither update state nor contribute actions.
                if (!rule.Enabled)
                    continue;
                if (!rulesUpdated.Contains(rule))
                {
                    rulesUpdated.Add(rule);
                    UpdateTriggerState(rule, entry);
                }
                GetActionsForRule(rule, entry, affectedDevice, actions);
            }

            // ask overrides to modify the list
            OverrideManager.ApplyOverride(entry.Device, affectedDevice, entry.ValueLog.Type, entry.ValueLog.Value, actions);

            // perform any change on device if any
            if (actions.Count == 0)
            {
                logger.Log(LogLevel.Verbose, "IFTTT: " + affectedDevice + " is not affected by any actions");
                return false;
            }

            logger.Log(LogLevel.Verbose, "IFTTT: " + affectedDevice + " is affected by " + string.Join(", ", actions.Select(a => "[" + a.Value.Action + ", " + a.Value.Origin + ": " + a.Key + "]")));
            // Groups value types by action, so an action claiming several types is invoked once
            // with all of them.
            foreach (var aag in actions.ToLookup(pair => pair.Value, pair => pair.Key))
            {
                var action = aag.Key;
                var valueLogTypes = aag.ToArray();
                logger.Log(LogLevel.Verbose, "IFTTT: Invoking " + action.Action + " on " + affectedDevice + " by " + action.Source + " - " + action.Origin + " changing value(s): " + string.Join(", ", valueLogTypes));
                action.Action.Invoke(affectedDevice, valueLogTypes, action.Origin);
            }

            return true;
        }

        private void GetActionsForRule(Trigger deviceRule, EvalEntry entry, Device affectedDevice, Dictionary<ValueLogType, ActionEntry> actions)
        {
            // The caller's origin passes through only when the rule opts in and the changed device
            // is one of its inputs. Otherwise the change is credited to SmartRule.
            var origin = deviceRule.IsPassingOriginThrough() && deviceRule.InputDeviceIDs.Contains(entry.Device.ID)
                ? entry.Origin
                : ChangeOrigin.SmartRule;
            var deviceActions = deviceRule.GetAction(deviceManager, entry.Device, entry.ValueLog.Type, entry.ValueLog.Value, affectedDevice);
            // A null or empty result contributes nothing.
            if (deviceActions == null || deviceActions.Count == 0)
                return;
            foreach (var deviceAction in deviceActions)
            {
                // trigger can't return group as it is not result of any comparison
                if (deviceAction is ActionGroup)
                    logger.Log(LogLevel.Error, "IFTTT: Trigger action can't be ActionGroup " + deviceAction + " for trigger " + deviceRule.Name + " for device " + affectedDevice);
                else
                    foreach (var valueLogType in deviceAction.GetAffectedValueLogTypes())
                        if (!actions.ContainsKey(valueLogType))
                            actions[valueLogType] = new ActionEntry(deviceAction, origin, deviceRule);
            }
        }

        /// <summary>
        /// Yields output device IDs of every enabled rule that should evaluate this entry, has the
        /// changed device as an input and supports its value type. A device may be yielded by
        /// several rules, and the caller's HashSet removes the duplicates.
        /// </summary>
        private IEnumerable<long> GetAffectedDevices(EvalEntry entry)
        {
            foreach (var rule in Rules)
            {
                if (!rule.Enabled)
                    continue;

                // rule is interested in eval data
                if (rule.ShouldEvaluate(entry) &&
                    rule.InputDeviceIDs.Contains(entry.Device.ID) &&
                    rule.IsDeviceValueTypeSupported(entry.Device, entry.ValueLog, true, false))
                {
                    // gather all affected devices
                    var affectedDevices = rule.OutputDeviceIDs;
                    // A rule with no outputs has no later device pass, so its trigger state is
                    // updated here and nothing is yielded.
                    if (affectedDevices.Count == 0)
                    {
                        UpdateTriggerState(rule, entry);
                    }
                    else
                    {
                        foreach (var d in affectedDevices)
                            yield return d;
                    }
                }
            }
        }

        /// <summary>
        /// Lets a trigger refresh its own state and run the update actions it returns. Only actions
        /// with no output devices run, with a null device and null value types. The origin follows
        /// the rule's pass-through setting without the input check used in GetActionsForRule.
        /// </summary>
        private void UpdateTriggerState(Trigger trigger, EvalEntry entry)
        {
            var updateActions = trigger.UpdateTriggerState(Location, deviceManager, entry);
            if (updateActions != null)
            {
                foreach (var updateAction in updateActions)
                {
                    if (updateAction.OutputDeviceIDs.Count > 0)
                        logger.Log(LogLevel.Error, "IFTTT: Invalid trigger update action " + updateAction + " for trigger " + trigger.Name);
                    else
                    {
                        logger.Log(LogLevel.Verbose, "IFTTT: Invoking trigger update action " + updateAction);
                        updateAction.Invoke(null, null, trigger.IsPassingOriginThrough() ? entry.Origin : ChangeOrigin.SmartRule);
                    }
                }
            }
        }

        public bool HasEnabledNonTimeoutRulesAffectingDevice(long deviceID)
        {
            lock (ruleList.Lock)
            {
                // True when any enabled rule lists the device among its outputs.
                return Rules.Any(t => t.Enabled && t.OutputDeviceIDs.Contains(deviceID));
            }
        }

        public List<Trigger> GetSmartRulesAll(long deviceID)
        {
            var triggers = new List<Trigger>();
            lock (ruleList.Lock)
            {
                foreach (var trigger in Rules)
                {
                    // A rule naming the device as both input and output is still added once.
                    if (trigger.InputDeviceIDs.Contains(deviceID) || trigger.OutputDeviceIDs.Contains(deviceID))
                        triggers.Add(trigger);
                }
            }
            return triggers;
        }

        public List<Trigger> GetSmartRulesAffectedByDevice(long deviceID)
        {
            lock (ruleList.Lock)
            {
                return Rules.Where(trigger => trigger.InputDeviceIDs.Contains(deviceID)).ToList();
            }
        }

        public List<Trigger> GetSmartRulesAffectingDevice(long deviceID)
        {
            lock (ruleList.Lock)
            {
                // OrderByDescending is stable, so rules of equal priority keep list order. This
                // order decides which rule wins each value type in EvalAffectedDevice.
                return Rules.Where(trigger => trigger.OutputDeviceIDs.Contains(deviceID))
                    .OrderByDescending(t => t.GetPriority(deviceID)).ToList();
            }
        }

        public List<Type> GetSmartRuleTypes(Type deviceType)
        {
            // Filters the reflected trigger types by Trigger.IsDeviceOfferingToAdd for the given
            // device type.
            return TriggerTypes.Where(type => Trigger.IsDeviceOfferingToAdd(type, deviceType)).ToList();
        }

        public List<Type> GetSmartRuleTypes(string intrface)
        {
            // The name is looked up in the model namespace, the one holding Switch. An unknown
            // name or a non-interface type gives an empty list.
            var interfaceType = Type.GetType(typeof(Switch).Namespace + "." + intrface);
            if (interfaceType != null && interfaceType.IsInterface)
                return GetSmartRuleTypes(interfaceType);
            return new List<Type>();
        }
    }
}
