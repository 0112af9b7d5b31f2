using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Actions
{
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class ActionAttribute : System.Attribute
	{
		// Takes an array of allowed output devices
		public System.Type[] OutputDeviceTypes { get; set; }
		/// <summary>
		/// Lists the value types an action of the class may change; subclasses can narrow this per
		/// instance.
		/// </summary>
		public ValueLogType[] AffectedValueLogTypes { get; set; }
	}
}
