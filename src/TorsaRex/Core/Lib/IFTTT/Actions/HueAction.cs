/*
 * Switches a HueBulb and can apply a colour held as separate hue, saturation and brightness
 * values. The Color property packs and unpacks them through HueConverter. ValuesSet chooses which
 * components replace the bulb's current ones. CanSetColor combines SetColorMode with ActionType to
 * decide whether colour is written at all, and that decision shapes both Invoke and
 * GetAffectedValueLogTypes.
 */
using System.Collections.Generic;
using System.Linq;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Actions
{
	[Action(OutputDeviceTypes = new[] { typeof(HueBulb) }, 
		AffectedValueLogTypes = new[] { ValueLogType.State, ValueLogType.HueValue })]
	public class HueAction : BaseAction
	{
		public SwitchAction.SwitchActionType ActionType { get; set; }

		public int Color
		{
			// Saturation and Brightness are kept on a 0–100 scale and scaled to 0–1 for packing,
			// so Saturation 50 is passed as 0.5; the setter multiplies back by 100.
			get { return HueConverter.HsvDegreesToInt(Hue, Saturation / 100, Brightness / 100); }
			set
			{
				double hue, sat, br;
				HueConverter.IntToHsvDegrees(value, out hue, out sat, out br);
				Hue = hue;
				Saturation = sat*100;
				Brightness = br*100;
			}
		}

		public enum ColorMode
		{
			OnlyIfSwitchOnOrToggle,
			Always,
			Never
		}
		public ColorMode SetColorMode { get; set; }

		// A flags enum: Hue|Brightness (5) takes the action's hue and brightness and keeps the
		// bulb's current saturation.
		public enum HueValuesSet
		{
			None = 0,
			Hue = 1,
			Saturation = 2,
			Brightness = 4,
			All=Hue|Saturation|Brightness
		}
		public HueValuesSet ValuesSet { get; set; }

		public double Hue { get; set; }
		public double Saturation { get; set; }
		public double Brightness { get; set; }

		public HueAction()
		{
			// Assigning through Color fills Hue, Saturation and Brightness from the packed value.
			Color = HueConverter.HsvToInt(0, 255, 255);
			SetColorMode = ColorMode.OnlyIfSwitchOnOrToggle;
			ValuesSet = HueValuesSet.All;
		}

		public override string ToString()
		{
			return string.Format("HueAction {0}{1} {2} {3}",
				ActionType, OneTimeOnly ? " once" : string.Empty, Color,
				string.Join(",", OutputDeviceIDs));
		}

		public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
		{
			if (format == BaseAction.FormatInfo)
			{
				// Single device
				if (OutputDeviceIDs.Count == 1)
				{
					Device device = deviceManager.GetDevice(OutputDeviceIDs.FirstOrDefault());
					if (device != null)
						return device.Name;
				}

				// Multiple devices
				return platform.GetString("smartrule_actiontext_device_count", OutputDeviceIDs.Count);
			}
			
			if(string.IsNullOrEmpty(format) || format == BaseAction.FormatMain)
			{
				if (ActionType == SwitchAction.SwitchActionType.On)
					return platform.GetString("smartrule_actiontext_hue_on");
				if (ActionType == SwitchAction.SwitchActionType.Off)
					return platform.GetString("smartrule_actiontext_hue_off");
				if (ActionType == SwitchAction.SwitchActionType.Toggle)
					return platform.GetString("smartrule_actiontext_hue_toggle");

				return "HueAction";
			}
			
			return string.Empty;
		}

		protected override DeviceIcon GetDefaultIcon()
		{
			return DeviceIcon.HueBulb;
		}

		public override void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
		{
			bool isState = allowedValueTypeChanges == null || allowedValueTypeChanges.Contains(ValueLogType.State);
			// Colour changes are dropped entirely when CanSetColor is false, even if the filter
			// allows HueValue.
			bool isHue = (allowedValueTypeChanges == null || allowedValueTypeChanges.Contains(ValueLogType.HueValue)) && CanSetColor();

			if (!isState && !isHue)
				return;

			var bulb = device as HueBulb;
			if (bulb != null)
			{
				int currentHueValue = bulb.GetHueValue();
				int hueValue = Color;

				// For a partial set, both colours are unpacked, the missing components are taken
				// from the bulb and the result is repacked. With ValuesSet = Saturation, the bulb
				// keeps its hue and brightness and takes only the action's saturation.
				if (ValuesSet != HueValuesSet.All)
				{
					ushort hCurr, hSt;
					byte sCurr, sSt;
					byte bCurr, bSt;

					HueConverter.IntToHsv(currentHueValue, out hCurr, out sCurr, out bCurr);
					HueConverter.IntToHsv(hueValue, out hSt, out sSt, out bSt);

					if (!ValuesSet.HasFlag(HueValuesSet.Hue))
						hSt = hCurr;
					if (!ValuesSet.HasFlag(HueValuesSet.Saturation))
						sSt = sCurr;
					if (!ValuesSet.HasFlag(HueValuesSet.Brightness))
						bSt = bCurr;

					hueValue = HueConverter.HsvToInt(hSt, sSt, bSt);
				}

				// The colour path runs only when the packed value differs and the action is On, or
				// Toggle on a bulb that is off; with only State allowed it simply switches the
				// bulb on.
				if (currentHueValue != hueValue && (ActionType == SwitchAction.SwitchActionType.On || (ActionType == SwitchAction.SwitchActionType.Toggle && !bulb.GetSwitchState())))
				{
					if (isState && isHue)
						bulb.SetHueValueAndState(hueValue, true, origin);
					else if (isHue)
						bulb.SetHueValue(hueValue, origin);
					else if (isState)
						bulb.SetSwitchState(true, origin);
				}
				else
				{
					// Otherwise only the switch state can change: On switches on a bulb that is
					// off, Off switches off one that is on, and Toggle flips it. A Toggle on a lit
					// bulb lands here and switches it off.
					if (isState)
					{
						if (ActionType == SwitchAction.SwitchActionType.On && !bulb.GetSwitchState())
							bulb.SetSwitchState(true, origin);
						else if (ActionType == SwitchAction.SwitchActionType.Off && bulb.GetSwitchState())
							bulb.SetSwitchState(false, origin);
						else if (ActionType == SwitchAction.SwitchActionType.Toggle)
							bulb.SetSwitchState(!bulb.GetSwitchState(), origin);
					}
				}
			}
		}

		public override IEnumerable<ValueLogType> GetAffectedValueLogTypes()
		{
			IEnumerable<ValueLogType> affectedValueLogTypes = base.GetAffectedValueLogTypes();

			if (!CanSetColor())
				affectedValueLogTypes = affectedValueLogTypes.Except(new[] { ValueLogType.HueValue });

			return affectedValueLogTypes;
		}

		private bool CanSetColor()
		{
			// Always gives true, OnlyIfSwitchOnOrToggle gives true unless ActionType is Off, and
			// Never gives false.
			return SetColorMode == ColorMode.Always
			       || (SetColorMode == ColorMode.OnlyIfSwitchOnOrToggle && ActionType != SwitchAction.SwitchActionType.Off);
		}

		public override BaseAction CloneAction()
		{
			// ValuesSet is copied as well; the three HSV components come
			// across through Color.
			return new HueAction
			{
				OneTimeOnly = OneTimeOnly,
				Color = Color,
				ValuesSet = ValuesSet,
				ActionType = ActionType,
				SetColorMode = SetColorMode
			};
		}

		public override bool ActionEquals(BaseAction other)
		{
			var action = other as HueAction;

			if (action == null)
				return false;

			// ValuesSet takes no part in equality or the hash; the colour is compared as its
			// packed int.
			return ActionType == action.ActionType
			       && Color == action.Color
			       && SetColorMode == action.SetColorMode;
		}

		public override int ActionGetHashCode()
		{
			return HashHelper.GetHashCode(ActionType, Color, SetColorMode);
		}
	}
}
