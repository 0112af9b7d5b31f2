using System.Linq;
using System.Net.Http;
using Com.TorsaRex.Android;
using Newtonsoft.Json.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The app's start, login, onboarding, sign-out and admin mode, and dashboard, as a person uses
    /// them on the host against the cloud stand-in (seed: demo / demo, installation 1001 "Home").
    /// </summary>
    public class AccountAndDashboardTests
    {
        /// <summary>
        /// Casts the application context to App so tests can read the app's rule store directly
        /// instead of parsing the screen.
        /// </summary>
        private static App App => (App)global::Android.App.Application.Context;

        /// <summary>Puts one new rule on the server for installation 1001; returns it.</summary>
        private static Trigger PostRule(AppHarness app)
        {
            // Callers compare the returned rule's ID with the app's rules, so this returns the
            // same object that was posted.
            var rule = new SwitchTrigger { Name = "Night" };
            app.PostRules(rule);
            return rule;
        }

        [Fact]
        public void AppStartLoadsTheStoredRulesAndStartsTheWatchdogOffline()
        {
            using (var app = new AppHarness())
            {
                app.Start();
                var rule = PostRule(app);
                app.Run("click button_getStarted", "type editTextEmail demo", "type editTextPassword demo", "click button");
                app.Cloud.Stop();

                var screen = app.Start();

                Assert.Contains("alarm set: service WatchdogService in 300 s", screen);
                Assert.Contains("linearLayoutDisconnected", screen);
                Assert.Contains(rule.ID, App.IFTTT.GetRules().Select(r => r.ID));
            }
        }

        [Fact]
        public void LoginShowsTheServersAnswerAndASecondStartRestoresTheSession()
        {
            using (var app = new AppHarness())
            {
                Assert.Contains("started IntroActivity", app.Start());
                // The wrong password keeps the login screen, so the next Run only retypes the
                // password and reuses the email already typed.
                var screen = app.Run("click button_getStarted", "type editTextEmail demo", "type editTextPassword nope", "click button");
                Assert.Contains("toast: Wrong login or password.", screen);
                Assert.Contains("button Button \"Sign in\"", screen);
                Assert.Contains("activity DashboardActivity \"Dashboard / Home\"", app.Run("type editTextPassword demo", "click button"));

                // A second Start with no new login must skip the intro and login screens and open
                // the dashboard directly.
                screen = app.Start();

                Assert.DoesNotContain("IntroActivity", screen);
                Assert.DoesNotContain("editTextEmail", screen);
                Assert.Contains("activity DashboardActivity \"Dashboard / Home\"", screen);
            }
        }

        [Fact]
        public void NewAccountCreatesAnInstallationAndWaitsForItsCore()
        {
            using (var app = new AppHarness())
            {
                app.Start();
                // "demo" is the seeded login, so this sign-up fails. The retry changes only the
                // email and keeps the other fields.
                var screen = app.Run("click button_getStarted", "click textViewSignUp", "type create_account_name Ann", "type create_account_email demo",
                    "type create_account_password ann", "type create_account_password2 ann", "click button_createAccount");
                Assert.Contains("toast: A user with this e-mail already exists", screen);
                Assert.Contains("activity CreateInstallationActivity", app.Run("type create_account_email ann", "click button_createAccount"));

                screen = app.Run("type create_account_name Cottage", "type create_inst_token_edit abcd0000abcd0000", "click button");
                // OK stays disabled until the core reports. The token typed as "abcd0000abcd0000"
                // is stored as "ABCD0000ABCD0000".
                Assert.Contains("btn_finish Button \"OK\" (disabled)", screen);
                var inst = JArray.Parse(app.Rest("ann", HttpMethod.Get, "installations")).Single();
                Assert.Equal("ABCD0000ABCD0000", (string)inst["AccessToken"]);

                // Simulates a coreStatus notification with value 0 for the new installation, after
                // which OK leads to its dashboard.
                screen = app.Run("push type=coreStatus id=" + inst["ID"] + " value=0 title=Cottage", "click btn_finish");

                Assert.Contains("activity DashboardActivity \"Dashboard / Cottage\"", screen);
            }
        }

        [Fact]
        public void SignOutLogoutAndAdminMode()
        {
            using (var app = new AppHarness())
            {
                app.Start();
                // Creates the second user through the API using demo's session.
                app.Rest("demo", HttpMethod.Post, "user", "name", "Eve", "login", "eve", "password", "eve");
                // Signing out returns to login with the password field emptied.
                var screen = app.Run("click button_getStarted", "type editTextEmail eve", "type editTextPassword eve", "click button", "click button_signOut");
                Assert.Contains("activity LoginActivity", screen);
                Assert.Contains("editTextPassword EditText \"\"", screen);

                app.Run("type editTextEmail demo", "type editTextPassword demo", "click button", "dialog positive", "menu navigation_item_settings");
                // Item 0 in settings asks for the password. A wrong one gives the login toast and
                // leaves admin mode off.
                Assert.Contains("toast: Wrong login or password.", app.Run("item android:List 0", "type editTextPassword nope", "dialog positive"));
                Assert.False(Storage.IsAdmin);
                Assert.Contains("toast: Admin mode is on", app.Run("item android:List 0", "type editTextPassword demo", "dialog positive"));
                Assert.True(Storage.IsAdmin);
                // Tapping item 0 again while admin mode is on turns it off without a password.
                app.Run("item android:List 0");
                Assert.False(Storage.IsAdmin);

                // Item 2 ends the session, so the next Start shows the login form instead of
                // restoring it.
                Assert.Contains("activity LoginActivity", app.Run("back", "item android:List 2"));
                Assert.Contains("editTextEmail", app.Start());
            }
        }

        [Fact]
        public void DashboardRefreshesSwitchesInstallationsAndShowsTheCoreDown()
        {
            using (var app = new AppHarness())
            {
                app.Start();
                // Adds a second installation through the API. Its ID is then used for the core
                // status and the pushed notification.
                var cottage = (long)JObject.Parse(app.Rest("demo", HttpMethod.Post, "installations", "name", "Cottage", "token", "COTTAGE000000001"))["ID"];
                app.Cloud.SetCoreStatus(cottage, 0);
                var screen = app.Run("click button_getStarted", "type editTextEmail demo", "type editTextPassword demo", "click button", "dialog positive");
                Assert.Contains("textView_deviceName TextView \"Living room dimmer\"", screen);
                Assert.Contains("textView_deviceValue TextView \"40%\"", screen);

                // Raises dimmer 3004 to 0.7 on the server. One pull-to-refresh must show 70% and
                // must also bring in the rule posted after the first load.
                app.Rest("demo", HttpMethod.Put, "devices/3004", "action", "dim-level", "level", "0.7");
                var rule = PostRule(app);
                Assert.Contains("textView_deviceValue TextView \"70%\"", app.Run("pull RefreshLayoutTiles"));
                Assert.Contains(rule.ID, App.IFTTT.GetRules().Select(r => r.ID));

                Assert.Contains("started AllDevicesActivity", app.Run("menu navigation_item_all"));
                Assert.Contains("started AllSmartRulesActivity", app.Run("back", "menu navigation_item_rules"));
                Assert.Contains("started SettingsActivity", app.Run("back", "menu navigation_item_settings"));
                app.Run("back");
                // Menu entry 2 switches to Cottage, which has none of Home's devices.
                screen = app.Run("menu 2");
                Assert.Contains("activity DashboardActivity \"Dashboard / Cottage\"", screen);
                Assert.DoesNotContain("Living room dimmer", screen);

                // Value 3 shows the core-down message, unlike the value 0 sent earlier.
                screen = app.Run("push type=coreStatus id=" + cottage + " value=3 title=Cottage");
                Assert.Contains("txt_message TextView \"Your core is not working\"", screen);
            }
        }

        [Fact]
        public void AccountAndInstallationFormsRefuseIncompleteInput()
        {
            using (var app = new AppHarness())
            {
                app.Start();
                app.Rest("demo", HttpMethod.Post, "user", "name", "Eve", "login", "eve", "password", "eve");
                // Submitting the empty sign-up form gives only the fill-in toast.
                Assert.Contains("toast: Please fill in all fields", app.Run("click button_getStarted", "click textViewSignUp", "click button_createAccount"));
                var screen = app.Run("type create_account_name Eve", "type create_account_email eve2", "type create_account_password a",
                    "type create_account_password2 b", "click button_createAccount");
                Assert.Contains("toast: The passwords do not match", screen);

                // After eve logs in, the second click submits the installation form with no name.
                screen = app.Run("back", "type editTextEmail eve", "type editTextPassword eve", "click button", "click button");
                Assert.Contains("toast: Please enter a name", screen);
                // "abc" has 3 characters, so it fails the 16-character rule.
                Assert.Contains("toast: The token must have 16 characters", app.Run("type create_account_name Cabin", "type create_inst_token_edit abc", "click button"));
                // An empty list shows that neither rejected installation form reached the server.
                Assert.Equal("[]", app.Rest("eve", HttpMethod.Get, "installations"));
            }
        }
    }
}
