/*
 * Offers a radio choice of relays, captioned "None" then "DO<n>", and maps the chosen option index
 * to its relay number and back through a dictionary that is rebuilt on every relay replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Com.TorsaRex.Android.Views.Elements
{
	public class DoRadioElement : RadioRootElement
	{
		private Dictionary<int, int> values;
		public int SelectedRelayNumber
		{
			get
			{
				return values[SelectedValueIndex];
			}
			set
			{
				// Relays [3,5] give {0:0,1:3,2:5}, so the value 5 selects index 2. An unknown
				// relay, or 0, selects index 0 ("None").
				var kv = values.FirstOrDefault(pair => pair.Value == value);
				if (!kv.Equals(default(KeyValuePair<int, int>)))
				{
					SelectedValueIndex = kv.Key;
				}
				else
				{
					SelectedValueIndex = 0;
				}
			}
		}

		public DoRadioElement(Context context, string caption, List<int> relays) : base(context)
        {
			Init(context, caption, true);
			values = new Dictionary<int, int>();
			ReplaceRelays (relays);
        }

		public void ReplaceRelays(List<int> newRelays)
		{
			// Cleared first because GenerateRelayValues adds keys, and Dictionary.Add throws on a
			// duplicate key.
			values.Clear();
			var valNames = GenerateRelayValues(newRelays);
			ReplaceValues(valNames);
		}

		private List<string> GenerateRelayValues(IList<int> relays)
		{
			var valNames = new List<string>();
			valNames.Add("None");
			values.Add(0, 0);
			for (var i = 1; i < relays.Count + 1; i++)
			{
				var val = relays[i-1];
				valNames.Add(string.Format("DO{0}", val));
				values.Add(i, val);
			}
			return valNames;
		}
	}
}
