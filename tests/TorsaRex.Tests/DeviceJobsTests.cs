/*
 * Drives the app through AppHarness with scripted UI commands such as click, type, seek, dialog
 * and back. Each test checks two things: the screen text that Run returns, and the device state
 * read back over REST for installation 1001. Every test opens a fresh harness with Open and
 * disposes it when its using block ends. Device and Value parse the installation JSON to pick out
 * one device and one of its current values. ScreenShowing polls the screen because sync runs on
 * its own thread, and Admin is the password step that admin-only screens ask for.
 */
using System.Linq;
using System.Net.Http;
using System.Threading;
using Com.TorsaRex.Android;
using Newtonsoft.Json.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The device jobs (tiles, all devices, details, controls, settings, install mode, add device)
    /// as a person runs them on the host against the cloud stand-in (seed installation 1001).
    /// </summary>
    public class DeviceJobsTests
    {
        /// <summary>
        /// Typed into the password prompt that admin-only actions raise. It is the same account
        /// password used at sign-in, so the "dialog positive" after it grants admin mode, as
        /// DeviceChangesWaitForTheAccountPasswordAndUserModeEndsThem checks through
        /// Storage.IsAdmin.
        /// </summary>
        private const string Admin = "type editTextPassword demo";

        /// <summary>Starts with these rules on the server, signs in and closes the dashboard's "Arrange tiles" notice.</summary>
        private static AppHarness Open(params Trigger[] rules)
        {
            // A new harness per test, so no dashboard, admin or device state carries over from one
            // test to the next.
            var app = new AppHarness();
            app.Start();
            // Rules are posted after Start and before the sign-in steps run, so they are already
            // on the server when the app first loads.
            app.PostRules(rules);
            // The whole sign-in runs in one Run call. Its last "dialog positive" closes the
            // dashboard notice, so each test starts on the dashboard with no dialog open.
            app.Run("click button_getStarted", "type editTextEmail demo", "type editTextPassword demo", "click button", "dialog positive");
            return app;
        }

        /// <summary>The device as the cloud holds it.</summary>
        private static JObject Device(AppHarness app, long id)
        {
            // Reads the whole installation as user demo and picks the device with that ID. Single
            // throws if the ID is missing or appears twice, so a wrong ID fails the test instead
            // of yielding null.
            return JObject.Parse(app.Rest("demo", HttpMethod.Get, "installations/1001"))["Devices"].Cast<JObject>().Single(d => (long)d["ID"] == id);
        }

        private static double Value(AppHarness app, long id, string name)
        {
            // CurrentValues is stored as a JSON string inside the device, so it is parsed a second
            // time before the named entry is cast to double.
            return (double)JObject.Parse((string)Device(app, id)["CurrentValues"])[name];
        }

        /// <summary>
        /// The screen once it shows every text, or after 15 s: device sync runs on its own thread, so
        /// its first reply, read before a command, may show the old value until its next round.
        /// </summary>
        private static string ScreenShowing(AppHarness app, params string[] texts)
        {
            var screen = app.Run("screen");
            // Polls up to 30 more times, 500 ms apart, and stops as soon as every text is present.
            // It returns the last screen even if a text never showed up, so the caller's assertion
            // reports the failure.
            for (var tries = 0; tries < 30 && !texts.All(screen.Contains); tries++)
            {
                Thread.Sleep(500);
                screen = app.Run("screen");
            }
            return screen;
        }

        [Fact]
        public void TileTapsSendTheirCommandsAndShowTheNewState()
        {
            using (var app = Open())
            {
                // The first dashboard row starts off; the tap below turns device 3003 on.
                Assert.Contains("row 1: (state_off)", app.Run("screen"));
                app.Run("click divider_container#1");
                // The row text loses its (state_off) marker once the new state arrives. The test
                // waits for that before reading the cloud value.
                Assert.Contains("row 1:\n", ScreenShowing(app, "row 1:\n"));
                Assert.Equal(1, Value(app, 3003, "State"));

                // Rows 2 and 3 are tapped to 0, and row 4 gets a tap and then a long press. The
                // screen is polled for both new texts, "0%" and "Off", before the cloud values are
                // read.
                app.Run("click divider_container#2", "click divider_container#3", "click divider_container#4", "longclick divider_container#4");
                var screen = ScreenShowing(app, "textView_deviceValue TextView \"0%\"", "textView_deviceValue TextView \"Off\"");
                Assert.Contains("textView_deviceValue TextView \"0%\"", screen);
                Assert.Equal(0, Value(app, 3004, "State"));
                Assert.Contains("textView_deviceValue TextView \"Off\"", screen);
                Assert.Equal(0, Value(app, 3005, "State"));
                // Tap, then long press: Long (2), held, released.
                Assert.Equal(2, Value(app, 3006, "State"));
                Assert.Equal(0, Value(app, 3006, "ButtonHeldState"));

                // Opening the fifth tile's details shows the device name and its zone in the
                // activity title.
                Assert.Contains("activity DetailsActivity \"Kitchen blinds / Kitchen\"", app.Run("click widget_detail#5"));
            }
        }

        [Fact]
        public void LightAndButtonScreensSendTheirCommands()
        {
            using (var app = Open())
            {
                // Each details screen is opened from the dashboard with widget_detail#N. Later
                // steps return with back and answer the dashboard dialog with "dialog positive"
                // before opening the next one.
                var screen = app.Run("click widget_detail#1", "click buttonOnCmd");
                Assert.Contains("buttonOnCmd ToggleButton \"\" [x]", screen);
                Assert.Equal(1, Value(app, 3003, "State"));

                // A knob seek of 75 shows "75%" on screen and reaches the cloud as State 0.75.
                Assert.Contains("textViewPercent TextView \"75%\"", app.Run("back", "dialog positive", "click widget_detail#2", "seek knobView 75"));
                Assert.Equal(0.75, Value(app, 3004, "State"));

                // A brightness seek to 0 turns the dimmer's state to 0.
                app.Run("back", "dialog positive", "click widget_detail#3", "seek seekBarBrightness 0");
                Assert.Equal(0, Value(app, 3005, "State"));

                // A long click on startBtn gives the same result as the tile's long press: State 2
                // with ButtonHeldState back at 0.
                app.Run("back", "dialog positive", "click widget_detail#4", "longclick startBtn");
                Assert.Equal(2, Value(app, 3006, "State"));
                Assert.Equal(0, Value(app, 3006, "ButtonHeldState"));
            }
        }

        [Fact]
        public void BlindSlideAndThermostatScreensSendTheirCommands()
        {
            using (var app = Open())
            {
                // Position and slope seeks of 80 and 60 are stored as 0.8 and 0.6.
                app.Run("click widget_detail#5", "seek blinddetails_blindview 80", "seek blinddetails_slope 60");
                Assert.Equal(0.8, Value(app, 3007, "State"));
                Assert.Equal(0.6, Value(app, 3007, "BlindsSlope"));

                // The sixth tile's device, 3008, takes only a position seek: 30 is stored as 0.3.
                app.Run("back", "dialog positive", "click widget_detail#6", "seek blinddetails_blindview 30");
                Assert.Equal(0.3, Value(app, 3008, "State"));

                // On the thermostat, a knob seek of 47 shows and stores 23.5 °C, and the Auto fan
                // button stores ConvectorThermostatFanLevel -1.
                var screen = app.Run("back", "dialog positive", "click widget_detail#7", "seek layout_knob 47", "click buttonFanAuto");
                Assert.Contains("textViewDesiredTemperature TextView \"23.5 °C\"", screen);
                Assert.Contains("buttonFanAuto ToggleButton \"\" [x]", screen);
                Assert.Equal(23.5, Value(app, 3009, "DesiredTemperature"));
                Assert.Equal(-1, Value(app, 3009, "ConvectorThermostatFanLevel"));
                // The level already set stays checked; a seek past the knob's end stops at it.
                screen = app.Run("click buttonFanAuto", "seek layout_knob 75");
                Assert.Contains("buttonFanAuto ToggleButton \"\" [x]", screen);
                Assert.Contains("textViewDesiredTemperature TextView \"30.0 °C\"", screen);
            }
        }

        [Fact]
        public void AlarmArmsOnlyWithThePinOfItsRuleAndSensorsShowTheirValues()
        {
            // The rule's passcode and its input device 3010 are what the alarm details check the
            // PIN against.
            var rule = new AlarmTrigger { Name = "House", Passcode = "4321", PasswordOnDisarm = false };
            rule.InputDeviceIDs.Add(3010);
            using (var app = Open(rule))
            {

                // Pressing the away switch checks it at once and opens the PIN dialog. Cancelling
                // with "dialog negative" puts it back unchecked.
                Assert.Contains("alarmdetails_awayswitch ToggleButton \"\" [x]", app.Run("click widget_detail#8", "click alarmdetails_awayswitch"));
                Assert.Contains("alarmdetails_awayswitch ToggleButton \"\" [ ]", app.Run("dialog negative"));
                // A wrong PIN shows a toast and leaves the switch off. No arm command reaches the
                // cloud, so AlarmMode stays 0.
                var screen = app.Run("click alarmdetails_awayswitch", "type dialog_alarm_digits 1111", "dialog positive");
                Assert.Contains("toast: Wrong PIN code", screen);
                Assert.Contains("alarmdetails_awayswitch ToggleButton \"\" [ ]", screen);
                Assert.Equal(0, Value(app, 3010, "AlarmMode"));

                // The rule's own PIN arms the alarm: the switch stays checked but becomes
                // disabled, and the cloud shows AlarmState 1 with a nonzero AlarmMode.
                screen = app.Run("click alarmdetails_awayswitch", "type dialog_alarm_digits 4321", "dialog positive");
                Assert.Contains("alarmdetails_awayswitch ToggleButton \"\" [x] (disabled)", screen);
                Assert.Equal(1, Value(app, 3010, "AlarmState"));
                Assert.NotEqual(0, Value(app, 3010, "AlarmMode"));
                // Disarming asks no PIN in this rule.
                app.Run("click alarmdetails_homeswitch");
                Assert.Equal(0, Value(app, 3010, "AlarmMode"));

                // The seventeenth tile is a sensor; its details show the seeded temperature and
                // humidity with their units.
                screen = app.Run("back", "dialog positive", "click widget_detail#17");
                Assert.Contains("sensorValueText TextView \"8.5 °C\"", screen);
                Assert.Contains("sensorHumValueText TextView \"70 %\"", screen);
            }
        }
        [Fact]
        public void AllDevicesGroupsByZoneSearchesAndStarsToTheDashboard()
        {
            using (var app = Open())
            {
                var screen = app.Run("menu navigation_item_all");
                // Devices with no zone are listed before the Hall group.
                Assert.True(screen.IndexOf("\"No zone\"") < screen.IndexOf("TextView \"Hall\"\n"));
                Assert.Contains("- TextView \"Garden\"", screen);

                // Monitoring lists only the devices that change from then on.
                app.Run("menu AllDevices_monitoring_start");
                // The state change is made through REST rather than the UI. SyncNow then pulls it
                // in at once instead of waiting for the sync thread's next round.
                app.Rest("demo", HttpMethod.Put, "devices/3003", "action", "switch", "state", "1");
                ((App)global::Android.App.Application.Context).GetSync().SyncNow();
                // "wait 1" lets the list refresh before the screen is captured.
                screen = app.Run("wait 1");
                Assert.Contains("- TextView \"Last activity\"", screen);
                Assert.Contains("\"Hall light\"", screen);
                // Kitchen blinds did not change after monitoring started, so it is absent from the
                // list.
                Assert.DoesNotContain("\"Kitchen blinds\"", screen);
                app.Run("menu AllDevices_monitoring_stop");

                app.Run("click search_button");
                // Typing "kit" narrows the list to the Kitchen group and hides Hall light.
                screen = app.Run("type search_src_text kit");
                Assert.Contains("- TextView \"Kitchen\"", screen);
                Assert.DoesNotContain("Hall light", screen);
                // The first star in the filtered list belongs to Kitchen smoke (3015), which
                // starts on the dashboard. One tap removes it from the stored dashboard list of
                // 1001, and a second tap adds it back.
                Assert.Contains("toast: Kitchen smoke was removed from the dashboard", app.Run("click DeviceListRow_DashboardIcon#1"));
                Assert.DoesNotContain(3015, Storage.GetDashboardDevices(1001));
                Assert.Contains("toast: Kitchen smoke was added to the dashboard", app.Run("click DeviceListRow_DashboardIcon#1"));
                Assert.Contains(3015, Storage.GetDashboardDevices(1001));

                // A tap on row 1 of the unfiltered list opens that device's details.
                Assert.Contains("activity DetailsActivity \"Kitchen blinds / Kitchen\"", app.Run("item AllDevicesActivity_ListView 1"));
            }
        }

        [Fact]
        public void DetailsRenameOverrideAndManualModeAfterTheAdminPassword()
        {
            using (var app = Open())
            {
                // ChangeName first raises the admin prompt; the name dialog opens only on the
                // click after the password step.
                var screen = app.Run("click widget_detail#1", "click ChangeName");
                Assert.Contains("title: Admin mode", screen);
                screen = app.Run(Admin, "dialog positive", "click ChangeName", "type android:Text1 Porch light", "dialog positive");
                Assert.Contains("activity DetailsActivity \"Porch light / Hall\"", screen);
                // The rename reaches the cloud as well as the details title.
                Assert.Equal("Porch light", (string)Device(app, 3003)["Name"]);

                // Manual override offers durations, and the one labelled Forever is saved as
                // ManualChangeTimeout -1.
                Assert.Contains("Manual1d RadioButton \"Forever\"", app.Run("click ManualOverride"));
                app.Run("click Manual1d", "dialog positive");
                Assert.Equal(-1, (int)Device(app, 3003)["ManualChangeTimeout"]);

                // Tapping the operation-mode label shows "M" and stores OperationMode 1.
                Assert.Contains("textViewOperationMode OperationModeTextView \"M\"", app.Run("click textViewOperationMode"));
                Assert.Equal(1, Value(app, 3003, "OperationMode"));

                // Hall light starts on the dashboard, so this tap removes it from the stored list,
                // and the button then offers to add it back.
                Assert.Contains("Dashboard Button \"Add to dashboard\"", app.Run("click Dashboard"));
                Assert.DoesNotContain(3003, Storage.GetDashboardDevices(1001));
            }
        }

        [Fact]
        public void DraggingARuleOnTheDetailsSavesTheNewPriorities()
        {
            var first = new CountdownTimerTrigger { Name = "First", TargetDeviceID = 3003 };
            var second = new CountdownTimerTrigger { Name = "Second", TargetDeviceID = 3003 };
            // First gets priority 2 and Second priority 1 for device 3003, and the details list
            // First at position 0. Dragging item 1 to 0 therefore puts Second on top.
            first.SetPriority(3003, 2);
            second.SetPriority(3003, 1);
            using (var app = Open(first, second))
            {

                // The drag runs after the admin password step has been given.
                var screen = app.Run("click widget_detail#1", "click ChangeName", Admin, "dialog positive", "drag rules 1 0");
                Assert.True(screen.LastIndexOf("\"Second\"") < screen.LastIndexOf("\"First\""));
                // The manager is built here only to parse the saved rules JSON and list the rules
                // affecting 3003 in their saved order.
                var rules = new IftttManager(null, (App)global::Android.App.Application.Context, 1001);
                rules.FromJson(app.Rest("demo", HttpMethod.Get, "smartrules2/1001"), false);
                Assert.Equal(new[] { "Second", "First" }, rules.GetSmartRulesAffectingDevice(3003).Select(r => r.Name));
                // Item 1 of the list opens the rule now in that position.
                Assert.Contains("activity SmartRuleActivity \"Second\"", app.Run("item rules 1"));

            }
        }
        [Fact]
        public void DeviceSettingsArePatchedOnBackWithoutAnErrorToast()
        {
            using (var app = Open())
            {
                // In admin mode, choice 1 of the visibility dialog is picked, then menu item 1
                // switches to the Device tab. The tabs line shows that tab marked with an
                // asterisk.
                var screen = app.Run("click widget_detail#5", "click EditDisplay", Admin, "dialog positive", "click EditDisplay", "click Visibility", "dialog 1", "dialog positive", "item Menu 1");
                Assert.Contains("tabs: General | Device *", screen);
                // Time to open is set to 35; it later appears as the string property UpTime.
                app.Run("click Time to open", "type android:Text1 35", "dialog positive");

                // Leaving the screen sends both edits. The activity finishes with no toast, and
                // the cloud then holds UpTime "35" and Visibility 5.
                screen = app.Run("back");

                Assert.Contains("finished DeviceSettingsActivity", screen);
                Assert.DoesNotContain("toast:", screen);
                Assert.Equal("35", (string)Device(app, 3007)["Properties"]["UpTime"]);
                Assert.Equal(5, (int)Device(app, 3007)["Visibility"]);
                // A rename alone is sent too.
                app.Run("click EditDisplay", "menu MenuRename", "type android:Text1 Kitchen shade", "dialog positive", "back");
                Assert.Equal("Kitchen shade", (string)Device(app, 3007)["Name"]);
            }
        }

        [Fact]
        public void BusModuleChangesAreSavedAsModuleConfigOnce()
        {
            using (var app = Open())
            {
                // Row 3 of the device list is the bus module; opening it without admin mode raises
                // the password prompt first.
                Assert.Contains("title: Admin mode", app.Run("menu navigation_item_all", "item AllDevicesActivity_ListView 3"));
                // The row is opened again after the password. DO1's choice 1 makes that output a
                // Switch, which is later stored at Index 1 of the module config.
                app.Run(Admin, "dialog positive", "item AllDevicesActivity_ListView 3", "click DO1", "dialog 1", "dialog positive");
                // A checkbox toggle and a section rename leave unsaved edits, so back asks whether
                // to save them.
                var screen = app.Run("click CbBooleanElementValue#0", "click sectionHeader#1", "type android:Text1 Bedroom blind", "dialog positive", "back");
                Assert.Contains("message: Save the changes before closing?", screen);
                // A refused save keeps the screen and its edits, and says why.
                app.Cloud.SetCoreStatus(1001, 2);
                screen = app.Run("dialog positive", "wait 1");
                Assert.DoesNotContain("finished TorsaRexBusModuleConfigActivity", screen);
                Assert.Contains("message: Someone else changed the configuration", screen);
                // The status is put back to 0 after the refused save so that the next save can go
                // through.
                app.Cloud.SetCoreStatus(1001, 0);

                // "dialog neutral" closes the message. Back asks again, and "dialog positive"
                // saves the edits that were kept from the refused try.
                screen = app.Run("dialog neutral", "back", "dialog positive", "wait 1");

                Assert.Contains("finished TorsaRexBusModuleConfigActivity", screen);
                // The closed screen asks nothing again (its save prompt would stay shown over no window).
                Assert.Empty(global::Android.Runtime.StandIn.Dialogs);
                // ModuleConfig is a JSON string inside the device that holds the module's Devices
                // list.
                var config = JObject.Parse((string)Device(app, 3022)["ModuleConfig"])["Devices"];
                Assert.Equal(1, (int)config[0]["Index"]);
                Assert.Equal("Switch", (string)config[0]["Type"]);
                Assert.Equal("Bedroom blind", (string)config.Single(d => (string)d["Type"] == "Blind")["ExtraAttributes"]["DeviceName"]);
            }
        }

        [Fact]
        public void InstallModeListsPushedDevicesForRenameAndTheDashboard()
        {
            using (var app = Open())
            {
                // Settings item 1 and then its item 0 open install mode.
                Assert.Contains("activity InstallModeActivity", app.Run("menu navigation_item_settings", "item android:List 1", "item android:List 0"));
                // The cloud pairs a new relay and returns its ID. A newDevices push carrying that
                // ID then makes the open screen list it.
                var id = app.Cloud.PairDevice(1001, "Switch", "Relay");

                var screen = app.Run("push type=newDevices id=1001 data={\"ids\":[" + id + "]}");
                Assert.Contains("name TextView \"Relay\"", screen);
                // Tapping the listed device lets it be renamed, and the new name reaches the
                // cloud.
                app.Run("item android:List 0", "type android:Text1 Garden light", "dialog positive");
                Assert.Equal("Garden light", (string)Device(app, id)["Name"]);

                // Back offers to add the devices found during install mode to the dashboard.
                Assert.Contains("message: Add the 1 new devices to the dashboard?", app.Run("back"));
                Assert.Contains("finished InstallModeActivity", app.Run("dialog positive"));
                // Confirming closes install mode and stores the new ID in the dashboard list of
                // 1001.
                Assert.Contains(id, Storage.GetDashboardDevices(1001));
            }
        }

        [Fact]
        public void AddedDeviceOpensItsSettingsFromTheDashboard()
        {
            using (var app = Open())
            {
                // Settings item 1 and then item 2 add a device by name. The app returns to the
                // dashboard and opens the new device's settings.
                var screen = app.Run("menu navigation_item_settings", "item android:List 1", "item android:List 2", "type android:Text1 Garden light", "dialog positive");

                Assert.Contains("started DashboardActivity", screen);
                Assert.Contains("activity DeviceSettingsActivity \"Garden light\"", screen);
                // The device is looked up by name, because the cloud assigns its ID.
                var device = JObject.Parse(app.Rest("demo", HttpMethod.Get, "installations/1001"))["Devices"].Single(d => (string)d["Name"] == "Garden light");
                Assert.Equal("Switch", (string)device["Interface"]);
                Assert.Contains((long)device["ID"], Storage.GetDashboardDevices(1001));
            }
        }
        [Fact]
        public void ConflictsShowTheirTextAndFailedCommandsRollTheControlBack()
        {
            using (var app = Open())
            {
                // With core status 3 the tap's command fails. The tile stays off, a toast explains
                // the lock, and the dashboard shows the core message.
                app.Cloud.SetCoreStatus(1001, 3);
                var screen = app.Run("click divider_container#1");
                Assert.Contains("toast: The device is locked by another user", screen);
                Assert.Contains("row 1: (state_off)", screen);
                Assert.Contains("txt_message TextView \"Your core is not working\"", screen);
                app.Cloud.SetCoreStatus(1001, 0);

                // Another phone runs install mode: the controller adds no device meanwhile.
                app.Rest("demo", HttpMethod.Put, "installations/1001", "action", "install-mode", "activate", "1", "duration", "30");
                screen = app.Run("menu navigation_item_settings", "item android:List 1", "item android:List 2", "type android:Text1 Garden light", "dialog positive");
                Assert.Contains("toast: Install mode is in use by another user", screen);

                // The two backs leave the add-device flow before the thermostat details are
                // opened.
                app.Run("back", "back", "dialog positive", "click widget_detail#7");
                // With the cloud stopped every command fails, and each pressed control falls back
                // to its previous state. Tapping Off leaves Low checked, and tapping On leaves Off
                // checked.
                app.Cloud.Stop();
                Assert.Contains("buttonFanLow ToggleButton \"\" [x]", app.Run("click buttonFanOff"));
                app.Run("back", "dialog positive", "click widget_detail#1");
                Assert.Contains("buttonOffCmd ToggleButton \"\" [x]", app.Run("click buttonOnCmd"));
            }
        }

        [Fact]
        public void DeviceChangesWaitForTheAccountPasswordAndUserModeEndsThem()
        {
            using (var app = Open())
            {
                // A wrong account password shows a toast, keeps the settings screen closed and
                // leaves admin mode off.
                var screen = app.Run("click widget_detail#1", "click EditDisplay", "type editTextPassword wrong", "dialog positive");
                Assert.Contains("toast: Wrong login or password.", screen);
                Assert.DoesNotContain("DeviceSettingsActivity", screen);
                Assert.False(Storage.IsAdmin);

                // Settings item 0 toggles admin mode. Turning it on needs the password, while the
                // later tap turns it off without one.
                screen = app.Run("back", "dialog positive", "menu navigation_item_settings", "item android:List 0", Admin, "dialog positive");
                Assert.Contains("android:Checkbox CheckBox \"\" [x]", screen);
                Assert.True(Storage.IsAdmin);
                Assert.Contains("android:Checkbox CheckBox \"\" [ ]", app.Run("item android:List 0"));
                Assert.False(Storage.IsAdmin);
            }
        }
    }
}
