/*
 * Checks the core's Api client over real loopback sockets. One test answers a PUT from an
 * HttpListener and inspects the method, path, headers and form body that arrived. The other test
 * aims the client at a port with no listener. Both tests set Api's static BaseUrl and SessionID,
 * which the whole process shares, so the class joins the "Storage and Api" collection. Async calls
 * report through a callback, which each test turns into a task through a TaskCompletionSource and
 * then waits on for up to ten seconds.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TorsaRex.Core.Lib;
using Xunit;

namespace TorsaRex.Tests
{
    [Collection("Storage and Api")]
    public class ApiTests
    {
        /// <summary>
        /// Binds to port 0 so the system assigns an unused loopback port, reads the number, and
        /// releases the port so the caller can bind that number itself. The other test classes also
        /// call this to get an address that nothing listens on.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task RequestCarriesSessionHeadersAndFormFieldsAndTakesTheNewSession()
        {
            var port = FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                Api.BaseUrl = "http://127.0.0.1:" + port + "/";
                Api.SessionID = "session-1";

                var answered = new TaskCompletionSource<Api.Response>();
                // Form fields go in as alternating name and value arguments. The body check below
                // shows true written as "true" and 0.1 as "0.1". The added header travels
                // alongside the session header, which comes from Api.SessionID.
                new Api(Api.Command.Devices, null).AddHeader("X-TorsaRex-LastTimeUpdated", "45123.5")
                    .PutAsync("42", r => answered.SetResult(r), "action", "switch", "state", true, "level", 0.1);

                // GetContext blocks until the request arrives, which works because PutAsync has
                // already returned and sends in the background.
                var context = listener.GetContext();
                Assert.Equal("PUT", context.Request.HttpMethod);
                Assert.Equal("/devices/42", context.Request.Url.AbsolutePath);
                Assert.Equal("session-1", context.Request.Headers["X-TorsaRex-SessionID"]);
                Assert.Equal("45123.5", context.Request.Headers["X-TorsaRex-LastTimeUpdated"]);
                Assert.Equal("action=switch&state=true&level=0.1", new StreamReader(context.Request.InputStream).ReadToEnd());
                // A 409 reply still reaches the callback as a normal response. The new session id
                // in the reply header replaces Api.SessionID, as checked at the end.
                context.Response.StatusCode = 409;
                context.Response.Headers["X-TorsaRex-SessionID"] = "session-2";
                context.Response.Close();

                var response = await answered.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal(409, response.Code);
                // Asking for a header the server did not send gives null, not an exception.
                Assert.Null(response.Headers["X-TorsaRex-Missing"]);
                Assert.Equal("session-2", Api.SessionID);
            }
        }

        /// <summary>
        /// Counts how Api uses the synchronization context it captured. Post runs the callback
        /// inline, so the test can check that the result was marshalled exactly once.
        /// </summary>
        private class UiContext : SynchronizationContext
        {
            public int Posted, Started, Completed;
            public override void Post(SendOrPostCallback d, object state) { Interlocked.Increment(ref Posted); d(state); }
            public override void OperationStarted() { Interlocked.Increment(ref Started); }
            public override void OperationCompleted() { Interlocked.Increment(ref Completed); }
        }

        [Fact]
        public async Task RefusedConnectionGivesMinusOneThroughTheUiContext()
        {
            Api.BaseUrl = "http://127.0.0.1:" + FreePort() + "/";
            Api.InternetConnectionErrorString = "offline";
            // The synchronous Get reports a refused connection as code -1 rather than throwing.
            Assert.Equal(-1, new Api(Api.Command.Installations, null).Get("7", "deviceIds", "").Code);

            var ui = new UiContext();
            var previous = SynchronizationContext.Current;
            // The context is installed only around the GetAsync call, so Api must capture it at
            // call time. Restoring the previous context in finally keeps it from leaking into
            // later tests.
            SynchronizationContext.SetSynchronizationContext(ui);
            var answered = new TaskCompletionSource<Api.Response>();
            try
            {
                new Api(Api.Command.Session).GetAsync(null, r => answered.SetResult(r));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            var response = await answered.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(-1, response.Code);
            Assert.Equal("offline", response.Content);
            Assert.Equal(1, ui.Posted);
            // OperationCompleted can arrive after the callback has already completed the task, so
            // the test waits for it before counting Started and Completed.
            SpinWait.SpinUntil(() => ui.Completed == 1, 5000);
            Assert.Equal(1, ui.Started);
            Assert.Equal(1, ui.Completed);
        }
    }
}
