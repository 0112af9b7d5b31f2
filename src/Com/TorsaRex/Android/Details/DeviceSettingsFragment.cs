/*
 * Renders a device's editable properties as rows in a LinearLayout and opens one editor dialog per
 * row. Subclasses supply the property dictionary and a category name. Each label, description,
 * option list and editor kind is looked up as an Android resource whose name is built from that
 * category and the property name, falling back to the raw property name or value. AddProperty
 * picks one editor per row, the dialogs write the chosen value back into the shared
 * DeviceProperties dictionary, and UpdatePropertyValue refreshes the row's value text. Each row
 * view is tagged with its property name so FindPropertyTextValue can locate it later, as
 * OnDeviceListResult does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Com.TorsaRex.Android.Views;

namespace Com.TorsaRex.Android.Details
{
	public abstract class DeviceSettingsFragment : Fragment
	{
		/// <summary>
		/// Assumes the hosting activity is a DeviceSettingsActivity.
		/// </summary>
		protected Device Device => ((DeviceSettingsActivity) Activity).Device;

		protected abstract Dictionary<string, string> DeviceProperties { get; }

		protected abstract string DeviceCategory { get; }

		/// <summary>
		/// Builds the name as category, type, property name and suffix, e.g. category "General",
		/// type "property", name "Model", desc "_desc" gives
		/// "detail_deviceSettings_General_propertyModel_desc"; a null desc adds nothing.
		/// </summary>
		protected int GetResourceId(string type, string name, string defType, string desc = null)
		{
			return Resources.GetIdentifier(string.Format("detail_deviceSettings_{3}_{0}{1}{2}", type, name, desc ?? string.Empty, DeviceCategory), defType, Activity.PackageName);
		}

		protected string GetResourceString(string type, string name, string desc = null, params Java.Lang.Object[] formatArgs)
		{
			var resId = GetResourceId(type, name, "string", desc);
			// GetIdentifier returns 0 when no resource of that name and type exists; callers treat
			// the null result as "use the fallback".
			if (resId == 0)
			{
				return null;
			}
			// Without format arguments the plain overload is used, so the resource text is
			// returned unformatted.
			if (!formatArgs.Any())
			{
				return Resources.GetString(resId);
			}
			return Resources.GetString(resId, formatArgs);
		}

		protected void AddCategory(LayoutInflater inflater, string category, LinearLayout layout)
		{
			var view = inflater.Inflate(Resource.Layout.detail_devicesettings_item_category, (ViewGroup) null);
			var text = view.FindViewById<TextView>(global::Android.Resource.Id.Text1);
			// A null category selects the fixed general heading; otherwise the category resource
			// is used, or the raw key if none exists.
			text.Text = category == null
				? inflater.Context.Resources.GetString(Resource.String.detail_deviceSettings_general)
				: GetResourceString("category", category) ?? category;
			layout.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}

		protected TextView FindPropertyTextValue(string property)
		{
			// Relies on the Tag set in AddProperty to find the row, then returns its value
			// TextView.
			return View.FindViewWithTag(property).FindViewById<TextView>(global::Android.Resource.Id.Text2);
		}

		protected void AddProperty(LayoutInflater inflater, string property, LinearLayout layout)
		{
			var propertyName = GetResourceString("property", property) ?? property;
			var view = inflater.Inflate(Resource.Layout.detail_devicesettings_item_property, (ViewGroup) null);
			view.Tag = property; //Allows refreshing property view value externally
			view.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = propertyName; //Property name
			var textValue = view.FindViewById<TextView>(global::Android.Resource.Id.Text2); //Property value
			layout.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			string value;
			// A property missing from the dictionary is treated as an empty string, so the later
			// ToLower calls always get a non-null value.
			if (!DeviceProperties.TryGetValue(property, out value))
			{
				value = string.Empty;
			}
			// The if chain below gives editors this priority: an explicit string "_input"
			// resource, then paired item arrays, then a device list, then a value that reads as
			// true or false, then free text.
			var itemsId = GetResourceId("property", property, "array", "_items");
			var itemsEnumId = GetResourceId("property", property, "array", "_itemsEnum");
			var inputId = GetResourceId("property", property, "string", "_input");
			var devicesId = GetResourceId("property", property, "string", "_devices");

			//Editor configuration
			if (inputId != 0)
			{
				var inputType = Resources.GetString(inputId);

				// Only the value "boolean" installs an editor here. boolean_items index 0 stands
				// for true and 1 for false, e.g. a stored "False" parses to false and shows
				// items[1].
				if (inputType == "boolean") //Boolean
				{
					var checkedItem = -1;
					bool b;
					if (bool.TryParse(value, out b))
					{
						checkedItem = b ? 0 : 1;
						var items = Resources.GetStringArray(Resource.Array.boolean_items);
						UpdatePropertyValue(textValue, property, items[checkedItem]);
					}
					view.Click += (sender, args) =>
					{
						// The handler rereads the dictionary so the dialog preselects the latest
						// saved value, not the value seen when the row was built.
						DeviceProperties.TryGetValue(property, out value);
						checkedItem = bool.TryParse(value, out b) ? (b ? 0 : 1) : -1;
						OpenBooleanPropertyDialog(property, checkedItem, propertyName, textValue);
					};
				}
			}
			else if (itemsId != 0 && itemsEnumId != 0)
			{
				var checkedItem = -1;
				if (!string.IsNullOrEmpty(value))
				{
					var values = Resources.GetStringArray(itemsEnumId);
					checkedItem = Array.FindIndex(values, s => s == value);
					// A value not found in the enum array leaves the value text unset.
					if (checkedItem != -1)
					{
						var items = Resources.GetStringArray(itemsId);
						UpdatePropertyValue(textValue, property, items[checkedItem]);
					}
				}

				view.Click += (sender, args) =>
				{
					DeviceProperties.TryGetValue(property, out value);
					var values = Resources.GetStringArray(itemsEnumId);
					checkedItem = Array.FindIndex(values, s => s == value);
					OpenItemsPropertyDialog(property, itemsId, itemsEnumId, checkedItem, propertyName, textValue);
				};
			}
			else if (devicesId != 0)
			{
				UpdatePropertyValue(textValue, property, value);
				// The resource holds comma-separated full names of model types in the core assembly;
				// a name it doesn't hold yields null in the array.
				var devs = GetString(devicesId).Split(',').Select(i => typeof(Device).Assembly.GetType(i)).ToArray();
				view.Click += (sender, args) =>
				{
					OpenDevicesPropertyDialog(property, devs, textValue);
				};
			}
			// Checks if the value contains true or false and tries to use boolean editor
			else if ((value.ToLower() == "true") || (value.ToLower() == "false"))
			{
				var checkedItem = -1;
				bool b;
				if (bool.TryParse(value, out b))
				{
					checkedItem = b ? 0 : 1;
					var items = Resources.GetStringArray(Resource.Array.boolean_items);
					UpdatePropertyValue(textValue, property, items[checkedItem]);
				}
				view.Click += (sender, args) =>
				{
					DeviceProperties.TryGetValue(property, out value);
					checkedItem = bool.TryParse(value, out b) ? (b ? 0 : 1) : -1;
					OpenBooleanPropertyDialog(property, checkedItem, propertyName, textValue);
				};
			}
			//Default TextInput editor
			else
			{
				UpdatePropertyValue(textValue, property, value);
				view.Click += (sender, args) => OpenEditPropertyDialog(property, value, propertyName, textValue);
			}
			// The secondary description line is hidden when no "_desc" resource exists.
			var desc = GetResourceString("property", property, "_desc");
			if (desc != null)
			{
				view.FindViewById<TextView>(Resource.Id.TextSecondaryDesc).Text = desc;
			}
			else
			{
				view.FindViewById(Resource.Id.TextSecondaryDesc).Visibility = ViewStates.Gone;
			}
		}

		protected void OpenEditPropertyDialog(string property, string value, string propertyName, TextView textValue)
		{
			var view = LayoutInflater.From(Activity).Inflate(Resource.Layout.detail_devicesettings_input, (ViewGroup) null);
			var input = view.FindViewById<EditText>(global::Android.Resource.Id.Text1);

			//Input value 
			if (textValue.Text.StartsWith("DO"))
			{
				input.Text = "DO" + Regex.Replace(textValue.Text, "[^-?\\d*\\.?\\d*]", "");
			}
			else
			{
				input.Text = Regex.Replace(textValue.Text, "[^-?\\d*\\.?\\d*]", "");
			}
			// Uses an integer "_input" resource; GetIdentifier keeps it apart from the string
			// "_input" lookup in AddProperty because the resource type differs.
			var inputTypeId = GetResourceId("property", property, "integer", "_input");
			if (inputTypeId != 0)
			{
				input.InputType = (global::Android.Text.InputTypes) Resources.GetInteger(inputTypeId);
			}

			new AlertDialog.Builder(Activity)
				.SetTitle(propertyName)
				.SetView(view)
				.SetPositiveButton(Resource.String.ok, (sender2, args2) =>
				{
					double resultDouble;
					// Only when the input type equals ClassNumber exactly and the text parses as a
					// double is it passed through ToInvariantString before being stored.
					if ((input.InputType == global::Android.Text.InputTypes.ClassNumber) && (double.TryParse(input.Text, out resultDouble)))
					{
						input.Text = resultDouble.ToInvariantString();
					}
					DeviceProperties[property] = input.Text;
					UpdatePropertyValue(textValue, property, input.Text);
				})
				.SetNegativeButton(Resource.String.cancel, (IDialogInterfaceOnClickListener) null)
				.Show();
		}

		protected void OpenItemsPropertyDialog(string property, int itemsId, int itemsEnumId, int checkedItem, string propertyName, TextView textValue)
		{
			// checkedItem is captured and updated on each selection. OK writes the enum value to
			// the dictionary but shows the matching label.
			var d = new AlertDialog.Builder(Activity)
				.SetTitle(propertyName)
				.SetSingleChoiceItems(itemsId, checkedItem,
					(sender3D, args3D) =>
					{
						checkedItem = args3D.Which;
						((AlertDialog) sender3D).GetButton((int) DialogButtonType.Positive).Enabled = true;
					})
				.SetPositiveButton(Resource.String.ok, (sender2, args2) =>
				{
					if (checkedItem != -1)
					{
						var items = Resources.GetStringArray(itemsId);
						var itemValues = Resources.GetStringArray(itemsEnumId);
						DeviceProperties[property] = itemValues[checkedItem];
						UpdatePropertyValue(textValue, property, items[checkedItem]);
					}
				})
				.SetNegativeButton(Resource.String.cancel, (IDialogInterfaceOnClickListener) null)
				.Create();
			// OK starts disabled when nothing is preselected and is enabled by the first choice.
			d.ShowEvent += (senderD, args) =>
			{
				((AlertDialog) senderD).GetButton((int) DialogButtonType.Positive).Enabled = !(checkedItem == -1);
			};
			d.Show();
		}

		protected void OpenBooleanPropertyDialog(string property, int checkedItem, string propertyName, TextView textValue)
		{
			var d = new AlertDialog.Builder(Activity)
				.SetTitle(propertyName)
				.SetSingleChoiceItems(Resource.Array.boolean_items, checkedItem,
					(sender3D, args3D) =>
					{
						checkedItem = args3D.Which;
						((AlertDialog) sender3D).GetButton((int) DialogButtonType.Positive).Enabled = true;
					})
				.SetPositiveButton(Resource.String.ok, (sender2, args2) =>
				{
					if (checkedItem != -1)
					{
						var items = Resources.GetStringArray(Resource.Array.boolean_items);
						// Index 0 is stored as true and any other checked index as false.
						DeviceProperties[property] = (checkedItem == 0).ToInvariantString();
						UpdatePropertyValue(textValue, property, items[checkedItem]);
					}
				})
				.SetNegativeButton(Resource.String.cancel, (IDialogInterfaceOnClickListener) null)
				.Create();
			d.ShowEvent += (senderD, args) =>
			{
				((AlertDialog) senderD).GetButton((int) DialogButtonType.Positive).Enabled = !(checkedItem == -1);
			};
			d.Show();
		}

		protected void OpenDevicesPropertyDialog(string property, Type[] interfaces, TextView textValue)
		{
			// The allowed types are passed by simple name, and the property name serves as the
			// request tag so the result can be matched back to its row. The activity is started
			// from the host activity, so the result is delivered there.
			var i = DeviceListActivity.NewInstance(textValue.Context, property, DeviceListActivity.Behaviour.PickSingleDevice, new List<long>{ Device.ID}, interfaces.Select(t => t.Name).ToArray());
			((global::Android.App.Activity) Activity).StartActivityForResult(i, 10000);
		}

		protected void UpdatePropertyValue(TextView text, string property, string value)
		{
			// The "_value" resource is formatted with the raw value as its argument; without such
			// a resource the raw value is shown.
			text.Text = GetResourceString("property", property, "_value", value) ?? value;
			// For these two properties the displayed serial number is replaced by the name of the
			// first device in the current installation with that serial; with no match the serial
			// stays.
			if (property == "TemperatureSensor" || property == "FloorTemperature")
			{
				var serialNumber = text.Text;
				foreach (var device in Storage.GetDevicesById(Storage.InstallationID).Values.ToList())
				{
					if (device.SerialNumber == serialNumber)
					{
						text.Text = device.Name;
						return;
					}
				}
			}
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			// Maps the picked device IDs to serial numbers joined by commas, e.g. serials "A1" and
			// "B2" give "A1,B2".
			var values = string.Join(",", e.SelectedDevices.Select(id =>
				Storage.GetDevice(Storage.InstallationID, id).SerialNumber));
			// RequestTag is the property name passed in OpenDevicesPropertyDialog, so both the
			// dictionary entry and the row are found by it.
			DeviceProperties[e.RequestTag] = values;
			UpdatePropertyValue(FindPropertyTextValue(e.RequestTag), e.RequestTag, values);
		}
	}
}
