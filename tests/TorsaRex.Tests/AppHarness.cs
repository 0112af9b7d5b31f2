using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using AndroidHost;
using TorsaRex.Cloud;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;

// The app, the core's Storage and Api and the Android stand-in hold process-wide state.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TorsaRex.Tests
{
    /// <summary>
    /// The app started on the Android stand-in by the host, against the cloud stand-in on a free
    /// loopback port, with a data folder of its own; driven by the host's commands.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        public readonly CloudServer Cloud = new CloudServer();
        public readonly Host Host = new Host(typeof(Com.TorsaRex.Android.App).Assembly);
        public readonly string Url;
        private readonly string data = Path.Combine(Path.GetTempPath(), "torsarex-tests-" + Guid.NewGuid().ToString("N"));

        public AppHarness()
        {
            Url = StartCloud(Cloud);
            Host.DataDirectory = data;
        }

        /// <summary>Starts the cloud stand-in with its seed on a free loopback port and points the core's Api at it, signed out; returns its URL.</summary>
        public static string StartCloud(CloudServer cloud)
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/Cloud/seed.json")))
                dir = Path.GetDirectoryName(dir);
            var port = ApiTests.FreePort();
            cloud.Start(port, Path.Combine(dir, "stubs/Cloud/seed.json"));
            Api.BaseUrl = "http://127.0.0.1:" + port + "/";
            Api.SessionID = null;
            return Api.BaseUrl;
        }

        /// <summary>Starts the app as a new process would; returns what it printed and its first screen.</summary>
        public string Start()
        {
            return Host.Start();
        }

        /// <summary>Carries out the commands in turn; returns all they printed.</summary>
        public string Run(params string[] commands)
        {
            var output = new StringBuilder();
            foreach (var command in commands)
                output.Append(Host.Execute(command));
            return output.ToString();
        }

        /// <summary>A REST call to the cloud stand-in in a session of its own (password = login), the form as name, value pairs; returns the body.</summary>
        public string Rest(string login, HttpMethod method, string path, params string[] form)
        {
            Func<string[], HttpContent> content = f => new FormUrlEncodedContent(Enumerable.Range(0, f.Length / 2).Select(i => new KeyValuePair<string, string>(f[2 * i], f[2 * i + 1])));
            using (var http = new HttpClient { BaseAddress = new Uri(Url) })
            {
                var session = http.PostAsync("session", content(new[] { "login", login, "password", login })).Result;
                http.DefaultRequestHeaders.Add(CloudServer.SessionHeader, session.Headers.GetValues(CloudServer.SessionHeader));
                var response = http.SendAsync(new HttpRequestMessage(method, path) { Content = content(form) }).Result;
                Xunit.Assert.True(response.IsSuccessStatusCode, path);
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>Puts these rules on the server for installation 1001 in place of its own (once the app has started).</summary>
        public void PostRules(params Trigger[] rules)
        {
            var manager = new IftttManager(null, (Com.TorsaRex.Android.App)global::Android.App.Application.Context, 1001);
            foreach (var rule in rules)
                manager.AddRule(rule);
            Rest("demo", HttpMethod.Post, "smartrules2/1001", "smartRules", manager.ToJson());
        }

        /// <summary>First start: passes the intro and signs in as the seed's user; returns the last screen.</summary>
        public string SignIn()
        {
            Start();
            return Run("click button_getStarted", "type editTextEmail demo", "type editTextPassword demo", "click button");
        }

        public void Dispose()
        {
            // The app's device sync polls on a thread of its own; it ends with this app, not in the next test.
            (global::Android.App.Application.Context as Com.TorsaRex.Android.App)?.GetSync()?.Dispose();
            Cloud.Stop();
            try
            {
                Directory.Delete(data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
