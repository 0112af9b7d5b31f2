/*
 * Keeps one installation linked to a push server over TCP for as long as the caller wants it
 * connected. Connect builds a ConnectionState whose background thread opens the socket, queues an
 * identify command ahead of others, hands the socket and the shared CommandQueue to a
 * PushConnection, and then queues a ping after every 30 seconds of quiet until a ping fails or the
 * link closes, after which it retries after a back-off delay. Changes in link state reach callers
 * through ConnectedChanged, and commands from the server are re-raised as CommandReceived with
 * this client as sender.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorsaRex.Core.Lib.Model;
using System.Linq;

namespace TorsaRex.Core.Lib.Push
{
	public class PushClient : IDisposable
	{
		/// <summary>
		/// The logger is one static shared with every PushConnection, so setting it here affects
		/// all clients.
		/// </summary>
		public static ILogger Logger { get { return PushConnection.Logger; } set { PushConnection.Logger = value; } }

		public event EventHandler<CommandReceivedEventArgs> CommandReceived;
		public event EventHandler ConnectedChanged;

		/// <summary>
		/// Milliseconds of quiet on the interrupt event before PingLoop queues another ping.
		/// </summary>
		private const int PingDelay = 30000;

		private readonly long instId;
		private readonly string name;
		private readonly string host;
		private readonly int port;
		private ConnectionState state;
		private CommandQueue queue;
		/// <summary>
		/// Holds the last state reported through ConnectedChanged, so the event fires only on a
		/// real change and not on every Connected or Disconnected raised by the thread.
		/// </summary>
		private bool connected = false;
		private bool disposed;

		public PushClient(long instId, string name, string host, int port, CommandQueue queue)
		{
			this.instId = instId;
			this.name = name;
			this.host = host;
			this.port = port;
			this.queue = queue;
		}

		public bool IsConnected { get { return connected; } }

		public void Connect()
		{
			if (String.IsNullOrEmpty(this.host) || this.port == 0)
				throw new InvalidOperationException("PushClient host or port is not defined");
			// Disconnect clears shouldBeConnected, so Connect may be called again after a
			// Disconnect.
			if (this.state != null && this.state.shouldBeConnected)
				throw new InvalidOperationException("PushClient is already connected");

			// The old state's handlers are removed so it keeps no link back to this client.
			if (this.state != null)
			{
				this.state.Connected -= state_Connected;
				this.state.Disconnected -= state_Disconnected;
			}

			this.state = new ConnectionState(this);
			this.state.Connected += state_Connected;
			this.state.Disconnected += state_Disconnected;
			this.state.Connect();
		}

		public void Disconnect()
		{
			PushConnection.Log(LogLevel.Info, String.Format("PushClient ({0}) disconnecting...", name));
			try
			{
				// ConnectionState.Disconnect blocks until the connection thread has exited; any
				// exception is logged here rather than thrown, so Dispose does not throw from this
				// path.
				if (this.state != null)
					this.state.Disconnect();
			}
			catch (Exception e)
			{
				PushConnection.Log(LogLevel.Error, String.Format("PushClient ({0}) disconnect error: {1}", name, e));
			}
		}

		protected virtual void OnConnectedChanged(EventArgs e)
		{
			PushConnection.Log(LogLevel.Verbose, "PushClient: OnConnectedChanged = " + IsConnected);
			if (ConnectedChanged != null) ConnectedChanged(this, e);
		}

		/// <summary>
		/// Raised on the connection thread, not the caller's thread; events from a state other than
		/// the current one are ignored.
		/// </summary>
		void state_Connected(object sender, EventArgs e)
		{
			if (sender == this.state)
				if (!this.connected)
				{
					this.connected = true;
					OnConnectedChanged(EventArgs.Empty);
				}
		}

		void state_Disconnected(object sender, EventArgs e)
		{
			if (sender == this.state)
				if (this.connected)
				{
					this.connected = false;
					OnConnectedChanged(EventArgs.Empty);
				}
		}

		/// <summary>
		/// Attached to each PushConnection by ConnectionState and run on that connection's receiver
		/// thread; an exception from a subscriber is turned by PushConnection into an error
		/// response to the server.
		/// </summary>
		void connection_CommandReceived(object sender, CommandReceivedEventArgs e)
		{
			if (CommandReceived != null) CommandReceived(this, e);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					this.Disconnect();
				}
				this.disposed = true;
			}
		}

		/// <summary>
		/// Owns one connect-and-retry cycle: its thread, the events that wake it and the current
		/// PushConnection. PushClient.Connect makes a new one each time.
		/// </summary>
		private class ConnectionState : IDisposable
		{
			public event EventHandler Connected;
			public event EventHandler Disconnected;

			/// <summary>
			/// Set and cleared from the caller's thread and read by the connection thread as its
			/// loop condition.
			/// </summary>
			public bool shouldBeConnected;
			/// <summary>
			/// pingFailed and disconnected are set from PushConnection threads and end PingLoop on
			/// its next wake-up.
			/// </summary>
			private bool pingFailed;
			private bool disconnected;
			private PushClient client;
			private PushConnection connection;
			private Thread connectionThread;
			private ManualResetEvent terminate;
			private AutoResetEvent interrupt;
			private BackOff backOff;
			private bool disposed;

			public ConnectionState(PushClient client)
			{
				this.client = client;
				// backOff.Value is the wait between connection attempts, bounded by 10 seconds and
				// 10 minutes with the exponential algorithm.
				this.backOff = new BackOff(TimeSpan.FromSeconds(10), TimeSpan.FromMinutes(10), BackOffAlgorithm.Exponential);
			}

			protected virtual void OnConnected(EventArgs e)
			{
				if (Connected != null) Connected(this, e);
			}

			protected virtual void OnDisconnected(EventArgs e)
			{
				if (Disconnected != null) Disconnected(this, e);
			}

			public void Connect()
			{
				this.shouldBeConnected = true;
				// New events are made on each Connect because Disconnect disposes and nulls them.
				this.terminate = new ManualResetEvent(false);
				this.interrupt = new AutoResetEvent(false);
				this.connectionThread = new Thread(ConnectionThread);
				this.connectionThread.Name = String.Format("PushClient ({0}/{1}) connection thread", client.name, client.instId);
				this.connectionThread.Start();
			}

			public void Disconnect()
			{
				this.shouldBeConnected = false;

				// Null events mean Connect never ran, so there is no thread to stop. terminate
				// wakes the back-off wait and interrupt wakes PingLoop, so Join returns without
				// waiting out either delay.
				if (this.terminate != null && this.interrupt != null)
				{
					this.terminate.Set();
					this.interrupt.Set();
					this.connectionThread.Join();

					this.terminate.Dispose();
					this.interrupt.Dispose();

					this.terminate = null;
					this.interrupt = null;
				}

				// CloseConnection uses client to unsubscribe its handler, so client is cleared
				// only after it.
				CloseConnection();
				this.client = null;
			}

			void connection_CommandSent(object sender, CommandSentEventArgs e)
			{
				// Runs on the PushConnection sender thread; every command's outcome is fed to the
				// back-off, not just pings.
				this.backOff.ReportResult(e.Success);

				// if we didn't received response for ping (or it was error) restart connection
				if (e.Command == "ping" && !e.Success)
				{
					PushConnection.Log(LogLevel.Warning, String.Format("PushClient ({0}/{1}) did receive error response for ping: {2}", client.name, client.instId, e.Error));
					this.pingFailed = true;
					this.interrupt.Set();
				}
			}

			/// <summary>
			/// Raised by PushConnection.Close, including when the server sends disconnect; during a
			/// deliberate Disconnect the flag is false and nothing is signalled.
			/// </summary>
			void connection_Closed(object sender, EventArgs e)
			{
				if (this.shouldBeConnected)
				{
					// we are connected to server, connection close mean we need to reconnect
					this.disconnected = true;
					this.interrupt.Set();
				}
			}

			private void ConnectionThread()
			{
				PushConnection.Log(LogLevel.Verbose, String.Format("{0} enter", Thread.CurrentThread.Name));
				// Reports disconnected before the first attempt; while the client's connected flag
				// is still false this raises no ConnectedChanged.
				OnDisconnected(EventArgs.Empty);

				while (this.shouldBeConnected)
				{
					try
					{
						var tcpClient = new TcpClient();
						PushConnection.Log(LogLevel.Info, String.Format("PushClient ({0}/{1}) connecting to {2}:{3}...", client.name, client.instId, client.host, client.port));
						tcpClient.Connect(client.host, client.port);

						OnConnected(EventArgs.Empty);
						PushConnection.Log(LogLevel.Info, String.Format("PushClient ({0}/{1}, local: {2}) connected", client.name, client.instId, ((IPEndPoint)tcpClient.Client.LocalEndPoint).Address));
						// The local address string is both the localId sent in identify and the id
						// given to the new PushConnection; identify is prepended so it goes ahead
						// of anything already queued.
						var localId = ((IPEndPoint)tcpClient.Client.LocalEndPoint).Address.ToString();

						// prepend or identification command at top of command queue
						client.queue.PrependCommand(client.queue.CreateCommand(client.instId, "identify", new
						{
							instId = client.instId,
							appId = TorsaRex.Core.Lib.Api.SessionID,
							tzOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours,
							localId = localId,

						}));

						// Handlers are attached inside beforeStart so they are in place before the
						// connection's sender and receiver threads start.
						connection = PushConnection.Create(client.instId, client.name, localId, tcpClient, client.queue, (s, args) =>
						{
							var c = (PushConnection)s;
							c.CommandReceived += client.connection_CommandReceived;
							c.CommandSent += connection_CommandSent;
							c.Closed += connection_Closed;
						});

						// ping loop
						PingLoop();
						PushConnection.Log(LogLevel.Verbose, String.Format("PushClient ({0}/{1}, local: {2}) ping loop ended", client.name, client.instId, localId));

					}
					catch (Exception e)
					{
						// Errors after Disconnect began come from the closing socket and are
						// neither logged nor counted as failures.
						if (this.shouldBeConnected)
						{
							PushConnection.Log(LogLevel.Error, String.Format("PushClient ({0}/{1}) connection error: {2}", client.name, client.instId, e));
							this.backOff.ReportFailure();
						}
					}
					finally
					{
						// Runs after every attempt, successful or not, so ConnectedChanged reports
						// false once a live link is lost.
						OnDisconnected(EventArgs.Empty);
					}

					PushConnection.Log(LogLevel.Verbose, String.Format("{0} waiting {1:0.0}s between connection attempts...", Thread.CurrentThread.Name, this.backOff.Value.TotalSeconds));
					// Waiting on terminate lets Disconnect cut the back-off short, after which the
					// loop condition ends the thread.
					this.terminate.WaitOne(this.backOff.Value);
				}

				PushConnection.Log(LogLevel.Verbose, String.Format("{0} exit", Thread.CurrentThread.Name));
			}

			/// <summary>
			/// Blocks the connection thread while a PushConnection is live. Each 30 s timeout with
			/// no interrupt prepends a ping; an interrupt from a failed ping, a closed connection
			/// or Disconnect wakes it to recheck the flags, which are reset first because an
			/// earlier attempt may have left them set.
			/// </summary>
			private void PingLoop()
			{
				try
				{
					this.pingFailed = false;
					this.disconnected = false;

					while (this.shouldBeConnected && !this.pingFailed && !this.disconnected)
					{
						if (!this.interrupt.WaitOne(PingDelay))
							client.queue.PrependCommand(client.queue.CreateCommand(client.instId, "ping", null));
					}
				}
				finally
				{
					// The connection is closed however the loop ends, exceptions included, so the
					// next attempt starts fresh.
					CloseConnection();
				}
			}

			/// <summary>
			/// Handlers come off before Close so the Closed event that Close raises no longer
			/// reaches this state.
			/// </summary>
			private void CloseConnection()
			{
				if (this.connection != null)
				{
					this.connection.CommandReceived -= client.connection_CommandReceived;
					this.connection.CommandSent -= connection_CommandSent;
					this.connection.Closed -= connection_Closed;
					this.connection.Close();
					this.connection = null;
				}
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (!this.disposed)
				{
					if (disposing)
					{
						this.Disconnect();
					}
					this.disposed = true;
				}
			}
		}
	}
}
