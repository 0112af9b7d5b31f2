/*
 * Builds smart rules through the app's rule editors and checks the rule JSON the cloud stores for
 * installation 1001. NewRule signs in, enters admin mode from a device's details and picks a rule
 * type by its label from the add list. Most tests then edit the rule, press back to save it, and
 * read it with Rule, which decodes the server's map of IDs to rule JSON strings. Ids sorts ID
 * arrays so that comparisons do not depend on the stored order. Several tests reopen the saved
 * rule to check that the editor shows what was stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorsaRex.Core.Lib;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// Smart rules made, edited and saved through SmartRuleActivity and its editors, read back from
    /// the cloud stand-in's smart-rule JSON and reopened.
    /// </summary>
    public class SmartRuleJobsTests
    {
        /// <summary>
        /// The sign-in account's password, typed into the admin prompt.
        /// </summary>
        private const string Admin = "type editTextPassword demo";

        /// <summary>Signs in, becomes admin on the device's details and opens a new rule of that type from its "+ Add smart rule" list.</summary>
        private static AppHarness NewRule(string device, string type)
        {
            var app = new AppHarness();
            app.SignIn();
            // The first "dialog positive" closes the dashboard notice left after SignIn. The first
            // "+ Add smart rule" click raises the admin prompt, and the second one, after the
            // password, lists the rule types.
            var screen = app.Run("dialog positive", "click " + device, "click + Add smart rule", Admin, "dialog positive", "click + Add smart rule");
            // Rule types are listed as "item N: Type (", so the wanted type's index is read from
            // the screen. For example, a line "item 4: Timer (" with type Timer gives "dialog 4";
            // a missing type leaves the group empty and no index is sent.
            app.Run("dialog " + Regex.Match(screen, @"item (\d+): " + Regex.Escape(type) + " \\(").Groups[1].Value);
            return app;
        }

        /// <summary>The rule of that name in the cloud's smart-rule JSON, or null.</summary>
        private static JObject Rule(AppHarness app, string name)
        {
            // The server returns rule IDs mapped to each rule's JSON as a string, so every value
            // is parsed on its own. FirstOrDefault yields the first rule with that name, or null.
            var rules = JsonConvert.DeserializeObject<Dictionary<string, string>>(app.Rest("demo", HttpMethod.Get, "smartrules2/1001"));
            return rules.Values.Select(JObject.Parse).FirstOrDefault(r => (string)r["Name"] == name);
        }

        private static long[] Ids(JToken ids)
        {
            // Sorting lets the IDs be compared with an ordered expected array whatever order the
            // app saved them in.
            return ids.Values<long>().OrderBy(id => id).ToArray();
        }

        [Fact]
        public void PushButtonRuleTakesTheButtonAndItsActionEditsAreSaved()
        {
            using (var app = NewRule("Door button", "Push button"))
            {
                // The first + Add lists the possible output devices for the push action.
                Assert.Contains("CheckBox \"Bedroom thermostat\"", app.Run("click + Add#0"));
                // List item 5 with option 3 is saved as one push action of ActionType 3 on device
                // 3003.
                app.Run("item android:List 5", "check android:Button3 true", "dialog positive");
                // The second + Add fills the long-push actions. A hue seek of 21845 on list item 2
                // is checked below as Hue 120 to one decimal place.
                app.Run("click + Add#1", "item android:List 2", "check android:Button1 true", "seek seekHue 21845", "dialog positive");
                // Back saves the rule and returns to the details, which list it under its default
                // name: the type followed by the device in brackets.
                Assert.Contains("Text TextView \"Push button (Door button)\"", app.Run("back"));
                var rule = Rule(app, "Push button (Door button)");
                Assert.Equal(new[] { 3006L }, Ids(rule["InputDeviceIDs"]));
                var action = rule["PushActions"]["ChildActions"].Single();
                Assert.Equal(3, (int)action["ActionType"]);
                Assert.Equal(new[] { 3003L }, Ids(action["OutputDeviceIDs"]));
                var hue = rule["LongPushActions"]["ChildActions"].Single();
                Assert.Equal(120.0, (double)hue["Hue"], 1);
                Assert.Equal(new[] { 3005L }, Ids(hue["OutputDeviceIDs"]));

                // Reopening shows the stored push action by its label and its target device.
                var screen = app.Run("click Push button (Door button)");
                Assert.Contains("android:Text1 TextView \"Toggle\"", screen);
                Assert.Contains("android:Text2 TextView \"Hall light\"", screen);
                // Choosing option 2 and backing out saves the rule again, so ActionType 3 becomes
                // 2.
                app.Run("click Toggle", "check android:Button2 true", "dialog positive", "back");
                Assert.Equal(2, (int)Rule(app, "Push button (Door button)")["PushActions"]["ChildActions"].Single()["ActionType"]);
            }
        }

        [Fact]
        public void LimitFloorTemperatureMadeOnItsSensorSetsItsMaximum()
        {
            using (var app = NewRule("Outdoor temperature", "Limit floor temperature"))
            {
                // A range seek of 30 ends up in the saved rule as MaxTemperature 25.0, with the
                // sensor as its input.
                app.Run("seek RangeSeekbar 30", "back");
                var rule = Rule(app, "Limit floor temperature (Outdoor temperature)");
                Assert.Equal(25.0, (double)rule["MaxTemperature"]);
                Assert.Equal(new[] { 3011L }, Ids(rule["InputDeviceIDs"]));
            }
        }

        [Fact]
        public void TimerIsOfferedOnALightAndItsTargetPickerListsOnlyLights()
        {
            using (var app = NewRule("Hall light", "Timer"))
            {
                // The target picker offers the dimmer but not the alarm.
                var screen = app.Run("click LayoutSmartRuleDetailTimerTargetText");
                Assert.Contains("CheckBox \"Living room dimmer\"", screen);
                Assert.DoesNotContain("House alarm", screen);
                // Item 3 of the picker is stored as TargetDeviceID 3004.
                app.Run("item android:List 3", "back");
                Assert.Equal(3004, (long)Rule(app, "Timer (Hall light)")["TargetDeviceID"]);
            }
        }

        [Fact]
        public void LightingTimerKeepsOnlySwitchOnActionsAndItsTimeout()
        {
            using (var app = NewRule("Hall motion", "Lighting timer"))
            {
                // A seek of 4 is saved as the 00:05:00 timeout. Actions with option 2 and then
                // option 1 are added to the rule.
                app.Run("seek RangeSeekbar 4", "click + Add", "item android:List 2", "check android:Button2 true", "dialog positive");
                app.Run("click + Add", "item android:List 2", "check android:Button1 true", "dialog positive", "back");
                // Of the two actions added, only the one with ActionType 1 is kept in TrueActions,
                // and the motion sensor goes into MotionSensorIDs.
                var rule = Rule(app, "Lighting timer (Hall motion)");
                Assert.Equal(new[] { 3013L }, Ids(rule["MotionSensorIDs"]));
                Assert.Equal("00:05:00", (string)rule["Timeout"]);
                Assert.Equal(1, (int)rule["TrueActions"].Single()["ActionType"]);

                // Reopening from the rules list shows the stored timeout and the kept action.
                var screen = app.Run("back", "menu navigation_item_rules", "item android:List 0");
                Assert.Contains("TextValue TextView \"00:05:00\"", screen);
                Assert.Contains("android:Text1 TextView \"Switch on\"", screen);
            }
        }

        [Fact]
        public void AlarmRuleSavesItsSensorsAndAPhaseFromThePhaseScreen()
        {
            using (var app = NewRule("House alarm", "Alarm"))
            {
                // Two sensors are picked from the list and confirmed before the rule's rows are
                // edited.
                app.Run("click SmartRuleDetailAlarm_ButtonAddSensor", "item android:List 0", "item android:List 3", "click android:Button1");
                // Removing the first of two sensors leaves the second one's row.
                Assert.Contains("android:Text1 TextView \"Kitchen window\"", app.Run("click Door button", "dialog positive"));
                // The first + Add opens a new phase. A duration seek of 5 is stored as 00:01:00,
                // and one action on device 3002 is added to it.
                var screen = app.Run("click + Add#0", "seek seekDuration 5", "click + Add", "item android:List 0", "check android:Button1 true", "dialog positive");
                Assert.Contains("activity PhaseActivity", screen);
                // Confirming the phase and pressing back saves the whole rule.
                app.Run("click android:Button1", "back");

                var rule = Rule(app, "Alarm (House alarm)");
                // Kitchen window (3012) stays an input, while Door button (3006) has been removed.
                Assert.Contains(3012L, Ids(rule["InputDeviceIDs"]));
                Assert.DoesNotContain(3006L, Ids(rule["InputDeviceIDs"]));
                var phase = rule["AlarmPhases"].Single();
                Assert.Equal("00:01:00", (string)phase["Duration"]);
                Assert.Equal(new[] { 3002L }, Ids(phase["PhaseActions"].Single()["OutputDeviceIDs"]));

                // Reopening lists the phase with its action count, and Delete on the phase screen
                // removes its row.
                screen = app.Run("click Alarm (House alarm)");
                Assert.Contains("android:Text1 TextView \"Phase 1\"", screen);
                Assert.Contains("android:Text2 TextView \"1 action\"", screen);
                app.Run("click Phase 1");
                Assert.DoesNotContain("\"Phase 1\"", app.Run("click Delete"));
            }
        }

        [Fact]
        public void ReduceHeatingSavesWindowThermostatAndTemperature()
        {
            using (var app = NewRule("Bedroom thermostat", "Reduce heating"))
            {
                // A window is added as input, and a range seek of 12 is stored as
                // DesiredTemperature 16.0.
                app.Run("click butAddWindow", "item android:List 0", "click android:Button1", "seek RangeSeekbar 12", "back");
                var rule = Rule(app, "Reduce heating (Bedroom thermostat)");
                Assert.Equal(16.0, (double)rule["DesiredTemperature"]);
                Assert.Equal(new[] { 3009L }, Ids(rule["ThermostatIDs"]));
                Assert.Equal(new[] { 3012L }, Ids(rule["InputDeviceIDs"]));

                // Reopening from the details list shows the stored temperature and window.
                var screen = app.Run("item rules 1");
                Assert.Contains("TextValue TextView \"16.0 °C\"", screen);
                Assert.Contains("android:Text1 TextView \"Kitchen window\"", screen);
            }
        }

        [Fact]
        public void FloorHeatingTakesTheConvectorThermostatAsControllerAndRemovesIt()
        {
            using (var app = NewRule("Hall light", "Floor heating"))
            {
                // Item 0 of the controller picker and item 0 of the floor picker end up as 3009
                // and 3011 in InputDeviceIDs.
                app.Run("click layoutController", "item android:List 0", "click layoutItemFloor", "item android:List 0", "click android:Button1", "back");
                Assert.Equal(new[] { 3009L, 3011L }, Ids(Rule(app, "Floor heating (Hall light)")["InputDeviceIDs"]));

                // Tapping the controller row offers Remove as the dialog's negative button.
                var screen = app.Run("back", "menu navigation_item_rules", "item android:List 0", "click textViewControllerItem");
                Assert.Contains("button negative: Remove", screen);
                app.Run("dialog negative", "back");
                // The floor sensor, still listed on the screen, stays in the rule.
                Assert.Equal(new[] { 3011L }, Ids(Rule(app, "Floor heating (Hall light)")["InputDeviceIDs"]));
            }
        }

        [Fact]
        public void WindProtectionSavesSensorThresholdAndSensitivity()
        {
            using (var app = NewRule("Kitchen blinds", "Protect blinds from wind"))
            {
                // Wind sensor item 1, a threshold seek of 20 and sensitivity choice 2 are saved,
                // and the rule's blind is the device it was made on.
                app.Run("click sensor_info", "item android:List 1", "seek RangeSeekbar 20", "click sensitivity", "dialog 2", "back");
                var rule = Rule(app, "Protect blinds from wind (Kitchen blinds)");
                Assert.Equal(20.0, (double)rule["WindSpeedThreshold"]);
                Assert.Equal(2, (int)rule["Sensitivity"]);
                Assert.Equal(new[] { 3007L }, Ids(rule["BlindIDs"]));
                Assert.Contains(3017L, Ids(rule["InputDeviceIDs"]));

                // Reopening shows the threshold in m/s and sensitivity 2 as High.
                var screen = app.Run("item rules 1");
                Assert.Contains("TextValue TextView \"20.0 m/s\"", screen);
                Assert.Contains("sensitivity_info TextView \"High\"", screen);
            }
        }

        [Fact]
        public void EvaluationSavesVariableFormulaAndTrueActions()
        {
            using (var app = NewRule("Outdoor temperature", "Evaluation"))
            {
                // The variable from list item 15 with choice 0 gets the abbreviation Te, and the
                // formula is first typed incomplete.
                app.Run("click + Add variable", "item android:List 15", "dialog 0", "click textFormula", "type editEquation Te <");
                // The incomplete formula is rejected with a toast and the dialog stays open. The
                // next type step then sets the full formula.
                Assert.Contains("toast: Missing an argument for comparison operator.", app.Run("dialog positive"));
                app.Run("type editEquation Te < 5", "dialog positive");
                // A true action on list item 5 is saved with output 3003.
                app.Run("click + Add#0", "item android:List 5", "check android:Button1 true", "dialog positive", "back");
                var rule = Rule(app, "Evaluation (Outdoor temperature)");
                Assert.Equal("Te < 5", (string)rule["EvaluationFormula"]);
                var variable = rule["Variables"].Single();
                Assert.Equal("Te", (string)variable["Abbr"]);
                Assert.Equal(3011L, (long)variable["ID"]);
                Assert.Equal(new[] { 3003L }, Ids(rule["TrueActions"].Single()["OutputDeviceIDs"]));

                var screen = app.Run("click Evaluation (Outdoor temperature)");
                Assert.Contains("textFormula TextView \"Te < 5\"", screen);
                // Reopened, the variable row shows the sensor's current value next to its
                // abbreviation.
                Assert.Contains("variable_value TextView \"Te = 8.5 °C\"", screen);
            }
        }

        [Fact]
        public void WeekScheduleOfTheConvectorThermostatSetsEveryWorkday()
        {
            using (var app = NewRule("Bedroom thermostat", "Week schedule"))
            {
                // Setting minute 480 and a temperature seek of 26, then confirming, stores one
                // point per workday, 1440 minutes apart: 480, 1920, 3360, 4800 and 6240. The
                // stored temperature is 23.0.
                app.Run("seek smart_rule_dso1 480", "seek seek 26", "dialog positive", "back");
                var rule = Rule(app, "Week schedule (Bedroom thermostat)");
                Assert.Equal(new[] { "480", "1920", "3360", "4800", "6240" }, ((JObject)rule["Minutes"]).Properties().Select(p => p.Name));
                Assert.Equal(23.0, (double)rule["Actions"]["ChildActions"].Single()["DesiredTemperature"]);

                // Reopening and seeking the same point shows the stored temperature.
                Assert.Contains("android:Text1 TextView \"23.0 °C\"", app.Run("item rules 1", "seek smart_rule_dso1 480"));
                // Menu item 1 with the full mode checked, followed by menu item 0, brings up a
                // third day's schedule view.
                Assert.Contains("smart_rule_dso3 DailyScheduleView", app.Run("dialog positive", "item tml_smart_rule_menu 1", "check smartRuleDetailSchedule_modeFull true", "item tml_smart_rule_menu 0"));
            }
        }

        [Fact]
        public void RenameSwitchOffAndUninstallReachTheCloud()
        {
            using (var app = NewRule("Door button", "Push button"))
            {
                // Two backs leave the editor and the details, and the rule is then renamed from
                // the rules list.
                app.Run("back", "back", "menu navigation_item_rules", "item android:List 0", "menu action_smart_rule_rename", "type android:Text1 Doorbell", "dialog positive");
                // The Off status button, saved on back, is stored as Enabled false.
                Assert.Contains("name OnOffTextView \"Doorbell\"", app.Run("item tml_smart_rule_menu 1", "click txt_SmartRule_DetailInfoStatusOff", "back"));
                Assert.False((bool)Rule(app, "Doorbell")["Enabled"]);
                // The switched-off rule's name on the button's details still opens it.
                Assert.Contains("activity SmartRuleActivity \"Doorbell\"", app.Run("back", "click Door button", "click Doorbell"));
                app.Run("back", "back", "menu navigation_item_rules");

                // No keeps the rule and puts the state back.
                var screen = app.Run("item android:List 0", "item tml_smart_rule_menu 1", "click txt_SmartRule_DetailInfoStatusUninstall", "dialog negative");
                Assert.Contains("txt_SmartRule_DetailInfoStatusOff ButtonGroupButton \"Off\" [x]", screen);
                // Uninstall is pressed again and confirmed this time, which deletes the rule from
                // the cloud and returns to the rules list.
                app.Run("click txt_SmartRule_DetailInfoStatusUninstall");
                screen = app.Run("dialog positive");
                Assert.Contains("activity AllSmartRulesActivity", screen);
                Assert.DoesNotContain("Doorbell", screen);
                Assert.Null(Rule(app, "Doorbell"));
            }
        }

        [Fact]
        public void RuleOfANewerVersionIsOnlyOfferedForDeletion()
        {
            using (var app = new AppHarness())
            {
                app.SignIn();
                // A rule with Version 99 is written as raw JSON with its type name and posted
                // straight to the server.
                var future = new JObject { ["$type"] = "TorsaRex.Core.Lib.IFTTT.Triggers.PushButtonTrigger, TorsaRex.Core", ["ID"] = 7, ["Version"] = 99, ["Name"] = "Future", ["InputDeviceIDs"] = new JArray(3006), ["Enabled"] = true };
                app.Rest("demo", HttpMethod.Post, "smartrules2/1001", "smartRules", new JObject { ["7"] = future.ToString() }.ToString());
                // Pulling to refresh loads the rule. Opening it in admin mode offers only
                // deletion, without the editor's tabs.
                var screen = app.Run("dialog positive", "pull RefreshLayoutTiles", "menu navigation_item_rules", "item android:List 0", Admin, "dialog positive", "item android:List 0");
                Assert.Contains("button negative: Delete", screen);
                // Only the screen text after the last SmartRuleActivity line is searched, so tabs
                // from earlier screens do not count.
                Assert.DoesNotContain("tabs:", screen.Substring(screen.LastIndexOf("activity SmartRuleActivity")));
                // The negative button is the Delete offered above, which removes the rule from the
                // cloud.
                app.Run("dialog negative");
                Assert.Null(Rule(app, "Future"));
            }
        }

        [Fact]
        public void FailedSaveOffersRetryOrRestoresTheSavedRules()
        {
            using (var app = NewRule("Door button", "Push button"))
            {
                // Pointing the API at a free port with nothing listening makes the save fail, so
                // the editor stays open with a Retry button.
                Api.BaseUrl = "http://127.0.0.1:" + ApiTests.FreePort() + "/";
                var screen = app.Run("back");
                Assert.Contains("activity SmartRuleActivity", screen);
                Assert.Contains("button positive: Retry", screen);
                // The address is put back before Retry, so the retried save succeeds and the
                // details open.
                Api.BaseUrl = app.Url;
                Assert.Contains("activity DetailsActivity", app.Run("dialog positive"));
                Assert.NotNull(Rule(app, "Push button (Door button)"));

                app.Run("click Push button (Door button)", "menu action_smart_rule_rename", "type android:Text1 Doorbell", "dialog positive");
                // The save of the rename fails, and "dialog negative" then restores the rules as
                // last saved, so the old name returns and the cloud has no "Doorbell".
                Api.BaseUrl = "http://127.0.0.1:" + ApiTests.FreePort() + "/";
                app.Run("back");
                Api.BaseUrl = app.Url;
                screen = app.Run("dialog negative", "back", "menu navigation_item_rules");
                Assert.Contains("name OnOffTextView \"Push button (Door button)\"", screen);
                Assert.Null(Rule(app, "Doorbell"));
            }
        }
    }
}
