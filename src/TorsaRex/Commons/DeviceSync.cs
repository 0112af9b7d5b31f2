/*
 * Keeps the locally stored devices of the current installation in step with a server by polling it
 * from one background thread. Start creates that thread on the first of possibly nested calls, and
 * Stop ends it once every Start has been matched. Each due poll sends the known device ids and the
 * last server time, merges the reply into Storage, and raises DeviceChanged, DeviceRemoved and
 * DevicesUpdated through the dispatcher. The gap between polls grows with the time since the last
 * user action. NotifyUserActive and SyncNow wake the thread early through a shared AutoResetEvent,
 * while failures wait on a back-off instead.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Core.Lib;
using Newtonsoft.Json;

namespace TorsaRex.Commons
{
  public class DeviceSync : IDisposable
  {
    private const int MinWaitSeconds = 6;
    private const int MaxWaitSeconds = 30 * 60; // 30 minutes
    /// <summary>
    /// Subtracted from idle seconds before clamping to MinWaitSeconds..MaxWaitSeconds, so for the
    /// first minute of idleness polls stay 6 seconds apart.
    /// </summary>
    private const int UserActionOffsetSeconds = 54;

    /// <summary>
    /// Read by the update thread and written by SetSyncDevices from any thread, hence
    /// syncDevicesLock.
    /// </summary>
    private string syncDevicesJson;
    private readonly object syncDevicesLock = new object();

    /// <summary>
    /// Volatile so the update thread sees StopInternal clearing it without taking counterLock.
    /// </summary>
    private volatile bool shouldRun;
    private Thread updateThread;
    private AutoResetEvent interrupt;
    private long currentInstId;
    private DateTime lastUpdate;
    private double lastUpdateServerTime;
    private DateTime nextUpdate;
    private DateTime lastUserAction;

    private bool disposed = false;
    /// <summary>
    /// Counts nested Start calls; only the first creates the thread and only the matching last stop
    /// ends it.
    /// </summary>
    private uint startCounter = 0;
    private readonly object counterLock = new object();

    private TorsaRex.Core.Lib.Model.ILogger logger;
    private SafeUiDispatcher dispatcher;

    private BackOff backOff;

    public event EventHandler<DeviceChangedEventArgs> DeviceChanged;
    public event EventHandler<DeviceRemovedEventArgs> DeviceRemoved;
    public event EventHandler<DevicesUpdatedEventArgs> DevicesUpdated;

    public DeviceSync (TorsaRex.Core.Lib.Model.ILogger logger)
      : this(logger, new SafeUiDispatcher())
    {
    }

    public DeviceSync (TorsaRex.Core.Lib.Model.ILogger logger, SafeUiDispatcher dispatcher)
    {
      this.logger = logger;
      this.dispatcher = dispatcher;

      shouldRun = false;
      interrupt = new AutoResetEvent(false);
      SetSyncDevices(null);
      backOff = new TorsaRex.Core.Lib.BackOff(TimeSpan.FromSeconds(5), BackOffAlgorithm.Exponential);

      currentInstId = Storage.InstallationID;
      lastUpdateServerTime = Storage.GetDeviceSyncTime(currentInstId);
    }

    public void Start ()
    {
      Thread th;
      lock(this.counterLock) {
        this.startCounter++;
        this.logger.Log(LogLevel.Verbose, "DeviceSync: increased start counter (" + this.startCounter + ")");

        if(this.startCounter > 1)
          return;

        this.logger.Log(LogLevel.Info, "DeviceSync: starting...");
        shouldRun = true;

        // Created inside the lock so two concurrent first Starts cannot both make a thread; naming
        // and starting happen after the lock is released.
        th = this.updateThread = new Thread(new SafeThreading(this.UpdateThread).ThreadStart);
      }
      th.Name = this.GetType().Name + ".UpdateThread";
      th.IsBackground = true;
      th.Start();
    }

    public void Stop()
    {
      // Returns at once and stops a second later, so a Start within that second raises the counter
      // first and the running thread is kept.
      Task.Factory.StartNew(() => { 
        Thread.Sleep(1000);
        this.StopInternal(); 
      });
    }

    private void StopInternal ()
    {
      Thread th;
      lock(this.counterLock) {
        if(this.startCounter > 0)
          this.startCounter--;
        this.logger.Log(LogLevel.Verbose, "DeviceSync: decreased start counter (" + this.startCounter + ")");

        if(this.startCounter > 0)
          return;

        th = this.updateThread;
        if(null == th)
          return;

        // Clearing it fails the loop check on the update thread, and lets a later Start create a
        // fresh thread.
        this.updateThread = null;
        this.logger.Log(LogLevel.Info, "DeviceSync: stopping...");

        shouldRun = false;
      }
      // Wakes the thread from WaitOne so it sees the stop instead of sleeping out its wait.
      interrupt.Set();

      var current = Thread.CurrentThread;
      // Waits for the thread to save its sync time, except when called on that thread.
      if(current != th)
        th.Join(); // it can NOT join to itself
    }

    public void NotifyUserActive()
    {
      lastUserAction = DateTime.UtcNow;
      // Wakes the thread only when the recomputed time moved by more than a second, so frequent
      // calls do not keep interrupting it.
      if (UpdateNextUpdate ())
        interrupt.Set();
    }

    public void SyncNow ()
    {
      nextUpdate = DateTime.UtcNow;
      interrupt.Set();
    }

    private bool UpdateNextUpdate()
    {
      var timeSinceUserAction = DateTime.UtcNow - lastUserAction;

      // Example: 100 s since the user action gives 100 - 54 = 46 s after lastUpdate; 10 s gives
      // -44, raised to 6; 3000 s gives 2946, cut to 1800.
      var newUpdate = lastUpdate + TimeSpan.FromSeconds(Math.Min(Math.Max(timeSinceUserAction.TotalSeconds - UserActionOffsetSeconds, MinWaitSeconds), MaxWaitSeconds));
      if ((nextUpdate - newUpdate).Duration() > TimeSpan.FromSeconds(1))
      {
        nextUpdate = newUpdate;
        return true;
      }

      return false;
    }

    public void SetSyncDevices(long[] ids)
    {
      lock (this.syncDevicesLock)
      {
        if (ids == null || ids.Length == 0)
        {
          syncDevicesJson = string.Empty;
        }
        else
        {
          syncDevicesJson = JsonConvert.SerializeObject(ids, Newtonsoft.Json.Formatting.None);
        }
      }
    }

    private double UpdateDevices()
    {
      string currentSyncDevices;
      lock (this.syncDevicesLock)
      {
        currentSyncDevices = syncDevicesJson;
      }
      string allDevices;
      lock (Storage.DevicesLock)
      {
        // All locally known ids go in a header, and the reply's X-TorsaRex-Missing header lists
        // those to drop.
        allDevices = JsonConvert.SerializeObject(Storage.GetDevicesById(currentInstId).Keys.ToArray());
      }
      var response = new TorsaRex.Core.Lib.Api(Api.Command.Installations).AddHeader("X-TorsaRex-LastTimeUpdated", lastUpdateServerTime.ToInvariantString()).AddHeader("X-TorsaRex-AllDevices", allDevices).Get(currentInstId.ToInvariantString(), new object[]
        {
          "deviceIds", currentSyncDevices
        });

      // Starts at the previous server time and rises to the largest CurrentValuesChanged2 seen;
      // the caller stores it so the next request asks only for newer changes. On a non-200 reply
      // it comes back unchanged.
      var newUpdateTime = this.lastUpdateServerTime;
      if(response.Code == 200)
      {
        var insta = JsonConvert.DeserializeObject<Installation>(response.Content);

        var devicesAdded = Storage.PutDevicesIncrementally(insta);
        Storage.SetCoreStatus(currentInstId, insta.CoreStatus);

        foreach(var device in insta.Devices)
        {
          var currentValues = JsonConvert.DeserializeObject<Dictionary<string, double>>(device.CurrentValues);
          if (currentValues == null)
            continue;

          if (device.CurrentValuesChanged2 > newUpdateTime)
            newUpdateTime = device.CurrentValuesChanged2;

          bool isValueUpdated = false;
          // Picks keys ending in the 11-character "_LastUpdate" whose timestamp is newer than the
          // last sync, and strips the suffix, so "X_LastUpdate" yields "X".
          var updatedValues = from pair in currentValues where pair.Key.EndsWith ("_LastUpdate") && pair.Value > this.lastUpdateServerTime select pair.Key.Substring(0, pair.Key.Length - 11);
          foreach (var key in updatedValues)
          {
              ValueLogType type;
            double value = 0;
            // A name counts only if it parses as a ValueLogType and the device returns a non-NaN
            // value for it.
            if (Enum.TryParse (key, out type))
            {
                if (!double.IsNaN(value = device.GetValue (type, double.NaN)))
                {
                isValueUpdated = true;
                var eventArgs = new DeviceChangedEventArgs (device, type, value);
                  dispatcher.Dispatch(() => OnDeviceChanged(eventArgs));
              } else
            logger.Log (LogLevel.Error, "DeviceSync: Can't use " + key + "/" + value + " as ValueLogType/Value");
              } else
          {
            logger.Log (LogLevel.Error, "DeviceSync: Can't use " + key + "/" + value + " as ValueLogType/Value");
          }
        }

        // A device with no usable updated value still raises one DeviceChanged, with
        // ValueLogType.NA and 0.
        if (!isValueUpdated) {
          var eventArgs = new DeviceChangedEventArgs(device, TorsaRex.Core.Lib.Model.ValueLogType.NA, 0);
          dispatcher.Dispatch(() => OnDeviceChanged(eventArgs));
        }
        }

        // check for missing devices
        if(response.Headers.ContainsKey("X-TorsaRex-Missing"))
        {
          // Matching ids are removed from both the device and dashboard maps, and both are saved,
          // all under DevicesLock.
          var missing = JsonConvert.DeserializeObject<long[]>(response.Headers["X-TorsaRex-Missing"]);
          if (missing != null && missing.Length > 0)
          {
            lock (Storage.DevicesLock)
            {
              foreach (var m in missing)
              {
                if (Storage.GetDevice (currentInstId, m) != null)
                {
                  Storage.GetDevicesById (currentInstId).Remove (m);
                  Storage.GetDashboardDevices (currentInstId).Remove (m);
                }
              }

              Storage.PutDevices (currentInstId);
              Storage.PutDashboardDevices (currentInstId);
            }

            // Copied so the dispatched lambda reports this installation even if currentInstId
            // changes before it runs.
            var instId = currentInstId;
            dispatcher.Dispatch(() => OnDeviceRemoved(new DeviceRemovedEventArgs(instId, missing)));
          }
        }

        // Raised after every 200 reply, whether or not devices were added.
        dispatcher.Dispatch(() => OnDevicesUpdated(new DevicesUpdatedEventArgs(devicesAdded)));
      }
      else
        logger.Log(LogLevel.Error, "DeviceSync response: " + response.Content);

      return newUpdateTime;
    }

    protected virtual void OnDeviceChanged(DeviceChangedEventArgs e)
    {
      if (this.DeviceChanged != null)
        this.DeviceChanged(this, e);
    }

    protected virtual void OnDeviceRemoved(DeviceRemovedEventArgs e)
    {
      if (this.DeviceRemoved != null)
        DeviceRemoved(this, e);
    }

    protected virtual void OnDevicesUpdated(DevicesUpdatedEventArgs e)
    {
      if (this.DevicesUpdated != null)
        DevicesUpdated(this, e);
    }

    private void UpdateThread ()
    {
      logger.Log(LogLevel.Verbose, "DeviceSync: entering update thread");
      lastUserAction = DateTime.UtcNow;
      lastUpdate = DateTime.MinValue;
      nextUpdate = DateTime.UtcNow;

      // Also exits when this thread is no longer the registered one, so a thread left from an
      // earlier start ends.
      while (shouldRun && Volatile.Read(ref this.updateThread) == Thread.CurrentThread)
      {
        // On an installation switch the old server time is saved before the new installation's
        // time is loaded.
        if (currentInstId != Storage.InstallationID)
        {
          logger.Log(LogLevel.Verbose, "DeviceSync: changing installation from " + currentInstId + " to " + Storage.InstallationID);
          Storage.SetDeviceSyncTime (currentInstId, lastUpdateServerTime);
          currentInstId = Storage.InstallationID;
          lastUpdateServerTime = Storage.GetDeviceSyncTime (currentInstId);
        }

        try
        {
          if (nextUpdate <= DateTime.UtcNow)
          {
            lastUpdateServerTime = UpdateDevices ();
            lastUpdate = DateTime.UtcNow;

            // Recomputed from the new lastUpdate, which sets when the next poll is due.
            UpdateNextUpdate ();
          }

          // Reached by every pass without an exception, including passes that did not poll.
          backOff.ReportSuccess();
          var waitTime = nextUpdate - DateTime.UtcNow;
          // Rechecked so a stop during the poll skips the wait.
          if (shouldRun && Volatile.Read(ref this.updateThread) == Thread.CurrentThread && waitTime > TimeSpan.Zero)
          {
            interrupt.WaitOne (waitTime);
          }
        }
        catch (Exception ex)
        {
          logger.Log(LogLevel.Error, "DeviceSync error: " + ex);

          backOff.ReportFailure();

          logger.Log(LogLevel.Verbose, string.Format("DeviceSync: sleeping {0:0.0}s before another update", backOff.Value.TotalSeconds));
          // The back-off starts at 5 seconds and grows exponentially with failures; an interrupt
          // ends the wait early.
          interrupt.WaitOne(backOff.Value);
        }
      }
      // Saved on exit so a later start resumes from the same server time.
      Storage.SetDeviceSyncTime (currentInstId, lastUpdateServerTime);
      logger.Log(LogLevel.Verbose, "DeviceSync: leaving update thread");
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~DeviceSync()
    {
      Dispose(false);
    }

    /// <summary>
    /// Zeroing the counter makes StopInternal stop the thread however many Starts were made; the
    /// finalizer path only marks the object disposed.
    /// </summary>
    public virtual void Dispose(bool disposing)
    {
      if(!disposed)
      {
        disposed = true;
        if(disposing)
        {
          lock(this.counterLock) {
            this.startCounter = 0;
            this.StopInternal();
          }
          interrupt.Dispose();
        }
      }
    }
  }
}
