using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Tests.Controller;
using Xunit;
using static TorsaRex.Core.Lib.IFTTT.Actions.SwitchAction.SwitchActionType;

namespace TorsaRex.Tests
{
    /// <summary>
    /// What each rule family decides, run by the engine on devices as the controller holds them.
    /// </summary>
    public class TriggerTests
    {
        /// <summary>
        /// Switch state should flip on each output, whatever state it started in: lamp goes from
        /// off to on and fan from on to off.
        /// </summary>
        [Fact]
        public void SwitchEventTogglesItsOutputs()
        {
            var wall = new Lamp { ID = 5 };
            // The fan's stored State of 1 starts it switched on, so the toggle has to turn it off.
            Lamp lamp = new Lamp { ID = 6 }, fan = new Lamp { ID = 7, CurrentValues = "{\"State\":1}" };
            var rule = new SwitchTrigger { InputDeviceIDs = { 5 } };
            rule.ToggleActions.ChildActions.Add(RuleEngineTests.Sw(Toggle, 6, 7));
            // Home's Dispose at the end of the using block is what stops the rule again after the
            // asserts.
            using (var home = new Home(wall, lamp, fan).Run(rule))
            {
                // Settle runs the action and then waits for the engine to finish before the
                // asserts read the devices.
                home.Settle(() => wall.SetSwitchState(true, ChangeOrigin.Manual));

                Assert.True(lamp.GetSwitchState());
                Assert.False(fan.GetSwitchState());
            }
        }

        [Fact]
        public void TimerSwitchesOffAfterItsTimeoutOnTheRulesClock()
        {
            var clock = new TestClock();
            Lamp sensor = new Lamp { ID = 5 }, lamp = new Lamp { ID = 6 };
            // With a 300 ms Timeout and ActivatedSwitchState true, the lamp is expected to turn on
            // at the first tick after activity and back off at a tick once the timeout has run
            // out.
            var rule = new TimerTrigger { TargetDeviceID = 6, InputDeviceIDs = { 1, 5, 6 }, Timeout = TimeSpan.FromMilliseconds(300), ActivatedSwitchState = true };
            using (var home = new Home(clock, sensor, lamp).Run(rule))
            {
                // The sensor makes the rule ask its clock for a wake-up; it acts on that.
                sensor.SetSwitchState(true, ChangeOrigin.Manual);
                // The count is read under a lock on the list itself, so it is not read while being
                // changed; the tick must come only after the rule has asked for its wake-up.
                Home.Until(() => { lock (clock.WakeUps) return clock.WakeUps.Count == 1; });
                home.Settle(clock.Tick);
                Assert.True(lamp.GetSwitchState());

                // Switching the sensor off does not turn the lamp off by itself; only a tick after
                // the timeout does, as the next assert checks.
                home.Settle(() => sensor.SetSwitchState(false, ChangeOrigin.Manual));
                Assert.True(lamp.GetSwitchState());
                // The wait is longer than the 300 ms Timeout, so by the next tick the timeout has
                // passed.
                Thread.Sleep(350);
                home.Settle(clock.Tick);
                Assert.False(lamp.GetSwitchState());
            }
        }

        [Fact]
        public void HysteresisHeatsBelowItsBandAndStopsAboveIt()
        {
            // Target of 21 with Hysteresis 0.5 gives a band from 20.5 to 21.5.
            var room = new Thermo { ID = 3, CurrentValues = "{\"DesiredTemperature\":21}" };
            var heater = new Lamp { ID = 6 };
            var rule = new HysteresisControlTrigger { InputDeviceIDs = { 3 }, DeviceIDs = { 6 }, Hysteresis = 0.5 };
            using (var home = new Home(room, heater).Run(rule))
                foreach (var (temperature, heating) in new[] { (20.7, false), (20.4, true), (21.3, true), (21.6, false), (20.6, false) })
                {
                    // Each step traced: 20.7 is inside the band and stays off, 20.4 is below 20.5
                    // so heating starts, 21.3 is inside and keeps heating, 21.6 is above 21.5 so
                    // it stops, and 20.6 is inside and stays off.
                    home.Settle(() => room.Measure(temperature));
                    Assert.Equal(heating, heater.GetSwitchState());
                }
        }

