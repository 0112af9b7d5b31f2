/*
 * Checks the Device model from both sides. A device parsed from the cloud's installation JSON
 * answers through its interface name, typed properties and DeviceProperties lookups. A device
 * subclass that implements an interface announces each change through ValueChanged and serialises,
 * so that parsing the JSON back gives the same values. IsInterface is also checked against
 * interfaces that the named one extends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.Model;
using Xunit;

namespace TorsaRex.Tests
{
    public class DeviceTests
    {
        // An installation as the cloud sends it: CurrentValues is a JSON string keyed by ValueLogType names.
        const string InstallationJson = @"{""ID"":1,""Name"":""Home"",""CoreStatus"":0,""Devices"":[
            {""ID"":7,""Name"":""Living room"",""Interface"":""Thermostat"",""Icon"":9,""Type"":1,""Visibility"":7,""ManualChangeTimeout"":-2,
             ""CurrentValues"":""{\""RealTemperature\"":21.5,\""RealTemperature_LastUpdate\"":45000.5,\""OperationMode\"":1}"",""CurrentValuesChanged2"":45000.5},
            {""ID"":8,""Name"":""Terrace"",""Interface"":""AdvancedBlinds""},
            {""ID"":9,""Name"":""Alarm"",""Interface"":""Alarm"",""CurrentValues"":""{\""AlarmState\"":3}""}]}";

        /// <summary>
        /// Returns the resource key itself, so the test can see which key FormatValue asked for.
        /// </summary>
        class KeyPlatform : IPlatform
        {
            public string GetString(string id, params object[] args) { return id; }
        }

        [Fact]
        public void DeviceReadFromCloudJsonAnswersThroughDeviceProperties()
        {
            // CurrentValues stays a string inside the JSON. The assertions below reach its values
            // through the device, so the model parses that inner JSON itself.
            var devices = JsonConvert.DeserializeObject<Installation>(InstallationJson).Devices.ToDictionary(d => d.ID);
            var thermostat = devices[7];

            Assert.True(thermostat.IsInterface(typeof(Thermostat)));
            Assert.False(thermostat.IsInterface(typeof(Switch)));
            Assert.Equal(21.5, DeviceProperties.GetProperty(thermostat.Interface, "Temperature").GetValue(thermostat));
            // A value the cloud did not send reads as the default.
            Assert.Equal(0, DeviceProperties.GetProperty(thermostat.Interface, "Humidity").GetValue(thermostat));
            Assert.Equal(DeviceOperationMode.Manual, thermostat.OperationMode);
            // A value type with a _LastUpdate entry gives a UTC DateTime. A type without one, such
            // as DesiredTemperature here, gives null.
            Assert.Equal(DateTimeKind.Utc, thermostat.GetValueChanged(ValueLogType.RealTemperature).Value.Kind);
            Assert.Null(thermostat.GetValueChanged(ValueLogType.DesiredTemperature));
            Assert.Equal(DeviceIcon.Thermostat, thermostat.Icon);
            Assert.True(thermostat.Visibility.HasFlag(DeviceVisibility.FlagInsertToDashboard));

            // Enum variables come back as their enum and format under the resource key of their name.
            var alarmState = DeviceProperties.GetProperty("Alarm", "AlarmState");
            Assert.Equal(AlarmState.Active, alarmState.GetValue(devices[9]));
            Assert.Equal("device_variable_format_alarmstate_active", alarmState.FormatValue(new KeyPlatform(), devices[9]));
        }

        [Fact]
        public void InterfaceNameAnswersForTheInterfacesItExtends()
        {
            var blinds = JsonConvert.DeserializeObject<Device>(@"{""ID"":8,""Interface"":""AdvancedBlinds""}");

            Assert.True(blinds.IsInterface(typeof(Blinds)));
            Assert.True(blinds.IsInterface(typeof(Switch), typeof(AdvancedBlinds)));
            Assert.False(blinds.IsInterface(typeof(Switch), typeof(Thermostat)));
            // A Device with no Interface set answers false rather than throwing.
            Assert.False(new Device().IsInterface(typeof(Switch)));
        }

        /// <summary>
        /// No Interface is set on this device by hand, yet it reads as "Switch", the interface it
        /// implements. Its setter goes through OnValueChanged, which stores the value and raises
        /// ValueChanged.
        /// </summary>
        class Relay : Device, Switch
        {
            public bool GetSwitchState() { return GetValue(ValueLogType.State, 0) != 0; }
            public void SetSwitchState(bool state, ChangeOrigin origin) { OnValueChanged(ValueLogType.State, state ? 1 : 0, origin); }
        }

        [Fact]
        public void ControllerDeviceAnnouncesAndKeepsItsChanges()
        {
            var relay = new Relay { ID = 3 };
            var changes = new List<ValueLogEventArgs>();
            relay.ValueChanged += (s, e) => changes.Add(e);

            relay.SetSwitchState(true, ChangeOrigin.App);
            // Setting OperationMode is announced as a change of its own value type, and it comes
            // second in the list.
            relay.OperationMode = DeviceOperationMode.ManualOnly;

            Assert.Equal("Switch", relay.Interface);
            Assert.True(relay.IsInterface(typeof(Switch)));
            Assert.Equal(true, DeviceProperties.GetProperty(relay.Interface, "State").GetValue(relay));
            Assert.Equal(new[] { ValueLogType.State, ValueLogType.OperationMode }, changes.Select(c => c.ValueLog.Type));
            Assert.Same(relay, changes[0].ValueLog.Device);
            Assert.Equal(ChangeOrigin.App, changes[0].Origin);
            // What it announced is what it sends: the phone reads the same values from its JSON.
            var sent = JsonConvert.DeserializeObject<Device>(JsonConvert.SerializeObject(relay));
            // The serialised JSON carries the stored values and their change times, not only the
            // interface.
            Assert.Equal(1, sent.GetValue(ValueLogType.State, 0));
            Assert.Equal(DeviceOperationMode.ManualOnly, sent.OperationMode);
            Assert.NotNull(sent.GetValueChanged(ValueLogType.State));
        }
    }
}
