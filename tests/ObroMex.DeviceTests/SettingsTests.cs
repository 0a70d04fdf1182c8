using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// Settings, language, about and the data-sharing sign-in.
    /// </summary>
    [Collection("phone")]
    public class SettingsTests
    {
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
            Assert.Matches("intent: android.intent.action.VIEW \\S+", _phone.Run("tap settingsItemsList 2"));
        }

        [Fact]
        public void ChosenLanguageIsStoredAndShownInTheSettings()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Settings");

            var output = _phone.Run("tap settingsItemsList 0", "screen");
            Assert.Contains("@txtLanguage \"English (US)\" checked", output);

            output = _phone.Run("tap language_list 2", "tap settingsToolbarRightIcon", "screen");

            Assert.Contains("fragment MainSettingsView", output);
            Assert.Contains("@txtSettingsItemInfo \"Deutsch\"", output);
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
            Assert.Contains("fragment DashboardView", _phone.Run("tap btnAboutClose", "screen"));
        }

        [Fact]
        public void DataSharingSignInWithAnEmptyPasswordIsRefused()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Settings");

            var output = _phone.Run("tap settingsItemsList 3", "tap btnDataSharingSignIn", "screen");

            Assert.Contains("@txtDataSharingMessage \"Login_PasswordValidation\"", output);
        }

        [Fact]
        public void DataSharingSignInOpensTheProvisioningPage()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Settings");

            var output = _phone.Run("tap settingsItemsList 3", "type password_edit_text share-31", "tap btnDataSharingSignIn", "wait 4500", "screen");

            Assert.Contains("@web_view url=http://share.farm.test/provision/demo17", output);
        }

        [Fact]
        public void DevelopmentEnvironmentOffersTheDeveloperScreens()
        {
            _phone.SignOut();
            _phone.Run("tap btnSettings", "pick spnEnvironment 2", "tap btnSave");
            try
            {
                _phone.SignIn("anna", "meadow-7");

                Assert.Contains("@txtAnalyticOutput", _phone.Open("Analytics Presenter"));
                Assert.Contains("@chkPsuedoLocalization", _phone.Open("Psuedo Localization"));

                _phone.Open("Menu_Settings");
                var output = _phone.Run("tap settingsItemsList 4", "screen");
                Assert.Contains("fragment DialogTesterRunnerView", output);
                Assert.Matches("dialog \\w+", _phone.Run("tap dialogTesterList 0", "screen"));
                Assert.DoesNotMatch("dialog \\w+", _phone.Run("back", "screen"));
            }
            finally
            {
                _phone.SignOut();
                _phone.Run("tap btnSettings", "pick spnEnvironment 0", "tap btnSave");
            }
        }
    }
}
