/*
 * Runs a PushServer and a PushClient over loopback. The first test checks that commands queued on
 * either side reach the other side's CommandReceived handler and are answered. The second checks
 * that a client whose Identify is refused gets dropped. Each side takes its outgoing commands from
 * its own CommandQueue, and a command stays there until the peer answers it, so an empty queue
 * shows delivery. The server's Identify handler admits only installation 42.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Core.Lib.Push;
using Xunit;

namespace TorsaRex.Tests
{
    public class PushLinkTests
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Picks a free port the same way ApiTests.FreePort does. In the Identify handler, instId
        /// is cast to long. A refusal sets Failed and Error; an acceptance names the installation
        /// that the connection belongs to.
        /// </summary>
        static PushServer StartServer(CommandQueue queue, out int port)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new PushServer(new IPEndPoint(IPAddress.Loopback, port), queue);
            server.Identify += (s, e) =>
            {
                if ((long)e.Params["instId"] != 42)
                {
                    e.Failed = true;
                    e.Error = "unknown installation";
                    return;
                }
                e.InstallationId = 42;
                e.InstallationName = "Home";
            };
            server.Start();
            return server;
        }

        /// <summary>
        /// Polls every 20 ms for up to Wait and returns the condition's last value, so the caller
        /// can assert on it.
        /// </summary>
        static bool Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < Wait)
                Thread.Sleep(20);
            return condition();
        }

        [Fact]
        public async Task CommandsCrossTheLinkBothWaysAndAreAnswered()
        {
            var serverQueue = new CommandQueue();
            var clientQueue = new CommandQueue();
            // RunContinuationsAsynchronously keeps the awaiting test code off the link's own
            // thread when a handler sets the result.
            var atServer = new TaskCompletionSource<CommandReceivedEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            var atClient = new TaskCompletionSource<CommandReceivedEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (var server = StartServer(serverQueue, out int port))
            using (var client = new PushClient(42, "Home", "127.0.0.1", port, clientQueue))
            {
                // TrySetResult instead of SetResult, so a second delivery of a command does not
                // throw.
                server.CommandReceived += (s, e) => { e.Handled = true; atServer.TrySetResult(e); };
                client.CommandReceived += (s, e) => { e.Handled = true; atClient.TrySetResult(e); };
                client.Connect();

                clientQueue.AddCommand(clientQueue.CreateCommand(42, "value", new { device = 7, type = (int)ValueLogType.State, value = 1.0 }));
                var value = await atServer.Task.WaitAsync(Wait);
                // The handshake named the installation the server's connection belongs to.
                Assert.Equal(42, value.InstallationId);
                Assert.Equal(7, (int)value.Params["device"]);
                // Identify and value were both answered, so nothing waits for a resend.
                Assert.True(Until(() => clientQueue.GetNextCommand(42) == null));

                serverQueue.AddCommand(serverQueue.CreateCommand(42, "control", new { device = 7, method = "SetSwitchState", args = new object[] { true } }));
                var control = await atClient.Task.WaitAsync(Wait);
                Assert.Equal("SetSwitchState", (string)control.Params["method"]);
                Assert.True(Until(() => serverQueue.GetNextCommand(42) == null));
            }
        }

        [Fact]
        public void RefusedIdentifyIsTurnedAway()
        {
            var received = false;
            var connections = 0;
            var clientQueue = new CommandQueue();
            using (var server = StartServer(new CommandQueue(), out int port))
            using (var client = new PushClient(99, "Stranger", "127.0.0.1", port, clientQueue))
            {
                server.CommandReceived += (s, e) => received = true;
                // Counts each time the client becomes connected. The wait below needs exactly one
                // connection, which then drops.
                client.ConnectedChanged += (s, e) => { if (client.IsConnected) connections++; };
                clientQueue.AddCommand(clientQueue.CreateCommand(99, "value", new { device = 7, type = (int)ValueLogType.State, value = 1.0 }));
                client.Connect();

                Assert.True(Until(() => connections == 1 && !client.IsConnected));
                Assert.False(received);
                // The refused value command is still queued, because it was never answered.
                Assert.NotNull(clientQueue.GetNextCommand(99));

                // The refused address is banned: the installation it sends next is not served.
                var knownQueue = new CommandQueue();
                using (var known = new PushClient(42, "Home", "127.0.0.1", port, knownQueue))
                {
                    knownQueue.AddCommand(knownQueue.CreateCommand(42, "value", new { device = 7, type = (int)ValueLogType.State, value = 1.0 }));
                    known.Connect();
                    // Success here is the absence of a delivery, so there is no event to wait for.
                    // The fixed two seconds give the server time to pass a command on if it were
                    // going to.
                    Thread.Sleep(2000);
                    Assert.False(received);
                }
            }
        }
    }
}
