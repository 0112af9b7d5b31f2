// Stand-in for the Android platform as Xamarin exposes it: the system's activity manager, keeping
// the back stack and calling the lifecycle in Android's order (starts and finishes are queued on the
// UI thread, as Android delivers them after the current callback).
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public static class ActivityManager
    {
        internal static void Start(Activity caller, Intent intent, int requestCode)
        {
            // Only an explicit component whose type is an Activity is accepted and any other
            // intent throws, whereas Android resolves an implicit intent against the manifest's
            // intent filters.
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            var copy = new Intent(intent);
            UiQueue.Post(() => Launch(caller, copy, requestCode));
        }

        /// <summary>Creates and shows an activity (the host starts the launcher activity with it).</summary>
        public static Activity Launch(Activity caller, Intent intent, int requestCode)
        {
            var stack = StandIn.Activities;
            // ClearTask on its own empties the whole stack here, whereas Android acts on that flag
            // only together with NewTask.
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var a in stack)
                    a.IsFinishing = true;
                foreach (var a in stack.ToArray().Reverse())
                    Remove(a);
            }
            var top = StandIn.TopActivity;
            if (top != null && top.Resumed)
                top.PerformPause();
            var activity = (Activity)Activator.CreateInstance(intent.Component, true);
            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? caller : null;
            activity.RequestCode = requestCode;
            stack.Add(activity);
            StandIn.Print("started " + intent.Component.Name);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                Remove(activity);
                return activity;
            }
            activity.PerformResume();
            activity.GetOptionsMenu();
            if (top != null && stack.Contains(top) && !top.Stopped)
            {
                var state = new Bundle();
                top.PerformSaveInstanceState(state);
                top.PerformStop();
            }
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            if (activity.Created)
                UiQueue.Post(() => Remove(activity));
        }

        /// <summary>Takes a finishing activity off the stack, bringing back the one below.</summary>
        static void Remove(Activity activity)
        {
            var stack = StandIn.Activities;
            int index = stack.IndexOf(activity);
            if (index < 0)
                return;
            bool wasTop = index == stack.Count - 1;
            activity.IsFinishing = true;
            if (activity.Resumed)
                activity.PerformPause();
            stack.RemoveAt(index);
            foreach (var d in StandIn.Dialogs.Where(d => Activity.Of(d.Context) == activity).ToArray())
                StandIn.Dialogs.Remove(d);
            var below = StandIn.TopActivity;
            bool bringBack = wasTop && below != null && !below.IsFinishing;
            if (bringBack && below.Stopped)
                below.PerformRestart();
            if (activity.Caller != null && !activity.Caller.Destroyed)
                activity.Caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            if (bringBack)
                below.PerformResume();
            if (activity.Started && !activity.Stopped)
                activity.PerformStop();
            activity.PerformDestroy();
            StandIn.Print("finished " + activity.GetType().Name);
        }

        /// <summary>The back key: the top activity's OnBackPressed.</summary>
        public static void Back()
        {
            var top = StandIn.TopActivity;
            if (top != null)
                top.OnBackPressed();
        }
    }
}
