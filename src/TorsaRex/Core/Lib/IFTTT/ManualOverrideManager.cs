/*
 * Keeps one timeout trigger per affected device to stand for a manual or app change, and lets
 * those triggers compete with smart-rule actions. CreateOverride builds a trigger from the clock
 * device, gives it a random ID no stored trigger uses, stores it under each of its output device
 * IDs, and schedules clock updates for it. GetAffectedDevices reports which outputs a changed
 * device reaches. ApplyOverride merges the trigger's actions into the caller's finalActions by
 * origin and priority, and CalculateOperationMode then sets the device's mode from the result.
 * ToJson and FromJson persist the map, and FromJson keeps only triggers that are still active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT
{
	public class ManualOverrideManager
	{
		private readonly ILogger logger;
		private readonly IDeviceManager deviceManager;
		/// <summary>
		/// Keyed by output device ID, so one trigger with several outputs sits under several keys
		/// and can appear more than once in Values.
		/// </summary>
		private readonly Dictionary<long, TimeoutTrigger> overrideRules;
		private readonly object lockRules = new object();

		/// <summary>
		/// Only used inside lockRules, when drawing override IDs.
		/// </summary>
		private readonly Random random = new Random();

		public ManualOverrideManager(ILogger logger, IDeviceManager deviceManager)
		{
			this.logger = logger;
			this.deviceManager = deviceManager;

			this.overrideRules = new Dictionary<long, TimeoutTrigger>();
		}

		/// <summary>
		/// Manual and App both count as human changes; SmartRule and any other origin do not.
		/// </summary>
		public static bool IsManualOrigin(ChangeOrigin origin)
		{
			return (origin == ChangeOrigin.Manual) || (origin == ChangeOrigin.App);
		}

		public void CreateOverride(Device affectedDevice, ValueLogType type)
		{
			// With no clock device no timeout can be scheduled, so no override is created.
			var clockDevice = deviceManager.GetClockDevice();
			if (clockDevice == null)
			{
				return;
			}

			var trigger = TimeoutTrigger.GetTrigger(clockDevice, affectedDevice, type);
			if (trigger == null)
			{
				return;
			}

			lock (lockRules)
			{
				// IDs are checked against stored triggers rather than keys, because the keys are
				// device IDs.
				byte[] bytes = new byte[8];
				long newId;
				do
				{
					random.NextBytes(bytes);
					newId = BitConverter.ToInt64(bytes, 0);
				}
				while (overrideRules.Values.Any(t => t.ID == newId));

				trigger.ID = newId;

				logger.Log(LogLevel.Verbose,
					string.Format("Adding manual trigger: {0}, setting = {1}, timeout = {2}",
						trigger.Action, trigger.ManualChangeSetting, trigger.Timeout));

				// A newer override for the same device replaces the earlier trigger's entry for
				// that device.
				foreach (var id in trigger.OutputDeviceIDs)
				{
					this.overrideRules[id] = trigger;
				}
			}

			var clock = (Clock)clockDevice;
			// For ValueSet the device takes the trigger's timeout and gets an update after
			// ManualChangeTimeout minutes, e.g. 30 schedules it 30 minutes ahead.
			if (trigger.ManualChangeSetting == ManualChangeSetting.ValueSet)
			{
				affectedDevice.ManualTimeout = trigger.Timeout;
				clock.ScheduleUpdateDelay(TimeSpan.FromMinutes(affectedDevice.ManualChangeTimeout), ValueLogType.ManualOverrideUpdate, trigger.ID);
			}

			// This short 500 ms update is scheduled for every created override, whatever its
			// setting.
			clock.ScheduleUpdateDelay(TimeSpan.FromMilliseconds(500), ValueLogType.ManualOverrideUpdate, trigger.ID);
		}

		public void CancelOverride(Device device)
		{
			lock (lockRules)
			{
				TimeoutTrigger trigger;
				// Only this device's key is removed; other output devices of the same trigger keep
				// their entries.
				if (this.overrideRules.TryGetValue(device.ID, out trigger))
				{
					logger.Log(LogLevel.Verbose, string.Format("Removing manual trigger: {0}, setting = {1}, timeout = {2}",
						trigger.Action, trigger.ManualChangeSetting, trigger.Timeout));

					this.overrideRules.Remove(device.ID);
				}
			}
		}

		/// <summary>
		/// Being an iterator, the lock is taken on the first MoveNext and held until enumeration
		/// finishes or is disposed; an ID can be yielded more than once.
		/// </summary>
		public IEnumerable<long> GetAffectedDevices(Device triggerDevice, ValueLog valueLog)
		{
			lock (lockRules)
			{
				foreach (var trigger in this.overrideRules.Values)
				{
					if (((trigger.Enabled == false) || trigger.InputDeviceIDs.Contains(triggerDevice.ID) == false))
					{
						continue;
					}

					if (trigger.IsDeviceValueTypeSupported(triggerDevice, valueLog, true, false) == false)
					{
						continue;
					}

					foreach (var affectedDeviceID in trigger.OutputDeviceIDs)
					{
						yield return affectedDeviceID;
					}
				}
			}
		}

		/// <summary>
		/// finalActions maps each value type to the entry winning so far. The finally block
		/// recomputes the operation mode on every exit, including early returns and exceptions.
		/// </summary>
		public void ApplyOverride(Device triggerDevice, Device affectedDevice, ValueLogType valueType, double value, Dictionary<ValueLogType, IftttManager.ActionEntry> finalActions)
		{
			bool replacedSomeRule = false;

			try
			{
				TimeoutTrigger trigger;
				if (this.overrideRules.TryGetValue(affectedDevice.ID, out trigger) == false)
				{
					return;
				}

				// manual timeout stopped: a ManualChangeTimeout of 0 means the override
				// contributes nothing.
				if (affectedDevice.ManualChangeTimeout == 0) // manual timeout stopped
				{
					return;
				}

				var actions = trigger.GetAction(deviceManager, triggerDevice, valueType, value, affectedDevice);
				if (actions == null || actions.Count == 0)
				{
					return;
				}

				var newActions = new Dictionary<ValueLogType, IftttManager.ActionEntry>();
				foreach (var action in actions)
				{
					// Within this override the first action to claim a value type wins; a type
					// with no previous entry is taken outright.
					foreach (var updatedValueType in action.GetAffectedValueLogTypes())
					{
						if (newActions.ContainsKey(updatedValueType))
						{
							continue;
						}

						IftttManager.ActionEntry previousAction;
						if (finalActions.TryGetValue(updatedValueType, out previousAction) == false)
						{
							newActions[updatedValueType] = new IftttManager.ActionEntry(action, ChangeOrigin.SmartRule, trigger);
							continue;
						}

						// A manual previous entry is never replaced; a smart entry is replaced
						// when its priority is not above the trigger's, e.g. 2 against 3 or 3
						// against 3.
						if ((IsManualOrigin(previousAction.Origin) == false)
						    && previousAction.Source.GetPriority(affectedDevice.ID) <= trigger.GetPriority(affectedDevice.ID))
						{
							// replace smart rule if priority is greater or equal, but not manual
							newActions[updatedValueType] = new IftttManager.ActionEntry(action, ChangeOrigin.SmartRule, trigger);

							// Only losing a real smart rule counts, not another timeout trigger.
							if ((previousAction.Origin == ChangeOrigin.SmartRule) && ((previousAction.Source is TimeoutTrigger) == false))
							{
								replacedSomeRule = true;
							}
						}
					}
				}

				// A manual entry already present means the override's actions are merged without
				// asking the trigger.
				if (finalActions.Values.Any(e => IsManualOrigin(e.Origin)))
				{
					// Manual change wasn't overriden by Automatic rule and there is some more actions so this rule will be used
					foreach (var newUpdate in newActions)
					{
						finalActions[newUpdate.Key] = newUpdate.Value;
					}

					return;
				}

				// Otherwise the trigger decides; true means its actions still apply and are
				// merged.
				if (trigger.UpdateOverridenActions(affectedDevice, newActions.Keys, finalActions))
				{
					// Manual change wasn't overriden by Automatic rule and there is some more actions so this rule will be used
					foreach (var newUpdate in newActions)
					{
						finalActions[newUpdate.Key] = newUpdate.Value;
					}

					return;
				}

				// No recomputing options
				replacedSomeRule = false;
				// Neither path applies, so the override is disabled, and the reset flag keeps this
				// call from setting Manual mode.
				trigger.ManualChangeSetting = ManualChangeSetting.Disabled;
			}
			finally
			{
				CalculateOperationMode(affectedDevice, finalActions, replacedSomeRule);
			}
		}

		public string ToJson(JsonSerializer serializer)
		{
			try
			{
				lock (lockRules)
				{
					var json = Utils.Serialize(serializer, this.overrideRules);

					logger.Log(LogLevel.Info, "IFTTT: Serialized " + overrideRules.Count + " manual overrides");
					return json;
				}
			}
			catch (Exception ex)
			{
				logger.Log(LogLevel.Error, "IFTTT: Serializing overrides failed: " + ex);
				// An empty string is what FromJson reads as no overrides.
				return string.Empty;
			}
		}

		public void FromJson(JsonSerializer serializer, string json)
		{
			try
			{
				Dictionary<long, TimeoutTrigger> loaded;
				// Null or empty input yields an empty map, which clears all current overrides
				// below.
				if (string.IsNullOrEmpty(json))
				{
					loaded = new Dictionary<long, TimeoutTrigger>();
				}
				else
				{
					loaded = Utils.Deserialize<Dictionary<long, TimeoutTrigger>>(serializer, json);

					logger.Log(LogLevel.Info, "IFTTT: Deserialized " + loaded.Count + " manual overrides");
				}

				lock (lockRules)
				{
					this.overrideRules.Clear();
					foreach (var kvp in loaded)
					{
						// Triggers no longer active are dropped instead of restored.
						if (kvp.Value.IsActive())
						{
							this.overrideRules[kvp.Key] = kvp.Value;
						}
					}

					logger.Log(LogLevel.Verbose, "IFTTT: Restored " + overrideRules.Count + " manual overrides");
				}
			}
			catch (Exception ex)
			{
				// A parse failure happens before the lock, so the current map stays unchanged.
				logger.Log(LogLevel.Error, "IFTTT: Deserializing overrides " + json + " failed: " + ex);
			}
		}

		/// <summary>
		/// Mode order: Automatic if any non-timeout smart rule is in actions; Manual if this call
		/// replaced one; Manual kept only when already Manual, the timer runs and a manual entry
		/// exists; otherwise ManualOnly.
		/// </summary>
		private void CalculateOperationMode(Device device, Dictionary<ValueLogType, IftttManager.ActionEntry> actions, bool replacedSomeRule)
		{
			if (actions.Values.Any(e => ((e.Origin == ChangeOrigin.SmartRule) && ((e.Source is TimeoutTrigger) == false))))
			{
				device.OperationMode = DeviceOperationMode.Automatic;
				return;
			}

			if (replacedSomeRule)
			{
				device.OperationMode = DeviceOperationMode.Manual;
				return;
			}

			if (device.OperationMode == DeviceOperationMode.Manual)
			{
				// existing manual override at the check value time
				if ((device.ManualChangeTimeout != 0) && actions.Values.Any(e => IsManualOrigin(e.Origin)))
				{
					device.OperationMode = DeviceOperationMode.Manual;
					return;
				}
			}

			device.OperationMode = DeviceOperationMode.ManualOnly;
		}

		public void RemoveOutdated()
		{
			lock (lockRules)
			{
				// Keys are copied to a list first so the dictionary is not changed while it is
				// being enumerated.
				foreach (var deviceId in this.overrideRules.Where(kvp => kvp.Value.IsActive() == false).Select(kvp => kvp.Key).ToList())
				{
					this.overrideRules.Remove(deviceId);
				}
			}
		}
	}
}
