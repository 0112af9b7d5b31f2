/*
 * Accepts TCP clients on a dedicated thread, runs a handshake for each one on a separate task, and
 * keeps one live PushConnection per installation id. Start starts the listener and the accept
 * thread. ConnectionThread hands each accepted client to HandleClient, which checks the IP ban
 * list and then calls Handshake. Handshake reads the first message, raises Identify, replies, and
 * replaces any earlier connection for the same id. Connection events are routed back through the
 * server: pings go to Ping, other commands go to CommandReceived, and Closed removes the entry.
 * The connections, Bann and HandshakeErrorLog dictionaries are each guarded by a lock on
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.Push
{
    public class PushServer : IDisposable
    {
        /// <summary>
        /// Reads and writes PushConnection's static logger, so setting it here changes logging for
        /// every connection and every server.
        /// </summary>
        public static ILogger Logger { get { return PushConnection.Logger; } set { PushConnection.Logger = value; } }

        public PushServer(IPEndPoint localEndpoint, CommandQueue queue)
        {
            started = false;
            commandQueue = queue;
            tcpListener = new TcpListener(localEndpoint);
            // This has to be set before the listener starts. False means exclusive use of the
            // endpoint is not requested.
            tcpListener.ExclusiveAddressUse = false;

            connections = new Dictionary<long, PushConnection>();

            // Bann maps a client IP string to the time of its last failed Identify.
            // HandshakeErrorLog maps an exception type to the last time HandleClient logged it.
            Bann = new Dictionary<string, DateTime>();
            HandshakeErrorLog = new Dictionary<Type, DateTime>();
        }

        /// <summary>
        /// Repeated errors of the same exception type are logged at most once per 30 seconds.
        /// </summary>
        private static readonly TimeSpan LogErrorPeriodTime = TimeSpan.FromSeconds(30.0);
        private static readonly TimeSpan BannTime = TimeSpan.FromMinutes(5.0);

        public void Start()
        {
            PushConnection.Log(LogLevel.Info, "PushServer starting...");
            // Calling Start twice without an intervening Stop throws, because Stop is what resets
            // the flag.
            if (started)
                throw new InvalidOperationException("PushServer is already started");
            started = true;

            lock (TcpListenerLock)
            {
                tcpListener.Start();
            }

            // Clearing the bans lets clients that were banned in an earlier run reconnect right
            // away after a restart.
            lock (Bann)
            {
                Bann.Clear();
            }
            lock (HandshakeErrorLog)
            {
                HandshakeErrorLog.Clear();
            }

            // A fresh event is created on each Start. Stop treats a non-null value as a sign that
            // the accept thread still needs to be joined.
            terminate = new ManualResetEvent(false);
            connectionThread = new Thread(ConnectionThread);
            connectionThread.Name = "PushServer connection thread";
            connectionThread.Start();
        }

        /// <summary>
        /// Passing true stops accepting new clients but keeps the already established connections
        /// running.
        /// </summary>
        public void Stop(bool leaveConnectionsOpen = false)
        {
            PushConnection.Log(LogLevel.Info, "PushServer stopping...");

            lock (TcpListenerLock)
            {
                // Stopping the listener is what makes AcceptTcpClient fail and lets
                // ConnectionThread leave its loop. Any exception here is ignored so the rest of
                // Stop still runs.
                try { tcpListener.Stop(); }
                catch { }
            }

            if (terminate != null)
            {
                terminate.Set();
                // Waits for the accept loop to exit. Handshake tasks that have already started are
                // not waited for.
                try { connectionThread.Join(); }
                catch { }

                terminate.Dispose();
                terminate = null;
            }

            if (!leaveConnectionsOpen)
            {
                lock (connections)
                {
                    foreach (var c in connections.Values)
                    {
                        // The handlers are detached before Close so that connection_Closed cannot
                        // remove entries from the dictionary while it is being enumerated.
                        c.CommandReceived -= connection_CommandReceived;
                        c.Closed -= connection_Closed;
                        c.Close();
                    }
                    connections.Clear();
                }
            }

            started = false;
        }

        /// <summary>
        /// Returns false only when the Identify step reports failure, which makes HandleClient ban
        /// the IP. Protocol errors, an unhandled identify and a disconnect request all return true.
        /// Exceptions, such as failed casts, propagate to HandleClient.
        /// </summary>
        private bool Handshake(TcpClient client)
        {
            long installationId;
            string installationName;
            string installationLocalId;

            // The context is disposed before the PushConnection is created, so the connection
            // works with the client after this wrapper is gone.
            using (var context = new ComunicationContext(client.GetStream(), true))
            {
                //read the 'identify' command
                var identify = (JObject)context.Read()[0];
                var cmd = (string)identify["cmd"];
                // A JSON null params field gives a null parms.
                var parms = identify["params"].Type == JTokenType.Null ? null : (JObject)identify["params"];

                // A client that sends disconnect first is closed without a reply, and this counts
                // as success, so it is not banned.
                if (cmd == "disconnect")
                {
                    client.Close();
                    return true;
                }

                if (cmd != "identify")
                {
                    PushConnection.Log(LogLevel.Error, 
                        string.Format("PushServer handshake failed. Client sent: {0}, params = {1}", cmd, parms));
                    // Sends an error response followed by a disconnect command. Close(500) gives
                    // pending data up to 500 ms to go out before the socket closes.
                    context.Write(Builder.Build(new[] {"response", "disconnect"},
                        new object[]
                        {
                            new {cmd = cmd, status = "error", error = "was expecting identify"},
                            null
                        }));
                    client.GetStream().Close(500);
                    client.Close();
                    return true;
                }

                var args = new IdentifyEventArgs(cmd, parms);
                OnIdentify(args);

                if (args.Failed)
                {
                    PushConnection.Log(LogLevel.Error, string.Format("PushServer handshake failed: {0}", args.Error));
                    context.Write(Builder.Build(new[] {"response", "disconnect"},
                        new object[]
                        {
                            new {cmd = cmd, status = "error", error = args.Error},
                            null
                        }));
                    client.GetStream().Close(500);
                    client.Close();
                    return false;
                }

                // The newer fields win if they are set. For example, InstallationId 0 with
                // InstallationId_Old 42 gives an id of 42.
                installationId = args.InstallationId != 0 ? args.InstallationId : args.InstallationId_Old;
                installationName = !string.IsNullOrEmpty(args.InstallationName)
                    ? args.InstallationName
                    : args.InstallationName_Old;
                // When localId is absent, the cast yields null and the value becomes "missing".
                installationLocalId = (string) parms["localId"] ?? "missing";

                // This branch is reached when no handler filled in an id or a name. It is reported
                // as a server error and does not ban the IP.
                if (installationId == 0 || string.IsNullOrEmpty(installationName))
                {
                    PushConnection.Log(LogLevel.Error, "PushServer handshake failed. Identify message not handled.");
                    context.Write(Builder.Build(new[] {"response", "disconnect"},
                        new object[]
                        {
                            new {cmd = cmd, status = "error", error = "server error: message not handled"},
                            null
                        }));
                    client.GetStream().Close(500);
                    client.Close();
                    return true;
                }

                // The ok response is written before any earlier connection for this id is looked
                // up or closed.
                context.Write(Builder.Build("response", new {cmd = cmd, status = "ok", error = (string) null}));
            }

            PushConnection prevConn;
            bool hasPrevConn;
            // The lookup holds the lock only briefly. The old connection is closed outside it.
            lock (connections)
            {
                hasPrevConn = connections.TryGetValue(installationId, out prevConn);
            }
            if (hasPrevConn)
            {
                var prevIp = ((IPEndPoint) prevConn.Client.Client.RemoteEndPoint).Address.ToString();
                var newIp = ((IPEndPoint) client.Client.RemoteEndPoint).Address.ToString();
                // A reconnect from the same IP with the same local id quietly replaces the old
                // connection. A different IP or local id also logs a warning that two cores may be
                // sharing one installation.
                if (prevIp != newIp || prevConn.InstallationLocalId != installationLocalId)
                {
                    PushConnection.Log(LogLevel.Warning, string.Format(
                        "PushServer - possible multiple cores running the same installation ({4}/{5}). OldRemote = {0}, NewRemote = {1}, OldLocal = {2}, NewLocal = {3}",
                        prevIp, newIp,
                        prevConn.InstallationLocalId, installationLocalId,
                        installationName, installationId));
                }

                PushConnection.Log(LogLevel.Info,
                    string.Format("PushServer closing old connection ({0}, {1}, {2}, local: {3})",
                        prevConn.InstallationId, prevConn.InstallationName,
                        prevConn.Client.Client.RemoteEndPoint, prevConn.InstallationLocalId));

                // The old connection is detached before closing so that it raises no further
                // commands or close events through this server.
                prevConn.CommandReceived -= connection_CommandReceived;
                prevConn.Closed -= connection_Closed;
                prevConn.Close();
            }

            // The callback subscribes the server's command and close handlers on the new
            // connection.
            var conn = PushConnection.Create(installationId, installationName, installationLocalId, client, commandQueue,
                delegate(object s, EventArgs e)
                {
                    var pushConnection = (PushConnection) s;
                    pushConnection.CommandReceived += connection_CommandReceived;
                    pushConnection.Closed += connection_Closed;
                });
            lock (connections)
            {
                // The indexer overwrites the entry for an id, so the old connection closed above
                // is replaced by the new one.
                connections[installationId] = conn;
            }

            PushConnection.Log(LogLevel.Info, string.Format("PushServer handshake successful ({0}, {1}, {2}, local: {3})",
                conn.InstallationId, conn.InstallationName, conn.Client.Client.RemoteEndPoint, conn.InstallationLocalId));

            return true;
        }

        /// <summary>
        /// An exception from any Identify handler turns into a failed handshake carrying the
        /// exception message, and that failure bans the client's IP.
        /// </summary>
        protected virtual void OnIdentify(IdentifyEventArgs e)
        {
            try
            {
                if (Identify != null)
                    Identify(this, e);
            }
            catch (Exception ex)
            {
                e.Failed = true;
                e.Error = ex.Message ?? ex.GetType().Name;
            }
        }

        /// <summary>
        /// Unlike OnIdentify and OnPing, this does not catch handler exceptions, so they reach the
        /// PushConnection that raised the event.
        /// </summary>
        protected virtual void OnCommandReceived(CommandReceivedEventArgs e)
        {
            if (CommandReceived != null)
                CommandReceived(this, e);
        }

        /// <summary>
        /// Exceptions from Ping handlers are swallowed so a faulty handler cannot disrupt the
        /// connection.
        /// </summary>
        protected virtual void OnPing(PingReceivedEventArgs e)
        {
            try
            {
                if (Ping != null)
                    Ping(this, e);
            }
            catch
            { }
        }

        private void connection_CommandReceived(object sender, CommandReceivedEventArgs e)
        {
            // Pings are marked handled and never reach CommandReceived subscribers.
            if (e.Command == "ping")
            {
                e.Handled = true;
                OnPing(new PingReceivedEventArgs(e.InstallationId));
            }
            else
                OnCommandReceived(e);
        }

        private void connection_Closed(object sender, EventArgs e)
        {
            var conn = (PushConnection) sender;
            conn.CommandReceived -= connection_CommandReceived;
            conn.Closed -= connection_Closed;
            lock (connections)
            {
                PushConnection c;
                // The entry is removed only if it is this same connection. That way an old
                // connection closing late does not remove its replacement under the same id.
                if (connections.TryGetValue(conn.InstallationId, out c) && c == sender)
                    connections.Remove(conn.InstallationId);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing calls Stop, which also closes every connection. The disposed flag makes
        /// repeated Dispose calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Stop();
                }

                disposed = true;
            }
        }

        private void ConnectionThread()
        {
            PushConnection.Log(LogLevel.Verbose, string.Format("{0}/{1} enter", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));

            // This map is used only by this thread, so it needs no lock.
            var logErrorTime = new Dictionary<Type, DateTime>();
            while (true)
            {
                try
                {
                    TcpClient client;
                    try
                    {
                        client = tcpListener.AcceptTcpClient();
                    }
                    catch (InvalidOperationException)
                    {
                        // Only InvalidOperationException ends the loop. TcpListener throws it from
                        // AcceptTcpClient when the listener is not started. Every other exception
                        // is logged at a limited rate and the loop retries.
                        break;
                    }
                    PushConnection.Log(LogLevel.Info,
                        string.Format("PushServer new connection from {0}", client.Client.RemoteEndPoint));

                    // The handshake runs on a task so that a slow or silent client cannot hold up
                    // accepting other clients.
                    Task.Factory.StartNew(state => HandleClient((TcpClient)state), client);
                }
                catch (Exception ex)
                {

                    var exType = ex.GetType();
                    DateTime last;
                    var now = DateTime.Now;
                    // For example, a SocketException at 0 s is logged, the same type at 10 s is
                    // suppressed, and at 31 s it is logged again.
                    if (!logErrorTime.TryGetValue(exType, out last) || (DateTime.Now - last) > LogErrorPeriodTime)
                    {
                        logErrorTime[exType] = now;
                        PushConnection.Log(LogLevel.Error,
                            string.Format("PushServer accept connection error: {0}", ex));
                    }
                }
            }

            PushConnection.Log(LogLevel.Verbose, string.Format("{0}/{1} exit", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId));
        }

        /// <summary>
        /// Any exception during the ban check or the handshake closes the client and is logged at
        /// most once per exception type per LogErrorPeriodTime.
        /// </summary>
        private void HandleClient(TcpClient client)
        {
            try
            {
                var clientAddr = (IPEndPoint)client.Client.RemoteEndPoint;

                var now = DateTime.Now;
                DateTime last;
                var ip = clientAddr.Address.ToString();
                bool banned;
                lock (this.Bann)
                {
                    // Entries older than BannTime are ignored but never removed. A later failure
                    // simply overwrites the time.
                    banned = this.Bann.TryGetValue(ip, out last) && (DateTime.Now - last) <= BannTime;
                }
                if (banned)
                {
                    client.Close();
                }
                else
                {
                    var rv = Handshake(client);
                    if (!rv)
                    {
                        PushConnection.Log(LogLevel.Error,
                            string.Format("PushServer banning client: {0}, for {1}", clientAddr, BannTime));
                        lock (this.Bann)
                        {
                            // The ban runs for BannTime counted from the most recent failed
                            // handshake.
                            this.Bann[ip] = DateTime.Now;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                client.Close();
                var exType = ex.GetType();
                DateTime last;
                var now = DateTime.Now;
                bool shouldLog;
                // Handshake tasks run in parallel and share this map, so it is read and updated
                // under one lock.
                lock (this.HandshakeErrorLog)
                {
                    shouldLog = !this.HandshakeErrorLog.TryGetValue(exType, out last) || (DateTime.Now - last) > LogErrorPeriodTime;
                    if (shouldLog)
                        this.HandshakeErrorLog[exType] = now;
                }
                if (shouldLog)
                {
                    PushConnection.Log(LogLevel.Error,
                        string.Format("PushServer handle client error: {0}", ex));
                }
            }
        }

        private Dictionary<string, DateTime> Bann;
        private Dictionary<Type, DateTime> HandshakeErrorLog;

        public event EventHandler<CommandReceivedEventArgs> CommandReceived;
        public event EventHandler<IdentifyEventArgs> Identify;
        public event EventHandler<PingReceivedEventArgs> Ping;

        private bool started;

        /// <summary>
        /// Serializes Start and Stop on the listener.
        /// </summary>
        private readonly object TcpListenerLock = new object();
        private readonly TcpListener tcpListener;

        private readonly CommandQueue commandQueue;
        /// <summary>
        /// Holds one connection per installation id. It is accessed from handshake tasks, close
        /// events and Stop, always under a lock on itself.
        /// </summary>
        private readonly Dictionary<long, PushConnection> connections;

        private Thread connectionThread;
        private ManualResetEvent terminate;

        private bool disposed;
    }
}
