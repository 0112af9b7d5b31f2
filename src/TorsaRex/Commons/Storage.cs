/*
 * Holds the app's persisted state in static members. Simple session values go straight to the
 * backend on every read and write. Installations, device maps and dashboard lists are parsed from
 * stored JSON on first use and then cached in memory. Data for each installation lives under keys
 * built by Key, so every installation has its own devices, dashboard, core status, rule JSON and
 * sync stamps. Init must run before the other members, since they all go through the backend it
 * sets. DevicesLock guards the caches and is public, so callers can hold it while they change the
 * live maps before saving them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Commons
{
    /// <summary>
    /// Process-wide cache of the session, the installations and, per installation, the devices,
    /// dashboard, core status and smart-rule JSON, persisted through the IStorage given to Init.
    /// Device maps and dashboard lists are live: callers change them, then save them with
    /// PutDevices(long) / PutDashboardDevices(long).
    /// </summary>
    public static class Storage
    {
        private static IStorage storage;
        private static Installation[] installations;
        private static readonly Dictionary<long, Dictionary<long, Device>> devices = new Dictionary<long, Dictionary<long, Device>>();
        private static readonly Dictionary<long, List<long>> dashboards = new Dictionary<long, List<long>>();

        /// <summary>
        /// Monitor locks are re-entrant, so members that call each other under this lock do not
        /// deadlock, such as GetDevice calling GetDevicesById.
        /// </summary>
        public static readonly object DevicesLock = new object();

        /// <summary>
        /// Swaps the backend and drops every cached object, so the next read parses from the new
        /// backend.
        /// </summary>
        public static void Init(IStorage backend)
        {
            lock (DevicesLock)
            {
                storage = backend;
                installations = null;
                devices.Clear();
                dashboards.Clear();
            }
        }

        /// <summary>
        /// These read or write the backend directly on every access, with no cache and no lock.
        /// </summary>
        public static string SessionID { get { return storage.GetString("SessionID"); } set { storage.PutString("SessionID", value); } }
        public static long InstallationID { get { return storage.GetLong("InstallationID"); } set { storage.PutLong("InstallationID", value); } }
        public static string InstallationName { get { return storage.GetString("InstallationName"); } set { storage.PutString("InstallationName", value); } }
        public static bool IsAdmin { get { return storage.GetBoolean("IsAdmin"); } set { storage.PutBoolean("IsAdmin", value); } }
        public static bool IsAdminMsgHidden { get { return storage.GetBoolean("IsAdminMsgHidden"); } set { storage.PutBoolean("IsAdminMsgHidden", value); } }
        public static string LastUserTriedLoggingIn { get { return storage.GetString("LastUserTriedLoggingIn"); } set { storage.PutString("LastUserTriedLoggingIn", value); } }
        public static long MobileDeviceId { get { return storage.GetLong("MobileDeviceId"); } set { storage.PutLong("MobileDeviceId", value); } }
        public static string PushRegistrationId { get { return storage.GetString("PushRegistrationId"); } set { storage.PutString("PushRegistrationId", value); } }
        public static bool IntroShowed { get { return storage.GetBoolean("IntroShowed"); } set { storage.PutBoolean("IntroShowed", value); } }
        public static string AllDevicesSearchString { get { return storage.GetString("AllDevicesSearchString"); } set { storage.PutString("AllDevicesSearchString", value); } }
        public static string DeviceSearchString { get { return storage.GetString("DeviceSearchString"); } set { storage.PutString("DeviceSearchString", value); } }

        public static Installation[] Installations
        {
            get
            {
                // Parsed once and kept until PutInstallations, ClearCache or Init resets the
                // field; a null parse result becomes an empty array.
                lock (DevicesLock)
                    return installations ?? (installations = JsonConvert.DeserializeObject<Installation[]>(storage.GetString("Installations")) ?? new Installation[0]);
            }
        }

        public static void PutInstallations(string json)
        {
            lock (DevicesLock)
            {
                storage.PutString("Installations", json);
                // Resetting the field makes the next Installations read parse the JSON just
                // stored. Each installation's CoreStatus is then copied to its own key.
                installations = null;
                foreach (var inst in Installations)
                    SetCoreStatus(inst.ID, inst.CoreStatus);
            }
        }

        public static GpsLocation InstallationLocation
        {
            get
            {
                // Zero when the chosen installation is not among the stored ones.
                var inst = Installations.FirstOrDefault(i => i.ID == InstallationID);
                return inst == null ? GpsLocation.Zero : new GpsLocation(inst.Latitude, inst.Longitude);
            }
        }

        /// <summary>
        /// Forgets the installations and their devices, core status, rules and sync times; the
        /// dashboards and the chosen installation stay.
        /// </summary>
        public static void ClearCache()
        {
            lock (DevicesLock)
            {
                // Ids come from both the stored installations and any loaded device maps, and are
                // listed before the loop, while the Installations entry is still intact. An
                // installation known to only one of the two still gets its keys reset.
                foreach (var id in Installations.Select(i => i.ID).Concat(devices.Keys).Distinct().ToList())
                {
                    // After this reset, GetDeviceSyncTime fails to parse the empty string and
                    // returns 0, and zero ticks read back as DateTime.MinValue.
                    foreach (var key in new[] { "Devices", "SmartRulesJson", "SmartRulesLastUpdated", "DeviceSyncTime" })
                        storage.PutString(Key(key, id), string.Empty);
                    storage.PutInt(Key("CoreStatus", id), 0);
                    storage.PutLong(Key("SmartRulesLastUpdatedTime", id), 0);
                }
                storage.PutString("Installations", string.Empty);
                installations = null;
                devices.Clear();
            }
        }

        public static Dictionary<long, Device> GetDevicesById(long instId)
        {
            lock (DevicesLock)
            {
                Dictionary<long, Device> map;
                // Loaded from the backend on first use. Later calls return the same dictionary, so
                // callers' edits are seen everywhere and are saved by PutDevices(long).
                // ToDictionary throws if two stored devices share an ID.
                if (!devices.TryGetValue(instId, out map))
                {
                    var list = JsonConvert.DeserializeObject<Device[]>(storage.GetString(Key("Devices", instId))) ?? new Device[0];
                    devices[instId] = map = list.ToDictionary(d => d.ID);
                }
                return map;
            }
        }

        public static Device GetDevice(long instId, long devId)
        {
            lock (DevicesLock)
            {
                Device device;
                return GetDevicesById(instId).TryGetValue(devId, out device) ? device : null;
            }
        }

        public static Device GetTorsaRexClock()
        {
            // When several devices match, the one returned follows the dictionary's enumeration
            // order.
            lock (DevicesLock)
                return GetDevicesById(InstallationID).Values.FirstOrDefault(d => d.IsInterface(typeof(Clock)));
        }

        public static Device GetAwayMode()
        {
            lock (DevicesLock)
                return GetDevicesById(InstallationID).Values.FirstOrDefault(d => d.Model == "AwayMode");
        }

        /// <summary>
        /// Saves the live device map of the installation.
        /// </summary>
        public static void PutDevices(long instId)
        {
            // Saves the map as a plain array; a map that was never loaded is read first and the
            // same content is written back.
            lock (DevicesLock)
                storage.PutString(Key("Devices", instId), JsonConvert.SerializeObject(GetDevicesById(instId).Values.ToArray()));
        }

        /// <summary>
        /// Replaces the installation's devices with those of a full installation JSON. The first
        /// load with devices creates the dashboard from the devices flagged for it.
        /// </summary>
        public static void PutDevices(string json)
        {
            // Parsing runs outside the lock; only the cache and backend writes are guarded.
            var inst = JsonConvert.DeserializeObject<Installation>(json);
            lock (DevicesLock)
            {
                // Replaces any cached map, so devices missing from the JSON are dropped.
                devices[inst.ID] = inst.Devices.ToDictionary(d => d.ID);
                PutDevices(inst.ID);
                SetCoreStatus(inst.ID, inst.CoreStatus);
                // A dashboard is created only when the installation has devices and no dashboard
                // is stored yet. For example, three devices of which two carry
                // FlagInsertToDashboard give a dashboard of those two ids. Setting dashboards
                // first makes PutDashboardDevices save this list rather than one already cached.
                if (inst.Devices.Count > 0 && string.IsNullOrEmpty(storage.GetString(Key("Dashboard", inst.ID))))
                {
                    dashboards[inst.ID] = inst.Devices.Where(d => d.Visibility.HasFlag(DeviceVisibility.FlagInsertToDashboard)).Select(d => d.ID).ToList();
                    PutDashboardDevices(inst.ID);
                }
            }
        }

        /// <summary>
        /// Merges the devices of an installation answer into the cache: a known device is replaced,
        /// an unknown one added. True when some device was added.
        /// </summary>
        public static bool PutDevicesIncrementally(Installation inst)
        {
            lock (DevicesLock)
            {
                var map = GetDevicesById(inst.ID);
                bool added = false;
                foreach (var device in inst.Devices)
                {
                    // Devices absent from the answer stay cached. With cached ids 1 and 2 and an
                    // answer holding 2 and 3, device 2 is replaced, 3 is added, 1 is kept, and the
                    // result is true.
                    added |= !map.ContainsKey(device.ID);
                    map[device.ID] = device;
                }
                PutDevices(inst.ID);
                return added;
            }
        }

        /// <summary>
        /// Stores a value the app has just sent to the device, stamped now, and returns the cached
        /// device.
        /// </summary>
        public static Device PutDeviceValue(long instId, Device device, ValueLogType type, double value)
        {
            lock (DevicesLock)
            {
                // A device that is not cached gets the value on the passed object only; it is not
                // added to the map, so the saved JSON does not include it.
                var cached = GetDevice(instId, device.ID) ?? device;
                cached.SetValue(type, value);
                PutDevices(instId);
                return cached;
            }
        }

        public static void PutDeviceName(long instId, long devId, string name)
        {
            ChangeDevice(instId, devId, device => device.Name = name);
        }

        public static void PutDeviceManualChange(long instId, long devId, int timeout)
        {
            ChangeDevice(instId, devId, device => device.ManualChangeTimeout = timeout);
        }

        /// <summary>
        /// Changes the cached device, when there is one, and stores the installation's devices.
        /// </summary>
        private static void ChangeDevice(long instId, long devId, Action<Device> change)
        {
            lock (DevicesLock)
            {
                var device = GetDevice(instId, devId);
                // An unknown device leaves storage untouched.
                if (device == null)
                    return;
                change(device);
                PutDevices(instId);
            }
        }

        public static List<long> GetDashboardDevices(long instId)
        {
            lock (DevicesLock)
            {
                List<long> list;
                // Loaded on first use like the device maps; the returned list is live, and
                // PutDashboardDevices persists edits to it.
                if (!dashboards.TryGetValue(instId, out list))
                    dashboards[instId] = list = JsonConvert.DeserializeObject<List<long>>(storage.GetString(Key("Dashboard", instId))) ?? new List<long>();
                return list;
            }
        }

        public static void PutDashboardDevices(long instId)
        {
            lock (DevicesLock)
                storage.PutString(Key("Dashboard", instId), JsonConvert.SerializeObject(GetDashboardDevices(instId)));
        }

        public static bool IsDashboardCreated()
        {
            // Tests the stored text, not the list: a saved empty dashboard is "[]", which still
            // counts as created.
            return !string.IsNullOrEmpty(storage.GetString(Key("Dashboard", InstallationID)));
        }

        public static CoreStatus GetCoreStatus(long instId)
        {
            // A missing key gives whatever default int the backend returns, cast to CoreStatus.
            return (CoreStatus)storage.GetInt(Key("CoreStatus", instId));
        }

        public static void SetCoreStatus(long instId, CoreStatus status)
        {
            storage.PutInt(Key("CoreStatus", instId), (int)status);
        }

        public static string GetSmartRulesJson(long instId)
        {
            return storage.GetString(Key("SmartRulesJson", instId));
        }

        public static void SetSmartRulesJson(long instId, string json)
        {
            storage.PutString(Key("SmartRulesJson", instId), json);
        }

        /// <summary>
        /// The server's stamp of the rules, sent back as X-TorsaRex-LastTimeUpdated.
        /// </summary>
        public static string GetSmartRulesLastUpdated(long instId)
        {
            return storage.GetString(Key("SmartRulesLastUpdated", instId));
        }

        public static void SetSmartRulesLastUpdated(long instId, string stamp)
        {
            storage.PutString(Key("SmartRulesLastUpdated", instId), stamp);
        }

        /// <summary>
        /// When the rules were last checked with the server (UTC).
        /// </summary>
        public static DateTime GetSmartRulesLastUpdatedTime(long instId)
        {
            // Stored as UTC ticks; a reset value of 0 reads back as DateTime.MinValue.
            return new DateTime(storage.GetLong(Key("SmartRulesLastUpdatedTime", instId)), DateTimeKind.Utc);
        }

        public static void SetSmartRulesLastUpdatedTime(long instId, DateTime time)
        {
            // ToUniversalTime treats a time of unspecified kind as local before converting.
            storage.PutLong(Key("SmartRulesLastUpdatedTime", instId), time.ToUniversalTime().Ticks);
        }

        /// <summary>
        /// The server time (OADate) of the last device sync; kept as a string, since the backend's
        /// doubles lose minutes.
        /// </summary>
        public static double GetDeviceSyncTime(long instId)
        {
            double time;
            // Invariant culture on both sides keeps the decimal point the same in every device
            // language; an empty or unparsable value gives 0.
            return double.TryParse(storage.GetString(Key("DeviceSyncTime", instId)), NumberStyles.Float, CultureInfo.InvariantCulture, out time) ? time : 0;
        }

        public static void SetDeviceSyncTime(long instId, double time)
        {
            // The "R" format writes enough digits for the string to parse back to the same double.
            storage.PutString(Key("DeviceSyncTime", instId), time.ToString("R", CultureInfo.InvariantCulture));
        }

        private static string Key(string name, long instId)
        {
            // For example, Key("Devices", 42) gives Devices_42.
            return name + "_" + instId.ToString(CultureInfo.InvariantCulture);
        }
    }
}
