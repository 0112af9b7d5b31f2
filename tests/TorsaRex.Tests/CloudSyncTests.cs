/*
 * Runs the core's DeviceSync and SmartRuleUpdater end to end against the TorsaRex.Cloud server,
 * started through AppHarness.StartCloud. The constructor signs in with a POST to the session
 * command; its 201 reply leaves the session id in Api's static state. It then points Storage at a
 * fresh in-memory store for installation 1001, so each test starts with an empty cache and a live
 * session. Call wraps the callback-style Api methods so a test can send a request and block until
 * the response arrives. Await does the same for the updater's Success and Error events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TorsaRex.Cloud;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// Device and smart-rule sync against the cloud stand-in on a free loopback port, signed in as
    /// the seed's user, installation 1001.
    /// </summary>
    [Collection("Storage and Api")]
    public class CloudSyncTests : IDisposable
    {
        private const long Inst = 1001;
        private readonly CloudServer cloud = new CloudServer();

        /// <summary>
        /// Discards every message; the classes under test only need some ILogger.
        /// </summary>
        private class Logger : ILogger
        {
            public void Log(LogLevel level, string msg) { }
        }

        public CloudSyncTests()
        {
            AppHarness.StartCloud(cloud);
            Assert.Equal(201, Call(Api.Command.Session, "POST", null, "login", "demo", "password", "demo").Code);
            Storage.Init(new MemoryStorage());
            Storage.InstallationID = Inst;
        }

        public void Dispose()
        {
            cloud.Stop();
        }

        private static Api.Response Call(Api.Command command, string verb, string id, params object[] parameters)
        {
            return Call(new Api(command, null), verb, id, parameters);
        }

        /// <summary>
        /// Only POST, PUT and GET are dispatched. Any other verb leaves the task unset, and the
        /// ten-second wait then fails the assertion.
        /// </summary>
        private static Api.Response Call(Api api, string verb, string id, params object[] parameters)
        {
            var answered = new TaskCompletionSource<Api.Response>();
            Api.ResponseCallback done = r => answered.SetResult(r);
            if (verb == "POST") api.PostAsync(id, done, parameters);
            if (verb == "PUT") api.PutAsync(id, done, parameters);
            if (verb == "GET") api.GetAsync(id, done, parameters);
            Assert.True(answered.Task.Wait(10000));
            return answered.Task.Result;
        }

        [Fact]
        public void DeviceCommandReachesRunningDeviceSyncAndStorage()
        {
            // The cache holds a device the installation no longer has.
            Storage.PutDevicesIncrementally(JsonConvert.DeserializeObject<Installation>("{\"ID\":1001,\"Devices\":[{\"ID\":999,\"CurrentValues\":\"{}\"}]}"));
            var changed = new ConcurrentQueue<DeviceChangedEventArgs>();
            var removed = new ConcurrentQueue<DeviceRemovedEventArgs>();
            var updated = new ConcurrentQueue<DevicesUpdatedEventArgs>();
            using (var sync = new DeviceSync(new Logger()))
            {
                sync.DeviceChanged += (s, e) => changed.Enqueue(e);
                sync.DeviceRemoved += (s, e) => removed.Enqueue(e);
                sync.DevicesUpdated += (s, e) => updated.Enqueue(e);
                sync.Start();

                // True once any DeviceChanged event has reported device 3003's State at the given
                // value. Events accumulate, so after the switch both 0 and 1 can be found.
                Func<double, bool> seen = value => changed.Any(e => e.Device.ID == 3003 && e.ValueType == ValueLogType.State && e.Value == value);
                // The first sync must add the server's devices in a single DevicesUpdated with
                // DevicesAdded set. It must also remove cached device 999, which the server no
                // longer lists, and report 3003's initial State of 0.
                Assert.True(SpinWait.SpinUntil(() => updated.Count == 1 && removed.Count == 1 && seen(0), 10000));
                Assert.True(updated.Single().DevicesAdded);
                Assert.Equal(new long[] { 999 }, removed.Single().DeviceIds);
                Assert.Null(Storage.GetDevice(Inst, 999));
                Assert.Equal(0, Storage.GetDevice(Inst, 3003).GetValue(ValueLogType.State, -1));

                // 202 means the cloud accepted the command. SyncNow asks the running sync to fetch
                // at once instead of waiting for its next poll.
                Assert.Equal(202, Call(Api.Command.Devices, "PUT", "3003", "action", "switch", "state", true).Code);
                sync.SyncNow();

                Assert.True(SpinWait.SpinUntil(() => updated.Count >= 2 && seen(1), 10000));
                Assert.Equal(1, Storage.GetDevice(Inst, 3003).GetValue(ValueLogType.State, -1));
                // The second update brought changed values but no new devices.
                Assert.False(updated.Last().DevicesAdded);
            }
        }

        private static Dictionary<string, string> ServerRules()
        {
            var response = Call(Api.Command.SmartRules2, "GET", "1001");
            Assert.Equal(200, response.Code);
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
        }

        /// <summary>
        /// Runs an updater action and waits for its Success or Error event.
        /// </summary>
        private static void Await(SmartRuleUpdater updater, Action action)
        {
            // The handlers are attached before the action runs, so a fast completion cannot be
            // missed. They are detached afterward because the same updater is awaited again later.
            var done = new ManualResetEventSlim();
            EventHandler handler = (s, e) => done.Set();
            updater.Success += handler;
            updater.Error += handler;
            action();
            Assert.True(done.Wait(10000));
            updater.Success -= handler;
            updater.Error -= handler;
        }

        [Fact]
        public void RuleUpdateWithStaleStampPostsAllRulesAndBothSidesAgree()
        {
            var rules = new IftttManager(null, new Logger(), Inst);
            var updater = new SmartRuleUpdater(rules);
            var first = new SwitchTrigger();
            rules.AddRule(first);
            Await(updater, () => updater.UpdateRule(Inst, new[] { first.ID }));
            // After a successful post the server's last-updated stamp is stored locally. Sending
            // it back unchanged gives 304, which means nothing has changed since.
            var stamp = Storage.GetSmartRulesLastUpdated(Inst);
            Assert.NotEqual("", stamp);
            Assert.Equal(304, Call(new Api(Api.Command.SmartRules2, null).AddHeader("X-TorsaRex-LastTimeUpdated", stamp), "GET", "1001").Code);
            Assert.Equal(rules.ToJson(null), Storage.GetSmartRulesJson(Inst));

            // Another client replaces the rules; this client's stamp is now stale.
            Assert.Equal(200, Call(new Api(Api.Command.SmartRules2, null).AddHeader("X-TorsaRex-LastTimeUpdated", stamp), "PUT", "1001", "smartRules", "{\"5\":\"{}\"}").Code);

            // With a stale stamp the update does not fail. It ends with the local rules on the
            // server: Response is null, a new stamp is stored, and the server holds exactly the
            // two local rules, which replace the other client's entry 5.
            var second = new SwitchTrigger();
            rules.AddRule(second);
            Await(updater, () => updater.UpdateRule(Inst, new[] { second.ID }));
            Assert.Null(updater.Response);
            Assert.NotEqual(stamp, Storage.GetSmartRulesLastUpdated(Inst));
            var local = JsonConvert.DeserializeObject<Dictionary<string, string>>(rules.ToJson(null));
            Assert.Equal(local, ServerRules());
            Assert.Equal(new[] { first.ID, second.ID }.Select(id => id.ToString()).OrderBy(k => k), local.Keys.OrderBy(k => k));
            Assert.Equal(rules.ToJson(null), Storage.GetSmartRulesJson(Inst));
        }

        [Fact]
        public void PendingDeleteSavedOfflineIsRestoredAndRetried()
        {
            var rules = new IftttManager(null, new Logger(), Inst);
            var rule = new SwitchTrigger();
            rules.AddRule(rule);
            var updater = new SmartRuleUpdater(rules);
            Await(updater, () => updater.UpdateRule(Inst, new[] { rule.ID }));
            Assert.Contains(rule.ID.ToString(), ServerRules().Keys);

            var online = Api.BaseUrl;
            // Pointing BaseUrl at an unused port makes the delete fail with code -1, the same code
            // a refused connection gives.
            Api.BaseUrl = "http://127.0.0.1:" + ApiTests.FreePort() + "/";
            rules.RemoveRule(rule);
            Await(updater, () => updater.DeleteRule(Inst, rule.ID));
            Assert.Equal(-1, updater.Response.Code);
            // SaveLastState captures the failed action so that a new updater can take it over.
            // RestoreLastState followed by RetryLastAction resends the delete once BaseUrl points
            // at the server again.
            var saved = updater.SaveLastState();
            Api.BaseUrl = online;

            var restored = new SmartRuleUpdater(rules);
            restored.RestoreLastState(saved);
            Await(restored, restored.RetryLastAction);
            Assert.Null(restored.Response);
            // Response null marks success, and the rule is gone from the server.
            Assert.Empty(ServerRules());
        }
    }
}
