/*
 * Holds a device's settings and a store of numeric values, guarded by one lock. The store is kept
 * both as a JSON string and as a parsed dictionary. GetValue and GetValueChanged read through the
 * dictionary, which is parsed from CurrentValues on first use. SetValue writes a value with its
 * OADate stamp and re-serializes the JSON, and OnValueChanged calls SetValue before raising
 * ValueChanged. Assigning CurrentValues discards the parsed dictionary, so the next read parses
 * the new text. DeviceVariableAttribute finds a DeviceVariableName by field name, and
 * DeviceVariableName turns a name and a value into a lower-case key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace TorsaRex.Core.Lib.Model
{
    /// <summary>
    /// A device as the cloud sends it (JSON) and the base of the controller's device classes. A
    /// plain Device answers IsInterface from its Interface name and GetValue from CurrentValues;
    /// a subclass implements the Model interfaces itself and announces changes with OnValueChanged.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Integer form of ManualChangeSetting.TillNextChange, usable wherever an int is expected.
        /// </summary>
        public const int TimeoutUntilNextEvent = (int)ManualChangeSetting.TillNextChange;

        /// <summary>
        /// Shared by every device; while it is null, Log writes nothing.
        /// </summary>
        public static ILogger Logger { get; set; }

        /// <summary>
        /// One lock covers both currentValues and values, so the JSON text and its parsed
        /// dictionary always change together.
        /// </summary>
        private readonly object valuesLock = new object();
        private string currentValues;
        /// <summary>
        /// Parsed form of currentValues. Null means it has not been parsed yet or was discarded by
        /// the CurrentValues setter. Only read through Values while valuesLock is held.
        /// </summary>
        private Dictionary<string, double> values;
        private string iface;

        public long ID { get; set; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string Model { get; set; }
        public DeviceType Type { get; set; }
        public DeviceIcon Icon { get; set; }
        public DeviceStatus Status { get; set; }
        public DeviceVisibility Visibility { get; set; }
        public int ManualChangeTimeout { get; set; }
        public string ZoneName { get; set; }
        public Zone Zone { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        /// <summary>
        /// Set by SetValue to the same OADate stamp it writes under the "_LastUpdate" key.
        /// </summary>
        public double CurrentValuesChanged2 { get; set; }

        /// <summary>
        /// Name of the Model interface the device is shown as; a device class that sets none
        /// gives its first Model interface.
        /// </summary>
        public string Interface
        {
            // Only interfaces in Device's own namespace count, so a plain Device with no name
            // assigned gives null.
            get { return iface ?? GetType().GetInterfaces().Where(i => i.Namespace == typeof(Device).Namespace).Select(i => i.Name).FirstOrDefault(); }
            set { iface = value; }
        }

        /// <summary>
        /// JSON of a ValueLogType name to value dictionary, with "&lt;Name&gt;_LastUpdate" OADate stamps.
        /// </summary>
        public string CurrentValues
        {
            get { lock (valuesLock) return currentValues; }
            // Dropping the dictionary makes the next GetValue parse the new text instead of
            // returning old values.
            set { lock (valuesLock) { currentValues = value; values = null; } }
        }

        /// <summary>
        /// Kept as the OperationMode value; only a change is announced.
        /// </summary>
        [JsonIgnore]
        public DeviceOperationMode OperationMode
        {
            // A missing value reads as 0, cast to the enum.
            get { return (DeviceOperationMode)(int)GetValue(ValueLogType.OperationMode, 0); }
            // Because of the compare, writing the current mode neither refreshes its "_LastUpdate"
            // stamp nor raises ValueChanged. Every change is reported with origin SmartRule.
            set { if (OperationMode != value) OnValueChanged(ValueLogType.OperationMode, (int)value, ChangeOrigin.SmartRule); }
        }

        [JsonIgnore]
        public DateTime ManualTimeout
        {
            // With no stored value, 0 is passed to Utils.UtcFromOADate.
            get { return Utils.UtcFromOADate(GetValue(ValueLogType.ManualTimeout, 0)); }
            // Unlike OperationMode there is no compare, so every assignment stores the value's
            // OADate as given and raises ValueChanged.
            set { OnValueChanged(ValueLogType.ManualTimeout, value.ToOADate(), ChangeOrigin.SmartRule); }
        }

        /// <summary>
        /// Raised only from OnValueChanged; SetValue and the CurrentValues setter change values
        /// without raising it.
        /// </summary>
        public event EventHandler<ValueLogEventArgs> ValueChanged;

        private Dictionary<string, double> Values
        {
            // Callers must hold valuesLock. Null or empty text, or JSON that deserializes to null,
            // gives an empty dictionary. Text that is not valid JSON makes the parse throw out of
            // the calling method.
            get
            {
                if (values == null)
                    values = (string.IsNullOrEmpty(currentValues) ? null : JsonConvert.DeserializeObject<Dictionary<string, double>>(currentValues)) ?? new Dictionary<string, double>();
                return values;
            }
        }

        /// <summary>
        /// Keys are enum names from ToString; for example, ValueLogType.OperationMode looks up
        /// "OperationMode". An absent key returns defaultValue.
        /// </summary>
        public double GetValue(ValueLogType type, double defaultValue)
        {
            double value;
            lock (valuesLock)
                return Values.TryGetValue(type.ToString(), out value) ? value : defaultValue;
        }

        /// <summary>
        /// The stamp sits beside the value under "&lt;name&gt;_LastUpdate", for example
        /// "OperationMode_LastUpdate". Returns null when the value was never stamped.
        /// </summary>
        public DateTime? GetValueChanged(ValueLogType type)
        {
            double stamp;
            lock (valuesLock)
                return Values.TryGetValue(type + "_LastUpdate", out stamp) ? Utils.UtcFromOADate(stamp) : (DateTime?)null;
        }

        /// <summary>
        /// Stores a value and its change time, as the cloud keeps it; raises no event.
        /// </summary>
        public void SetValue(ValueLogType type, double value)
        {
            lock (valuesLock)
            {
                // One timestamp serves both the value's stamp and CurrentValuesChanged2, so the
                // two always match.
                var now = DateTime.UtcNow.ToOADate();
                // The Values getter parses the existing JSON first, so other stored values and
                // stamps are kept.
                Values[type.ToString()] = value;
                Values[type + "_LastUpdate"] = now;
                // Writes the field directly rather than through the CurrentValues setter, which
                // would discard the dictionary just updated. Reading the values field is valid
                // here because the Values getter above has filled it.
                currentValues = JsonConvert.SerializeObject(values);
                CurrentValuesChanged2 = now;
            }
        }

        /// <summary>
        /// Stores before raising, so handlers that call GetValue already see the new value.
        /// SetValue releases the lock before the event, so handlers do not run under valuesLock.
        /// The event's Time is a separate DateTime.UtcNow reading, so it can differ slightly from
        /// the stored stamp.
        /// </summary>
        public virtual void OnValueChanged(ValueLogType type, double value, ChangeOrigin origin)
        {
            SetValue(type, value);
            // Copying the delegate means a handler removed between the check and the call cannot
            // cause a null invocation.
            var handler = ValueChanged;
            if (handler != null)
                handler(this, new ValueLogEventArgs { ValueLog = new ValueLog { Type = type, Time = DateTime.UtcNow, Value = value, Device = this }, Origin = origin });
        }

        /// <summary>
        /// True when the device implements the type, or its Interface names it or an interface
        /// derived from it.
        /// </summary>
        public bool IsInterface(Type type)
        {
            // The Interface name is looked up as a type in Device's assembly and namespace; an
            // unknown name leaves named null.
            var named = string.IsNullOrEmpty(Interface) ? null : typeof(Device).Assembly.GetType(typeof(Device).Namespace + "." + Interface);
            // Example: if Interface names an interface that extends the requested one,
            // IsAssignableFrom is true even though the object itself does not implement it.
            return type.IsInstanceOfType(this) || (named != null && type.IsAssignableFrom(named));
        }

        public bool IsInterface(params Type[] types)
        {
            // True when at least one type matches; an empty list gives false.
            return types.Any(IsInterface);
        }

        public T GetProperty<T>(string name, T defaultValue)
        {
            string value;
            // A null Properties or a missing key returns the default without creating the
            // dictionary.
            if (Properties == null || !Properties.TryGetValue(name, out value))
                return defaultValue;
            try
            {
                // Invariant culture makes "1.5" parse the same on every locale. Only a
                // FormatException falls back to the default.
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        public IDictionary<string, string> GetProperties()
        {
            // Creates and keeps an empty dictionary on first call, so the result is never null and
            // additions to it stay on the device.
            return Properties ?? (Properties = new Dictionary<string, string>());
        }

        /// <summary>
        /// Takes the given properties; true when any of them differs from what the device had.
        /// </summary>
        public bool SetProperties(IDictionary<string, string> properties)
        {
            // GetProperties guarantees that old is not null.
            var old = GetProperties();
            // The count check catches removed keys, and the per-key check catches new or changed
            // values. For example, old {a:"1"} and new {a:"2"} have equal counts but differ at a,
            // so changed is true.
            bool changed = properties.Count != old.Count || properties.Any(p => { string v; return !old.TryGetValue(p.Key, out v) || v != p.Value; });
            // Copies the entries, so later edits to the caller's dictionary do not reach the
            // device.
            Properties = new Dictionary<string, string>(properties);
            return changed;
        }

        /// <summary>
        /// Each message is prefixed with the device Name.
        /// </summary>
        public void Log(LogLevel level, string msg)
        {
            var logger = Logger;
            if (logger != null)
                logger.Log(level, Name + ": " + msg);
        }

        /// <summary>
        /// A base device has nothing to refresh and reports true; subclasses override this.
        /// </summary>
        public virtual bool Update()
        {
            return true;
        }

        /// <summary>
        /// Writes the device's settings as attributes of its element and lists it under the zone.
        /// </summary>
        public virtual void Serialize(XmlElement device, XmlElement rootZone)
        {
            // Numbers and enums go through Utils.ToInvariantString, with enums written as their
            // integer values. Null strings become empty attributes.
            device.SetAttribute("ID", Utils.ToInvariantString(ID));
            device.SetAttribute("SerialNumber", SerialNumber ?? "");
            device.SetAttribute("Name", Name ?? "");
            device.SetAttribute("Model", Model ?? "");
            device.SetAttribute("Icon", Utils.ToInvariantString((int)Icon));
            // Uses the Interface getter, so an unset name is written as the derived interface
            // name, or empty when there is none.
            device.SetAttribute("Interface", Interface ?? "");
            device.SetAttribute("Type", Utils.ToInvariantString((int)Type));
            device.SetAttribute("Visibility", Utils.ToInvariantString((int)Visibility));
            device.SetAttribute("ManualChangeTimeout", Utils.ToInvariantString(ManualChangeTimeout));
            // The zone element gets only a Device child carrying the same ID.
            var zoneDevice = (XmlElement)rootZone.AppendChild(rootZone.OwnerDocument.CreateElement("Device"));
            zoneDevice.SetAttribute("ID", Utils.ToInvariantString(ID));
        }
    }

    /// <summary>
    /// Specifies an attribute that describes which device variable (value) a property represents.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class DeviceVariableAttribute : Attribute
    {
        /// <summary>
        /// The DeviceVariableName instance found by the constructor, not the string passed in.
        /// </summary>
        public DeviceVariableName Name { get; private set; }
        public ValueLogType ValueType { get; private set; }

        /// <summary>
        /// name must match a public static field of DeviceVariableName, such as "Brightness".
        /// Otherwise GetField returns null and the lookup throws when the attribute is constructed.
        /// </summary>
        public DeviceVariableAttribute(string name, ValueLogType valueType)
        {
            // Converts the string to a FieldInfo via Reflection
            Name = (DeviceVariableName)typeof(DeviceVariableName)
                                .GetField(name,System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                                .GetValue(null);
            ValueType = valueType;
        }
    }

    // this value are used by the apps as Language resource keys
    public sealed class DeviceVariableName
    {
        private readonly string name;
        /// <summary>
        /// Builds the resource key from the name and a value.
        /// </summary>
        private readonly Func<string, object, string> format;

        private DeviceVariableName(string name, Func<string, object, string> format)
        {
            this.name = name;
            this.format = format;
        }

        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Example: Brightness gives "brightness" for any value. IsOpen with value v gives
        /// "isopen_" followed by the lower-cased invariant text of v.
        /// </summary>
        public string GetValueFormatKey(object value)
        {
            return this.format(this.name, value);
        }

        /// <summary>
        /// Ignores the value, so one key serves every reading.
        /// </summary>
        private static readonly Func<string, object, string> DefaultValueFormat = (name, value) => name.ToLowerInvariant();
        /// <summary>
        /// Appends the value, so each state gets its own key.
        /// </summary>
        private static readonly Func<string, object, string> DefaultEnumFormat = (name, value) => name.ToLowerInvariant() + "_" + Utils.ToInvariantString(value).ToLowerInvariant();

        public static readonly DeviceVariableName IsTilted = new DeviceVariableName("IsTilted", DefaultEnumFormat);
        public static readonly DeviceVariableName IsMotion = new DeviceVariableName("IsMotion", DefaultEnumFormat);
        public static readonly DeviceVariableName Brightness = new DeviceVariableName("Brightness", DefaultValueFormat);
        public static readonly DeviceVariableName IsOpen = new DeviceVariableName("IsOpen", DefaultEnumFormat);
        public static readonly DeviceVariableName FloodState = new DeviceVariableName("FloodState", DefaultEnumFormat);
        public static readonly DeviceVariableName IsSmoke = new DeviceVariableName("IsSmoke", DefaultEnumFormat);
        public static readonly DeviceVariableName Temperature = new DeviceVariableName("Temperature", DefaultValueFormat);
        public static readonly DeviceVariableName WindSpeed = new DeviceVariableName("WindSpeed", DefaultValueFormat);
        public static readonly DeviceVariableName Humidity = new DeviceVariableName("Humidity", DefaultValueFormat);
        public static readonly DeviceVariableName IsRaining = new DeviceVariableName("IsRaining", DefaultEnumFormat);
        public static readonly DeviceVariableName RainCounter = new DeviceVariableName("RainCounter", DefaultValueFormat);
        public static readonly DeviceVariableName WindDirection = new DeviceVariableName("WindDirection", DefaultValueFormat);
        public static readonly DeviceVariableName WindDirectionRange = new DeviceVariableName("WindDirectionRange", DefaultValueFormat);
        public static readonly DeviceVariableName SunshineDuration = new DeviceVariableName("SunshineDuration", DefaultValueFormat);
        public static readonly DeviceVariableName State = new DeviceVariableName("State", DefaultEnumFormat);
        /// <summary>
        /// Built from the name "State", so it produces the same keys as State.
        /// </summary>
        public static readonly DeviceVariableName SensorState = new DeviceVariableName("State", DefaultEnumFormat);

        public static readonly DeviceVariableName Level = new DeviceVariableName("Level", DefaultValueFormat);
        public static readonly DeviceVariableName DesiredTemperature = new DeviceVariableName("DesiredTemperature", DefaultValueFormat);
        public static readonly DeviceVariableName SlopeLevel = new DeviceVariableName("SlopeLevel", DefaultValueFormat);
        
        public static readonly DeviceVariableName Color = new DeviceVariableName("Color", DefaultValueFormat);

        public static readonly DeviceVariableName AlarmMode = new DeviceVariableName("AlarmMode", DefaultEnumFormat);
        public static readonly DeviceVariableName AlarmState = new DeviceVariableName("AlarmState", DefaultEnumFormat);

        public static readonly DeviceVariableName ActiveDevicesCount = new DeviceVariableName("ActiveDevicesCount", DefaultValueFormat);

        public static readonly DeviceVariableName Co2 = new DeviceVariableName("Co2", DefaultValueFormat);
        public static readonly DeviceVariableName Pressure = new DeviceVariableName("Pressure", DefaultValueFormat);
        public static readonly DeviceVariableName Noise = new DeviceVariableName("Noise", DefaultValueFormat);
        public static readonly DeviceVariableName WeatherCondition = new DeviceVariableName("WeatherCondition", DefaultValueFormat);
        public static readonly DeviceVariableName WindGust = new DeviceVariableName("WindGust", DefaultValueFormat);
        public static readonly DeviceVariableName Cloudiness = new DeviceVariableName("Cloudiness", DefaultValueFormat);
        public static readonly DeviceVariableName ForecastTargetTime = new DeviceVariableName("ForecastTargetTime", DefaultValueFormat);
        public static readonly DeviceVariableName SnowCounter = new DeviceVariableName("SnowCounter", DefaultValueFormat);
        public static readonly DeviceVariableName ValveState = new DeviceVariableName("ValveState", DefaultValueFormat);
        public static readonly DeviceVariableName HeldState = new DeviceVariableName("HeldState", DefaultEnumFormat);

        public static readonly DeviceVariableName Saturation = new DeviceVariableName("Saturation", DefaultValueFormat);
        /// <summary>
        /// value in degrees (between 0-359)
        /// </summary>
        public static readonly DeviceVariableName HueDegrees = new DeviceVariableName("HueDegrees", DefaultValueFormat);


    }
}
