// Stand-in for the Android platform as Xamarin exposes it: the state the platform keeps for the one
// running app here (the app's assembly and folders, the activity back stack, the open dialogs and
// the lines the stand-in prints for what only a device would show). The host reads and drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AndroidHost")]

namespace Android.Runtime
{
    public static class StandIn
    {
        static readonly List<string> output = new List<string>();
        static Assembly appAssembly;
        static string dataDirectory;

        /// <summary>The activity back stack, bottom first.</summary>
        public static readonly List<Android.App.Activity> Activities = new List<Android.App.Activity>();

        /// <summary>Dialogs being shown (framework and support), oldest first.</summary>
        public static readonly List<Android.App.Dialog> Dialogs = new List<Android.App.Dialog>();

        public static Android.App.Application Application { get; set; }

        /// <summary>The app's assembly: the one holding the [Application] class, else the one calling in.</summary>
        public static Assembly AppAssembly
        {
            get
            {
                if (appAssembly == null)
                    appAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && AppTypes(a).Any(t => t.IsDefined(typeof(Android.App.ApplicationAttribute), false)))
                        ?? Assembly.GetEntryAssembly();
                return appAssembly;
            }
            set { appAssembly = value; }
        }

        /// <summary>The app's folder: where its Resources/ and Assets/ sit.</summary>
        public static string AppDirectory { get { return Path.GetDirectoryName(AppAssembly.Location); } }

        /// <summary>The app's private data folder (TORSAREX_ANDROID_DATA, default ~/.torsarex-android).</summary>
        public static string DataDirectory
        {
            get
            {
                if (dataDirectory == null)
                    dataDirectory = Environment.GetEnvironmentVariable("TORSAREX_ANDROID_DATA")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".torsarex-android");
                Directory.CreateDirectory(dataDirectory);
                return dataDirectory;
            }
            set { dataDirectory = value; }
        }

        public static Android.App.Activity TopActivity { get { return Activities.Count > 0 ? Activities[Activities.Count - 1] : null; } }

        /// <summary>The dialogs on the screen: those of the top activity (or of no activity), oldest first.</summary>
        public static List<Android.App.Dialog> VisibleDialogs
        {
            get
            {
                var top = TopActivity;
                return Dialogs.Where(d => { var a = Android.App.Activity.Of(d.Context); return a == null || a == top; }).ToList();
            }
        }

        public static Android.App.Dialog TopDialog { get { return VisibleDialogs.LastOrDefault(); } }

        /// <summary>Prints a line for what a device would show or do (toast, notification, sound...).</summary>
        public static void Print(string line)
        {
            lock (output)
                output.Add(line);
        }

        /// <summary>The lines printed since the last call.</summary>
        public static List<string> TakeOutput()
        {
            lock (output)
            {
                var r = new List<string>(output);
                output.Clear();
                return r;
            }
        }

        /// <summary>Forgets the running app (as when its process dies): activities, dialogs, services,
        /// registered receivers and cached preferences; alarms, notifications and stored files stay.</summary>
        public static void Reset()
        {
            Activities.Clear();
            Dialogs.Clear();
            Application = null;
            TakeOutput();
            UiQueue.Clear();
            Android.Content.BroadcastReceiver.Reset();
            Android.App.ServiceManager.Reset();
            Android.Content.SharedPreferences.Reset();
            Android.Content.Res.Resources.Reset();
        }

        public static IEnumerable<Type> AppTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
