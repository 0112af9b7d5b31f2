/*
 * Provides an in-memory IStorage and uses it to check how the static Storage class keeps
 * installation devices: load from full installation JSON, merge an incremental change, remove a
 * device under DevicesLock, then call Init again on the same backend to prove each step was saved.
 * The xUnit collection keeps this test from running in parallel with other tests in the same
 * collection, since Storage is shared static state.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.Model;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// An IStorage over a dictionary; doubles go through a float, as the app's backend stores them.
    /// </summary>
    internal class MemoryStorage : IStorage
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// The stored object is cast to T, so a value put under one type and read as another
        /// throws; for example, PutInt followed by GetLong fails to unbox the int as a long.
        /// </summary>
        private T Get<T>(string key, T missing) { object v; return values.TryGetValue(key, out v) ? (T)v : missing; }
        public string GetString(string key) { return Get(key, string.Empty); }
        public void PutString(string key, string value) { values[key] = value; }
        public int GetInt(string key) { return Get(key, 0); }
        public void PutInt(string key, int value) { values[key] = value; }
        public long GetLong(string key) { return Get(key, 0L); }
        public void PutLong(string key, long value) { values[key] = value; }
        public bool GetBoolean(string key) { return Get(key, false); }
        public void PutBoolean(string key, bool value) { values[key] = value; }
        /// <summary>
        /// The stored float is widened back to double. Float keeps about seven significant digits,
        /// so 46369.44412345678 would come back as roughly 46369.445.
        /// </summary>
        public double GetDouble(string key) { return Get(key, 0f); }
        public void PutDouble(string key, double value) { values[key] = (float)value; }
    }

    [Collection("Storage and Api")]
    public class StorageTests
    {
        /// <summary>
        /// Installation 7 with three devices: 1 and 2 share one Visibility and 4 has another, and
        /// only 1 and 2 end up on the dashboard, as asserted below.
        /// </summary>
        private const string Full = "{'ID':7,'CoreStatus':2,'Devices':[{'ID':1,'Visibility':7,'CurrentValues':'{\"State\":0}'},{'ID':2,'Visibility':7},{'ID':4,'Visibility':1}]}";
        /// <summary>
        /// The change set gives device 1 a new state and introduces device 3.
        /// </summary>
        private const string Changes = "{'ID':7,'Devices':[{'ID':1,'CurrentValues':'{\"State\":1}'},{'ID':3}]}";

        [Fact]
        public void DevicesFromInstallationJsonThenIncrementalMergeOfChangedAndRemoved()
        {
            var backend = new MemoryStorage();
            Storage.Init(backend);
            Storage.PutDevices(Full);
            Assert.Equal(CoreStatus.NeverInitialized, Storage.GetCoreStatus(7));
            Assert.Equal(new long[] { 1, 2 }, Storage.GetDashboardDevices(7));

            var changes = JsonConvert.DeserializeObject<Installation>(Changes);
            // The first merge applies changes and returns true; applying the same set again finds
            // nothing new and returns false.
            Assert.True(Storage.PutDevicesIncrementally(changes));
            Assert.False(Storage.PutDevicesIncrementally(changes));
            // Holding DevicesLock makes the live map, the dashboard list and both saved copies
            // change as one step.
            lock (Storage.DevicesLock)
            {
                // Removal as DeviceSync does it for X-TorsaRex-Missing: the live map and dashboard, then saved.
                Storage.GetDevicesById(7).Remove(2);
                Storage.GetDashboardDevices(7).Remove(2);
                Storage.PutDevices(7L);
                Storage.PutDashboardDevices(7);
            }
            Storage.SetDeviceSyncTime(7, 46369.44412345678);

            // Init reads back from the backend, so everything asserted after it must have been
            // saved, not merely held in memory.
            Storage.Init(backend);
            // Devices 1 and 3 come from the merge, 4 remains from the full load, and 2 has been
            // removed.
            Assert.Equal(new long[] { 1, 3, 4 }, Storage.GetDevicesById(7).Keys.OrderBy(id => id));
            Assert.Equal(1, Storage.GetDevice(7, 1).GetValue(ValueLogType.State, -1));
            // The merged device 3 was not added to the dashboard, and 2 was removed from it.
            Assert.Equal(new long[] { 1 }, Storage.GetDashboardDevices(7));
            // This exact equality holds only if the sync time is not stored through PutDouble's
            // float rounding.
            Assert.Equal(46369.44412345678, Storage.GetDeviceSyncTime(7));

            // A device value sent from a stale copy lands on the cached device.
            var stale = JsonConvert.DeserializeObject<Device>("{\"ID\":3}");
            // The value is applied to the cached device, which is returned, not to the
            // deserialized copy that was passed in.
            Assert.Same(Storage.GetDevice(7, 3), Storage.PutDeviceValue(7, stale, ValueLogType.State, 0.5));
            Storage.Init(backend);
            // After another reload the value is still there, so PutDeviceValue saved it as well.
            Assert.Equal(0.5, Storage.GetDevice(7, 3).GetValue(ValueLogType.State, -1));
        }
    }
}
