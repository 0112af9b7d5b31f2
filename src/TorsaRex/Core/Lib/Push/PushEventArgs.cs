using System;
using Newtonsoft.Json.Linq;

namespace TorsaRex.Core.Lib.Push
{
	/// <summary>
	/// A handler that acts on the command sets Handled, and Failed with Error when it could not.
	/// </summary>
	public class CommandReceivedEventArgs : EventArgs
	{
		public CommandReceivedEventArgs(long installationId, string command, JObject parameters)
		{
			InstallationId = installationId;
			Command = command;
			Params = parameters;
		}

		public long InstallationId { get; private set; }
		public string Command { get; private set; }
		public JObject Params { get; private set; }
		public bool Handled { get; set; }
		public bool Failed { get; set; }
		public string Error { get; set; }
	}

	public class CommandSentEventArgs : EventArgs
	{
		public CommandSentEventArgs(string command, bool success, string error)
		{
			Command = command;
			Success = success;
			Error = error;
		}

		public string Command { get; private set; }
		public bool Success { get; private set; }
		public string Error { get; private set; }
	}

	public class PingReceivedEventArgs : EventArgs
	{
		public PingReceivedEventArgs(long installationId)
		{
			InstallationId = installationId;
		}

		public long InstallationId { get; private set; }
	}

	/// <summary>
	/// The handler reads the client's identify params and fills in the installation, or sets
	/// Failed and Error to refuse it.
	/// </summary>
	public class IdentifyEventArgs : EventArgs
	{
		public IdentifyEventArgs(string command, JObject parameters)
		{
			Command = command;
			Params = parameters;
		}

		public string Command { get; private set; }
		public JObject Params { get; private set; }
		public long InstallationId { get; set; }
		public long InstallationId_Old { get; set; }
		public string InstallationName { get; set; }
		public string InstallationName_Old { get; set; }
		public bool Failed { get; set; }
		public string Error { get; set; }
	}
}