        /// <summary>
        /// Builds one wind rule for a single blind, with lastMinutes seeded as the minute history
        /// so the test needs no real minutes of measurements.
        /// </summary>
        static ProtectBlindsFromWindTrigger WindRule(long blind, params double[] lastMinutes)
        {
            // As the editor saves it: the blinds are inputs too and the active action names them.
            var rule = new ProtectBlindsFromWindTrigger { BlindIDs = { blind }, InputDeviceIDs = { 9, blind }, WindSpeedThreshold = 50 };
            rule.ActiveAction.OutputDeviceIDs.Add(blind);
            // RestoreState sets every saved field: not activated, no deactivate timeout running,
            // history from lastMinutes and nothing to restore.
            rule.RestoreState(new Dictionary<string, object> { ["activated"] = false, ["deactivateTimeoutStart"] = DateTime.MinValue,
                ["currentMinute"] = -1L, ["history"] = new LinkedList<double>(lastMinutes), ["restoreValuesActions"] = null });
            return rule;
        }

        [Fact]
        public void WindMovesBlindsUpOnceTheThresholdWasPassedForHalfTheWindow()
        {
            // Medium sensitivity looks at the last 5 minutes with wind and needs 3 over the threshold.
            var wind = new Anemometer { ID = 9 };
            Blind terrace = new Blind { ID = 4, CurrentValues = "{\"State\":1}" }, porch = new Blind { ID = 8, CurrentValues = "{\"State\":1}" };
            // Both rules see the same 70 reading against threshold 50: the terrace history
            // 60,20,60 then has three values over it (60, 60, 70) and the porch history 60,20,20
            // only two (60, 70).
            using (var home = new Home(wind, terrace, porch).Run(WindRule(4, 60, 20, 60), WindRule(8, 60, 20, 20)))
            {
                home.Settle(() => wind.Measure(70));

                // Level 0 means the terrace blind was moved up, while the porch blind stays at 1,
                // its stored State.
                Assert.Equal(0, terrace.GetBlindLevel());
                Assert.Equal(1, porch.GetBlindLevel());
            }
        }

        [Fact]
        public void SunBlindsRuleSetsTheSlopeItsControlComputes()
        {
            // A place where the sun now stands at its noon height, due south of the window.
            var longitude = (720 - DateTime.UtcNow.TimeOfDay.TotalMinutes) / 4;
            var clock = new TestClock();
            var room = new Thermo { ID = 3, CurrentValues = "{\"DesiredTemperature\":21,\"RealTemperature\":21}" };
            var blind = new Blind { ID = 4 };
            // A TimeBegin of 0 and TimeEnd of 24 keep the rule active at any hour, so the test
            // does not depend on when it runs.
            var rule = new BlindsAccordingToSunTrigger { BlindIDs = { 4 }, InputDeviceIDs = { 1, 3 }, ThermostatId = 3, TimeBegin = 0, TimeEnd = 24, ChangeInterval = 1, Hysteresis = 0.5 };
            using (var home = new Home(clock, room, blind))
            {
                home.Ifttt.Location = new GpsLocation(45, longitude);
                // Run returns the home, so the first tick is settled right after the rule starts.
                home.Run(rule).Settle(clock.Tick);

                double azimuth, altitude;
                SunPosition.CalculateSunPosition(DateTime.Now, 45, longitude, out azimuth, out altitude);
                // The expected slope is the sun's altitude as a fraction of 90 degrees, worked out
                // again here for the same place and time, within 0.01.
                Assert.Equal(altitude / 90, blind.GetSlopeLevel(), 0.01);
                // Too warm for the heating season to let the sun in: the slats close.
                home.Settle(() => room.Measure(23));
                Assert.Equal(1, blind.GetSlopeLevel());
            }
        }

