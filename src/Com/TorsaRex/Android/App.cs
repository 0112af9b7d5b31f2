/*
 * Sets up the Android application process. On start it connects local storage to the shared core,
 * configures crash reporting and the API session, restores saved smart rules into an IFTTT
 * manager, creates a device sync helper and starts the watchdog service. The same object acts as
 * the core library's logger, platform and device manager, so core code reaches Android logging,
 * string resources and the stored device list through it. Static helpers let any context send the
 * core-status and new-device broadcasts.
 */
using System;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Xamarin;
using TorsaRex.Commons;
using System.Linq;
using System.Reflection;
using Android.Provider;
using TorsaRex.Core.Watchdog;
using TorsaRex.Core.Lib.IFTTT;
using Com.TorsaRex.Android.Utils;
using System.Collections.Generic;

namespace Com.TorsaRex.Android
{
	[Application(Label = "@string/app_name", Icon = "@drawable/icon", Theme = "@style/TorsaRexTheme")]
	public class App : Application, ILogger, IPlatform, IDeviceManager
	{
		public static string DeviceId
		{
			get
			{
				return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
			}
		}

		public IftttManager IFTTT { get; private set; }

		DeviceSync deviceSync;

		public App(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();

			// Storage is initialised first because the session ID, installation ID and smart rules
			// read below all come from it.
			Storage.Init(new StorageInterface(this));

			Insights.HasPendingCrashReport += (sender, isStartupCrash) =>
			{
				// A startup crash has its pending reports purged, and the handler blocks until the
				// purge finishes.
				if (isStartupCrash)
				{
					Insights.PurgePendingCrashReports().Wait();
				}
			};

			Insights.Initialize("YOUR_INSIGHTS_API_KEY", this);

			Api.SessionID = Storage.SessionID;
			Api.InternetConnectionErrorString = GetString(Resource.String.toastInternetConnectionLost);

			// The manager is tied to the current installation, and its rules are loaded from the
			// JSON stored under that same ID.
			IFTTT = new IftttManager(null, this, Storage.InstallationID);
			IFTTT.FromJson(Storage.GetSmartRulesJson(Storage.InstallationID), false);

			// If OnCreate runs again on this instance, the earlier sync helper is disposed before
			// it is replaced.
			if (deviceSync != null)
				deviceSync.Dispose();

			deviceSync = new DeviceSync(this);


			this.StartService(new Intent(this, typeof(WatchdogService)));
		}

		public DeviceSync GetSync()
		{
			return deviceSync;
		}

		#region Logging

		public void Log(LogLevel level, string msg)
		{
			_Log(level, msg);
		}

		public static bool IsTablet(Context context)
		{
			return context.Resources.GetBoolean(Resource.Bool.isTablet);
		}

		public static void SendBroadcastCoreStatus(Context context, long instId, string instName, int status)
		{
			// Receivers match on this action string. The extras id, title and value carry the
			// installation ID, its name and the status code.
			Intent intent = new Intent("torsarex.android.pushbroadcast.coreStatus");
			intent.PutExtra("id", instId);
			intent.PutExtra("title", instName);
			intent.PutExtra("value", status);

			context.SendBroadcast(intent);
		}

		public static void SendBroadcastNewDevices(Context context, long instId, long[] deviceIds)
		{
			Intent intent = new Intent("torsarex.android.pushbroadcast.newDevices");
			intent.PutExtra("id", instId);
			intent.PutExtra("value", deviceIds);

			context.SendBroadcast(intent);
		}

		/// <summary>
		/// Maps core log levels to Android log calls under one tag. Any level other than these four
		/// is dropped without output.
		/// </summary>
		public static void _Log(LogLevel level, string msg)
		{
			if (level == LogLevel.Verbose)
				global::Android.Util.Log.Verbose("TorsaRex", msg);
			else if (level == LogLevel.Info)
				global::Android.Util.Log.Info("TorsaRex", msg);
			else if (level == LogLevel.Warning)
				global::Android.Util.Log.Warn("TorsaRex", msg);
			else if (level == LogLevel.Error)
				global::Android.Util.Log.Error("TorsaRex", msg);
		}

		#endregion

		#region IPlatform

		public Assembly[] GetPlugins()
		{
			throw new NotImplementedException();
		}

		public Assembly CompileScript(TorsaRexManager torsaRex, string fileName, string script)
		{
			throw new NotImplementedException();
		}

		public string LoadData(string name)
		{
			throw new NotImplementedException();
		}

		public void SaveData(string name, string data)
		{
			throw new NotImplementedException();
		}

		public void FlushRamDisk()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Resolves a resource name to its ID at run time. An unknown name logs a warning and
		/// returns the name itself, so GetString("missing") yields "missing". Parameters are
		/// converted to Java objects for formatting, and any failure there also falls back to the
		/// name.
		/// </summary>
		public string GetString(string id, params object[] parameters)
		{
			int resId = Resources.GetIdentifier(id, "string", PackageName);
			if (resId == 0)
			{
				Log(LogLevel.Warning, string.Format("String resource \"{0}\" not found", id));
				return id;
			}

			if (parameters == null || parameters.Length == 0)
				return GetString(resId);
			else
			{
				try
				{
					return GetString(resId, JavaConverter.CastFromPrimitiveToJava(parameters).ToArray());
				}
				catch
				{
					return id;
				}
			}
		}

		#endregion

		#region IDeviceManager

		public IEnumerable<Device> Devices
		{
			get
			{
				// Copies the values under the storage lock, so callers enumerate a snapshot rather
				// than the live collection.
				lock (Storage.DevicesLock)
					return Storage.GetDevicesById(Storage.InstallationID).Values.ToList();
			}
		}

		public Device GetDevice(long deviceID)
		{
			return Storage.GetDevice(Storage.InstallationID, deviceID);
		}

		public Device GetClockDevice()
		{
			return Storage.GetTorsaRexClock();
		}

		#endregion

		public void SetWakeLock(bool acquire)
		{
		}

		public void SetWifiLock(bool acquire)
		{
		}

		public void ForceQuit()
		{
		}

		public string Version
		{
			get
			{
				// Builds text such as "1.2 (code 12)" from the package's version name and version
				// code.
				PackageInfo info = PackageManager.GetPackageInfo(PackageName, 0);
				return info.VersionName + " (code " + info.VersionCode + ")";
			}
		}

		public void Watchdog(WatchdogAction action)
		{
		}

		public void RestartHomegear()
		{
		}

		#region ILogger implementation

		public void AppendData(string name, string data)
		{
		}

		public void SetConnectionState(bool connected)
		{
		}

		#endregion

	}
}
