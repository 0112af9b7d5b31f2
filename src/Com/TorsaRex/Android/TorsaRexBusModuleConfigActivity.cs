/*
 * Lets the user assign a function to each terminal of one bus module and sends the result through
 * Api as JSON. OnCreate reads the module's model from its serial number to size the terminal
 * arrays. GenerateConfig fills a ModuleConfiguration from the child devices already stored for the
 * module, GenerateControls builds one control per terminal, and ConfigToControls pushes the model
 * into those controls. Each change handler writes into the shared ModuleConfiguration and then
 * redraws from it. ExportConfig serializes the model, and its output at startup is kept as a
 * snapshot that back navigation compares against before offering to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Net;

using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Newtonsoft.Json;
using TorsaRex;
using TorsaRex.Commons;
using Com.TorsaRex.Android.Views.Elements;

namespace Com.TorsaRex.Android
{
	[global::Android.App.ActivityAttribute(Label = "TorsaRexBusModuleConfigActivity", Theme ="@style/TorsaRexTheme")]
	public class TorsaRexBusModuleConfigActivity : AppCompatActivity
	{
		/// <summary>
		/// Intent extra holding the ID of the module to edit; OnCreate reads it with a default of 0
		/// when it is absent.
		/// </summary>
		public const string DeviceIdExtraKey = "com.torsarex.android.TorsaRexBusModuleConfigActivity/DEVICE_ID";

		/// <summary>
		/// Working model shared by all handlers. Its arrays are sized from the counts below and
		/// indexed by terminal number minus one.
		/// </summary>
		private ModuleConfiguration configuration;

		/// <summary>
		/// Terminal counts per kind, set once in OnCreate from the model prefix. They bound every
		/// loop and array in the activity. blinds counts blinds, each of which can claim two of the
		/// digital outputs.
		/// </summary>
		private int digitalOutputs;
		private int digitalInputs;
		private int blinds;
		private int analogOutputs;
		private int ntcThermometers;

		/// <summary>
		/// JSON from ExportConfig, taken at the end of OnCreate and replaced after a successful
		/// save; OnBackPressed compares a fresh export against it.
		/// </summary>
		string config;

		LinearLayout mainLayout;

		/// <summary>
		/// Control arrays run parallel to the model arrays. Handlers find a terminal's index by
		/// locating the sender in the matching array with Array.IndexOf.
		/// </summary>
		private RadioRootElement[] outputRadioGroups;
		private BooleanElement[] blindConfigedElements;
		private DoRadioElement[] blindRelayUpRadioGroups;
		private DoRadioElement[] blindRelayDownRadioGroups;
		private RadioRootElement[] inputRadioGroups;
		private RadioRootElement[] analogOutputRadioGroups;
		private RadioRootElement[] ntcThermometersRadioGroups;

		/// <summary>
		/// One section per blind, holding its used toggle and its up and down relay pickers; the
		/// section index is the blind index.
		/// </summary>
		private Section[] blindSectionGroups; 

		private Device board;

		protected override void OnCreate(Bundle bundle)
		{

			base.OnCreate(bundle);

			// On tablets the window is made fullscreen before the layout is set.
			if (App.IsTablet(this))
			{
				base.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			}

			board = Storage.GetDevice(Storage.InstallationID, Intent.GetLongExtra(DeviceIdExtraKey, 0));
			// A device belongs to this module when the part of its serial before the first colon
			// equals the module's serial. GenerateConfig reads the terminal kind and number from
			// the rest.
			Device[] currentDevices = Storage.GetDevicesById(Storage.InstallationID).Values.Where(d => d.SerialNumber.Split(':')[0] == board.SerialNumber).ToArray();

			// The model is the text before the first hyphen of the serial. An unknown model
			// matches no case, leaves every count at 0, and so yields empty arrays and no
			// sections. DI15BL15 gets 30 outputs for 15 blinds, two per blind.
			switch (board.SerialNumber.Split('-')[0])
			{
				case "DI32":
					digitalInputs = 32;
					digitalOutputs = 0;
					blinds = 0;
					analogOutputs = 0;
					ntcThermometers = 0;
					break;
				case "DI24":
					digitalInputs = 24;
					digitalOutputs = 0;
					blinds = 0;
					analogOutputs = 0;
					ntcThermometers = 0;
					break;
				case "DO12":
					digitalInputs = 0;
					digitalOutputs = 12;
					blinds = 6;
					analogOutputs = 0;
					ntcThermometers = 0;
					break;
				case "DI15BL15":
					digitalInputs = 15;
					digitalOutputs = 30;
					blinds = 15;
					analogOutputs = 0;
					ntcThermometers = 0;
					break;
				case "NTC2DI4":
					digitalInputs = 4;
					digitalOutputs = 0;
					blinds = 0;
					analogOutputs = 0;
					ntcThermometers = 2;
					break;
				case "NTC2":
					digitalInputs = 0;
					digitalOutputs = 0;
					blinds = 0;
					analogOutputs = 0;
					ntcThermometers = 2;
					break;
				case "AO4":
					digitalInputs = 0;
					digitalOutputs = 0;
					blinds = 0;
					analogOutputs = 4;
					ntcThermometers = 0;
					break;
			}

			// The layout must be set before FindViewById. The three calls below must run in this
			// order: controls are sized from the counts, their captions come from the names
			// GenerateConfig fills, and ConfigToControls needs both the model and the controls.
			SetContentView(Resource.Layout.TorsaRexBusModuleConfigActivity);
			
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			mainLayout = FindViewById<LinearLayout>(Resource.Id.TorsaRexBusModuleConfigActivity_MainLayout);
            
			GenerateConfig(currentDevices);
			GenerateControls();
			ConfigToControls();
            
			// The snapshot is taken after the stored devices are loaded, so untouched settings
			// export identically and back navigation closes without asking.
			config = ExportConfig();
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Start and stop are paired with resume and pause, so the LED requests follow the
			// screen's visibility.
			StartBlinkingLed();
		}
		protected override void OnPause()
		{
			base.OnPause();
			StopBlinkingLed();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch(item.ItemId)
			{
				case global::Android.Resource.Id.Home:	// handle presses on the action bar items
					// Up navigation goes through OnBackPressed, so unsaved changes raise the same
					// save prompt.
					OnBackPressed();
					return true;
				default:
					return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// Every terminal starts NotConfigured with a default name made from its index plus one,
		/// such as DI3 or DO5. Every blind starts unconfigured with both terminals 0. Each stored
		/// child device then overrides the entry its serial points to. Analog outputs and
		/// thermometers keep no names.
		/// </summary>
		private void GenerateConfig(Device[] currentDevices)
		{
			configuration = new ModuleConfiguration();
			configuration.DigitalInputs = new ModuleConfiguration.DIFunction[digitalInputs];
			configuration.DigitalOutputs = new ModuleConfiguration.DOFunction[digitalOutputs];
			configuration.BlindConfigurations = new ModuleConfiguration.BlindConfiguration[blinds];
			configuration.AnalogOutputs = new ModuleConfiguration.AOFunction[analogOutputs];
			configuration.NtcThermometers = new ModuleConfiguration.NTCFunction[ntcThermometers];

			configuration.DigitalInputsNames = new string[digitalInputs];
			configuration.DigitalOutputsNames = new string[digitalOutputs];
			configuration.BlindConfigurationsNames = new string[blinds];

			for (int i = 0; i < digitalInputs; i++)
			{
				configuration.DigitalInputs[i] = ModuleConfiguration.DIFunction.NotConfigured;
				configuration.DigitalInputsNames[i] = String.Format("DI{0}", i+1);
			}

			for(int i = 0; i < digitalOutputs; i++)
			{
				configuration.DigitalOutputs[i] = ModuleConfiguration.DOFunction.NotConfigured;
				configuration.DigitalOutputsNames[i] = String.Format("DO{0}", i+1);
			}

			for(int i = 0; i < analogOutputs; i++)
			{
				configuration.AnalogOutputs[i] = ModuleConfiguration.AOFunction.NotConfigured;
			}

			for(int i = 0; i < ntcThermometers; i++)
			{
				configuration.NtcThermometers[i] = ModuleConfiguration.NTCFunction.NotConfigured;
			}

			for (int i = 0; i < blinds; i++)
			{
				configuration.BlindConfigurations[i] = new ModuleConfiguration.BlindConfiguration()
				{
					TerminalUp = 0,
					TerminalDown = 0,
					IsConfigured = false
				};
				// Blind names are the localized blind word followed by the one-based number, so
				// blind index 2 gets number 3.
				configuration.BlindConfigurationsNames[i] = String.Format(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_BlindText)+" {0}", i+1);
			}

			foreach (Device serialDevice in currentDevices)
			{
				// Only serials with a colon describe a terminal; the module's own serial is
				// skipped.
				if (serialDevice.SerialNumber.Contains(':'))
				{
					// The terminal index is the last hyphen-separated part of the whole serial
					// minus one, so a serial ending in -3 maps to index 2. The kind is the text
					// between the colon and the next hyphen, so Switch-3 after the colon gives
					// Switch.
					int deviceNumber = Int32.Parse(serialDevice.SerialNumber.Split('-').Last()) - 1;
					string type = serialDevice.SerialNumber.Split(':')[1].Split('-')[0];
					switch (type)
					{
						case "Reed":
							configuration.DigitalInputs[deviceNumber] = ModuleConfiguration.DIFunction.ReedContact;
							configuration.DigitalInputsNames[deviceNumber] = serialDevice.Name;
							break;

						case "ImpulseCounter":
							configuration.DigitalInputs[deviceNumber] = ModuleConfiguration.DIFunction.ImpulseCounter;
							configuration.DigitalInputsNames[deviceNumber] = serialDevice.Name;
							break;

						case "Blind":

							// Terminal properties are stored as DO followed by the relay number,
							// and the prefix is stripped before parsing. A missing property
							// defaults to DO0. A value of 0 means no relay is assigned, which
							// matches how ExportConfig writes it back.
							string terminalUpStr = serialDevice.GetProperty<String>("TerminalUp", "DO0");
							if (terminalUpStr.StartsWith("DO"))
							{
								terminalUpStr = terminalUpStr.Remove(0, 2);
							}
							int terminalUp = Int32.Parse(terminalUpStr);

							string terminalDownStr = serialDevice.GetProperty<String>("TerminalDown", "DO0");
							if (terminalDownStr.StartsWith("DO"))
							{
								terminalDownStr = terminalDownStr.Remove(0, 2);
							}
							int terminalDown = Int32.Parse(terminalDownStr);

							// A stored blind always counts as configured, even when both of its
							// terminals are 0.
							configuration.BlindConfigurations[deviceNumber] = new ModuleConfiguration.BlindConfiguration();
							configuration.BlindConfigurations[deviceNumber].IsConfigured = true;
							configuration.BlindConfigurations[deviceNumber].TerminalUp = (int)terminalUp;
							configuration.BlindConfigurations[deviceNumber].TerminalDown = (int)terminalDown;
							configuration.BlindConfigurationsNames[deviceNumber] = serialDevice.Name;
							break;

						case "PushButton":
							configuration.DigitalInputs[deviceNumber] = ModuleConfiguration.DIFunction.PushButton;
							configuration.DigitalInputsNames[deviceNumber] = serialDevice.Name;
							break;

						case "Switch":
							configuration.DigitalOutputs[deviceNumber] = ModuleConfiguration.DOFunction.Switch;
							configuration.DigitalOutputsNames[deviceNumber] = serialDevice.Name;
							break;

						case "AnalogOutput":
							configuration.AnalogOutputs[deviceNumber] = ModuleConfiguration.AOFunction.Used;
							break;

						case "Thermometer":
							configuration.NtcThermometers[deviceNumber] = ModuleConfiguration.NTCFunction.Used;
							break;

						// Unrecognised kinds are ignored, and their terminal keeps its default.
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Wires each control to its handler and adds only the sections whose count is above zero,
		/// in the order inputs, relays, analog outputs, thermometers, then one section per blind.
		/// Controls start at option 0; ConfigToControls sets the real values afterwards.
		/// </summary>
		private void GenerateControls()
		{
			Title = board.Name;

			// Relays conf
			outputRadioGroups = new RadioRootElement[digitalOutputs];

			// Relay rows offer two options. HandleOutputRadioChanged maps index 0 to NotConfigured
			// and index 1 to Switch.
			var radioOptions = new List<string>();

			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_NotConfigured));
			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_Switch));

			Section relaysSection = new Section(this, Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_DO_Section));

			for (int i = 0; i < digitalOutputs; ++i)
			{
				var section = new RadioRootElement(this, configuration.DigitalOutputsNames[i], radioOptions, 0, false);
				section.SelectedChanged += HandleOutputRadioChanged;
				outputRadioGroups[i] = section;
			}

			relaysSection.AddAll(outputRadioGroups);

			// Generating list of relays for radio
			var relaysList = new List<string>();

			for (int i = 0; i < digitalOutputs; i++)
			{
				relaysList.Add(configuration.DigitalOutputsNames[i]);
			}

			// Analog Out conf
			analogOutputRadioGroups = new RadioRootElement[analogOutputs];

			// The analog output and thermometer option lists follow the order of their enums, so
			// the handlers can cast the selected index directly.
			radioOptions = new List<string>();

			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_NotConfigured));
			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_Used));

			Section analogOutputSection = new Section(this, Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_AO_Section));


			for (int i = 0; i < analogOutputs; ++i)
			{
				var rads = new RadioRootElement(this, String.Format("AO{0}", i + 1), radioOptions, 0, false);
				rads.SelectedChanged += HandleAnalogOutputRadioChanged;
				analogOutputRadioGroups[i] = rads;
			}

			analogOutputSection.AddAll(analogOutputRadioGroups);

			/// NTC Thermometers
			ntcThermometersRadioGroups = new RadioRootElement[ntcThermometers];

			radioOptions = new List<string>();

			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_NotConfigured));
			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_Used));

			Section ntcThermometersSection = new Section(this, "NTC");


			for (int i = 0; i < ntcThermometers; ++i)
			{
				var rads = new RadioRootElement(this, String.Format("NTC{0}", i + 1), radioOptions, 0, false);
				rads.SelectedChanged += HandleTemperatureSensorsRadioChanged;
				ntcThermometersRadioGroups[i] = rads;
			}

			ntcThermometersSection.AddAll(ntcThermometersRadioGroups);

			// Blinds conf
			blindConfigedElements = new BooleanElement[blinds];
			blindRelayUpRadioGroups = new DoRadioElement[blinds];
			blindRelayDownRadioGroups = new DoRadioElement[blinds];

			for (int i = 0; i < blinds; ++i)
			{
				blindConfigedElements[i] = new BooleanElement(this, Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_Used), false);
				blindConfigedElements[i].ValueChanged += HandleBlindConfiguredElementChanged;

				// Blind relay pickers start with empty lists. RefreshAvailableRelays fills them on
				// every ConfigToControls call.
				blindRelayUpRadioGroups[i] = new DoRadioElement(this, Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_TerminalUp), new List<int>());
				blindRelayUpRadioGroups[i].SelectedChanged += HandleBlindRelayUpRadioChanged;

				blindRelayDownRadioGroups[i] = new DoRadioElement(this, Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_TerminalDn), new List<int>());
				blindRelayDownRadioGroups[i].SelectedChanged += HandleBlindRelayDownRadioChanged;
			}

			/// DI Setup
			radioOptions = new List<string>();

			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Output_NotConfigured));
			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Input_Contact));
			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Input_Button));
			radioOptions.Add(Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_Input_Counter));

			var relays = new Section(this, Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_DI_Section));

			inputRadioGroups = new RadioRootElement[digitalInputs];

			for (int i = 0; i < digitalInputs; ++i)
			{
				var section = new RadioRootElement(this, configuration.DigitalInputsNames[i], radioOptions, 0, true);
				section.SelectedChanged += HandleInputRadioChanged;
				inputRadioGroups[i] = section;
			}

			relays.AddAll(inputRadioGroups);

			if (digitalInputs > 0) mainLayout.AddView(relays);

			if (digitalOutputs > 0) mainLayout.AddView(relaysSection);
			if (analogOutputs > 0) mainLayout.AddView(analogOutputSection);

			if (ntcThermometers > 0) mainLayout.AddView(ntcThermometersSection);

			blindSectionGroups = new Section[blinds];

			for (int i = 0; i < blinds; i++)
			{
				// Blind sections are titled with the blind's current name. NameChanged writes an
				// edited title back into the model.
				var section = new Section(this, configuration.BlindConfigurationsNames[i]);
				section.Add(blindConfigedElements[i]);
				section.Add(blindRelayUpRadioGroups[i]);
				section.Add(blindRelayDownRadioGroups[i]);
				section.NameChanged += HandleBlindNameChanged;
				blindSectionGroups[i] = section;
				mainLayout.AddView(section);
			}
		}


		/// <summary>
		/// Stores the chosen function and the row's caption for this input, then redraws all
		/// controls from the model.
		/// </summary>
		void HandleInputRadioChanged(object sender, RadioRootElement.RadioDialogHelperEventArgs e)
		{
			int inputNumber = Array.IndexOf(inputRadioGroups, sender);
			int selectedValue = (sender as RadioRootElement).SelectedValueIndex;
			string name = (sender as RadioRootElement).Caption;

			configuration.DigitalInputs[inputNumber] = (ModuleConfiguration.DIFunction)selectedValue;
			configuration.DigitalInputsNames[inputNumber] = name;
			ConfigToControls();
		}

		/// <summary>
		/// Only the name changes, so the model is updated without calling ConfigToControls.
		/// </summary>
		void HandleBlindNameChanged(object sender, Section.TextViewHelperEventArgs e)
		{
			int blindNumber = Array.IndexOf(blindSectionGroups, sender);
			string name = (sender as Section).Caption;

			configuration.BlindConfigurationsNames[blindNumber] = name;
		}

		/// <summary>
		/// Records the chosen one-based relay number as the blind's up terminal and redraws. The
		/// redraw removes that relay from the other blinds' lists and disables its relay row.
		/// </summary>
		void HandleBlindRelayUpRadioChanged(object sender, RadioRootElement.RadioDialogHelperEventArgs e)
		{
			int blindNumber = Array.IndexOf(blindRelayUpRadioGroups, sender);
			int relayNum = (sender as DoRadioElement).SelectedRelayNumber;

			configuration.BlindConfigurations[blindNumber].TerminalUp = relayNum;

			ConfigToControls();
		}

		void HandleBlindRelayDownRadioChanged(object sender, RadioRootElement.RadioDialogHelperEventArgs e)
		{
			int blindNumber = Array.IndexOf(blindRelayDownRadioGroups, sender);
			int relayNum = (sender as DoRadioElement).SelectedRelayNumber;

			configuration.BlindConfigurations[blindNumber].TerminalDown = relayNum;

			ConfigToControls();
		}

		/// <summary>
		/// Turning a blind on or off changes whether its terminals are reserved. The redraw frees
		/// or claims them in the relay rows and in the blind pickers.
		/// </summary>
		void HandleBlindConfiguredElementChanged(object sender, EventArgs e)
		{
			int blindNumber = Array.IndexOf(blindConfigedElements, sender);
			bool newValue = (sender as BooleanElement).Value;
			string name = (sender as BooleanElement).Caption;

			configuration.BlindConfigurations[blindNumber].IsConfigured = newValue;

			ConfigToControls();
		}

		/// <summary>
		/// Uses a switch rather than a cast because the row offers only two options while
		/// DOFunction also has Blind. Any other index falls back to NotConfigured.
		/// </summary>
		void HandleOutputRadioChanged(object sender, RadioRootElement.RadioDialogHelperEventArgs e)
		{
			int outputNumber = Array.IndexOf(outputRadioGroups, sender);
			int selectedValue = (sender as RadioRootElement).SelectedValueIndex;
			string name = (sender as RadioRootElement).Caption;

			configuration.DigitalOutputsNames[outputNumber] = name;

			switch (selectedValue)
			{
				case 0: configuration.DigitalOutputs[outputNumber] = ModuleConfiguration.DOFunction.NotConfigured; break;
				case 1: configuration.DigitalOutputs[outputNumber] = ModuleConfiguration.DOFunction.Switch; break;
				default:
					configuration.DigitalOutputs[outputNumber] = ModuleConfiguration.DOFunction.NotConfigured; break;
			}

			ConfigToControls();
		}

		/// <summary>
		/// Index 0 maps to NotConfigured and index 1 to Used by cast.
		/// </summary>
		void HandleAnalogOutputRadioChanged(object sender, RadioRootElement.RadioDialogHelperEventArgs e)
		{
			int aoNumber = Array.IndexOf(analogOutputRadioGroups, sender);
			int selectedValue = (sender as RadioRootElement).SelectedValueIndex;
			configuration.AnalogOutputs[aoNumber] = (ModuleConfiguration.AOFunction)selectedValue;
			ConfigToControls();
		}

		void HandleTemperatureSensorsRadioChanged(object sender, RadioRootElement.RadioDialogHelperEventArgs e)
		{
			int ntcNumber = Array.IndexOf(ntcThermometersRadioGroups, sender);
			int selectedValue = (sender as RadioRootElement).SelectedValueIndex;
			configuration.NtcThermometers[ntcNumber] = (ModuleConfiguration.NTCFunction)selectedValue;
			ConfigToControls();
		}

		/// <summary>
		/// Redraws every control from the model and works out which relays are free for blinds.
		/// Free relays are the one-based numbers of outputs marked NotConfigured, minus any relay a
		/// configured blind already uses.
		/// </summary>
		private void ConfigToControls()
		{
			//Adding all relays
			List<int> availableRelays = new List<int>();

			// Output chekcing
			for (int i = 0; i < digitalOutputs; i++)
			{
				// This loop must run before the blind loop. It re-enables the rows, and the blind
				// loop then disables the rows that blinds claim, so a relay released by a blind
				// becomes editable again.
				switch (configuration.DigitalOutputs [i])
				{
					case ModuleConfiguration.DOFunction.NotConfigured:
						outputRadioGroups [i].SelectedValueIndex = 0;
						outputRadioGroups [i].Enabled = true;
						// Relays are tracked one-based, matching the terminal numbers that blinds
						// store.
						availableRelays.Add (i + 1);
						break;
					// A relay set to Switch is not added to the free list, so it is not offered to
					// blinds.
					case ModuleConfiguration.DOFunction.Switch:
						outputRadioGroups [i].SelectedValueIndex = 1;
						outputRadioGroups [i].Enabled = true;
						break;
					case ModuleConfiguration.DOFunction.Blind:
						outputRadioGroups [i].SelectedValueIndex = 0;
						outputRadioGroups [i].Enabled = false;
						break;
				}
			}

			// Input checking
			for (int i = 0; i < digitalInputs; i++)
			{
				inputRadioGroups [i].SelectedValueIndex = (int)configuration.DigitalInputs [i];
			}

			// Analog Output detection
			for (int i = 0; i < analogOutputs; i++)
			{
				analogOutputRadioGroups [i].Enabled = true;
				analogOutputRadioGroups [i].SelectedValueIndex = (int)configuration.AnalogOutputs [i];
			}

			for (int i = 0; i < ntcThermometers; i++)
			{
				ntcThermometersRadioGroups [i].Enabled = true;
				ntcThermometersRadioGroups [i].SelectedValueIndex = (int)configuration.NtcThermometers [i];
			}

			// Blinds checking
			for (int i = 0; i < blinds; i++)
			{
				ModuleConfiguration.BlindConfiguration blind = configuration.BlindConfigurations[i];

				blindConfigedElements [i].Value = blind.IsConfigured;

				if (blind.IsConfigured)
				{

					blindRelayUpRadioGroups [i].Enabled = true;
					blindRelayDownRadioGroups [i].Enabled = true;

					// A terminal of 0 reserves nothing. Example: on a DO12 module with all relays
					// unconfigured and blind 1 using up 3 and down 4, the free list shrinks from 1
					// to 12 down to ten entries. Rows at indexes 2 and 3 are disabled with a note
					// naming blind 1.
					if (blind.TerminalUp > 0)
					{
						availableRelays.Remove (blind.TerminalUp);
						outputRadioGroups [blind.TerminalUp - 1].Enabled = false;
						outputRadioGroups [blind.TerminalUp - 1].DisabledDetailText = String.Format (Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_BlindText) + " {0} " + Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_TerminalUp), i + 1);
					}
					if (blind.TerminalDown > 0)
					{
						availableRelays.Remove (blind.TerminalDown);
						outputRadioGroups [blind.TerminalDown - 1].Enabled = false;
						outputRadioGroups [blind.TerminalDown - 1].DisabledDetailText = String.Format (Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_BlindText) + " {0} " + Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_TerminalDn), i + 1);
					}
				}
				else
				{

					// An unused blind keeps its stored terminals, but its pickers are disabled and
					// show a dash. Those terminals stay free for other uses.
					blindRelayUpRadioGroups [i].Enabled = false;
					blindRelayDownRadioGroups [i].Enabled = false;
					blindRelayUpRadioGroups [i].DisabledDetailText = "-";
					blindRelayDownRadioGroups [i].DisabledDetailText = "-";
				}
			}

			RefreshAvailableRelays(availableRelays);
		}

		/// <summary>
		/// Gives each blind picker the shared free list plus that blind's own current terminal, so
		/// a blind keeps its relay while other blinds cannot take it. Continuing the example, blind
		/// 1's up picker gets 1, 2, 3, 5 through 12, with 3 selected.
		/// </summary>
		private void RefreshAvailableRelays(List<int> availableRelays)
		{
			for (int i = 0; i < blinds; i++)
			{
				ModuleConfiguration.BlindConfiguration blind = configuration.BlindConfigurations[i];

				if (blind.IsConfigured)
				{
					if (blind.TerminalUp > 0)
					{
						// A copy is made so that adding this blind's terminal does not change the
						// list the other blinds receive.
						List<int> relaysForUp = new List<int>(availableRelays);
						relaysForUp.Add(blind.TerminalUp);
						relaysForUp.Sort();
						blindRelayUpRadioGroups[i].ReplaceRelays(relaysForUp);
						blindRelayUpRadioGroups[i].SelectedRelayNumber = blind.TerminalUp;
					}
					else
					{
						// With no terminal chosen, the picker gets the shared free list and no
						// selection is set.
						blindRelayUpRadioGroups[i].ReplaceRelays(availableRelays);
					}

					if (blind.TerminalDown > 0)
					{
						List<int> relaysForDown = new List<int>(availableRelays);
						relaysForDown.Add(blind.TerminalDown);
						relaysForDown.Sort();
						blindRelayDownRadioGroups[i].ReplaceRelays(relaysForDown);
						blindRelayDownRadioGroups[i].SelectedRelayNumber = blind.TerminalDown;
					}
					else
					{
						blindRelayDownRadioGroups[i].ReplaceRelays(availableRelays);
					}
				}
				else
				{
					blindRelayUpRadioGroups[i].ReplaceRelays(availableRelays);
					blindRelayDownRadioGroups[i].ReplaceRelays(availableRelays);
				}
			}
		}

		/// <summary>
		/// Sends a module-led-start action for the module's ID; the response is ignored.
		/// </summary>
		void StartBlinkingLed()
		{
			new Api(Api.Command.Devices).PutAsync(board.ID.ToString(), (response) =>
			                                      {	}, "action", "module-led-start");
		}

		/// <summary>
		/// Sends the matching module-led-stop action; the response is ignored here as well.
		/// </summary>
		void StopBlinkingLed()
		{
			new Api(Api.Command.Devices).PutAsync(board.ID.ToString(), (response) =>
			                                      { }, "action", "module-led-stop");
		}

		/// <summary>
		/// When the new export differs from the snapshot, a dialog offers Save or Discard. Save
		/// sends the new config and closes only on success. Discard closes without sending. Equal
		/// JSON closes at once.
		/// </summary>
		public override void OnBackPressed()
		{
			// Je treba zistit ci sa zmenili nejake data
			var newConfig = ExportConfig();
			if (config != newConfig)
			{
				new global::Android.Support.V7.App.AlertDialog.Builder(this)
					.SetTitle(Resource.String.Dialog_Save)
					.SetMessage(Resource.String.TorsaRexBusModuleConfigActivity_SaveBeforeClosing)
					.SetPositiveButton(Resource.String.Dialog_Save, delegate
		               {
						SaveChanges(newConfig);
					})
					.SetNegativeButton(Resource.String.Dialog_Discard, delegate
		               {
						base.OnBackPressed();
					}).Show();
			}
			else
			{
				base.OnBackPressed();
			}
		}

		/// <summary>
		/// Sends the serialized config in a set-module-config action for the module's ID. A status
		/// whose hundreds digit is 2 counts as success, e.g. 204 / 100 = 2. Anything else, such as
		/// 409 / 100 = 4, goes to HandleApiError and the screen stays open.
		/// </summary>
		private void SaveChanges(string str)
		{
			new Api(Api.Command.Devices).PutAsync(board.ID.ToString(), (response) =>
			                                      {
				if (response.Code / 100 == 2)
				{
					// The saved configuration becomes the snapshot later changes are compared with, and
					// the screen closes only once the module has taken it.
					config = str;
					base.OnBackPressed();
				}
				else
				{
					HandleApiError(response.Code, response.Content);
				}
			}, "action", "set-module-config", "module-config", str);
		}

		/// <summary>
		/// Shows the response body as the message, except for 409 and -1, which get localized texts
		/// instead.
		/// </summary>
		protected void HandleApiError(int statusCode, string content)
		{
			string text = content;

			if (statusCode == 409)
			{
				text = Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_UpdateConflict);
			}
			else if (statusCode == -1)
			{
				text = Resources.GetString(Resource.String.TorsaRexBusModuleConfigActivity_RequestFailed);
			}

			new global::Android.Support.V7.App.AlertDialog.Builder(this)
				.SetMessage(text)
				.SetNeutralButton("OK", delegate
				                {})
				.Show();
		}

		/// <summary>
		/// Builds a flat device list in a fixed order: switched relays, configured blinds, inputs,
		/// analog outputs, thermometers. Unconfigured terminals are left out, and each entry's
		/// Index is its one-based number. Because the order is fixed, an unchanged model produces
		/// the same string, which the back check relies on.
		/// </summary>
		public string ExportConfig() 
		{
			TorsaRexBusModuleConfig config = new TorsaRexBusModuleConfig();
			config.Devices = new List<TorsaRexBusModuleConfig.BusDeviceInfo>();

			for (int i = 0; i < digitalOutputs; i++)
			{
				switch (configuration.DigitalOutputs[i])
				{
					case ModuleConfiguration.DOFunction.NotConfigured:
						break;
					case ModuleConfiguration.DOFunction.Switch:
						TorsaRexBusModuleConfig.BusDeviceInfo devInf = new TorsaRexBusModuleConfig.BusDeviceInfo();
						devInf.Index = i + 1;
						devInf.Type = "Switch";
						// DeviceName is added only for a non-empty name; otherwise ExtraAttributes
						// stays unset for switches and inputs.
						if (!String.IsNullOrEmpty(configuration.DigitalOutputsNames[i]))
						{
							devInf.ExtraAttributes = new Dictionary<string, string>();
							devInf.ExtraAttributes["DeviceName"] = configuration.DigitalOutputsNames [i];
						}
						config.Devices.Add(devInf);
						break;
				}
			}

			for (int i = 0; i < blinds; i++)
			{
				ModuleConfiguration.BlindConfiguration blind = configuration.BlindConfigurations[i];
				if (!blind.IsConfigured)
				{
					continue;
				}
				// Blinds are numbered by blind index, not by relay. A blind at index 1 with up 3
				// and down 4 gives Index 2, TerminalUp DO3 and TerminalDown DO4. An unset terminal
				// is written as DO0.
				TorsaRexBusModuleConfig.BusDeviceInfo devInf = new TorsaRexBusModuleConfig.BusDeviceInfo();
				devInf.Index = i + 1;
				devInf.Type = "Blind";
				devInf.ExtraAttributes = new Dictionary<string, string>();
				devInf.ExtraAttributes.Add("TerminalUp", "DO" + blind.TerminalUp);
				devInf.ExtraAttributes.Add("TerminalDown", "DO" + blind.TerminalDown);
				if (!String.IsNullOrEmpty(configuration.BlindConfigurationsNames[i]))
					devInf.ExtraAttributes["DeviceName"] = configuration.BlindConfigurationsNames[i];
				config.Devices.Add(devInf);
			}

			for (int i = 0; i < digitalInputs; i++)
			{
				switch (configuration.DigitalInputs[i])
				{
					case ModuleConfiguration.DIFunction.NotConfigured:
						break;
					case ModuleConfiguration.DIFunction.PushButton:
						TorsaRexBusModuleConfig.BusDeviceInfo devInf = new TorsaRexBusModuleConfig.BusDeviceInfo();
						devInf.Index = i + 1;
						devInf.Type = "PushButton";
						if (!String.IsNullOrEmpty(configuration.DigitalInputsNames[i]))
						{
							devInf.ExtraAttributes = new Dictionary<string, string>();
							devInf.ExtraAttributes["DeviceName"] = configuration.DigitalInputsNames [i];
						}
						config.Devices.Add(devInf);
						break;
					case ModuleConfiguration.DIFunction.ReedContact:
						TorsaRexBusModuleConfig.BusDeviceInfo devInf1 = new TorsaRexBusModuleConfig.BusDeviceInfo();
						devInf1.Index = i + 1;
						devInf1.Type = "Reed";
						if (!String.IsNullOrEmpty(configuration.DigitalInputsNames[i]))
						{
							devInf1.ExtraAttributes = new Dictionary<string, string>();
							devInf1.ExtraAttributes["DeviceName"] = configuration.DigitalInputsNames [i];
						}
						config.Devices.Add(devInf1);
						break;
					case ModuleConfiguration.DIFunction.ImpulseCounter:
						TorsaRexBusModuleConfig.BusDeviceInfo devInf2 = new TorsaRexBusModuleConfig.BusDeviceInfo();
						devInf2.Index = i + 1;
						devInf2.Type = "ImpulseCounter";
						if (!String.IsNullOrEmpty(configuration.DigitalInputsNames[i]))
						{
							devInf2.ExtraAttributes = new Dictionary<string, string>();
							devInf2.ExtraAttributes["DeviceName"] = configuration.DigitalInputsNames [i];
						}
						config.Devices.Add (devInf2);
						break;
				}
			}

			for (int i = 0; i < analogOutputs; i++)
			{
				switch (configuration.AnalogOutputs[i])
				{
					case ModuleConfiguration.AOFunction.NotConfigured:
						break;
					case ModuleConfiguration.AOFunction.Used:
						// Analog outputs and thermometers carry no name and no extra attributes.
						TorsaRexBusModuleConfig.BusDeviceInfo devInf = new TorsaRexBusModuleConfig.BusDeviceInfo();
						devInf.Index = i + 1;
						devInf.Type = "AnalogOutput";
						config.Devices.Add(devInf);
						break;
				}
			}

			for (int i = 0; i < ntcThermometers; i++)
			{
				switch (configuration.NtcThermometers[i])
				{
					case ModuleConfiguration.NTCFunction.NotConfigured:
						break;
					case ModuleConfiguration.NTCFunction.Used:
						TorsaRexBusModuleConfig.BusDeviceInfo devInf = new TorsaRexBusModuleConfig.BusDeviceInfo();
						devInf.Index = i + 1;
						devInf.Type = "Thermometer";
						config.Devices.Add(devInf);
						break;
				}
			}

			return JsonConvert.SerializeObject(config);
		}

		/// <summary>
		/// Plain model of one module's terminal functions, with name arrays running parallel to the
		/// function arrays.
		/// </summary>
		public class ModuleConfiguration
		{
			/// <summary>
			/// The enum values double as radio option indexes for inputs, analog outputs and
			/// thermometers, so their order must match the option lists.
			/// </summary>
			public enum DIFunction{
				NotConfigured,
				ReedContact,
				PushButton,
				ImpulseCounter
			}

			/// <summary>
			/// Blind is not assigned anywhere in this activity. ConfigToControls would show such a
			/// relay as not configured and disabled.
			/// </summary>
			public enum DOFunction{
				NotConfigured,
				Switch,
				Blind
			}
			public enum AOFunction{
				NotConfigured,
				Used
			}
			public enum NTCFunction{
				NotConfigured,
				Used
			}

			public DIFunction[] DigitalInputs;
			public DOFunction[] DigitalOutputs;
			public AOFunction[] AnalogOutputs;
			public NTCFunction[] NtcThermometers;
			public BlindConfiguration[] BlindConfigurations;

			public string[] DigitalInputsNames;
			public string[] DigitalOutputsNames;
			public string[] BlindConfigurationsNames;

			/// <summary>
			/// Terminal numbers are one-based relay numbers, with 0 meaning none. IsConfigured
			/// decides whether they reserve relays and whether the blind is exported.
			/// </summary>
			public class BlindConfiguration
			{

				public int TerminalUp { get; set; }
				public int TerminalDown { get; set; }
				public bool IsConfigured { get; set; }
			}

		}

	}
}
