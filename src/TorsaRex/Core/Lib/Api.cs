/*
 * Sends one REST call per Api instance through a single static HttpClient. Every public verb
 * funnels into Send, which builds the URL and body, attaches the session header and any added
 * headers, and blocks until the reply arrives. The Async verbs run Send on a pool task and pass
 * the Response to the callback through the dispatcher; the dispatcher context's pending-operation
 * count is raised before that task and lowered after it. BaseUrl and SessionID are static, so
 * every instance shares them, and Send replaces SessionID whenever a reply carries the session
 * header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TorsaRex.Commons;

namespace TorsaRex.Core.Lib
{
    /// <summary>
    /// Client of the cloud REST service: one instance per request, the path is
    /// {BaseUrl}/{command}[/{id}]. Pairs go in the query (GET, DELETE) or as form fields (POST, PUT);
    /// PATCH sends its one object as JSON. Every status code reaches the caller; no connection gives -1.
    /// </summary>
    public class Api
    {
        /// <summary>
        /// The path segment is the member name in lowercase, so SmartRules2 is sent as smartrules2.
        /// </summary>
        public enum Command { Session, User, Installations, Devices, SmartRules2, SmartRulesState, MobileDevice, Push }

        /// <summary>
        /// This header goes on every request while SessionID is non-empty, and a reply that carries
        /// it replaces SessionID.
        /// </summary>
        public const string SessionHeader = "X-TorsaRex-SessionID";

        /// <summary>
        /// Case-insensitive; a missing header reads as null.
        /// </summary>
        public class HeaderDictionary : Dictionary<string, string>
        {
            public HeaderDictionary() : base(StringComparer.OrdinalIgnoreCase)
            {
            }

            public new string this[string key]
            {
                // The new indexer hides the throwing getter of Dictionary, but a read through a
                // Dictionary-typed reference still throws on a missing key.
                get { string value; return TryGetValue(key, out value) ? value : null; }
                set { base[key] = value; }
            }
        }

        public class Response
        {
            public int Code { get; private set; }
            public string Content { get; private set; }
            public HeaderDictionary Headers { get; private set; }

            public Response(int code, string content, HeaderDictionary headers)
            {
                Code = code;
                Content = content;
                Headers = headers;
            }
        }

        public delegate void ResponseCallback(Response response);

        /// <summary>
        /// The environment variable is read once, when the type initializes; a trailing slash is
        /// optional because Send trims it.
        /// </summary>
        public static string BaseUrl { get; set; } = Environment.GetEnvironmentVariable("TORSAREX_API_URL") ?? "http://127.0.0.1:5080/";
        /// <summary>
        /// All instances share this value: Send reads it before each request and may overwrite it
        /// from the reply.
        /// </summary>
        public static string SessionID { get; set; }
        public static string InternetConnectionErrorString { get; set; } = "No connection to the server.";

        /// <summary>
        /// All instances share this client; when the 30-second timeout is hit it throws
        /// OperationCanceledException, which Send turns into code -1.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly Command command;
        private readonly SafeUiDispatcher dispatcher;
        /// <summary>
        /// Headers are applied in the order added on every Send; adding a name twice sends both
        /// values.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Callbacks run on the thread that creates the Api (the UI thread).
        /// </summary>
        public Api(Command command) : this(command, new SafeUiDispatcher())
        {
        }

        /// <summary>
        /// With a null dispatcher callbacks run on the worker thread.
        /// </summary>
        public Api(Command command, SafeUiDispatcher dispatcher)
        {
            this.command = command;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Returns this so that calls chain, as in new Api(Command.Devices).AddHeader(name,
        /// value).GetAsync(...).
        /// </summary>
        public Api AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        /// <summary>
        /// Blocks the calling thread until the reply arrives or the timeout ends.
        /// </summary>
        public Response Get(string id, params object[] parameters)
        {
            return Send(HttpMethod.Get, id, parameters);
        }

        public void GetAsync(string id, ResponseCallback callback, params object[] parameters)
        {
            SendAsync(HttpMethod.Get, id, callback, parameters);
        }

        public void PostAsync(string id, ResponseCallback callback, params object[] parameters)
        {
            SendAsync(HttpMethod.Post, id, callback, parameters);
        }

        public void PutAsync(string id, ResponseCallback callback, params object[] parameters)
        {
            SendAsync(HttpMethod.Put, id, callback, parameters);
        }

        public void PatchAsync(string id, ResponseCallback callback, params object[] parameters)
        {
            SendAsync(HttpMethod.Patch, id, callback, parameters);
        }

        public void DeleteAsync(string id, ResponseCallback callback, params object[] parameters)
        {
            SendAsync(HttpMethod.Delete, id, callback, parameters);
        }

        private void SendAsync(HttpMethod method, string id, ResponseCallback callback, object[] parameters)
        {
            // The UI host counts pending operations on its context to know when REST calls are open.
            var context = dispatcher == null ? null : dispatcher.Context;
            // OperationStarted runs before the task is queued and OperationCompleted runs in
            // finally, so the count stays balanced even when Send or the callback throws.
            if (context != null)
                context.OperationStarted();
            Task.Run(() => {
                try
                {
                    var response = Send(method, id, parameters);
                    // A null callback discards the response, but Send has already run and may have
                    // changed SessionID.
                    if (callback == null)
                        return;
                    if (dispatcher == null)
                        callback(response);
                    else
                        dispatcher.Dispatch(() => callback(response));
                }
                finally
                {
                    if (context != null)
                        context.OperationCompleted();
                }
            });
        }

        private Response Send(HttpMethod method, string id, object[] parameters)
        {
            // An explicit null for the params array is treated as no parameters.
            parameters = parameters ?? new object[0];
            var url = BaseUrl.TrimEnd('/') + "/" + command.ToString().ToLowerInvariant() + (id == null ? "" : "/" + Uri.EscapeDataString(id));
            // PATCH skips pairing because its body is the first parameter alone; pairs stays null
            // only in that case, and the check below never reads it for PATCH.
            var pairs = method == HttpMethod.Patch ? null : ToPairs(parameters);
            // Only GET and DELETE put the pairs in the query: ("limit", 5, "on", true) gives
            // ?limit=5&on=true.
            if ((method == HttpMethod.Get || method == HttpMethod.Delete) && pairs.Count > 0)
                url += "?" + string.Join("&", pairs.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));

            var request = new HttpRequestMessage(method, url);
            // A PATCH with no parameters serializes null and sends the JSON text null as its body.
            if (method == HttpMethod.Patch)
                request.Content = new StringContent(JsonConvert.SerializeObject(parameters.FirstOrDefault()), Encoding.UTF8, "application/json");
            else if (method == HttpMethod.Post || method == HttpMethod.Put)
                request.Content = new FormUrlEncodedContent(pairs);
            if (!string.IsNullOrEmpty(SessionID))
                request.Headers.TryAddWithoutValidation(SessionHeader, SessionID);
            foreach (var header in headers)
                request.Headers.TryAddWithoutValidation(header.Key, header.Value ?? "");

            try
            {
                using (var httpResponse = client.Send(request))
                using (var reader = new StreamReader(httpResponse.Content.ReadAsStream()))
                {
                    var responseHeaders = new HeaderDictionary();
                    // Content headers are merged with the response headers, and multiple values
                    // are joined with commas; a name that appears in both collections keeps the
                    // content header's value.
                    foreach (var header in httpResponse.Headers.Concat(httpResponse.Content.Headers))
                        responseHeaders[header.Key] = string.Join(",", header.Value);
                    // Any reply carrying the session header replaces SessionID, whatever its
                    // status code; a DELETE on Session clears it only when the reply lacks the
                    // header.
                    if (responseHeaders[SessionHeader] != null)
                        SessionID = responseHeaders[SessionHeader];
                    else if (command == Command.Session && method == HttpMethod.Delete)
                        SessionID = null;
                    // Error statuses such as 404 or 500 come back as a Response carrying their
                    // code, with no exception.
                    return new Response((int)httpResponse.StatusCode, reader.ReadToEnd(), responseHeaders);
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException || ex is IOException)
            {
                // Connection failures, the timeout and read errors all become code -1 with the
                // configurable text; any other exception propagates, and on the async path it
                // escapes the pool task.
                return new Response(-1, InternetConnectionErrorString, new HeaderDictionary());
            }
        }

        private static List<KeyValuePair<string, string>> ToPairs(object[] parameters)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // Parameters are read as alternating keys and values, and an odd trailing key is
            // dropped: ("a", 1, "b") yields only a=1.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
                pairs.Add(new KeyValuePair<string, string>(Convert.ToString(parameters[i], CultureInfo.InvariantCulture), Format(parameters[i + 1])));
            return pairs;
        }

        private static string Format(object value)
        {
            // Bools go out in lowercase rather than as True/False, doubles use round-trip format,
            // and null becomes an empty string.
            if (value is bool)
                return (bool)value ? "true" : "false";
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }
    }
}
