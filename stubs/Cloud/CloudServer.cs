// Stand-in for the product's cloud REST service: sessions, users, installations, devices, smart rules, mobile devices and pushes, in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorsaRex.Cloud
{
    /// <summary>
    /// Answers {command}[/{id}] as the app and the controller call them (sessions by the
    /// X-TorsaRex-SessionID header). A device command changes that device's values and change time
    /// as the controller would, so device sync sees it. Start(port, seedPath) / Stop.
    /// </summary>
    public class CloudServer
    {
        public const string SessionHeader = "X-TorsaRex-SessionID";
        public const string StampHeader = "X-TorsaRex-LastTimeUpdated";
        // CoreStatus values as the core's enum numbers them: 0 Ok and IsReady, 2 NeverInitialized; above IsReady the core is down.
        private const int CoreIsReady = 0, CoreNeverInitialized = 2;

        private class Installation
        {
            public JObject Data;
            public List<long> Users = new List<long>();
            public Dictionary<long, JObject> Devices = new Dictionary<long, JObject>();
            public Dictionary<string, string> Rules = new Dictionary<string, string>();
            public string RulesStamp = "";
            public string RulesState;
            public DateTime InstallModeUntil;
        }

        private class Reply
        {
            public int Code;
            public string Body = "";
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
            public Reply(int code, string body = "") { Code = code; Body = body; }
        }

        private readonly object stateLock = new object();
        private readonly List<JObject> users = new List<JObject>();
        private readonly Dictionary<string, long> sessions = new Dictionary<string, long>();
        private readonly List<Installation> installations = new List<Installation>();
        private readonly Dictionary<string, JObject> mobileDevices = new Dictionary<string, JObject>();
        private long nextId = 1;
        private double lastChange;
        private HttpListener listener;

        public void Start(int port, string seedPath)
        {
            Seed(JObject.Parse(File.ReadAllText(seedPath)));
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// What the controller sets by connecting or dropping out: the installation's CoreStatus number.
        /// </summary>
        public void SetCoreStatus(long installationId, int status)
        {
            lock (stateLock)
                installations.First(i => (long)i.Data["ID"] == installationId).Data["CoreStatus"] = status;
        }

        /// <summary>What the service keeps for a phone registered for pushes under its Android id, or null.</summary>
        public JObject MobileDevice(string androidId)
        {
            lock (stateLock)
                return mobileDevices.TryGetValue(androidId, out var mobile) ? (JObject)mobile.DeepClone() : null;
        }

        private void Seed(JObject seed)
        {
            foreach (JObject user in seed["Users"])
                users.Add(user);
            foreach (JObject inst in seed["Installations"])
            {
                var installation = new Installation { Users = inst["Users"].ToObject<List<long>>(), RulesStamp = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) };
                var zones = new List<string>();
                foreach (JObject device in inst["Devices"])
                {
                    // A device names its zone; the installation's zones are those names, numbered in order.
                    var zone = (string)device["ZoneName"];
                    if (!string.IsNullOrEmpty(zone))
                    {
                        if (!zones.Contains(zone))
                            zones.Add(zone);
                        device["Zone"] = new JObject { ["ID"] = zones.IndexOf(zone) + 1, ["Name"] = zone };
                    }
                    var values = (JObject)device["Values"] ?? new JObject();
                    device.Remove("Values");
                    device["CurrentValues"] = "{}";
                    installation.Devices[(long)device["ID"]] = device;
                    SetValues(device, values.Properties().ToDictionary(p => p.Name, p => (double)p.Value));
                }
                inst.Remove("Users");
                inst.Remove("Devices");
                installation.Data = inst;
                installations.Add(installation);
            }
            nextId = users.Select(u => (long)u["ID"]).Concat(installations.SelectMany(i => i.Devices.Keys.Concat(new[] { (long)i.Data["ID"] }))).Max() + 1;
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var segments = request.Url.AbsolutePath.Trim('/').Split('/');
            var id = segments.Length > 1 ? Uri.UnescapeDataString(segments[1]) : null;
            var parameters = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HttpMethod == "POST" || request.HttpMethod == "PUT")
                parameters.Add(HttpUtility.ParseQueryString(body));

            Reply reply;
            try
            {
                lock (stateLock)
                    reply = Handle(request.HttpMethod, segments[0].ToLowerInvariant(), id, parameters, body, name => request.Headers[name]);
            }
            catch (Exception ex) when (ex is FormatException || ex is JsonException || ex is NullReferenceException || ex is InvalidCastException)
            {
                reply = new Reply(400, "Bad request: " + ex.Message);
            }
            Console.WriteLine("cloud: " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + reply.Code);

            var response = context.Response;
            response.StatusCode = reply.Code;
            foreach (var header in reply.Headers)
                response.Headers[header.Key] = header.Value;
            var bytes = Encoding.UTF8.GetBytes(reply.Body);
            response.ContentType = reply.Body.StartsWith("{") || reply.Body.StartsWith("[") ? "application/json" : "text/plain; charset=utf-8";
            if (reply.Code != 204 && reply.Code != 304)
                response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private Reply Handle(string verb, string command, string id, NameValueCollection p, string body, Func<string, string> header)
        {
            if (command == "user" && verb == "POST")
                return CreateUser(p);
            if (command == "session" && verb == "POST")
                return CreateSession(p);

            long userId;
            var session = header(SessionHeader);
            if (session == null || !sessions.TryGetValue(session, out userId))
                return new Reply(401, "Not signed in.");

            switch (command + " " + verb)
            {
                case "session GET":
                    var ok = new Reply(200);
                    ok.Headers[SessionHeader] = session;
                    return ok;
                case "session DELETE":
                    sessions.Remove(session);
                    return new Reply(200);
                case "installations GET":
                    return id == null ? ListInstallations(userId) : GetInstallation(Find(userId, id), p["deviceIds"], header);
                case "installations POST":
                    return CreateInstallation(userId, p);
                case "installations PUT":
                    return InstallationAction(Find(userId, id), p);
                case "devices PUT":
                    return DeviceAction(userId, long.Parse(id, CultureInfo.InvariantCulture), p);
                case "devices POST":
                    return AddDevice(Find(userId, id), p);
                case "devices PATCH":
                    return PatchDevice(userId, JObject.Parse(body));
                case "smartrules2 GET":
                case "smartrules2 PUT":
                case "smartrules2 DELETE":
                case "smartrules2 POST":
                    return SmartRules(verb, Find(userId, id), p, header(StampHeader) ?? "");
                case "smartrulesstate POST":
                    var inst = Find(userId, id);
                    if (inst == null)
                        return new Reply(404, "No such installation.");
                    inst.RulesState = p["smartRulesState"];
                    return new Reply(200);
                case "mobiledevice POST":
                    JObject mobile;
                    if (!mobileDevices.TryGetValue(id, out mobile))
                        mobileDevices[id] = mobile = new JObject { ["ID"] = nextId++, ["DeviceId"] = id };
                    mobile["PushId"] = p["push-id"];
                    mobile["Platform"] = p["platform"];
                    mobile["User_ID"] = userId;
                    var created = new Reply(201, mobile.ToString(Formatting.None));
                    created.Headers["X-TorsaRex-MobileDeviceId"] = ((long)mobile["ID"]).ToString(CultureInfo.InvariantCulture);
                    return created;
                case "mobiledevice DELETE":
                    mobileDevices.Remove(id);
                    return new Reply(200);
                case "push POST":
                    // No phone is reached from here: the push the service would send through GCM is printed.
                    Console.WriteLine("cloud: push (GCM) type=" + p["type"] + " title=" + p["title"] + " message=" + p["message"] + " data=" + p["data"] + " silent=" + p["silent"] + " to=" + (p["mobile-device-ids"] ?? "all"));
                    return new Reply(200);
            }
            return new Reply(404, "Unknown request " + verb + " " + command + ".");
        }

        private Reply CreateUser(NameValueCollection p)
        {
            if (string.IsNullOrEmpty(p["login"]) || string.IsNullOrEmpty(p["password"]))
                return new Reply(400, "Login and password are required.");
            if (users.Any(u => string.Equals((string)u["Login"], p["login"], StringComparison.OrdinalIgnoreCase)))
                return new Reply(409, "A user with this login exists.");
            users.Add(new JObject { ["ID"] = nextId++, ["Login"] = p["login"], ["Password"] = p["password"], ["Name"] = p["name"] });
            return new Reply(201);
        }

        private Reply CreateSession(NameValueCollection p)
        {
            var user = users.FirstOrDefault(u => string.Equals((string)u["Login"], p["login"], StringComparison.OrdinalIgnoreCase) && (string)u["Password"] == p["password"]);
            if (user == null)
                return new Reply(401, "Wrong login or password.");
            var id = Guid.NewGuid().ToString();
            sessions[id] = (long)user["ID"];
            var reply = new Reply(201, new JObject { ["ID"] = id, ["Created"] = DateTime.UtcNow, ["User_ID"] = user["ID"] }.ToString(Formatting.None));
            reply.Headers[SessionHeader] = id;
            return reply;
        }

        private Installation Find(long userId, string id)
        {
            long instId;
            if (!long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out instId))
                return null;
            return installations.FirstOrDefault(i => (long)i.Data["ID"] == instId && i.Users.Contains(userId));
        }

        private Installation FindByDevice(long userId, long deviceId)
        {
            return installations.FirstOrDefault(i => i.Devices.ContainsKey(deviceId) && i.Users.Contains(userId));
        }

        private static bool CoreDown(Installation inst)
        {
            return (int)inst.Data["CoreStatus"] > CoreIsReady;
        }

        /// <summary>
        /// Why a command to an installation's controller is refused (404 with the text when there is no
        /// installation, 409 while its controller is not connected), or null when it goes ahead.
        /// </summary>
        private static Reply Refused(Installation inst, string notFound)
        {
            if (inst == null)
                return new Reply(404, notFound);
            return CoreDown(inst) ? new Reply(409, "The controller is not connected.") : null;
        }

        private static JObject ToJson(Installation inst, IEnumerable<JObject> devices)
        {
            var json = (JObject)inst.Data.DeepClone();
            json["Devices"] = new JArray(devices);
            return json;
        }

        private Reply ListInstallations(long userId)
        {
            var list = installations.Where(i => i.Users.Contains(userId)).Select(i => ToJson(i, new JObject[0]));
            return new Reply(200, new JArray(list).ToString(Formatting.None));
        }

        /// <summary>
        /// The whole installation; with deviceIds only those devices; with a last-update time only the
        /// devices changed since, and X-TorsaRex-Missing for the sent ids that no longer exist.
        /// </summary>
        private Reply GetInstallation(Installation inst, string deviceIds, Func<string, string> header)
        {
            if (inst == null)
                return new Reply(404, "No such installation.");
            IEnumerable<JObject> devices = inst.Devices.Values;
            if (!string.IsNullOrEmpty(deviceIds))
            {
                var ids = JsonConvert.DeserializeObject<long[]>(deviceIds);
                devices = devices.Where(d => ids.Contains((long)d["ID"]));
            }
            var reply = new Reply(200);
            var since = header(StampHeader);
            if (since != null)
            {
                var time = double.Parse(since, CultureInfo.InvariantCulture);
                devices = devices.Where(d => (double)d["CurrentValuesChanged2"] > time);
            }
            var known = header("X-TorsaRex-AllDevices");
            if (!string.IsNullOrEmpty(known))
            {
                var missing = JsonConvert.DeserializeObject<long[]>(known).Where(d => !inst.Devices.ContainsKey(d)).ToArray();
                if (missing.Length > 0)
                    reply.Headers["X-TorsaRex-Missing"] = JsonConvert.SerializeObject(missing);
            }
            reply.Body = ToJson(inst, devices).ToString(Formatting.None);
            // A new installation's controller connects once the app first asks for it by id (core
            // searching): that reply still says never initialized, the later ones that it is up.
            if ((int)inst.Data["CoreStatus"] == CoreNeverInitialized)
                inst.Data["CoreStatus"] = CoreIsReady;
            return reply;
        }

        private Reply CreateInstallation(long userId, NameValueCollection p)
        {
            var token = p["token"];
            if (string.IsNullOrEmpty(p["name"]) || token == null || token.Length < 16)
                return new Reply(400, "A name and a 16 character token are required.");
            if (installations.Any(i => string.Equals((string)i.Data["AccessToken"], token, StringComparison.OrdinalIgnoreCase)))
                return new Reply(409, "This installation already exists.");
            var data = new JObject { ["ID"] = nextId++, ["AccessToken"] = token, ["Name"] = p["name"], ["UtcOffset"] = 0.0, ["LastTimeOnline"] = null, ["CoreStatus"] = CoreNeverInitialized, ["Latitude"] = 0.0, ["Longitude"] = 0.0 };
            var inst = new Installation { Data = data };
            inst.Users.Add(userId);
            installations.Add(inst);
            return new Reply(201, data.ToString(Formatting.None));
        }

        private Reply InstallationAction(Installation inst, NameValueCollection p)
        {
            var refused = Refused(inst, "No such installation.");
            if (refused != null)
                return refused;
            bool activate = ParseBool(p["activate"]);
            switch (p["action"])
            {
                case "install-mode":
                    // No controller searches here; the mode is only kept for its duration.
                    inst.InstallModeUntil = activate ? DateTime.UtcNow.AddSeconds(long.Parse(p["duration"], CultureInfo.InvariantCulture)) : DateTime.MinValue;
                    return new Reply(202);
                case "manual-action":
                    JObject device;
                    if (!inst.Devices.TryGetValue(long.Parse(p["device-id"], CultureInfo.InvariantCulture), out device))
                        return new Reply(404, "No such device.");
                    // DeviceOperationMode: Automatic 0, Manual 1.
                    SetValues(device, new Dictionary<string, double> { { "OperationMode", activate ? 1 : 0 } });
                    return new Reply(202);
            }
            return new Reply(400, "Unknown action " + p["action"] + ".");
        }

        /// <summary>
        /// What the controller does with a device command: the device takes the new values.
        /// </summary>
        private Reply DeviceAction(long userId, long deviceId, NameValueCollection p)
        {
            var inst = FindByDevice(userId, deviceId);
            var refused = Refused(inst, "No such device.");
            if (refused != null)
                return refused;
            var device = inst.Devices[deviceId];
            var values = new Dictionary<string, double>();
            switch (p["action"])
            {
                case "switch":
                    values["State"] = ParseBool(p["state"]) ? 1 : 0;
                    break;
                case "dim-level":
                case "blind-level":
                case "slide-level":
                    values["State"] = ParseDouble(p["level"]);
                    break;
                case "blind-slope":
                    values["BlindsSlope"] = ParseDouble(p["level"]);
                    break;
                case "alarm":
                    // AlarmMode Home (0) disarms; any other mode starts arming (AlarmState Disarmed 0, Arming 1).
                    values["AlarmMode"] = ParseDouble(p["mode"]);
                    values["AlarmState"] = values["AlarmMode"] == 0 ? 0 : 1;
                    break;
                case "temperature":
                    values["DesiredTemperature"] = ParseDouble(p["temperature"]);
                    break;
                case "fan-level":
                    values["ConvectorThermostatFanLevel"] = ParseDouble(p["level"]);
                    break;
                case "hue-value-and-state":
                    values["State"] = ParseBool(p["state"]) ? 1 : 0;
                    values["HueValue"] = ParseDouble(p["value"]);
                    break;
                case "hue-value":
                    values["HueValue"] = ParseDouble(p["value"]);
                    break;
                case "push-button":
                    values["State"] = ParseDouble(p["state"]);
                    break;
                case "push-button-held":
                    values["ButtonHeldState"] = ParseBool(p["state"]) ? 1 : 0;
                    break;
                case "module-led-start":
                case "module-led-stop":
                    // The LED commands are only accepted here: no light blinks, and the device's
                    // values and change time stay as they were.
                    return new Reply(202);
                case "set-module-config":
                    device["ModuleConfig"] = p["module-config"];
                    // The module's channels become its devices, "<module serial>:<Type>-<n>"; the former ones go.
                    var serial = (string)device["SerialNumber"];
                    foreach (var old in inst.Devices.Values.Where(d => ((string)d["SerialNumber"]).StartsWith(serial + ":")).ToList())
                        inst.Devices.Remove((long)old["ID"]);
                    foreach (JObject channel in JObject.Parse(p["module-config"])["Devices"])
                    {
                        var type = (string)channel["Type"];
                        var extra = (JObject)channel["ExtraAttributes"] ?? new JObject();
                        var child = NewDevice(inst, ChannelTypes[type], (string)extra["DeviceName"] ?? type);
                        child["SerialNumber"] = serial + ":" + type + "-" + channel["Index"];
                        child["Properties"] = extra;
                    }
                    return new Reply(202);
                default:
                    return new Reply(400, "Unknown action " + p["action"] + ".");
            }
            SetValues(device, values);
            return new Reply(202);
        }

        // The device types the app offers to add (its preference keys) and the interface each is made as.
        private static readonly Dictionary<string, string> AddedTypes = new Dictionary<string, string> {
            { "switch", "Switch" }, { "pushbutton", "PushButton" }, { "dmxlight", "Dimmer" }, { "dmxrgblight", "HueBulb" }, { "rgblight", "HueBulb" },
            { "analogout", "Dimmer" }, { "lightscene", "Switch" }, { "thermostat", "Thermostat" }, { "simplealarm", "Alarm" }, { "alarm", "Alarm" } };

        // A bus module's channel types and the interface of the device each makes.
        private static readonly Dictionary<string, string> ChannelTypes = new Dictionary<string, string> {
            { "Switch", "Switch" }, { "Blind", "Blinds" }, { "PushButton", "PushButton" }, { "Reed", "WindowSensor" },
            { "ImpulseCounter", "GenericSensor" }, { "AnalogOutput", "Dimmer" }, { "Thermometer", "TemperatureSensor" } };

        /// <summary>
        /// What the controller does when it finds a new device in install mode: the device joins the installation; returns its ID.
        /// </summary>
        public long PairDevice(long installationId, string iface, string name)
        {
            // The device joins when the caller asks, whether or not install mode is running for
            // that installation.
            lock (stateLock)
                return (long)NewDevice(installations.First(i => (long)i.Data["ID"] == installationId), iface, name)["ID"];
        }

        /// <summary>
        /// What the controller does when asked for a new virtual device; while install mode runs it takes no such request.
        /// </summary>
        private Reply AddDevice(Installation inst, NameValueCollection p)
        {
            string iface;
            if (inst == null)
                return new Reply(404, "No such installation.");
            if (CoreDown(inst) || inst.InstallModeUntil > DateTime.UtcNow)
                return new Reply(409, "The controller is busy.");
            if (string.IsNullOrEmpty(p["name"]) || !AddedTypes.TryGetValue(p["type"] ?? "", out iface))
                return new Reply(400, "A name and a known device type are required.");
            return new Reply(201, NewDevice(inst, iface, p["name"]).ToString(Formatting.None));
        }

        /// <summary>
        /// A new device appears off, with its change time.
        /// </summary>
        private JObject NewDevice(Installation inst, string iface, string name)
        {
            var id = nextId++;
            var device = new JObject { ["ID"] = id, ["Name"] = name, ["ZoneName"] = "", ["SerialNumber"] = "VIRT" + id, ["Icon"] = 0, ["Visibility"] = 7, ["Type"] = 1,
                ["Interface"] = iface, ["Model"] = iface, ["ManualChangeTimeout"] = 0, ["Status"] = 0, ["CurrentValues"] = "{}" };
            SetValues(device, new Dictionary<string, double> { { "State", 0 } });
            inst.Devices[id] = device;
            return device;
        }

        /// <summary>
        /// Stores the device's settings as sent; its values stay the controller's.
        /// </summary>
        private Reply PatchDevice(long userId, JObject sent)
        {
            var deviceId = (long)sent["ID"];
            var inst = FindByDevice(userId, deviceId);
            var refused = Refused(inst, "No such device.");
            if (refused != null)
                return refused;
            var device = inst.Devices[deviceId];
            foreach (var property in sent.Properties().Where(pr => pr.Name != "CurrentValues" && pr.Name != "CurrentValuesChanged2"))
                device[property.Name] = property.Value;
            return new Reply(204);
        }

        /// <summary>
        /// Rules are an id → rule JSON map with a time stamp; a write with a stale stamp gets 412,
        /// except the full POST, which replaces everything.
        /// </summary>
        private Reply SmartRules(string verb, Installation inst, NameValueCollection p, string stamp)
        {
            if (inst == null)
                return new Reply(404, "No such installation.");
            Reply reply;
            if (verb == "GET")
            {
                if (stamp == inst.RulesStamp && stamp != "")
                    return new Reply(304);
                reply = new Reply(200, JsonConvert.SerializeObject(inst.Rules));
                reply.Headers[StampHeader] = inst.RulesStamp;
                return reply;
            }
            if (verb != "POST" && stamp != inst.RulesStamp)
                return new Reply(412, "The smart rules were changed meanwhile.");
            if (verb == "DELETE")
                inst.Rules.Remove(p["rule-id"]);
            else
            {
                var rules = JsonConvert.DeserializeObject<Dictionary<string, string>>(p["smartRules"]) ?? new Dictionary<string, string>();
                if (verb == "POST")
                    inst.Rules.Clear();
                foreach (var rule in rules)
                    inst.Rules[rule.Key] = rule.Value;
            }
            var now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            inst.RulesStamp = string.CompareOrdinal(now, inst.RulesStamp) > 0 ? now : inst.RulesStamp + "1";
            reply = new Reply(verb == "POST" ? 201 : 200);
            reply.Headers[StampHeader] = inst.RulesStamp;
            return reply;
        }

        /// <summary>
        /// Sets values with their "_LastUpdate" stamps and the device's change time (OADate, UTC,
        /// strictly rising so a sync that saw one change never misses the next).
        /// </summary>
        private void SetValues(JObject device, Dictionary<string, double> values)
        {
            var now = Math.Max(DateTime.UtcNow.ToOADate(), lastChange + 1.0 / 86400000);
            lastChange = now;
            var current = JsonConvert.DeserializeObject<Dictionary<string, double>>((string)device["CurrentValues"]) ?? new Dictionary<string, double>();
            foreach (var value in values)
            {
                current[value.Key] = value.Value;
                current[value.Key + "_LastUpdate"] = now;
            }
            device["CurrentValues"] = JsonConvert.SerializeObject(current);
            device["CurrentValuesChanged2"] = now;
        }

        private static bool ParseBool(string value)
        {
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static double ParseDouble(string value)
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
