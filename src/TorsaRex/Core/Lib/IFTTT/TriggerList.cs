/*
 * Holds smart-rule triggers keyed by ID, each wrapped in a TriggerEntry that keeps either the
 * parsed trigger or its raw JSON with an error message. FromJson reads a map of ID to per-trigger
 * JSON, falling back to an older plain list format, and then IntegrityCheck aligns rule IDs with
 * their keys. ToJson writes the same map form back, so entries that failed to parse are written
 * out with their original JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT
{
	internal class TriggerList
	{
		private ILogger logger;
		private JsonSerializer serializer;
		private Dictionary<Int64, TriggerEntry> rules;

		/// <summary>
		/// Public so callers can lock the list; inside this class only AddWithNewID takes it.
		/// </summary>
		public readonly object Lock = new object();

		public TriggerList(ILogger logger, JsonSerializerSettings settings)
		{
			this.logger = logger;
			this.rules = new Dictionary<Int64, TriggerEntry>();
			this.serializer = JsonSerializer.Create(settings);
		}

		public IEnumerable<Trigger> Rules
		{
			// Entries that failed to deserialize are skipped.
			get { return this.rules.Values.Where(e => e.Rule != null).Select(e => e.Rule); }
		}

		public void Add(Trigger rule)
		{
			// An ID of 0 means unassigned; any other ID overwrites an entry with the same key.
			if (rule.ID == 0)
			{
				AddWithNewID(rule);
			}
			else
			{
				this.rules[rule.ID] = new TriggerEntry(rule);
			}
		}

		private void AddWithNewID(Trigger rule)
		{
			// Draws random 64-bit IDs until one is not a key yet.
			var random = new Random();
			var bytes = new byte[8];

			while (true)
			{
				random.NextBytes(bytes);
				var id = BitConverter.ToInt64(bytes, 0);
				lock (Lock)
				{
					if (!this.rules.ContainsKey(id))
					{
						rule.ID = id;
						this.rules[rule.ID] = new TriggerEntry(rule);
						break;
					}
				}
			}
		}

		public void Remove(Trigger rule)
		{
			this.rules.Remove(rule.ID);
		}

		public void Clear()
		{
			this.rules.Clear();
		}

		public int Count
		{
			get
			{
				return this.rules.Count;
			}
		}

		public void FromJson(string json)
		{
			// Cleared before parsing; the old-format fallback clears again before its own attempt.
			this.rules.Clear();
			try
			{
				var jsonArray = Utils.Deserialize<Dictionary<long, string>>(this.serializer, json);
				foreach (var jsonEntry in jsonArray)
				{
					this.rules[jsonEntry.Key] = new TriggerEntry(this.serializer, jsonEntry.Value);
				}
			}
			catch
			{
				// The TriggerEntry constructor throws only for an ID of 0, so other bad entries do
				// not reach this fallback; if both formats fail, the original exception is
				// rethrown.
				if (FromJsonOldFormat(json) == false)
				{
					throw;
				}
			}

			this.IntegrityCheck(logErrors: true);
		}

		private bool FromJsonOldFormat(string json)
		{
			this.rules.Clear();
			try
			{
				var array = Utils.Deserialize<List<Trigger>>(this.serializer, json);
				foreach (var rule in array)
				{
					this.rules[rule.ID] = new TriggerEntry(rule);
				}
				return true;
			}
			catch
			{
			}
			return false;
		}

		public string ToJson(IEnumerable<long> ids)
		{
			// Failed entries are not logged here, but ID mismatches are still logged and fixed.
			IntegrityCheck(logErrors: false);

			// Null ids serializes every entry; otherwise only the listed keys.
			var entries = (ids == null) ? rules : rules.Where(kvp => ids.Contains(kvp.Key));
			var jsonDictionary = entries.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Serialize(this.serializer));
			return Utils.Serialize(this.serializer, jsonDictionary);
		}

		private void IntegrityCheck(bool logErrors)
		{
			//Fix rules ID != dictionary key
			foreach (var rulePair in rules.Where(kvp => kvp.Value.Rule == null || kvp.Value.Rule.ID != kvp.Key))
			{
				if (rulePair.Value.Rule == null)
				{
					if (logErrors)
					{
						logger.Log(LogLevel.Warning, "SmartRule failed to deserialize: " + rulePair.Value.Error);
					}
				}
				else
				{
					logger.Log(LogLevel.Error,
						string.Format("SmartRule integrity check failed: {0}, Rule.ID={1}, Key={2}; Fixed using ID={2}", rulePair.Value.Rule.Name, rulePair.Value.Rule.ID, rulePair.Key));
					// The dictionary key wins over the ID stored in the rule.
					rulePair.Value.Rule.ID = rulePair.Key;
				}
			}
		}

		private class TriggerEntry
		{
			private State state;
			private string jsonData;
			/// <summary>
			/// A one-element array lets Serialize write the array form and trim the brackets off.
			/// </summary>
			private Trigger[] ruleArray;

			public Trigger Rule
			{
				get
				{
					if (ruleArray == null || ruleArray.Length == 0)
					{
						return null;
					}

					return this.ruleArray[0];
				}
			}

			public string Error
			{
				get;
				set;
			}

			/// <summary>
			/// Parse failures are kept in Error and state instead of thrown; only a parsed rule
			/// with ID 0 throws.
			/// </summary>
			public TriggerEntry(JsonSerializer serializer, string json)
			{
				this.jsonData = json;
				this.state = State.Initial;
				this.ruleArray = null;
				this.Deserialize(serializer);

				if (Rule != null && Rule.ID == 0)
				{
					throw new InvalidOperationException("Trigger ID can't be zero");
				}
			}

			public TriggerEntry(Trigger rule)
			{
				if (rule == null)
				{
					throw new ArgumentNullException("rule");
				}

				if (rule.ID == 0)
				{
					throw new ArgumentException("Trigger ID can't be zero", "rule");
				}

				this.jsonData = null;
				this.state = State.Loaded;
				this.ruleArray = new Trigger[] { rule };
			}

			public string Serialize(JsonSerializer serializer)
			{
				// Loaded entries are written again with the current version; Initial and Error
				// entries return the stored JSON unchanged. For example "[{...}]" becomes "{...}".
				if ((state != State.Initial) && (state != State.Error))
				{
					Rule.Version = Rule.GetActualVersion();
					this.jsonData = Utils.Serialize(serializer, ruleArray).Trim('[', ']');
				}
				return this.jsonData;
			}

			private enum State
			{
				Initial,
				Error,
				Loaded,
			}

			/// <summary>
			/// A null result or any exception moves the entry to Error and keeps the message.
			/// </summary>
			private void Deserialize(JsonSerializer serializer)
			{
				try
				{
					var rule = Utils.Deserialize<Trigger>(serializer, this.jsonData);
					if (rule == null)
					{
						state = State.Error;
						Error = "Trigger is null";
					}
					else
					{
						this.ruleArray = new Trigger[] { rule };
						state = State.Loaded;
					}
				}
				catch (Exception ex)
				{
					state = State.Error;
					this.Error = ex.Message;
				}
			}
		}
	}
}