        [Fact]
        public void NewReduceHeatingRuleLowersTheThermostatWhileAWindowIsOpen()
        {
            var room = new Thermo { ID = 3, CurrentValues = "{\"DesiredTemperature\":21}" };
            var window = new Window { ID = 5 };
            // The thermostat is lowered only by opening window 5; the rule gets no further
            // settings here.
            using (var home = new Home(room, window).Run(new ReduceHeatingTrigger { InputDeviceIDs = { 5 }, ThermostatIDs = { 3 } }))
            {
                // A nonzero State reads as open through Window.GetWindowState.
                home.Settle(() => window.Measure(1));
                Assert.True(room.GetDesiredTemperature() < 21);
            }
        }

        [Fact]
        public void EvaluationRuleSendsItsTrueListWhileItsFormulaHolds()
        {
            var room = new Thermo { ID = 3 };
            var fan = new Lamp { ID = 6 };
            // The abbreviation te names the thermostat's Temperature in the formula.
            var rule = new EvaluationTrigger { InputDeviceIDs = { 3 }, EvaluationFormula = "te > 25", Variables = { new DeviceVariable { ID = 3, Variable = "Temperature", Abbr = "te" } },
                TrueActions = { RuleEngineTests.Sw(On, 6) }, FalseActions = { RuleEngineTests.Sw(Off, 6) } };
            using (var home = new Home(room, fan).Run(rule))
            {
                // 26 makes te > 25 true, so the TrueActions switch the fan on; 24 makes it false,
                // so the FalseActions switch it off.
                home.Settle(() => room.Measure(26));
                Assert.True(fan.GetSwitchState());
                home.Settle(() => room.Measure(24));
                Assert.False(fan.GetSwitchState());
            }
        }
    }

    /// <summary>
    /// The alarm rule notifies the phone through the cloud's push call, so it shares Api's state.
    /// </summary>
    [Collection("Storage and Api")]
    public class AlarmRuleTests
    {
        [Fact]
        public void ArmedAlarmRunsItsPhaseOnASensorAndRollsBackOnDisarm()
        {
            // Each request body is recorded so the asserts can wait on it with a timeout.
            var pushes = new BlockingCollection<string>();
            var port = ApiTests.FreePort();
            using (var cloud = new HttpListener())
            {
                // A local HttpListener stands in for the cloud, and Api.BaseUrl points the push
                // calls at it.
                cloud.Prefixes.Add("http://127.0.0.1:" + port + "/");
                cloud.Start();
                Api.BaseUrl = "http://127.0.0.1:" + port + "/";
                // The loop answers requests one at a time until the listener is disposed;
                // GetContext then throws and the catch ends the worker.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        for (;;)
                        {
                            var request = cloud.GetContext();
                            // The body is URL-decoded so the asserts can match its JSON and form
                            // fields as plain text.
                            pushes.Add(request.Request.Url.AbsolutePath + "?" + WebUtility.UrlDecode(new StreamReader(request.Request.InputStream).ReadToEnd()));
                            // 204 answers each push with success and no content.
                            request.Response.StatusCode = 204;
                            request.Response.Close();
                        }
                    }
                    catch (Exception) { }
                });
                var panel = new Panel { ID = 2 };
                var hall = new Motion { ID = 9 };
                var siren = new Lamp { ID = 6 };
                // StartDelay of zero lets arming happen at once, so the test only waits for the
                // Armed state.
                var rule = new AlarmTrigger { InputDeviceIDs = { 1, 2, 9 }, StartDelay = TimeSpan.Zero, BeepMobileDeviceId = 77,
                    AlarmPhases = { new AlarmPhase { Name = "Siren", Duration = TimeSpan.FromMinutes(10), PhaseActions = { RuleEngineTests.Sw(On, 6) } } } };
                using (var home = new Home(new TestClock(), panel, hall, siren).Run(rule))
                {
                    string push;
                    // Choosing Away comes from the app and arms the alarm; the following wait
                    // polls until the panel reports Armed.
                    panel.Choose(AlarmMode.Away);
                    Home.Until(() => panel.GetAlarmState() == AlarmState.Armed);

                    // Motion on the armed hall sensor should start the Siren phase at once,
                    // turning the siren on and setting the panel to Active.
                    home.Settle(() => hall.Measure(1));
                    Assert.True(siren.GetSwitchState());
                    Assert.Equal(AlarmState.Active, panel.GetAlarmState());
                    // TryTake waits up to 5000 ms for the push the phase sends.
                    Assert.True(pushes.TryTake(out push, 5000));
                    Assert.StartsWith("/push/0?", push);
                    Assert.Contains("\"p\":\"Siren\"", push);
                    Assert.Contains("\"a\":" + (int)AlarmMessageAction.PhaseActivated, push);
                    // The mobile device ID 77 from BeepMobileDeviceId is carried in the push body.
                    Assert.Contains("mobile-device-ids=[77]", push);

                    // Choosing Home disarms; the phase's actions are rolled back, so the siren
                    // goes off, and a Cancel push follows.
                    home.Settle(() => panel.Choose(AlarmMode.Home));
                    Assert.False(siren.GetSwitchState());
                    Assert.Equal(AlarmState.Disarmed, panel.GetAlarmState());
                    Assert.True(pushes.TryTake(out push, 5000));
                    Assert.Contains("\"a\":" + (int)AlarmMessageAction.Cancel, push);
                }
            }
        }
    }
}

