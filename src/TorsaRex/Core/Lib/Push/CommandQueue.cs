using System;
using System.Collections.Generic;
using System.Linq;

namespace TorsaRex.Core.Lib.Push
{
	/// <summary>
	/// Commands waiting to go over the push link, shared by all installations' connections. A
	/// command stays queued until its connection removes it (acknowledged or out of attempts).
	/// </summary>
	public class CommandQueue
	{
		public const int DefaultSendCounter = 3;

		public class Command
		{
			public long InstallationId { get; internal set; }
			public string CommandName { get; internal set; }
			public object Params { get; set; }
			public int SendCounter { get; internal set; }
		}

		public class DataChangedEventArgs : EventArgs
		{
			public DataChangedEventArgs(long installationId)
			{
				InstallationId = installationId;
			}

			public long InstallationId { get; private set; }
		}

		public event EventHandler<DataChangedEventArgs> DataChanged;

		private readonly List<Command> commands = new List<Command>();

		public Command CreateCommand(long instId, string name, object parameters)
		{
			return new Command { InstallationId = instId, CommandName = name, Params = parameters, SendCounter = DefaultSendCounter };
		}

		public void AddCommand(Command cmd)
		{
			lock (commands)
				commands.Add(cmd);
			OnDataChanged(cmd.InstallationId);
		}

		public void PrependCommand(Command cmd)
		{
			lock (commands)
				commands.Insert(0, cmd);
			OnDataChanged(cmd.InstallationId);
		}

		/// <summary>
		/// The first command for the installation, left in the queue; null when there is none.
		/// </summary>
		public Command GetNextCommand(long instId)
		{
			lock (commands)
				return commands.FirstOrDefault(c => c.InstallationId == instId);
		}

		public void RemoveCommand(Command cmd)
		{
			lock (commands)
				commands.Remove(cmd);
		}

		public void DecreaseSendCounter(Command cmd)
		{
			lock (commands)
				cmd.SendCounter--;
		}

		private void OnDataChanged(long instId)
		{
			var handler = DataChanged;
			if (handler != null)
				handler(this, new DataChangedEventArgs(instId));
		}
	}
}
