/*
 * Runs the Android app on the host through AppHarness, feeding it text commands (push, wait,
 * dialog, menu, item, screen) and searching the rendered output it returns. The tests cover push
 * registration on sign-in and sign-out, the core-status banner with its two-hour offline notice,
 * the alarm service's countdown and beep, the five-minute watchdog, and the handling of each push
 * type. Catcher records broadcasts sent through the real application context, and AlarmPush builds
 * the command an alarm push arrives as. Each test owns its harness inside a using block, so it is
 * disposed when the test ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content;
using Com.TorsaRex.Android;
using Newtonsoft.Json;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The app's services and receivers on the host: push registration and messages, the alarm
    /// service's countdown, the core-offline notice and the watchdog (seed: demo / demo, installation 1001 "Home").
    /// </summary>
    public class ServiceJobsTests
    {
        /// <summary>
        /// Each constant is an exact fragment of harness output, searched for with Contains.
        /// </summary>
        private const string Banner = "txt_message TextView \"Your core is not working\"";
        private const string Offline = "notification: Home - Your core is offline";
        private const string Beep = "[sound] media player plays on the alarm stream";

        /// <summary>Keeps the message extra of each broadcast it receives.</summary>
        private class Catcher : BroadcastReceiver
        {
            /// <summary>
            /// Filled as broadcasts arrive; tests read it only after a Run or Sleep has let them
            /// through.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// A broadcast without the message extra adds a null entry.
            /// </summary>
            public override void OnReceive(Context context, Intent intent) { Messages.Add(intent.GetStringExtra(AlarmService.ExtraMessage)); }
        }

        /// <summary>A `push` command carrying an alarm message the way the core's AlarmTrigger writes it.</summary>
        private static string AlarmPush(long instId, AlarmMessageAction action, string text = null, bool beep = true, int seconds = 4)
        {
            // Expires is measured from now, so with the default of 4 seconds the countdown starts
            // at about 4 and reaches zero a few seconds after the push.
            var message = new AlarmMessage { Action = action, Beep = beep, Message = text, PhaseName = "Entry", Expires = DateTime.UtcNow.AddSeconds(seconds) };
            // Builds a command such as "push type=alarm id=1001 data={...}", with the serialized
            // message as the data.
            return "push type=alarm id=" + instId + " data=" + JsonConvert.SerializeObject(message);
        }

        private static int[] Countdowns(string output, string prefix)
        {
            // The prefix is inserted into the pattern as regex text, and the digits after it are
            // captured; for example, output containing txt_alarm_message TextView "Alarm:3" with
            // prefix "Alarm:" gives [3], one entry per rendering.
            return Regex.Matches(output, "txt_alarm_message TextView \"" + prefix + "(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void SignInRegistersThePhoneForPushesAndSignOutUnregistersIt()
        {
            using (var app = new AppHarness())
            {
                app.SignIn();
                var mobile = app.Cloud.MobileDevice(App.DeviceId);
                // After sign-in, the cloud's record for this device holds the stored push
                // registration id and the platform, and its ID is the one kept locally.
                Assert.Equal(Storage.PushRegistrationId, (string)mobile["PushId"]);
                Assert.Equal("Android", (string)mobile["Platform"]);
                Assert.Equal((long)mobile["ID"], Storage.MobileDeviceId);

                // The positive button on the dialog shown after sign-in is taken first, here and
                // in the other tests; the settings list entry then signs the user out.
                app.Run("dialog positive", "menu navigation_item_settings", "item android:List 2");
                // Sign-out removes the cloud record and resets the local ids to 0 and the empty
                // string.
                Assert.Null(app.Cloud.MobileDevice(App.DeviceId));
                Assert.Equal(0, Storage.MobileDeviceId);
                Assert.Equal("", Storage.PushRegistrationId);
                // Once unregistered, an incoming push is reported as not handled.
                Assert.Contains("the app is not registered for pushes", app.Run("push type=notify title=A desc=B"));
            }
        }

        [Fact]
        public void CoreStatusPushShowsTheBannerAndTheOfflineNoticeUnlessTheCoreComesBack()
        {
            using (var app = new AppHarness())
            {
                app.SignIn();
                // Reporting value=2 shows the banner at once and schedules CoreStatusReceiver 7200
                // s ahead.
                var screen = app.Run("dialog positive", "push type=coreStatus id=1001 title=Home value=2");
                Assert.Contains("alarm set: broadcast CoreStatusReceiver in 7200 s", screen);
                Assert.Contains(Banner, screen);
                // With value=0 arriving before the 7200 s are up, the banner goes away and the
                // scheduled notice never appears.
                screen = app.Run("push type=coreStatus id=1001 title=Home value=0", "wait 7200");
                Assert.DoesNotContain(Banner, screen);
                Assert.DoesNotContain(Offline, screen);

                // Without a value=0 in between, the full 7200 s wait ends in the offline
                // notification.
                Assert.Contains(Offline, app.Run("push type=coreStatus id=1001 title=Home value=2", "wait 7200"));
                // A later value=0 also takes back a notice that is already showing.
                Assert.Contains("notification cancelled: Home - Your core is offline", app.Run("push type=coreStatus id=1001 title=Home value=0"));
            }
        }

        [Fact]
        public void AlarmPushBeepsAndCountsDownOnTheDashboardUntilCancelled()
        {
            using (var app = new AppHarness())
            {
                app.SignIn();
                // The {countdown} placeholder is replaced with the seconds left; Last takes the
                // newest rendering in the output.
                var output = app.Run("dialog positive", AlarmPush(1001, AlarmMessageAction.PhaseActivated, "Alarm:{countdown}"));
                Assert.Contains("foreground service AlarmService", output);
                var first = Countdowns(output, "Alarm:").Last();
                // Sleeping just over a second lets at least one tick pass, so the next rendering
                // must show a smaller number.
                Thread.Sleep(1100);
                var later = app.Run("screen");
                Assert.True(Countdowns(later, "Alarm:").Single() < first);
                Assert.Contains(Beep, output);
                Assert.Contains(Beep, later);

                // Cancel clears the text immediately, and a second later nothing is drawn or
                // beeped, showing the ticking stopped as well.
                Assert.DoesNotContain("txt_alarm_message", app.Run(AlarmPush(1001, AlarmMessageAction.Cancel)));
                Thread.Sleep(1100);
                output = app.Run("screen");
                Assert.DoesNotContain("txt_alarm_message", output);
                Assert.DoesNotContain(Beep, output);

                // Other braces in the text break its formatting, not the once-a-second beat.
                app.Run(AlarmPush(1001, AlarmMessageAction.PhaseActivated, "Doors_{open}_{countdown}", seconds: 2));
                Thread.Sleep(1100);
                // With a 2-second expiry and about 1.1 s of waiting, between 1 and 3 beeps allows
                // for timing jitter while still requiring the beat to run.
                Assert.InRange(Regex.Matches(app.Run("screen"), Regex.Escape(Beep)).Count, 1, 3);
                // Cancelled so the service does not keep ticking past the end of the test.
                app.Run(AlarmPush(1001, AlarmMessageAction.Cancel));
            }
        }

        [Fact]
        public void WatchdogStartBroadcastsAndStartsItAgainAfterFiveMinutes()
        {
            using (var app = new AppHarness())
            {
                // Starting the app alone schedules the watchdog 300 s ahead.
                Assert.Contains("alarm set: service WatchdogService in 300 s", app.Start());
                var start = new Catcher();
                global::Android.App.Application.Context.RegisterReceiver(start, new IntentFilter("com.torsarex.core.android.TorsaRexService.START"));
                // At 290 s the watchdog has neither fired nor broadcast.
                Assert.DoesNotContain("alarm: service WatchdogService", app.Run("wait 290"));
                Assert.Empty(start.Messages);
                // Ten more seconds reach 300: the watchdog fires, schedules itself another 300 s
                // ahead and sends exactly one START broadcast.
                var output = app.Run("wait 10");
                Assert.Contains("alarm: service WatchdogService", output);
                Assert.Contains("alarm set: service WatchdogService in 300 s", output);
                Assert.Single(start.Messages);
            }
        }

        [Fact]
        public void PushMessagesByType()
        {
            using (var app = new AppHarness())
            {
                app.SignIn();
                // A notify push becomes a notification titled "title - desc".
                Assert.Contains("notification: Hello - World", app.Run("dialog positive", "push type=notify title=Hello desc=World"));

                // A repeated offline message restarts the two-hour wait; one with a bad id still
                // postpones (in a slot of its own) but leaves the banner alone.
                app.Run("push type=coreStatus id=1001 title=Home value=2", "wait 3600", "push type=coreStatus id=1001 title=Home value=2");
                // The second message arrived at 3600 s, so another 3600 s is only halfway through
                // its restarted two-hour wait.
                Assert.DoesNotContain(Offline, app.Run("wait 3600"));
                // A further 3600 s completes 7200 s from the repeated message.
                Assert.Contains(Offline, app.Run("wait 3600"));
                // The value=0 first clears installation 1001, so this screen shows only the effect
                // of the push whose id cannot be matched.
                var screen = app.Run("push type=coreStatus id=1001 title=Home value=0", "push type=coreStatus id=x title=Home value=2");
                Assert.Contains("alarm set: broadcast CoreStatusReceiver in 7200 s", screen);
                Assert.DoesNotContain(Banner, screen);
                // Clears the slot that the bad id opened, so nothing is left pending.
                app.Run("push type=coreStatus id=x title=Home value=0");

                // New devices reach install mode; data without ids is dropped and the app goes on.
                app.Run("menu navigation_item_settings", "item android:List 1", "item android:List 0");
                // Device 3004 from the seed data is listed by its name once the push arrives.
                Assert.Contains("name TextView \"Living room dimmer\"", app.Run("push type=newDevices id=1001 data={\"ids\":[3004]}"));
                // A newDevices push whose data holds no ids raises no exception, and install mode
                // is still shown.
                screen = app.Run("push type=newDevices id=1001 data={}");
                Assert.DoesNotContain("exception", screen);
                Assert.Contains("activity InstallModeActivity", screen);
            }
        }

        [Fact]
        public void AlarmServiceSpeaksOnlyForTheCurrentInstallationAndKeepsTheNewestMessage()
        {
            using (var app = new AppHarness())
            {
                app.SignIn();
                // Installation 2002 is not the one in use, so the service starts in the foreground
                // but neither beeps nor draws text.
                var output = app.Run("dialog positive", AlarmPush(2002, AlarmMessageAction.PhaseActivated, "Far:{countdown}", seconds: 2));
                Assert.Contains("foreground service AlarmService", output);
                Assert.DoesNotContain(Beep, output);
                Assert.DoesNotContain("txt_alarm_message", output);

                var sent = new Catcher();
                global::Android.App.Application.Context.RegisterReceiver(sent, new IntentFilter(AlarmService.ActionAlarmMessage));
                // Both messages are sent with beep off; the broadcasts from the older message are
                // cleared, so only those that follow the newer push are counted.
                app.Run(AlarmPush(1001, AlarmMessageAction.Arming, "Old:{countdown}", false));
                sent.Messages.Clear();
                output = app.Run(AlarmPush(1001, AlarmMessageAction.PhaseActivated, "New:{countdown}", false));
                Thread.Sleep(1100);
                output += app.Run("screen");
                Assert.Contains("txt_alarm_message TextView \"New:", output);
                // More than one broadcast of the new text within the waited second shows that it
                // keeps being sent, not only on arrival.
                Assert.True(sent.Messages.Count(m => m.StartsWith("New:")) >= 2);
                // Once replaced, the older message is never broadcast again.
                Assert.DoesNotContain(sent.Messages, m => m.StartsWith("Old:"));
                Assert.DoesNotContain(Beep, output);
                app.Run(AlarmPush(1001, AlarmMessageAction.Cancel));
            }
        }
    }
}
