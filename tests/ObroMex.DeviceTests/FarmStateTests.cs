using Newtonsoft.Json.Linq;
using ObroMex.Core.Models.Outbox;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// What changes on the farm reaches the app: through the outbox a new alert, a premium trial, suspend mode; a push notification.
    /// </summary>
    [Collection("phone")]
    public class FarmStateTests
    {
        /// <summary>
        /// All tests in the "phone" collection share this one phone and farm server, so any test
        /// that changes the licence puts it back in its finally block.
        /// </summary>
        readonly PhoneFixture _phone;

        public FarmStateTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void NewAlertOnTheFarmReachesTheDashboardWithoutASignIn()
        {
            _phone.SignIn("anna", "meadow-7");
            // Stored on the farm under the EntityAlerts outbox key; the app sees it only through
            // that key, with no new sign-in.
            _phone.Server.AddOnFarm("alerts", new JObject
            {
                ["alertType"] = "Distress", ["alertLocalization"] = "Distress", ["entityType"] = "Cow",
                ["alertDateTime"] = 1735776000, ["entityNumber"] = "1021", ["entityId"] = 1
            }, nameof(OutboxKey.EntityAlerts));

            // The outbox brings the farm's alerts into the cache, from which the dashboard reads them when it is shown.
            _phone.Run("wait 12000");

            Assert.Contains("@txtAlertEntity \"1021\"", _phone.Open("Menu_Dashboard"));
        }

        [Fact]
        public void PremiumTrialAwaitingApprovalIsOfferedToTheFarmManagerOnly()
        {
            _phone.SignIn("tom", "barn-42");
            // Fourteen remaining days are what the About screen shows once the trial is accepted.
            _phone.Server.SetLicence(new JObject
            {
                ["premiumTrial"] = new JObject { ["status"] = "AwaitingApproval", ["remainingDays"] = 14 },
                ["PremiumTrialInfo"] = new JObject { ["remainingDays"] = 14, ["link"] = "http://trial.farm.test/" }
            });
            try
            {
                // Tom's sign-in must not be offered the trial; only Anna's below is.
                Assert.DoesNotContain("@acceptButton", _phone.Run("wait 12000", "screen"));

                _phone.SignIn("anna", "meadow-7");
                Assert.Contains("@acceptButton", _phone.Run("wait 12000", "screen"));
                _phone.Run("tap acceptButton");

                Assert.Contains("@txtAboutDaysLeft \"14\"", _phone.Open("Menu_About"));
            }
            finally
            {
                // Both trial keys are cleared, then one outbox wait lets the app drop the offer
                // before the next test signs in.
                _phone.Server.SetLicence(new JObject { ["premiumTrial"] = null, ["PremiumTrialInfo"] = null });
                _phone.Run("wait 12000");
            }
        }

        [Fact]
        public void SuspendedFarmRefusesTheDashboardsAlertsAndReports()
        {
            _phone.SignIn("anna", "meadow-7");
            // The outbox's first poll after a sign-in only takes note of where the farm stands.
            _phone.Run("wait 6000");
            // Set only after that first poll, so the next poll sees a change rather than a
            // starting state.
            _phone.Server.SetLicence(new JObject { ["ServerStatus"] = "Suspend" });
            try
            {
                // The outbox reports the change and the app signs in again.
                _phone.Run("wait 12000");
                _phone.Open("Menu_Dashboard");

                // Page 1 of the alert pager is tapped; a suspended farm shows the suspended
                // message in place of the cow card.
                var output = _phone.Run("pick alertsViewPager 1", "tap alert_layout", "screen");
                Assert.Contains("AboutView_SuspendedMessage", output);
                Assert.DoesNotContain("fragment CowCardView", output);
                _phone.Run("back");

                output = _phone.Run("tap dashboardReportsList 0", "screen");
                Assert.Contains("AboutView_SuspendedMessage", output);
                Assert.DoesNotContain("fragment ReportsView", output);
                _phone.Run("back");
            }
            finally
            {
                // The farm is made active again, with one outbox wait so the following tests sign
                // in to an active farm.
                _phone.Server.SetLicence(new JObject { ["ServerStatus"] = "Active" });
                _phone.Run("wait 12000");
            }
        }

        [Fact]
        public void PushNotificationOpensTheCowCardOfItsAlert()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Run("push {\"MessageType\":\"Nathification\",\"AlertType\":\"Heat\",\"CowId\":\"2\",\"Title\":\"Heat\",\"Message\":\"1034 is in heat\"}");
            // The number after "notification" is the id that the next step taps.
            Assert.Matches("notification (\\d+) \"Heat\" \"1034 is in heat\"", output);

            output = _phone.Run("notification " + System.Text.RegularExpressions.Regex.Match(output, "notification (\\d+)").Groups[1].Value, "screen");

            Assert.Contains("fragment CowCardView", output);
            Assert.Contains("@toolbar_title \"1034\"", output);
        }

        [Fact]
        public void PushNotificationTappedWhileTheAppIsNotRunningOpensTheGroupCardAfterTheSplash()
        {
            _phone.SignIn("anna", "meadow-7");
            // Backs out until no screen is on top, so the notification is tapped with the app not
            // running; the limit of five ends the loop if a screen never closes.
            for (var i = 0; i < 5 && _phone.Top != null; i++)
                _phone.Run("back");

            // GroupId 1 is the group that later shows as "High yield".
            var output = _phone.Run("push {\"MessageType\":\"Nathification\",\"AlertType\":\"GroupRoutine\",\"GroupId\":\"1\",\"Title\":\"Group routine\",\"Message\":\"High yield ruminates less\"}");
            output = _phone.Run("notification " + System.Text.RegularExpressions.Regex.Match(output, "notification (\\d+)").Groups[1].Value, "screen");

            Assert.Contains("shows SplashView", output);
            Assert.Contains("fragment GroupCardView", output);
            Assert.Contains("@toolbar_title \"High yield\"", output);
        }

        [Fact]
        public void ServerBelowTheClientsMinimumIsUpgradedThroughTheIdentityService()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.SignOut();
            _phone.Server.SetLicence(new JObject { ["displayVersion"] = "4.2.0.0" });
            try
            {
                var signIn = new[] { "type txtUserName anna", "type txtPassword meadow-7", "type txtFarmId demo17", "tap loginButton", "screen" };
                var output = _phone.Run(signIn);
                Assert.Contains("@tvBody \"General_CompatibilityAlertUpdateVersionRequiredMessage\"", output);
                // The upgrade is asked for through the identity service as a software batch of the
                // reported version.
                Assert.Contains(_phone.Server.SoftwareBatchRequests, b => (string)b["version"] == "4.2.0.0");
                Assert.Contains("activity LoginView", _phone.Run("button Menu_LogOut", "screen"));

                // The batch has reached the farm server: the next sign-in offers to install it, which ends the app's process.
                Assert.Contains("@tvBody \"General_CompatibilityAlertInstallVersionRequiredMessage\"", _phone.Run(signIn));
                Assert.Contains("the app's process ended", _phone.Run("button General_CompatibilityAlertInstallVersionInstallActionText"));
                // Installing takes the pending batch request off the list.
                Assert.Empty(_phone.Server.SoftwareBatchRequests);

                // Started again from its icon, the app signs in to the upgraded farm server.
                Assert.Contains("fragment DashboardView", _phone.Run("launch", "screen"));
            }
            finally
            {
                // Null removes the override, so the server reports its usual version again.
                _phone.Server.SetLicence(new JObject { ["displayVersion"] = null });
            }
        }

        [Fact]
        public void ClientBelowTheFarmsMinimumIsSentToTheStore()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.SignOut();
            _phone.Server.SetLicence(new JObject { ["supportedVersions"] = new JObject { ["minAndroid"] = "99.0.0.0" } });
            try
            {
                var output = _phone.Run("type txtUserName anna", "type txtPassword meadow-7", "type txtFarmId demo17", "tap loginButton", "screen");
                Assert.Contains("General_CompatibilityErrorMessage", output);

                output = _phone.Run("button General_Update");
                // The Update button opens the store page and ends the app's process.
                Assert.Contains("intent: android.intent.action.VIEW https://play.google.com/", output);
                Assert.Contains("the app's process ended", output);
            }
            finally
            {
                _phone.Server.SetLicence(new JObject { ["supportedVersions"] = null });
            }
        }
    }
}
