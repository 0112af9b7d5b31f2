using Newtonsoft.Json.Linq;

namespace TorsaRex.Core.Lib.Push
{
	/// <summary>
	/// Builds a push frame: an array of {"cmd", "params"} objects; params is null when not given.
	/// </summary>
	public static class Builder
	{
		public static JArray Build(string cmd, object parameters)
		{
			return Build(new[] { cmd }, new[] { parameters });
		}

		public static JArray Build(string[] cmds, object[] parameters)
		{
			var frame = new JArray();
			for (int i = 0; i < cmds.Length; i++)
				frame.Add(new JObject(new JProperty("cmd", cmds[i]), new JProperty("params", parameters[i] == null ? JValue.CreateNull() : JToken.FromObject(parameters[i]))));
			return frame;
		}
	}
}
