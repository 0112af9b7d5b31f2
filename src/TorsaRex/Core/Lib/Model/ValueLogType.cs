namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// What a value log holds. Names are the keys of Device.CurrentValues; numbers are what the
	/// push link and rules JSON carry, so new members go at the end.
	/// </summary>
	public enum ValueLogType
	{
		NA = 0,
		Unknown = 1,
		Empty = 2,
		State = 3,
		SmartRuleUpdate = 4,
		DesiredTemperature = 5,
		Brightness = 6,
		WindSpeed = 7,
		HueValue = 8,
		BlindsSlope = 9,
		RealTemperature = 10,
		Humidity = 11,
		ValveState = 12,
		ManualOverrideUpdate = 13,
		DeviceStatus = 14,
		WindDirection = 15,
		Startup = 16,
		Saturation = 17,
		RainCounter = 18,
		HueDegrees = 19,
		AlarmState = 20,
		WindGust = 21,
		WindDirectionRange = 22,
		WeatherCondition = 23,
		SunshineDuration = 24,
		SnowCounter = 25,
		Raining = 26,
		Pressure = 27,
		OperationMode = 28,
		ForecastTargetTime = 29,
		Cloudiness = 30,
		ButtonHeldState = 31,
		AlarmMode = 32,
		ManualTimeout = 33,
		AlarmActiveDeviceCount = 34,
		ConvectorThermostatFanLevel = 35,
		MinTemperature = 36,
		MaxTemperature = 37,
		Co2 = 38,
	}
}
