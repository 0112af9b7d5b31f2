/*
 * Lists the properties of the device being edited, keyed by its interface. For interfaces in the
 * Interfaces table, properties are grouped under that table's category headers, but only
 * properties present in DeviceProperties are shown, and a header appears only if at least one of
 * its properties is present. Every remaining property in the dictionary is then added under a
 * single general header.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib;

namespace Com.TorsaRex.Android.Details
{
	public class DeviceSettingsFragmentDevice : DeviceSettingsFragment
	{
		private static readonly Dictionary<string, string[]> BlindsCategories = new Dictionary<string, string[]>
		{
			{"Timing", new[] {"UpTime", "DownTime"}},
			{"AngleTiming", new[] {"SlopeTime", "StartCompensationTime"}}
		};

		private static readonly Dictionary<string, string[]> SlideCategories = new Dictionary<string, string[]>
		{
			{"Timing", new[] {"UpTime", "DownTime"}}
		};

		private static readonly Dictionary<string, string[]> TemperatureSensorCategories = new Dictionary<string, string[]>
		{
			{"Calibration", new[] {"TemperatureCalibration", "HumidityCalibration"}}
		};

		/// <summary>
		/// Looked up by Device.Interface; an interface not listed here gets all of its properties
		/// under the general header.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<string, string[]>> Interfaces = new Dictionary<string, Dictionary<string, string[]>>
				{
					{"Blinds", BlindsCategories},
					{"Slide", SlideCategories},
					{"TemperatureSensor", TemperatureSensorCategories},
				};

		protected override string DeviceCategory => Device.Interface;

		protected override Dictionary<string, string> DeviceProperties => ((DeviceSettingsActivity) Activity).DeviceProperties;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.detail_devicesettings, container, false);
		}

		public override void OnViewStateRestored(Bundle savedInstanceState)
		{
			base.OnViewStateRestored(savedInstanceState);

			var inflater = LayoutInflater.From(Activity);
			var layout = View.FindViewById<LinearLayout>(Resource.Id.LayoutProperties);

			// Records rows already added so the second pass does not repeat them.
			var addedPropertie = new HashSet<string>();

			//Add properties by interface
			Dictionary<string, string[]> interfaceCategories;
			// Rows are built here rather than in OnCreateView, once the inflated view is available
			// through View.
			if (Interfaces.TryGetValue(Device.Interface, out interfaceCategories))
			{
				foreach (var ic in interfaceCategories)
				{
					var isCategoryAdded = false;
					foreach (var ip in ic.Value)
					{
						//Add propetie if device has this propertie
						if (DeviceProperties.ContainsKey(ip))
						{
							//Add category header if any properties exist
							if (!isCategoryAdded)
							{
								// The header is added lazily, just before the first present
								// property of the category.
								AddCategory(inflater, ic.Key, layout);
								isCategoryAdded = true;
							}
							AddProperty(inflater, ip, layout);

							//Mark added properties
							addedPropertie.Add(ip);
						}
					}
				}
			}

			//Add unknown properties
			var isUnknownCategoryAdded = false;
			foreach (var p in DeviceProperties)
			{
				if (!addedPropertie.Contains(p.Key))
				{
					//Add category header if any properties exist
					if (!isUnknownCategoryAdded)
					{
						//Pass null as category name to format from fallback string 
						AddCategory(inflater, null, layout);
						isUnknownCategoryAdded = true;
					}
					AddProperty(inflater, p.Key, layout);
					addedPropertie.Add(p.Key);
				}
			}
		}
	}
}
