using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Android.Runtime;
using Android.Widget;
using Com.TorsaRex.Android;
using Com.TorsaRex.Android.Widgets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorsaRex.Cloud;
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
        private const string Admin = "type editTextPassword demo";

        /// <summary>Signs in and closes the dashboard's "Arrange tiles" notice.</summary>
        private static AppHarness Open()
        {
            var app = new AppHarness();
            app.SignIn();
            app.Run("dialog positive");
            return app;
        }

        /// <summary>A call to the cloud stand-in in a session of the seed's user; returns the body.</summary>
        private static string Call(AppHarness app, string method, string path, string form = "")
        {
            using (var http = new HttpClient { BaseAddress = new Uri(app.Url) })
            {
                Func<string, StringContent> body = f => new StringContent(f, Encoding.UTF8, "application/x-www-form-urlencoded");
                var session = http.PostAsync("session", body("login=demo&password=demo")).Result;
                http.DefaultRequestHeaders.Add(CloudServer.SessionHeader, session.Headers.GetValues(CloudServer.SessionHeader));
                return http.SendAsync(new HttpRequestMessage(new HttpMethod(method), path) { Content = body(form) }).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>The device as the cloud holds it.</summary>
        private static JObject Device(AppHarness app, long id)
        {
            return JObject.Parse(Call(app, "GET", "installations/1001"))["Devices"].Cast<JObject>().Single(d => (long)d["ID"] == id);
        }

        private static double Value(AppHarness app, long id, string name)
        {
            return (double)JObject.Parse((string)Device(app, id)["CurrentValues"])[name];
        }

        /// <summary>Puts rules on the server before the app fetches them.</summary>
        private static void PostRules(AppHarness app, params Trigger[] rules)
        {
            var manager = new IftttManager(null, (App)global::Android.App.Application.Context, 1001);
            foreach (var rule in rules)
                manager.AddRule(rule);
            Call(app, "POST", "smartrules2/1001", "smartRules=" + Uri.EscapeDataString(manager.ToJson(null)));
        }

        private static T Tile<T>(int row)
        {
            return (T)(object)StandIn.TopActivity.FindViewById<GridView>(Resource.Id.DashboardGrid).GetChildAt(row);
        }

        [Fact]
        public void TileTapsSendTheirCommandsAndShowTheNewState()
        {
            using (var app = Open())
            {
                Assert.True(Tile<SwitchWidget>(1).IsOff);
                app.Run("click divider_container#1");
                Assert.Equal(1, Value(app, 3003, "State"));
                Assert.False(Tile<SwitchWidget>(1).IsOff);

                var screen = app.Run("click divider_container#2", "click divider_container#3", "click divider_container#4", "longclick divider_container#4");
                Assert.Contains("textView_deviceValue TextView \"0%\"", screen);
                Assert.Equal(0, Value(app, 3004, "State"));
                Assert.Contains("textView_deviceValue TextView \"Off\"", screen);
                Assert.Equal(0, Value(app, 3005, "State"));
                // Tap, then long press: Long (2), held, released.
                Assert.Equal(2, Value(app, 3006, "State"));
                Assert.Equal(0, Value(app, 3006, "ButtonHeldState"));

                Assert.Contains("activity DetailsActivity \"Kitchen blinds / Kitchen\"", app.Run("click widget_detail#5"));
            }
        }

        [Fact]
        public void LightAndButtonScreensSendTheirCommands()
        {
            using (var app = Open())
            {
                var screen = app.Run("click widget_detail#1", "click buttonOnCmd");
                Assert.Contains("buttonOnCmd ToggleButton \"\" [x]", screen);
                Assert.Equal(1, Value(app, 3003, "State"));

                Assert.Contains("textViewPercent TextView \"75%\"", app.Run("back", "dialog positive", "click widget_detail#2", "seek knobView 75"));
                Assert.Equal(0.75, Value(app, 3004, "State"));

                app.Run("back", "dialog positive", "click widget_detail#3", "seek seekBarBrightness 0");
                Assert.Equal(0, Value(app, 3005, "State"));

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
                app.Run("click widget_detail#5", "seek blinddetails_blindview 80", "seek blinddetails_slope 60");
                Assert.Equal(0.8, Value(app, 3007, "State"));
                Assert.Equal(0.6, Value(app, 3007, "BlindsSlope"));

                app.Run("back", "dialog positive", "click widget_detail#6", "seek blinddetails_blindview 30");
                Assert.Equal(0.3, Value(app, 3008, "State"));

                var screen = app.Run("back", "dialog positive", "click widget_detail#7", "seek layout_knob 47", "click buttonFanAuto");
                Assert.Contains("textViewDesiredTemperature TextView \"23.5 °C\"", screen);
                Assert.Contains("buttonFanAuto ToggleButton \"\" [x]", screen);
                Assert.Equal(23.5, Value(app, 3009, "DesiredTemperature"));
                Assert.Equal(-1, Value(app, 3009, "ConvectorThermostatFanLevel"));
            }
        }

        [Fact]
        public void AlarmArmsOnlyWithThePinOfItsRuleAndSensorsShowTheirValues()
        {
            using (var app = new AppHarness())
            {
                app.Start();
                var rule = new AlarmTrigger { Name = "House", Passcode = "4321", PasswordOnDisarm = false };
                rule.InputDeviceIDs.Add(3010);
                PostRules(app, rule);
                app.Run("click button_getStarted", "type editTextEmail demo", "type editTextPassword demo", "click button", "dialog positive");

                var screen = app.Run("click widget_detail#8", "click alarmdetails_awayswitch", "type dialog_alarm_digits 1111", "dialog positive");
                Assert.Contains("toast: Wrong PIN code", screen);
                Assert.Equal(0, Value(app, 3010, "AlarmMode"));

                screen = app.Run("click alarmdetails_awayswitch", "type dialog_alarm_digits 4321", "dialog positive");
                Assert.Contains("alarmdetails_awayswitch ToggleButton \"\" [x] (disabled)", screen);
                Assert.Equal(1, Value(app, 3010, "AlarmState"));
                Assert.NotEqual(0, Value(app, 3010, "AlarmMode"));
                // Disarming asks no PIN in this rule.
                app.Run("click alarmdetails_homeswitch");
                Assert.Equal(0, Value(app, 3010, "AlarmMode"));

                screen = app.Run("back", "dialog positive", "click widget_detail#17");
                Assert.Contains("sensorValueText TextView \"8.5 °C\"", screen);
                Assert.Contains("sensorHumValueText TextView \"70 %\"", screen);
            }
        }
    }
}