namespace TorsaRex.Tests.Controller
{
    /// <summary>
    /// Measure reports a reading as the State value with a Manual origin, which is how the tests
    /// feed the rules.
    /// </summary>
    class Sensor : Device
    {
        public void Measure(double value) { OnValueChanged(ValueLogType.State, value, ChangeOrigin.Manual); }
    }

    class Window : Sensor, WindowSensor
    {
        /// <summary>
        /// A State of 0 reads as closed; any other value reads as open.
        /// </summary>
        public bool GetWindowState() { return GetValue(ValueLogType.State, 0) != 0; }
    }

    class Anemometer : Sensor, WindSpeedSensor
    {
        public double GetWindSpeed() { return GetValue(ValueLogType.State, 0); }
    }

    class Motion : Sensor, MotionSensor
    {
        public bool GetMotion() { return GetValue(ValueLogType.State, 0) != 0; }
    }

    class Panel : Device, Alarm
    {
        /// <summary>
        /// Each getter reads its own value type, with 0 when none is stored, cast to the enum.
        /// </summary>
        public AlarmMode GetAlarmMode() { return (AlarmMode)(int)GetValue(ValueLogType.AlarmMode, 0); }
        public AlarmState GetAlarmState() { return (AlarmState)(int)GetValue(ValueLogType.AlarmState, 0); }
        public int GetActiveDevicesCount() { return (int)GetValue(ValueLogType.AlarmActiveDeviceCount, 0); }
        public void SetAlarmState(AlarmState state, ChangeOrigin origin) { OnValueChanged(ValueLogType.AlarmState, (int)state, origin); }
        public void SetActiveDevicesCount(int count, ChangeOrigin origin) { OnValueChanged(ValueLogType.AlarmActiveDeviceCount, count, origin); }
        /// <summary>
        /// Choose marks the change with the App origin, unlike SetAlarmState, which takes its
        /// origin from the caller.
        /// </summary>
        public void Choose(AlarmMode mode) { OnValueChanged(ValueLogType.AlarmMode, (int)mode, ChangeOrigin.App); }
    }
}
