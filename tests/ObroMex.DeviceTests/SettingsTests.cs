/*
 * Drives the shared phone fixture through the settings, language, about and data-sharing screens
 * and asserts on the text each command run returns. Each test signs in through the fixture, opens
 * a menu entry, sends tap, type, pick, wait and screen commands, and matches the returned dump.
 * Tests that change shared state (the stored language, the server licence, the app environment)
 * set it back at the end, the licence and environment inside finally blocks, because every class
 * in the phone collection reuses the same fixture.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Settings, language, about and the data-sharing sign-in.
    /// </summary>
    [Collection("phone")]
    public class SettingsTests
    {
        /// <summary>
        /// The fixture is shared by the whole phone collection, so whatever a test leaves on the
        /// device or the farm server is what the next test starts from.
        /// </summary>
        readonly PhoneFixture _phone;

        public SettingsTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void SettingsListTheirItemsAndRegulatoryInformationOpensTheBrowser()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Open("Menu_Settings");

            Assert.Contains("fragment MainSettingsView", output);
            Assert.Contains("@txtSettingsItemTitle \"Language\"", output);
            Assert.Contains("@txtSettingsItemTitle \"DataSharing_Title\"", output);
            // Item 2 of the settings list must hand off to an outside browser: the fixture reports
            // the launched VIEW intent, and \S+ requires a non-empty target after it.
            Assert.Matches("intent: android.intent.action.VIEW \\S+", _phone.Run("tap settingsItemsList 2"));

            // The header's menu button opens the side menu and closes it again.
            Assert.Contains("@left_sidebar_menu\n", _phone.Run("tap settingsToolbarLeftIcon", "screen"));
            // The same tap, run twice, toggles the drawer: the first dump shows the menu open (its
            // name followed directly by a newline), the second shows it closed.
            Assert.Contains("@left_sidebar_menu (drawer closed)", _phone.Run("tap settingsToolbarLeftIcon", "screen"));
        }

        [Fact]
        public void ChosenLanguageIsStoredAndShownInTheSettings()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Settings");

            // Item 0 opens the language list, where English (US) must be the checked entry; this
            // depends on earlier runs having set it back.
            var output = _phone.Run("tap settingsItemsList 0", "screen");
            Assert.Contains("@txtLanguage \"English (US)\" checked", output);

            // Picking row 2 and saving with the toolbar's right icon returns to the settings list,
            // whose language item must then show the new choice.
            output = _phone.Run("tap language_list 2", "tap settingsToolbarRightIcon", "screen");

            Assert.Contains("fragment MainSettingsView", output);
            Assert.Contains("@txtSettingsItemInfo \"Deutsch\"", output);
            // Sets the language back to row 0 so later tests still see the texts they match on; an
            // assertion that fails above skips this step.
            _phone.Run("tap settingsItemsList 0", "tap language_list 0", "tap settingsToolbarRightIcon");
        }

        [Fact]
        public void AboutShowsTheFarmAndServerVersionAndOpensTheTerms()
        {
            _phone.SignIn("anna", "meadow-7");

            var output = _phone.Open("Menu_About");

            Assert.Contains("@txtAboutFarm \"Meadow Farm\"", output);
            Assert.Contains("@txtAboutServerVersion \"4.6.0.0\"", output);
            Assert.Contains("intent: android.intent.action.VIEW", _phone.Run("tap linkAboutTerms"));
            // Closing the about screen must land on the dashboard.
            Assert.Contains("fragment DashboardView", _phone.Run("tap btnAboutClose", "screen"));
        }

        [Fact]
        public void AboutNamesThePlanOfTheFarmsLicence()
        {
            _phone.SignIn("anna", "meadow-7");
            // A Premium application bundle in the licence is what the about screen is expected to
            // name as the plan.
            _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = new JObject { ["ApplicationBundle"] = "Premium" } });
            try
            {
                var output = _phone.Open("Menu_About");

                // The optional # lets the plan text match whether or not the key is shown with a
                // leading #.
                Assert.Matches("@about_top_layout\\s+MvxListItemView\\s+TextView \"#?Enum_ApplicationPlan_Premium\"", output);
                _phone.Run("tap btnAboutClose");
            }
            finally
            {
                // Nulling the parameters puts the licence back for later tests even when an
                // assertion above throws.
                _phone.Server.SetLicence(new JObject { ["BizModeParameters"] = null });
            }
        }

        [Fact]
        public void DataSharingSignInWithAnEmptyPasswordIsRefused()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Settings");

            // Item 3 opens the data-sharing sign-in; tapping sign in with the password left
            // untouched must give the password validation message.
            var output = _phone.Run("tap settingsItemsList 3", "tap btnDataSharingSignIn", "screen");

            Assert.Contains("@txtDataSharingMessage \"Login_PasswordValidation\"", output);
        }

        [Fact]
        public void DataSharingSignInOpensTheProvisioningPage()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Settings");

            // The 4500 ms wait lets the sign-in finish before the dump, which must then show the
            // web view at the farm's provisioning address.
            var output = _phone.Run("tap settingsItemsList 3", "type password_edit_text share-31", "tap btnDataSharingSignIn", "wait 4500", "screen");

            Assert.Contains("@web_view url=http://share.farm.test/provision/demo17", output);
        }

        [Fact]
        public void DevelopmentEnvironmentOffersTheDeveloperScreens()
        {
            _phone.SignOut();
            // The environment is chosen in the sign-in screen's settings, so the test signs out
            // first; spinner index 2 is expected to unlock the developer screens.
            _phone.Run("tap btnSettings", "pick spnEnvironment 2", "tap btnSave");
            try
            {
                _phone.SignIn("anna", "meadow-7");

                Assert.Contains("@txtAnalyticOutput", _phone.Open("Analytics Presenter"));
                Assert.Contains("@chkPsuedoLocalization", _phone.Open("Psuedo Localization"));
                // Saved on, it puts the texts through the pseudo-localisation (the dashboard's "Alarts_Ago"); saved off, back.
                var texts = _phone.Run("tap chkPsuedoLocalization", "tap settingsToolbarRightIcon", "screen");
                // Reopening the screen and unticking saves the setting off; the dashboard must
                // show the plain key again, and the text captured while on is checked afterwards.
                _phone.Open("Psuedo Localization");
                Assert.Contains("Alarts_Ago", _phone.Run("tap chkPsuedoLocalization", "tap settingsToolbarRightIcon", "screen"));
                Assert.Contains("[Âℓářƭƨ_Âϱô ℓôř]", texts);

                _phone.Open("Menu_Settings");
                var output = _phone.Run("tap settingsItemsList 4", "screen");
                Assert.Contains("fragment DialogTesterRunnerView", output);
                // Counts the sample rows in the dump so each sample in the dialog tester is tried
                // once.
                var rows = Regex.Matches(output, "@txtDialogTesterName").Count;
                for (var i = 0; i < rows; i++)
                {
                    // Each sample shows its dialog (the done one a toast); Back closes it, else its last button, else its own delay.
                    var shown = _phone.Run("tap dialogTesterList " + i, "screen");
                    Assert.True(shown.Contains("\ndialog ") || shown.Contains("toast: "), "sample " + i + " shows nothing:\n" + shown);
                    // A toast needs no closing, so only a shown dialog is sent Back.
                    var left = shown.Contains("\ndialog ") ? _phone.Run("back", "screen") : shown;
                    // Captions are taken from the text after the first dialog line; with no
                    // dialog, IndexOf gives -1, so the search covers the whole dump, but the next
                    // line ignores the result.
                    var buttons = Regex.Matches(left.Substring(left.IndexOf("\ndialog ") + 1), "Button (?:@\\w+ )?\"([^\"]+)\"");
                    if (left.Contains("\ndialog "))
                        left = _phone.Run(buttons.Count > 0 ? "button " + buttons[buttons.Count - 1].Groups[1].Value : "wait 5500", "screen");
                    Assert.False(left.Contains("\ndialog "), "sample " + i + " stays:\n" + left);
                }
            }
            finally
            {
                _phone.SignOut();
                // Index 0 puts the environment back to the one the other tests run against.
                _phone.Run("tap btnSettings", "pick spnEnvironment 0", "tap btnSave");
            }
        }
    }
}
