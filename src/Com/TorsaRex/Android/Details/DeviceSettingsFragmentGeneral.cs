/*
 * Shows the device's interface and serial number, then rows for a fixed set of general properties
 * grouped under category headers, backed by the activity's GeneralProperties dictionary.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Com.TorsaRex.Android.Views;

namespace Com.TorsaRex.Android.Details
{
	public class DeviceSettingsFragmentGeneral : DeviceSettingsFragment
	{
		/// <summary>
		/// Every listed property gets a row even if absent from GeneralProperties, in which case it
		/// shows an empty value.
		/// </summary>
		private static readonly Dictionary<string, string[]> Categories = new Dictionary<string, string[]>
		{
			{
				"DeviceType", new[]
				{
					"Model",
					"LogValues"
				}
			},
			{
				"Appearance", new[]
				{
					"Visibility"
				}
			}
		};

		/// <summary>
		/// Resource names use this key, e.g. "detail_deviceSettings_General_propertyModel".
		/// </summary>
		protected override string DeviceCategory => "General";
		protected override Dictionary<string, string> DeviceProperties => ((DeviceSettingsActivity) Activity).GeneralProperties;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.detail_devicesettings, container, false);
		}

		public override void OnViewStateRestored(Bundle savedInstanceState)
		{
			base.OnViewStateRestored(savedInstanceState);
			var tvInterface = View.FindViewById<TextView>(Resource.Id.TextInterface);
			var tvSerialNumber = View.FindViewById<TextView>(Resource.Id.TextSerialNumber);
			// Set visible here; the device fragment inflates the same layout without touching
			// these views.
			tvInterface.Visibility = tvSerialNumber.Visibility = ViewStates.Visible;

			tvInterface.Text = Resources.GetString(Resource.String.detail_deviceSettings_deviceInterface, Device.Interface);
			tvSerialNumber.Text = Resources.GetString(Resource.String.detail_deviceSettings_deviceSerialNumber, Device.SerialNumber);

			var inflater = LayoutInflater.From(Activity);
			var layout = View.FindViewById<LinearLayout>(Resource.Id.LayoutProperties);
			foreach (var c in Categories)
			{
				AddCategory(inflater, c.Key, layout);
				foreach (var p in c.Value)
				{
					AddProperty(inflater, p, layout);
				}
			}
		}
	}
}
