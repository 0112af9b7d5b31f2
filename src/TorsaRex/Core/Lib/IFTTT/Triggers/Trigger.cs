/*
 * Base class for smart rules that turn device events into actions, with a per-device priority
 * order among rules and attribute-driven checks of which device types a rule accepts. Subclasses
 * supply OutputDeviceIDs and DefaultPriority and override UpdateTriggerState and GetAction, whose
 * base versions return null. Priorities are kept per output device, with larger numbers ranking
 * above smaller ones; EnsureDefaultPriorities inserts a rule into an existing order and
 * UpdatePriorities rebuilds one. TriggerIODeviceTypeAttribute declarations are read by reflection
 * once per trigger type and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
	public abstract class Trigger
	{
		public virtual Dictionary<string, object> SaveState()
		{
			return null;
		}

		public virtual void RestoreState(Dictionary<string, object> state)
		{
		}

		[JsonIgnore]
		public abstract ICollection<long> OutputDeviceIDs { get; }

		public long ID { get; set; }
		public int Version { get; set; }
		public string Name { get; set; }
		public DeviceIcon Icon { get; set; }
		public HashSet<long> InputDeviceIDs { get; set; }
		public bool Enabled { get; set; }

		/// <summary>
		/// Maps output device ID to this rule's rank for that device; private, but written to JSON
		/// under the name Priorities.
		/// </summary>
		[JsonProperty("Priorities")] private Dictionary<long, int> priorities = new Dictionary<long, int>();

		protected Trigger()
		{
			Name = GetType().Name;
			Icon = DeviceIcon.Unknown;
			InputDeviceIDs = new HashSet<long>();
			Enabled = true;
			Version = 1;
		}

		public override string ToString()
		{
			return Name + " (" + ID + ")";
		}

		public virtual int GetActualVersion()
		{
			return 1;
		}

		public virtual List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			return null;
		}

		[JsonIgnore]
		public abstract int DefaultPriority { get; }

		internal virtual List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			return null;
		}

		internal virtual bool ShouldEvaluate(IftttManager.EvalEntry triggerEvent)
		{
			return true;
		}

		public virtual bool IsPassingOriginThrough()
		{
			return false;
		}

		#region Priorities

		/// <summary>
		/// A device with no entry yields -1, which EnsureDefaultPriorities treats as not yet
		/// placed.
		/// </summary>
		public int GetPriority(long deviceId)
		{
			int priority;
			if (!priorities.TryGetValue(deviceId, out priority))
			{
				return -1;
			}
			return priority;
		}

		public void SetPriority(long deviceId, int priority)
		{
			priorities[deviceId] = priority;
		}

		/// <summary>
		/// For each output device without a priority, scans the rules from the lowest-listed one
		/// and places this rule at the first whose DefaultPriority is higher than its own, taking
		/// that rule's number and bumping it and every rule listed above it by one. With A=3
		/// (default 50), B=2 (20), C=1 (7) and this rule's default 40, the scan passes C and B and
		/// stops at A, so this rule gets 3 and A becomes 4. Each rule whose numbers change is added
		/// to modifiedRules when that set is given.
		/// </summary>
		public void EnsureDefaultPriorities(IftttManager manager, HashSet<Trigger> modifiedRules)
		{
			if (modifiedRules != null)
			{
				modifiedRules.Add(this);
			}

			var outputDeviceIds = OutputDeviceIDs as HashSet<long> ?? new HashSet<long>(OutputDeviceIDs);

			foreach (var id in outputDeviceIds)
			{
				if (GetPriority(id) == -1)
				{
					var existingTriggers = manager.GetSmartRulesAffectingDevice(id);
					bool higherPriorityFound = false;
					for (int i = existingTriggers.Count - 1; i >= 0; --i) // in inverted order, from lowest priority
					{
						var existingTrigger = existingTriggers[i];
						if (existingTrigger != this)
						{
							if (!higherPriorityFound && existingTrigger.DefaultPriority > DefaultPriority)
							{
								SetPriority(id, existingTrigger.GetPriority(id));
								higherPriorityFound = true;
							}
							if (higherPriorityFound)
							{
								existingTrigger.SetPriority(id, existingTrigger.GetPriority(id) + 1);
								if (modifiedRules != null)
								{
									modifiedRules.Add(existingTrigger);
								}
							}
						}
					}
					if (!higherPriorityFound)
					{
						// With no higher-default rule this one goes just above the first listed
						// rule; if that entry has no priority or is this rule itself, the result
						// is still at least 1.
						SetPriority(id, Math.Max(existingTriggers[0].GetPriority(id) + 1, 1));
					}
				}
			}
			// Drops priorities for devices that are no longer outputs; ToList is needed because
			// removing entries while enumerating the dictionary would throw.
			foreach (long id in priorities.Select(kvp => kvp.Key)
				.Where(id => !outputDeviceIds.Contains(id)).ToList())
			{
				priorities.Remove(id);
			}
		}

		#endregion

		#region Static helpers

		private static Dictionary<Type, TriggerIODeviceTypeAttribute[]> triggerAttributes = new Dictionary<Type, TriggerIODeviceTypeAttribute[]>();

		internal virtual bool IsDeviceValueTypeSupported(Device device, ValueLog valueLog, bool onInput, bool onOutput)
		{
			// A SmartRuleUpdate log carries a rule ID packed into the bits of its double value, so
			// a match on this rule's ID is accepted regardless of device type.
			if (valueLog.Type == ValueLogType.SmartRuleUpdate && BitConverter.DoubleToInt64Bits(valueLog.Value) == ID)
			{
				return true;
			}
			return IsDeviceValueTypeSupported(GetType(), device.GetType(), valueLog.Type, onInput, onOutput);
		}

		public static string GetName(Type type, IPlatform platform, Device activeDevice)
		{
			return platform.GetString("smartrule_name_" + type.Name.ToLower(), activeDevice.Name);
		}

		public static string GetDesc(Type type, IPlatform platform)
		{
			return platform.GetString("smartrule_desc_" + type.Name.ToLower());
		}

		/// <summary>
		/// Matches when any declared attribute's type is the device type or a base of it, the value
		/// type matches, is Unknown, or the attribute accepts NA, and the requested direction is
		/// enabled on that attribute.
		/// </summary>
		public static bool IsDeviceValueTypeSupported(Type triggerType, Type deviceType, ValueLogType valueType, bool onInput, bool onOutput)
		{
			return GetIoAttributes(triggerType).Any(a =>
			{
				bool typesMatch = a.Type.IsAssignableFrom(deviceType);
				bool valueTypeMatch = a.ValueTypeOnInput == valueType || valueType == ValueLogType.Unknown || a.ValueTypeOnInput == ValueLogType.NA;
				if (typesMatch && valueTypeMatch && ((onInput && a.OnInput) || (onOutput && a.OnOutput)))
				{
					return true;
				}
				return false;
			});
		}

		public static bool IsDeviceOfferingToAdd(Type triggerType, Type deviceType)
		{
			return GetIoAttributes(triggerType).Any(a =>
			{
				bool typesMatch = a.Type == typeof(Device) || a.Type.IsAssignableFrom(deviceType);
				if (typesMatch && a.OfferToAdd)
				{
					return true;
				}
				return false;
			});
		}

		public static List<Type> GetDeviceTypesOfferingToAdd(Type triggerType)
		{
			return GetIoAttributes(triggerType).Where(a => a.OfferToAdd).Select(a => a.Type).ToList();
		}

		/// <summary>
		/// Numbers triggers from the end, so the first one gets the largest value: [X, Y, Z]
		/// becomes Z=1, Y=2, X=3.
		/// </summary>
		public static void UpdatePriorities(IEnumerable<Trigger> triggers, long deviceId)
		{
			int value = 0;
			foreach (var trigger in triggers.Reverse())
			{
				trigger.SetPriority(deviceId, ++value);
			}
		}

		/// <summary>
		/// Attributes are read without inheritance, so a subclass sees only its own declarations.
		/// </summary>
		private static TriggerIODeviceTypeAttribute[] GetIoAttributes(Type triggerType)
		{
			TriggerIODeviceTypeAttribute[] result;
			if (!triggerAttributes.TryGetValue(triggerType, out result))
			{
				result = (TriggerIODeviceTypeAttribute[])triggerType.GetCustomAttributes(typeof(TriggerIODeviceTypeAttribute), false);
				triggerAttributes[triggerType] = result;
			}
			return result;
		}

		#endregion
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TriggerAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class TriggerIODeviceTypeAttribute : Attribute
	{
		public TriggerIODeviceTypeAttribute()
		{
			OnInput = true;
			OnOutput = false;
			OfferToAdd = false;
		}

		public TriggerIODeviceTypeAttribute(Type type) : this()
		{
			Type = type;
		}

		public TriggerIODeviceTypeAttribute(Type type, ValueLogType valueTypeOnInput) : this(type)
		{
			ValueTypeOnInput = valueTypeOnInput;
		}

		public Type Type { get; set; }
		public ValueLogType ValueTypeOnInput { get; set; }
		public bool OnInput { get; set; }
		public bool OnOutput { get; set; }
		public bool OfferToAdd { get; set; }
	}
}
