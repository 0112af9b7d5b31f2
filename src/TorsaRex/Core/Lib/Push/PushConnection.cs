/*
 * Carries commands for one installation over an open TCP socket using two threads. The sender
 * thread takes this installation's commands from the shared CommandQueue, writes them and, for
 * anything other than a response, waits for the server's matching response, resending after 10
 * seconds until the command's send counter runs out. The receiver thread reads JSON commands into
 * ProcessCommand, which completes the pending request, ends the connection on disconnect, or
 * raises CommandReceived and queues a response. The threads meet through currentCommand under
 * cmdLock and the interrupt event, which queue changes also set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.Push
{
	internal class PushConnection : IDisposable
	{
		/// <summary>
		/// One logger for all connections, also set through PushClient.Logger; Log drops messages
		/// while it is null.
		/// </summary>
		public static ILogger Logger;

		public static void Log(LogLevel level, string msg)
		{
			if (Logger != null)
				Logger.Log(level, msg);
		}

		public string InstallationLocalId { get; private set; }
		public long InstallationId { get; private set; }
		public string InstallationName { get; private set; }
		internal TcpClient Client { get; private set; }

		internal event EventHandler<CommandReceivedEventArgs> CommandReceived;
		internal event EventHandler<CommandSentEventArgs> CommandSent;
		internal event EventHandler Closed;

		/// <summary>
		/// Milliseconds the sender waits for a response before sending a command again; also its
		/// idle wait when nothing is queued.
		/// </summary>
		private const int ResendTimeout = 10 * 1000; // 10s

		/// <summary>
		/// Guards currentCommand, which the sender sets to the request awaiting a response and the
		/// receiver clears when that response arrives; responseStatus and responseError are written
		/// just before the clear and read by the sender after it sees null.
		/// </summary>
		private readonly object cmdLock = new object();
		private CommandQueue queue;
		private ComunicationContext context;
		private bool shouldBeConnected;
		private CommandQueue.Command currentCommand;
		private bool responseStatus;
		private string responseError;

		private Thread senderThread;
		private Thread receiverThread;
		private ManualResetEvent terminate;
		private AutoResetEvent interrupt;
		private bool disposed;
		/// <summary>
		/// 0 until Close starts, then 1, so Close runs once even when the receiver thread and the
		/// owner call it at the same time.
		/// </summary>
		private int closeStarted;

		/// <summary>
		/// beforeStart receives the new connection before either thread runs, so handlers it
		/// attaches see every event.
		/// </summary>
		public static PushConnection Create(long installId, string name, string installationLocalId, TcpClient client, CommandQueue queue, EventHandler beforeStart)
		{
			var connection = new PushConnection(installId, name, installationLocalId, client, queue);
			if (beforeStart != null) beforeStart(connection, EventArgs.Empty);
			connection.Initialization();
			return connection;
		}

		private PushConnection(long installId, string name, string installationLocalId, TcpClient client, CommandQueue queue)
		{
			this.InstallationLocalId = installationLocalId;
			this.InstallationId = installId;
			this.InstallationName = name;

			this.Client = client;
			this.queue = queue;

			this.shouldBeConnected = true;
			// Threads are only created here; Initialization starts them.
			this.context = new ComunicationContext(client.GetStream());
			this.terminate = new ManualResetEvent(false);
			this.interrupt = new AutoResetEvent(false);
			this.senderThread = new Thread(SenderThread);
			this.senderThread.Name = String.Format("PushConnection ({0}, {1}) sender thread", installId, name);

			this.receiverThread = new Thread(ReceiverThread);
			this.receiverThread.Name = String.Format("PushConnection ({0}, {1}) receiver thread", installId, name);

		}

		private void Initialization()
		{
			Log(LogLevel.Info, String.Format("PUSH: ({0}, {1}, {2}) initialization...", InstallationId, InstallationName, Client.Client.RemoteEndPoint));

			senderThread.Start();
			receiverThread.Start();
			queue.DataChanged += queue_DataChanged;
		}

		public void Close()
		{
			// Later calls, such as the owner's CloseConnection after a server disconnect, return
			// at once and raise no second Closed.
			if (Interlocked.Exchange(ref this.closeStarted, 1) != 0)
				return;
			Log(LogLevel.Info, String.Format("PUSH: ({0}, {1}) closing...", InstallationId, InstallationName));
			try
			{
				this.shouldBeConnected = false;

				queue.DataChanged -= queue_DataChanged;

				// Stream and socket are closed before the joins so a thread blocked on them fails
				// out instead of holding the join.
				context.Dispose();
				Client.Close();

				if (this.terminate != null && this.interrupt != null)
				{
					this.terminate.Set();
					this.interrupt.Set();

					// if current thread is one of two closing threads, don't join because it could fail (join current thread produce exception)
					if (Thread.CurrentThread != this.senderThread) this.senderThread.Join();
					if (Thread.CurrentThread != this.receiverThread) this.receiverThread.Join();

					this.terminate.Dispose();
					this.interrupt.Dispose();

					this.terminate = null;
					this.interrupt = null;
				}
			}
			catch (Exception e)
			{
				Log(LogLevel.Warning, String.Format("PUSH: closing error: {0}", e));
			}
			finally
			{
				// Closed is raised even when closing throws.
				OnClosed(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The queue reports changes for every installation; only this installation's changes wake
		/// the sender.
		/// </summary>
		private void queue_DataChanged(object sender, CommandQueue.DataChangedEventArgs e)
		{
			if (e.InstallationId == InstallationId)
				this.interrupt.Set();
		}

		/// <summary>
		/// Returns false only for disconnect, which makes the receiver close the connection. A
		/// response clears the pending request only when its cmd equals that request's name; any
		/// other response is dropped. Every other command gets a response prepended so it goes out
		/// ahead of queued requests: ok or error from the handler, or Unhandled command when no
		/// handler set Handled.
		/// </summary>
		private bool ProcessCommand(string cmd, JObject Params)
		{
			LogPushCommand(false, cmd, Params);
			if (cmd == "disconnect")
				return false;

			if (cmd == "response")
			{
				var cmdName = (string)Params["cmd"];
				lock (this.cmdLock)
				{
					if (this.currentCommand != null && cmdName == this.currentCommand.CommandName)
					{
						this.currentCommand = null;
						responseStatus = (string)Params["status"] == "ok";
						responseError = (string)Params["error"];
						// Wakes the sender from its one-second wait so it sees the answer at once.
						this.interrupt.Set();
					}
				}
				return true; // don't call user commands received for responses
			}

			var recived = new CommandReceivedEventArgs(InstallationId, cmd, Params);
			OnCommandReceived(recived);

			var response = queue.CreateCommand(InstallationId, "response", null);
			if (recived.Handled)
			{
				response.Params = new { cmd = cmd, status = recived.Failed ? "error" : "ok", error = recived.Error };
			}
			else
			{
				// received unknown command, send error response
				response.Params = new { cmd = cmd, status = "error", error = "Unhandled command" };
			}
			queue.PrependCommand(response);

			return true; // continue
		}


		/// <summary>
		/// Writes one verbose line per command; value types are shown through the ValueLogType enum
		/// and valueCompact puts each entry on its own line.
		/// </summary>
		private static void LogPushCommand(bool sending, string c, JObject p)
		{
			var what = sending ? "Sending" : "Received";
			if (c == "response")
			{
				Log(LogLevel.Verbose, String.Format("PUSH: {0}: {1} to {2} ({3})",
								what, c, p["cmd"], p["status"] + ((string)p["status"] == "error" ? ": " + p["error"] : "")));
			}
			else if (c == "value")
			{
				Log(LogLevel.Verbose, String.Format("PUSH: {0}: {1} ({2}/{3}={4})",
								what, c, p["device"], (ValueLogType)(int)p["type"], p["value"]));
			}
			else if (c == "valueCompact")
			{
				Log(LogLevel.Verbose, String.Format("PUSH: {0}: {1}:\n{2}",
								what, c, String.Join("\n", p["compact"].ToObject<List<JObject>>()
									.Select(a => string.Format("{0}/{1}={2}", a["device"], (ValueLogType)(int)a["type"], a["value"])))));
			}
			else if (c == "control")
			{
				Log(LogLevel.Verbose, String.Format("PUSH: {0}: {1}: {2}/{3}({4})",
								what, c, p["device"], p["method"], String.Join(", ", p["args"])));
			}
			else
			{
				if (p == null)
					Log(LogLevel.Verbose, String.Format("PUSH: {0}: {1}", what, c));
				else
					Log(LogLevel.Verbose, String.Format("PUSH: {0}: {1}, params = {2}", what, c, p));
			}
		}

		/// <summary>
		/// A handler exception becomes a handled, failed command with the exception message as
		/// error, so ProcessCommand still answers the server with an error response.
		/// </summary>
		protected virtual void OnCommandReceived(CommandReceivedEventArgs e)
		{
			try
			{
				if (CommandReceived != null)
					CommandReceived(this, e);
			}
			catch (Exception exc)
			{
				e.Handled = true;
				e.Failed = true;
				e.Error = exc.Message ?? exc.GetType().Name;
			}
		}

		/// <summary>
		/// Handler exceptions are swallowed here and in OnClosed so they cannot reach the sender
		/// thread's error handling or stop Close from finishing.
		/// </summary>
		protected virtual void OnCommandSent(CommandSentEventArgs e)
		{
			try
			{
				if (CommandSent != null)
					CommandSent(this, e);
			}
			catch
			{
			}
		}

		protected virtual void OnClosed(EventArgs e)
		{
			try
			{
				if (Closed != null)
					Closed(this, e);
			}
			catch
			{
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
					Close();
				}
				this.disposed = true;
			}
		}

		/// <summary>
		/// Runs until Close. resendCmd is the request written and awaiting its response, and
		/// waitResponseTimer measures the time since it was written.
		/// </summary>
		private void SenderThread()
		{
			Log(LogLevel.Verbose, String.Format("{0} enter", Thread.CurrentThread.Name));
			CommandQueue.Command resendCmd = null;
			Stopwatch waitResponseTimer = null;

			while (shouldBeConnected)
			{
				try
				{
					CommandQueue.Command cmd = queue.GetNextCommand(InstallationId);

					// While a request awaits its response, each pass checks in turn: socket gone,
					// timeout passed, response arrived, or a queued response that may go out
					// meanwhile.
					if (resendCmd != null)
					{
						// still connected
						if (!Client.Connected)
						{
							// The command was not removed, so it stays queued and is fetched
							// again.
							resendCmd = null;
							continue;
						}

						// check resend timeout
						if (waitResponseTimer.ElapsedMilliseconds > ResendTimeout)
						{
							// Leaving the command queued lets GetNextCommand return it for another
							// send. For example, with a send counter of 3 and each
							// DecreaseSendCounter lowering it by one, three sends 10 s apart bring
							// it to 0 and the next pass discards it; no warning follows the last
							// send because the counter is already 0.
							if (resendCmd.SendCounter > 0)
								Log(LogLevel.Warning, String.Format("PUSH: Didn't received response for {0}, resending...", resendCmd.CommandName));
							resendCmd = null;
							continue;
						}

						// check response received
						bool received;
						// The receiver nulls currentCommand when the matching response arrives, so
						// null means this request was answered.
						lock (cmdLock)
							received = (this.currentCommand == null);
						if (received)
						{
							queue.RemoveCommand(resendCmd);
							OnCommandSent(new CommandSentEventArgs(resendCmd.CommandName, responseStatus, responseError));
							resendCmd = null;
							continue;
						}

						// a response for some request is sent right away (queue is prepending)
						if (cmd == null || cmd.CommandName != "response")
						{
							// block until timeout
							interrupt.WaitOne(1000);
							// The one-second wait ends early on a response or a queue change, and
							// the checks above run again.
							continue; // check response
						}
					}

					if (cmd != null)
					{
						// Only responses go out without waiting for a reply; ping and identify,
						// like any other command, wait for the server's response.
						var needResponse = cmd.CommandName != "response";

						// zero send counter, maybe server is down or something
						if (cmd.SendCounter <= 0)
						{
							// The discard is reported through CommandSent as a failure, which for
							// a ping makes PushClient reconnect; a discarded response raises
							// nothing.
							Log(LogLevel.Error, String.Format("PUSH: Discarding command because of no response or it can't be sent: {0}", cmd.CommandName));
							queue.RemoveCommand(cmd);
							if (needResponse)
								OnCommandSent(new CommandSentEventArgs(cmd.CommandName, false, "response not received"));
							continue;
						}

						var arg = cmd.Params != null ? JObject.FromObject(cmd.Params) : null;
						LogPushCommand(true, cmd.CommandName, arg);
						queue.DecreaseSendCounter(cmd);

						// currentCommand is set before the write so a response arriving right
						// after it still finds the request to match.
						if (needResponse)
							lock (this.cmdLock)
								this.currentCommand = cmd;
						else
							queue.RemoveCommand(cmd);

						context.Write(Builder.Build(cmd.CommandName, cmd.Params));
						if (needResponse)
						{
							waitResponseTimer = Stopwatch.StartNew();
							resendCmd = cmd;
						}
					}
					else
					{
						// Nothing queued: sleep up to 10 s or until a queue change for this
						// installation sets interrupt.
						this.interrupt.WaitOne(ResendTimeout);
					}
				}
				catch (IOException e)
				{
					if (this.shouldBeConnected)
					{
						Log(LogLevel.Error, String.Format("PUSH: Sending error: {0}", e));
					}
					
					// A failed ping write is not followed by a pause, so the ping is written again
					// at once and its send counter drains quickly, leading to the discard that
					// tells PushClient to reconnect; other commands wait 30 s, cut short by Close.
					bool isPing;
					lock (cmdLock)
						isPing = currentCommand != null && currentCommand.CommandName == "ping";

					if (!isPing) // if it's ping, fast retry to see if connection is alive
					{
						Log(LogLevel.Verbose, String.Format("{0} sleeping for 30s between write attempts...", Thread.CurrentThread.Name));
						this.terminate.WaitOne(30 * 1000);
					}
				}
				catch (Exception e)
				{
					Log(LogLevel.Error, String.Format("PUSH: Sending error: {0}", e));
					// Other errors pause a full minute, also cut short by Close.
					this.terminate.WaitOne(60 * 1000);
				}
			}
			Log(LogLevel.Verbose, String.Format("{0} exit", Thread.CurrentThread.Name));
		}

		/// <summary>
		/// Runs until Close or until the socket reports disconnected. Each token from context.Read
		/// is one command object with cmd and params fields, and a JSON null params is passed on as
		/// null.
		/// </summary>
		private void ReceiverThread()
		{
			Log(LogLevel.Verbose, String.Format("{0} enter", Thread.CurrentThread.Name));

			while (shouldBeConnected && Client.Connected)
			{
				try
				{
					foreach (var token in context.Read())
					{
						var cmd = (JObject)token;
						if (!ProcessCommand((string)cmd["cmd"], cmd["params"].Type == JTokenType.Null ? null : (JObject)cmd["params"]))
						{
							// terminate connection
							Close();
							// Close skips joining the thread it runs on, so calling it from here
							// is allowed; break leaves the read loop and the cleared
							// shouldBeConnected ends the thread.
							break;
						}
					}
				}
				catch (EndOfStreamException e)
				{
					// End of stream ends the receiver thread outright, whereas other read errors
					// pause and try again.
					if (this.shouldBeConnected)
					{
						Log(LogLevel.Error, String.Format("PUSH: Read error: {0}", e));
					}
					break;
				}
				catch (IOException e)
				{
					if (this.shouldBeConnected)
					{
						Log(LogLevel.Error, String.Format("PUSH: Read error: {0}", e));
					}
					Log(LogLevel.Verbose, String.Format("{0} sleeping for 30s between read attempts...", Thread.CurrentThread.Name));
					this.terminate.WaitOne(30 * 1000); // wait 30s and try to read again
				}
				catch (Exception e)
				{
					Log(LogLevel.Error, String.Format("PUSH: Read error: {0}", e));
					this.terminate.WaitOne(60 * 1000); // wait 60s and try to read again
				}
			}
			Log(LogLevel.Verbose, String.Format("{0} exit", Thread.CurrentThread.Name));
		}
	}
}
