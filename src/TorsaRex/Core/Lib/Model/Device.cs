using System;

namespace TorsaRex.Core.Lib.Model
{
    /// <summary>
    /// Specifies an attribute that describes which device variable (value) a property represents.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DeviceVariableAttribute : Attribute
    {
        public DeviceVariableName Name { get; private set; }
        public ValueLogType ValueType { get; private set; }

        /// <summary>
        /// The name must match a public static field of DeviceVariableName exactly, including case.
        /// With no match GetField returns null and this throws NullReferenceException.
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
        private readonly Func<string, object, string> format;

        /// <summary>
        /// The constructor is private, so the static fields below are the only instances.
        /// </summary>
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
        /// Returns the resource key used by the apps. Temperature gives "temperature" whatever the
        /// value. IsOpen gives "isopen_" followed by the value's invariant string in lower case.
        /// </summary>
        public string GetValueFormatKey(object value)
        {
            return this.format(this.name, value);
        }

        /// <summary>
        /// Value format ignores the value, so every reading shares one key.
        /// </summary>
        private static readonly Func<string, object, string> DefaultValueFormat = (name, value) => name.ToLowerInvariant();
        /// <summary>
        /// Enum format appends the value, giving one key per state.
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
        /// Uses the name "State", so its keys are identical to those of State.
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
