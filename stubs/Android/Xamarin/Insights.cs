// Stand-in for the Xamarin.Insights binding (crash reporting and user identification). Calls are
// accepted and nothing is sent; there is never a pending crash report.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin
{
    public enum ReportSeverity
    {
        Warning,
        Error
    }

    public static class Insights
    {
        public static event EventHandler<bool> HasPendingCrashReport;

        public static void Initialize(string apiKey, Context appContext, bool blockOnStartupCrashes = true)
        {
        }

        public static void Identify(string uid, IDictionary<string, string> table) { }

        public static void Report(Exception exception = null, ReportSeverity warningLevel = ReportSeverity.Warning) { }

        public static Task PurgePendingCrashReports()
        {
            return Task.CompletedTask;
        }
    }
}
