using System;

namespace ObroMex.Core.Infra
{
    public class AppConsts
    {

        #region General
        public const string NAN = "nan";
        public const string NoneKeyWord = "None";
        public const string DefaultLanguageFile = "en-us";
        public const string ThaiLanguageFile = "th-th";
        public const string GeneralNamespace = "ObroMex";
        public const int UDPPort = 2418;

        public static bool IsDevMode()
        {
#if DEBUG
            return true;
#endif
#pragma warning disable CS0162 // Unreachable code detected
            return false;
#pragma warning restore CS0162 // Unreachable code detected
        }
        #endregion

        #region LicenseKeys
        public class LicenseKeys
        {
            public const string SyncfusionLicenseKey = "<syncfusion-license-key>";
            public const string BradarixActivateLoggerKey = "<bradarix-app-key>";
            public const string RaygunAndroidKey = "<raygun-android-api-key>";
            public const string RaygunIosKey = "<raygun-ios-api-key>";
        }
        #endregion
        #region LogTag
        public class LogTag
        {
            public const string SetupTag = "SETUP";
            public const string SplashTag = "SPLASH";
            public const string LoginTag = "LOGIN";
            public const string Crash = "CRASH";
            public const string Connectivity = "CONNECTIVITY";
            public const string Navigation = "NAVIGATION";
            public const string Error = "ERROR";
            public const string Alert = "ALERT";
            public const string Cache = "CACHE";
            public const string Compatibility = "COMPABILITY";
            public const string Api = "API";
            public const string Exception = "EXCEPTION";
            public const string Debug = "DEBUG";
            public const string WandTag = "WAND";
            public const string TranslationsTag = "TRANSLATION";
            public const string DirectIp = "DIRECTIP";
        }
        #endregion

        #region Filter
        public class Filter
        {
            public const string Sort = "ASC";
            public const string And = "And";
            public const string Equal = "Eq";
            public const string NotEqual = "Ne";
            public const string GreaterThan = "Gt";
            public const string LessThan = "Lt";
            public const string Between = "IRn";
            public const string NotBetween = "ORn";
            public const string In = "In";
        }
        #endregion

        #region UrlAndPath
        public class Url
        {
            public const string IOS_Store_Url = "https://itunes.apple.com/us/app/sensetime/id0000000000";
            public const string Andorid_Store_Url = "https://play.google.com/store/apps/details?id=com.example.sensetime";


            public const string Base_ReveseProxy_Prod_Url = "https://rp.vendor.example/ReverseProxy/rest/api";
            public const string Base_ReveseProxy_Dev_Url = "https://rp-dev.vendor.example/ReverseProxy/rest/api";
            public const string Base_ReveseProxy_Beta_Url = "https://rp-beta.vendor.example/ReverseProxy/rest/api";
            public const string Rest_Api_Url_Format = "http://{0}/rest/api";

            public const string Base_Ims_Dev_Url = "https://ims-dev-api.vendor.example/api/v2";
            public const string Base_Ims_Beta_Url = "https://ims-beta-api.vendor.example/api/v2";
            public const string Base_Ims_Prod_Url = "https://ims-prod-api.vendor.example/api/v2";

            public const string Url_GetAll_Reports = "/reports";
            public const string Url_GraphKeyword = "/graphs";
            public const string Url_Sync = "/server/sync";

            public const string ProjectionKey = "projection";
            public const string AvailableEventsKey = "availableEvents";
            public const string MetadataKey = "metadata";
            public const string AnimalInfoKey = "animalInfo";
            public const string AnimalInfoMetaDataKey = "animalInfoMetaData";
            public const string GroupsMetaDataKey = "groupsMetaData";
            public const string CowsMetaDataKey = "cowsMetaData";
            public const string MalesMetaDataKey = "malesMetaData";
            public const string TypeKey = "type";
            public const string SortKey = "sort";
            public const string LongKey = "Long";
            public const string TrueKey = "true";
            public const string FalseKey = "false";
            public const string LimitKey = "limit";
            public const string ResolutionKey = "resolution";
            public const string ResultKey = "result";
            public const string IsRefreshKey = "isRefresh";
            public const string EventsTimeline = "eventsTimeline";
            public const string UseDefualtFilterKey = "useDefaultFilter";
            public const string FilterColumnNameKey = "filterColumnName";
            public const string FilterValueKey = "filterValue";
            public const string FilterKey = "filter";
            public const string IncludeFilterMetaDataKey = "includeFilterMetaData";
            public const string PastReportTime = "pastReportTime";
            public const string UpgradeAvailable = "upgradeavailable";
            public const string FilterAll = "all";
            public const string RelativeWeek = "relativeWeek";
            public const string ShiftIdKey = "shiftId";
            public const string CorrelationId = "correlationId";
            public const string FilterHealthAndDimKey = "healthAndDim";



            public static string GetLicenseAgreementLink(Models.Enums.FarmMode farmMode)
            {
                var url = farmMode == Models.Enums.FarmMode.Dairy ? "http://www.vendor.example/end-user-system-license-agreement/legal.html#END-USER" :
                               "http://www.vendor.example/END-USER-SYSTEM-LICENSE-AGREEMENT-beef/legal-beef.html#END-USER";

                return url;
            }
            public static string GetTermsOfUseLink(Models.Enums.FarmMode farmMode, Models.System.BizModel.BizModelState bizModel)
            {
                var url = farmMode == Models.Enums.FarmMode.Dairy ? bizModel == Models.System.BizModel.BizModelState.Go ? "http://www.vendor.example/end-user-system-license-agreement/legal.html#TERMS-OF-USE-GO-MODEL" :
                               bizModel == Models.System.BizModel.BizModelState.Up ? "http://www.vendor.example/END-USER-SYSTEM-LICENSE-AGREEMENT/legal.html#TERMS-OF-USE-UP-MODEL" : "http://www.vendor.example/END-USER-SYSTEM-LICENSE-AGREEMENT/legal.html" : bizModel == Models.System.BizModel.BizModelState.Go ? "http://www.vendor.example/END-USER-SYSTEM-LICENSE-AGREEMENT-beef/legal-beef.html#TERMS-OF-USE-GO-MODEL" :
                               bizModel == Models.System.BizModel.BizModelState.Up ? "http://www.vendor.example/END-USER-SYSTEM-LICENSE-AGREEMENT-beef/legal-beef.html#TERMS-OF-USE-UP-MODEL" : "http://www.vendor.example/END-USER-SYSTEM-LICENSE-AGREEMENT-beef/legal-beef.html";

                return url;
            }
            public static string GetPrivacyPolicyLink(Models.Enums.FarmMode farmMode)
            {
                var url = farmMode == Models.Enums.FarmMode.Dairy ? "http://www.vendor.example/end-user-system-license-agreement/legal.html#privacy" :
                               "http://www.vendor.example/END-USER-SYSTEM-LICENSE-AGREEMENT-beef/legal-beef.html#privacy";

                return url;
            }
            public static string GetUpgradeLink(Models.Reports.Enums.ReportCategory category, string lang)
            {
                string url = null;
                switch (category)
                {
                    case Models.Reports.Enums.ReportCategory.Health:
                        url = "http://promo.vendor.example/sensehub/lp1-" + lang;
                        break;
                    case Models.Reports.Enums.ReportCategory.Group:
                        url = "http://promo.vendor.example/sensehub/lp2-" + lang +"/";
                        break;
                    case Models.Reports.Enums.ReportCategory.YoungStock:
                        url = "http://promo.vendor.example/sensehub/ys-" + lang + "/";
                        break;
                }

                return url;
            }
            public static string GetRegulatoryInformationLink()
            {
                return "http://www.vendor.example/images/LEGAL/new/eSense%20Flex_Regulatory-Info.pdf";
            }

        }
        #endregion

        #region Colors
        public class Colors
        {
            public const string White = "#FFFFFF";
            public const string Black = "#FF000000";
            public const string BrownDark = "#643E17";
            public const string BrownMiddle = "#B0732A";
            public const string BrownLight = "#E2AA50";
            public const string PurpleDark = "#B14C9B";
            public const string PurpleDeepDark = "#3b4570";
            public const string PurpleMiddle = "#AA64AA";
            public const string Purple = "#9b95c9";
            public const string PurpleLight = "#D9BDD7";
            public const string GreenDark = "#93C83D";
            public const string GreenMiddle = "#B6D458";
            public const string GreenDeepMiddle = "#006F64";
            public const string GreenDeepDark = "#01646E";
            public const string GreenDeepLight = "#007D79";
            public const string Elm = "#168C84";
            public const string YellowGreenDark = "#819E3D";
            public const string YellowGreenMiddle = "#B3C235";
            public const string YellowGreenLight = "#D4DE25";
            public const string TurquoiseDark = "#178B82";
            public const string TurquoiseMiddle = "#56BFB4";
            public const string TurquoiseLight = "#BAD7D6";
            public const string DutchWhite = "#bae1f3";
            public const string Turquoise = "#D0E8E6";
            public const string BrightCyan = "#56c3b8";
            public const string Yellow = "#FFCC08";
            public const string Orange = "#DF9226";
            public const string BlueDeep = "#2978A0";
            public const string BlueLight = "#1999D6";
            public const string SoftBlue = "#5EB7E2";
            public const string BlueVeryLight = "#D1EBF7";
            public const string RedLight = "#F04C39";
            public const string RedMiddle = "#E42420";
            public const string RedDark = "#A51E22";
            public const string GrayDeep = "#59595C";
            public const string GrayMiddle = "#9FA1A1";
            public const string GrayLight = "#EBEAEB";
            public const string BlueDeepDark = "#003040";
            public const string BluePurpleDark = "#6e6e9f";
            public const string BlueWhale = "#053040";
            public const string OrangeLight = "#f2d3a8";
            public const string WhiteSmoke = "#F4F4F4";
            public const string White_90T = "#1AFFFFFF";
            public const string LightGrayishCyan = "#B8DBD8";
            public const string LinkWater = "#CBCCCE";
            public const string Lambada = "#D1E8E6";
            public const string PinkBaby = "#FFBAB2";
            public const string Ice = "#e0eceb";
            public const string Ice40T = "#66e0eceb";
            public const string Nobel = "#9b9b9b";
            public const string Ziggurat = "#b9ddda";
            public const string FauxBubbles = "#e7f8f6";
            public const string CardViewShapeStartColor = "#506D77";
            public const string CardViewShapeEndColor = "#628591";
            public const string ClearColor = "#00000000";
            public const string BackgoundCardColor = "#4e6f7a";


            public const string PurpleLight50T = "#80D9BDD7";
            public const string RedLight50T = "#80F04C39";
            public const string RedVeryLight30T = "#4DF04D3A";
            public const string TurquoiseLight80T = "#CCBAD7D6";
            public const string TurquoiseMiddle80T = "#CC56BFB4";
            public const string BlueLight50T = "#801999D6";
            public const string BrownLight50T = "#80E2AA50";
            public const string GrayMiddle60T = "#999FA1A1";
            public const string GrayMiddle40T = "#669FA1A1";
            public const string GrayMiddle20T = "#339FA1A1";
            public const string GrayLight20T = "#33EBEAEB";
            public const string GrayDeep60T = "#9959595C";
            public const string White10T = "#1AFFFFFF";
            public const string PurpleDark20T = "#33B14C9B";
            public const string PurpleDark80T = "#CCB14C9B";
            public const string BlueLight20T = "#331999D6";
            public const string Yellow20T = "#33FFCC08";
            public const string White30T = "#4DFFFFFF";


            public static readonly string[] BackgroundGradientColor = {
                                                                       "#003040",
                                                                       "#003040",
                                                                       "#043946",
                                                                       "#03434E",
                                                                       "#02565C",
                                                                       "#007D79"
                                                                   };

            public static readonly float[] BackgroundGradientPosition = {
                                                                             0.0f,
                                                                             0.26f,
                                                                             0.48f,
                                                                             0.66f,
                                                                             0.81f,
                                                                             1.0f
                                                                         };
        }
        #endregion

        #region LocalCacheKeys
        public class LocalCache
        {
            public const string UserNameKey = "UserName";
            public const string PasswordKey = "Password";
            public const string FarmIdKey = "FarmId";
            public const string UrlsKey = "Urls";
            public const string BaseUrlKey = "baseUrl";
            public const string AppEnvironmentKey = "AppEnvironment";
            public const string AppVerbosityLevelKey = "AppVerbosityLevel";
            public const string FarmModePlan = "FarmModePlan";
            public const string DiscoveryModelKey = "DiscoveryModel";
            public const string FrameIdsKey = "FrameIds";
            public const string IosEmbeddedResourceKey = "ChartTest.iOS.Embedded.";
            public const string AndroidEmbeddedResourceKey = "ChartTest.Droid.Embedded.";
            public const string IsLoggedInKey = "UserLoggedIn";
            public const string UserLanguageKey = "UserLanguage";
            public const string LedLightningKey = "LedLightning";
            public const string LastNetworkIpKey = "LastNetworkIp";
            public const string DirectIpEnabled = "DirectIpEnabled";
            public const string OutboxKey = "Outbox";
            public const string SearchListKey = "SearchList";
            public const string RepoductionGraphKey = "RepoductionGraph";
            public const string HealthGraphKey = "HealthGraph";
            public const string FinishingHealthGraphKey = "FinishingHealthGraph";
            public const string BranchHeatStressGraphKey = "BranchHeatStressGraph";
            public const string GroupHeatStressGraphKey = "GroupHeatStressGraph";
            public const string GroupDailyHeatStressGraphKey = "GroupDailyHeatStressGraph";
            public const string FinishingGroupDailyHeatStressGraphKey = "FinishingGroupDailyHeatStressGraph";
            public const string AllSireListsKey = "AllSireLists";
            public const string MaintenanceCallKey = "MaintenanceCall";
            public const string AllReportslKey = "AllReportsl";
            public const string PremiumTrialKey = "PremiumTrial";
            public const string AllKpis = "AllKpis";
            public const string UpdateVersionRequestedKey = "UpdateVersionRequested";
            public const string VersionIsReadyForInstallationKey = "VersionIsReadyForInstallation";
            public const string InstallVersionRequestedKey = "InstallVersionRequested";
            public const string UseWandKey = "UseWand";
            public const string LastWandSession = "LastWandSession";
            public const string LastWandDevice = "LastWandDevice";
            public class Memory
            {
                public const string LedReportListKey = "LedReportList";
                public const string IsPsuedoLocalizationEnabledKey = "isPsuedoLocalization";
                public const string PsuedoLocalizationValueKey = "PsuedoLocalizationValue";
            }
        }
        #endregion

        #region Icons
        public class IconVectors
        {
            public const string Link = "link";
            public const string Next = "next";
            public const string Previous = "previous";
            public const string TrendIncrease = "trend_increase";
            public const string TrendDecrease = "trend_decrease";
            public const string TrendNoChange = "trend_no_change";
            public const string AddItem = "add_item";
            public const string Calving = "calving";
            public const string Breeding = "breeding";
            public const string PositivePregnancyCheck = "preg_check_result_positive";
            public const string NegativePregnancyCheck = "preg_check_result_negative";
            public const string UncertainPregnancyCheck = "preg_check";
            public const string DryOff = "dry_off";
            public const string Abortion = "abortion";
            public const string AssignTag = "tag_assign";
            public const string RemoveTag = "tag_remove";
            public const string ChangeTag = "tag_change";
            public const string UpdateTag = "tag_update";
            public const string ChangeGroup = "group";
            public const string YoungStock = "young_stock";
            public const string Culling = "culling";
            public const string Sorting = "sorting";
            public const string QuickSort = "quicksort";
            public const string Unsort = "unsort";
            public const string Calendar = "calendar";
            public const string DoNotBreed = "do_not_breed";
            public const string AllowBreed = "allow_breeding";
            public const string HerdEntry = "add_cow";
            public const string Birth = "birth";
            public const string Distress = "distress";
            public const string Heat = "heat";
            public const string Health = "health";
            public const string Cancel = "cancel";
            public const string Save = "save";
            public const string Add = "add";
            public const string Cow = "cow";
            public const string EditorDatePicker = "editor_date_picker";
            public const string Apply = "apply";
            public const string GraphSeriesArea = "graph_series_area";
            public const string GraphSeriesBars = "graph_series_bars";
            public const string GraphSeriesLine = "graph_series_line";
            public const string StatusDry = "status_dry";
            public const string StatusFresh = "status_fresh";
            public const string StatusCalf = "status_calf";
            public const string StatusSteer = "status_steer";
            public const string StatusBullCalfFinish = "status_bull_calf_finish";
            public const string StatusBullCalf = "status_heifer_beef";

            public const string StatusInseminated = "status_inseminated";
            public const string StatusOpen = "status_open";
            public const string StatusPregnant = "status_pregnant";
            public const string StatusReady = "status_ready";
            public const string StatusHeifer = "status_heifer";
            public const string WhiteCheckboxChecked = "defualt_checkbox_seleced";
            public const string WhiteCheckboxUnchecked = "defualt_checkbox_not_selected";
            public const string CheckboxChecked = "checkbox_checked";
            public const string CheckboxUnchecked = "checkbox_unchecked";
            public const string EditorDelete = "editor_delete";
            public const string EditorDropDown = "editor_drop_down";
            public const string Edit = "edit";
            public const string Events = "events";
            public const string Favorites = "favorites";
            public const string FavoritesRemove = "favorites_remove";
            public const string Graphs = "graphs";
            public const string Maintenance = "maintenance";
            public const string Note = "note";
            public const string Remove = "remove";
            public const string ReportHeaderBackground = "report_header_background";
            public const string Stop = "stop";
            public const string Succseeded = "succeeded";
            public const string Error = "error";
            public const string LoginBackground = "login_background";
            public const string SensetimeLogo = "sensehub_logo";
            public const string LoginButton = "login_button";
            public const string About = "about";
            public const string Dashboard = "dashboard";
            public const string Settings = "settings";
            public const string Reports = "reports";
            public const string Menu = "menu";
            public const string MenuMobile = "mobile_menu";
            public const string Logout = "logout";
            public const string Restore = "restore";
            public const string Details = "details";
            public const string Graph_setup = "graph_setup";
            public const string Group = "group";
            public const string GroupConsistencyRed = "group_consistency_red";
            public const string GroupConsistencyYellow = "group_consistency_yellow";
            public const string Search = "search";
            public const string Swipe = "swipe";
            public const string Share = "share";
            public const string MoreAction = "more_action";
            public const string AbortionSameLactation = "abortion_same_lactation";
            public const string EffectiveBreeding = "effective_breeding";
            public const string Male = "male";
            public const string WeanedCalf = "weaned_calf";
            public const string Weaning = "weaning";
            public const string SquareCheckboxChecked = "square_checkbox_checked";
            public const string SquareCheckboxUnchecked = "square_checkbox_unchecked";
            public const string RadioButtonSelected = "radio_selected_blue";
            public const string RadioButtonUnSelected = "radio_not_selected";
            public const string LedRadioButtonSelected = "led_radiobutton_selected";
            public const string LedRadioButtonUnSelected = "led_radiobutton_unselected";
            public const string FilterAdd = "filter_add";
            public const string FilterRemoveAll = "filter_remove_all";
            public const string HeaderShadow = "header_shadow";
            public const string Back = "back";
            public const string CloudSad = "cloud_sad";
            public const string CloudHappy = "cloud_happy";
            public const string CloudLegel = "cloud_legel";
            public const string UnidentifiedAnimals = "unidentified_animals";
            public const string Wand = "wand";
            public const string WorkingList = "working_list";
            public const string PairEidAndFlex = "pair_eid_and_flex";
            public const string WandActionSelect = "wand_action_select";
            public const string DropDownArrow = "dropdown_arrow";
            public const string UnassignedTag = "tag_unassigned";
            public const string Farm = "farm";
            public const string Weight = "weight";
            public const string Castration = "castration";
            public const string StartFinishing = "start_finishing";
            public const string StartBackground = "start_background";
            public const string UnCulled = "unculled";
            public const string Led = "led_lightning";
            public const string LedOff = "led_off";
            public const string Comment = "comment";
            public const string ContactUs = "contact_us";
            public const string GroupRoutineNoListBackground = "group_routine_no_list_background";
            public const string Milking = "milking";
            public const string Cooling = "cooling";
            public const string FeedPushUp = "feed_pushup";
            public const string LockUpTime = "lock_up_time";
            public const string DeliverFreshFood = "deliver_fresh_food";
            public const string OutToPasture = "out_to_pasture";
            public const string BackFromPasture = "back_from_pasture";
            public const string ValbelioLogo = "valbelio_logo";
            public const string TriangleBackground = "triangle_background";
            public const string NFC = "nfc";
            public const string Caution = "caution";
            public class FlagIcon
            {
                public const string FlagUS = "flag_us";
                public const string FlagUK = "flag_uk";
                public const string FlagFrench = "flag_french";
                public const string FlagGermany = "flag_germany";
                public const string FlagDenmark = "flag_denmark";
                public const string FlagNetherlands = "flag_netherlands";
                public const string FlagFinland = "flag_finland";
                public const string FlagItaly = "flag_italy";
                public const string FlagNorway = "flag_norway";
                public const string FlagPortugal = "flag_portugal";
                public const string FlagGreece = "flag_greece";
                public const string FlagJapan = "flag_japan";
                public const string FlagSlovakia = "flag_slovakia";
                public const string FlagSlovenia = "flag_slovenia";
                public const string FlagCzechRepublic = "flag_czech_republic";
                public const string FlagPoland = "flag_poland";
                public const string FlagLatvia = "flag_latvia";
                public const string FlagLithuania = "flag_lithuania";
                public const string FlagSweden = "flag_sweden";
                public const string FlagChinese = "flag_chinese";
                public const string FlagHongKong = "flag_hong_kong";
                public const string FlagKorea = "flag_korea";
                public const string FlagHungary = "flag_hungary";
                public const string FlagBrazil = "flag_brazil";
                public const string FlagTurkey = "flag_turkey";
                public const string FlagRussia = "flag_russia";
                public const string FlagBulgaria = "flag_bulgaria";
                public const string FlagRomania = "flag_romania";
                public const string FlagThailand = "flag_thailand";
                public const string FlagSpain = "flag_spain";
                public const string FlagVietnam = "flag_vietnam";
                public const string FlagEstonia = "flag_estonia";
            }
        }

        #endregion

        #region IconNames

        public class IconNames
        {
            public const string CowCardBackgroundSingle = "cowcard_background.png";
            public const string CowCardBackgroundMulti = "cowcard_background_multi";
            public const string DashboardAlertBackgroundBeef = "dashboard_graphics_beef";
            public const string DashboardAlertBackgroundDairy = "dashboard_graphics_dairy";



            public const string SplashBackgroundBeef = "beef_cover";
            public const string SplashBackgroundDairy = "dairy_cover";
            public const string Welcome = "welcome";
            public const string Icon = "Icon";
            public const string NetworkError = "network_error";
            public const string LoginBackImage = "login_back_image";
            public const string LoginButton = "login_button";
            public const string Settings = "settings_24";
            public const string SharedWhiteIOS = "share";
            public const string SearchWhite = "search_white";
            public const string MoreActionsWhite = "more_actions_white";
            public const string NavigationWhite = "navigation_white";
        }
        #endregion

        #region GifAnimations
        public class GifAnimationNames
        {
            public const string LoadingAnimationTurkiz = "loading_animation_turkiz";
            public const string LoadingAnimationBlue = "loading_animation_blue";
            public const string NfcScanAnimation = "nfc_scan_animation";
        }
        #endregion

        #region Fonts
        public class Fonts
        {
            public const string GuardianSansBold = "GuardianSans-Bold";
            public const string GuardianSansHairline = "GuardianSans-Hairline";
            public const string GuardianSansLight = "GuardianSans-Light";
            public const string GuardianSansMedium = "GuardianSans-Medium";
            public const string GuardianSansRegular = "GuardianSans-Regular";
            public const string GuardianSansSemibold = "GuardianSans-Semibold";
            public const string GuardianSansThin = "GuardianSans-Thin";
            public const string GuardianSansUltra = "GuardianSans-Ultra";
        }
        #endregion

        #region PushNotification
        public class PushNotication
        {
            public const string SenderID = "<push-sender-id>";
            public const string ListenConnectionStringDev = "Endpoint=sb://notification-dev.servicebus.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";
            public const string ListenConnectionStringProd = "Endpoint=sb://notification-prod.servicebus.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";
            public const string NotificationHubNameDev = "NotificationDev";
            public const string NotificationHubNameProd = "NotificationProd";
            public const string AndroidTemplateContent = "{ \"data\" : {\"Title\":\"$(Title)\", \"Message\":\"$(Message)\", \"CowId\":\"$(CowId)\", \"GroupId\":\"$(GroupId)\", \"AlertType\":\"$(AlertType)\", \"MessageType\":\"$(MessageType)\" }}";
            public const string IOSTemplateContent = "{ \"aps\" : {\"alert\":\"$(Title)\" }, \"Message\":\"$(Message)\", \"CowId\":\"$(CowId)\", \"GroupId\":\"$(GroupId)\", \"AlertType\":\"$(AlertType)\", \"MessageType\":\"$(MessageType)\"}";
            public const string TemplateName = "SensetimeAlert";
            public const string TitleKey = "Title";
            public const string MessageKey = "Message";
            public const string CowIdKey = "CowId";
            public const string GroupIdKey = "GroupId";
            public const string AlertTypeKey = "AlertType";
            public const string MessageType = "MessageType";
        }
        #endregion

        #region Symbols
        public class Symbols
        {
            public const string EmptyValue = "--";
            public const string ReportEmptyValue = "-";
        }
        #endregion

        #region AnalyticKeys

        public class AnalyticKeys
        {
            public const string TrackId = "<analytics-tracking-id>";
            public const string Finishing = "finishing_";
            public const string UserRoleParameter = "user_role";
            public const string BizModelPlanParameter = "biz_model_plan";
            public const string FarmIdParameter = "farm_id";
            public const string SystemTypeParameter = "system_type";
            public const string BranchParameter = "branch";
            public const string YoungStockParameter = "young_stock";
            public const string ThirdPartyParameter = "third_party";
            public const int UserRoleHeaderIndex = 1;
            public const int BizModelPlanHeaderIndex = 2;
            public const int FarmIdHeaderIndex = 3;
            public const int SystemTypeHeaderIndex = 4;
            public const int BranchHeaderIndex = 5;
            public const int YoungStockHeaderIndex = 6;
            public const int ThirdPartyHeaderIndex = 7;
            public const string ViewDashboard = "dashboard";
            public const string ViewReportsMenu = "reports_menu";
            public const string ViewAbout = "about";
            public const string ViewSettings = "settings";
            public const string ViewLogin = "login";
            public const string ViewCowDetails = "cow_details";
            public const string ViewCowGraphs = "cow_graphs";
            public const string ViewCowEvents = "cow_events";
            public const string ViewGroupDetails = "group_details";
            public const string ViewGroupGraphs = "group_graphs";
            public const string ViewGroupAllAnimals = "group_all_animals";
            public const string ViewBranchDetails = "branch_details";
            public const string ViewBranchGraphs = "branch_graphs";
            public const string ViewBranchAllAnimals = "branch_all_animals";
            public const string ViewReport = "report";
            public const string ViewNewCow = "new_cow";
            public const string ViewNewGroup = "new_group";
            public const string ViewNewBranch = "new_branch";
            public const string ViewCulledCowsList = "culled_cows_list";
            public const string ViewAnimalList = "animal_list";
            public const string ViewGroupList = "group_list";
            public const string ViewBranchList = "branch_list";
            public const string ViewSortingGateScheduler = "sorting_scheduler";
            public const string ViewSortReportCurrent = "sort_report_current";
            public const string ViewSortReportPast = "sort_report_past";
            public const string ViewLedLightningReport = "led_lightning_report";
            public const string ViewWand = "wand";
            public const string ViewWorkingList = "working_list";
            public const string ViewContactUs = "contact_us";
            public const string EventAnimalListOrientationChange = "animal_List_orientation_change";
            public const string EventGroupListOrientationChange = "group_list_orientation_change";
            public const string EventCulledListOrientationChange = "culled_list_orientation_change";
            public const string EventBranchListOrientationChange = "branch_list_orientation_change";
            public const string EventReportOrientationChange = "report_orientation_change";
            public const string EventSearch = "search";
            public const string EventReportFavoriteAdd = "report_add_to_favorite";
            public const string EventReportFavoriteRemove = "report_remove_from_favorite";
            public const string EventLogout = "logout";
            public const string EventAddCow = "add_cow";
            public const string EventAddAnimal = "add_animal";
            public const string EventAddGroup = "add_group";
            public const string EventAddBranch = "add_branch";
            public const string EventEditGroup = "edit_group";
            public const string EventAddBull = "add_bull";
            public const string EventCowAddEvent = "cow_add_event";
            public const string EventCowDeleteEvent = "cow_delete_event";
            public const string EventCowStopEvent = "cow_stop_event";
            public const string EventMoreInfoEvent = "event_more_info";
            public const string EventGraphChangeOrientation = "graph_change_rotation";
            public const string EventGraphChangeType = "graph_change_type";
            public const string EventReportListActionClick = "report_list_action_click";
            public const string EventNavigateToAddCow = "navitgate_to_add_cow";
            public const string EventNavigateToAddGroup = "navitgate_to_add_group";
            public const string EventNavigateToAddBranch = "navitgate_to_add_group";
            public const string EventNavigateToAnimalList = "navitgate_to_animal_list";
            public const string EventNavigateToGroupList = "navitgate_to_group_list";
            public const string EventNavigateToCulledList = "navitgate_to_culled_list";
            public const string EventDashboardAlert = "dashboard_alert";
            public const string EventNavigateToReport = "navigate_to_report";
            public const string EventAnimalListCull = "animal_culled_list";
            public const string EventReportNavigateToEntity = "report_navigate_to_entity";
            public const string EventCowEditDetails = "cow_edit_details";
            public const string EventGroupEditDetails = "group_edit_details";
            public const string EventFilter = "filter";
            public const string EventNavigateBetweenEntities = "navigate_between_entities";
            public const string ParamaterSave = "save";
            public const string ParamaterCancel = "cancel";
            public const string ParamaterRestore = "restore";
            public const string ParamaterApply = "apply";
            public const string ParamaterCow = "cow";
            public const string ParamaterGroup = "group";
            public const string ParamaterBranch = "branch";
            public const string ParamaterChangeTag = "change_tag";
            public const string ParamaterChangeGroup = "change_group";
            public const string ParamaterCull = "cull";
            public const string ParamaterEdit = "edit";
            public const string ParamaterAddBull = "add_bull";
            public const string ParamaterCancelCullList = "cancel_culling";
            public const string ParamaterDoNotBreedOn = "do_not_breed_on";
            public const string ParamaterDoNotBreedOff = "do_not_breed_off";
            public const string ParamaterAbortion = "abortion";
            public const string ParamaterPregnancyCheck = "pregnancy_check";
            public const string ParamaterBreeding = "breeding";
            public const string ParamaterSort = "sort_gate";
            public const string ParamaterRemoveGroup = "remove_group";
            public const string ParamaterRemoveBranch = "remove_branch";
            public const string ParamaterGoToAddCow = "go_to_add_cow";
            public const string ParamaterGoToAddGroup = "go_to_add_group";
            public const string ParamaterGoToAddBranch = "go_to_add_branch";
            public const string ParamaterGoToAnimalList = "go_to_animal_list";
            public const string ParamaterGoToGroupList = "go_to_group_list";
            public const string ParamaterGoToCulledList = "go_to_culled_list";
            public const string OutboundLinkCategory = "outbound_link";
            public const string ClickAction = "click";
            public const string ContactUsLabel = "contact_us";
            public const string GroupDetailRemoveBullAction = "remove_bull_click";
            public const string GroupDetailRemoveBullCategory = "group_card";
            public const string GroupRemoveBullLabel = "remove_bull_from_group";
            public const string EditGroupClickAction = "edit_group_click";
            public const string GroupWizardCategory = "group_wizard";
            public const string AssignBullLabel = "assign_bull_to_group";
            public const string SortingGateCategory = "sort_gate";
            public const string QuickSortAction = "quick_sort";
            public const string ReportEntrySortAction = "reportentry_sort";
            public const string ScheduleTaskAction = "schedule_task";
            public const string DeleteTaskAction = "delete_task";
            public const string ModifyTaskAction = "modify_task";
            public const string QuickSortLabel = "quick_sort";
            public const string SortAnimalLabel = "sort_animal_{0}_days";
            public const string SortReportPeriodicLabel = "sort_report_periodic";
            public const string SortReportOnetimeLabel = "sort_report_onetime";
            public const string SortUndefinedAnimalPeriodicLabel = "sort_undefined_periodic";
            public const string SortUndefinedAnimalOnetimeLabel = "sort_undefined_onetime";
            public const string SortGroupsPeriodicLabel = "sort_groups_periodic";
            public const string SortGroupsOnetimeLabel = "sort_groups_onetime";
            public const string DeleteTaskLabel = "delete_task";
            public const string ModifyTaskLabel = "modify_task";
            public const string WandCategory = "wand";
            public const string FlexAssignmentAction = "flex_tag_assignment";
            public const string EidAssignmentAction = "eid_tag_assignment";
            public const string WorkingListAction = "working_list";
            public const string ByEidLabel = "by_eid";
            public const string ByCowLabel = "by_cow";
            public const string ReportOnlyLabel = "report_only";
            public const string CowsOnlyLabel = "cows_only";
            public const string ReportAndCowsLabel = "report_and_cows";
            public const string TagAssigned = "tag_assigned";
            public const string LedLightningCategory = "led_lightning";
            public const string LedLightningAdHocAction = "light_led_ad_hoc";
            public const string LedLightningScheduledGroupsAction = "led_schedule_groups_use";
            public const string LedLightningTurnOffAction = "turning_off_led";
            public const string LedLightningGlobalAction = "eSense_v2_leds_global";
            public const string LedLightningTurnOnLabel = "turned_on";
            public const string LedLightningTurnOffLabel = "turned_off";
            public const string LedLightningAllGroupsLabel = "all_groups";
            public const string LedLightningCertainGroupLabel = "certain_group";
            public const string LedLightningByAnimalLabel = "by_animal";
            public const string LedLightningByGroupLabel = "by_group";
            public const string LedLightningByReasonLabel = "by_reason";
            public const string ExpectedCalvingCategory = "expected_calving";
            public const string ExpectedCalvingGraphLabel = "expected_calving_graph";
            public const string ExpectedCalvingReportLabel = "expected_calving_report";
            public const string ExpectedCalvingReportTabClick = "expected_calving_report_tab_click";
            public const string ExpectedCalvingGraphTabClick = "expected_calving_graph_tab_click";
        }
        #endregion

        #region Conversion
        public class Conversion
        {
            public const string Kg = "Kg";
            public const string Lbs = "Lbs";

            public const float KgToLbs = 2.20462f;


            public static readonly string[] PoundLanguages = { "en-us" };
        }
        #endregion

        #region Mock
        public class Mock
        {
            public const string ReportDistressFilePath = "ReportDistress.json";
            public const string ReportAnimalsInHeatFilePath = "ReportAnimalsInHeat.json";
            public const string ReportSortingFilePath = "ReportSorting.json";
            public const string ReportListFilePath = "ReportList.json";
            public const string ReportFinishingHealthFilePath = "ReportFinishingHealth.json";
            public const string ReportTagMaintenanceFilePath = "ReportTagMaintenance.json";
            public const string SoftwareBatchResponseFilePath = "SoftwareBatchResponse.json";
            public const string AboutResponseFilePath = "AboutResponse.json";
            public const string ThirdPartyDetailsResultFilePath = "ThirdPartyDetailsResult.json";
            public const string AnimalListFilePath = "AnimalList.json";
            public const string AnimalHeatGraphDataFilePath = "AnimalHeatGraphData.json";
            public const string AnimalHeatGraphSetupFilePath = "AnimalHeatGraphSetup.json";
            public const string AnimalHealthGraphDataFilePath = "AnimalHealthGraphData.json";
            public const string AnimalHealthGraphSetupFilePath = "AnimalHealthGraphSetup.json";
            public const string SiresDataFilePath = "SiresData.json";
            public const string TimelineFinishingFilePath = "TimelineFinishingData.json";
            public const string AvailableEventsModelFilePath = "AvailableEventsModel.json";
            public const string LedLightningReportFilePath = "LedLightningReport.json";
            public const string ConfigurationFilePath = "ConfigurationResponse.json";
            public const string DataSharingSignInFilePath = "DataSharingSignIn.json";
            public const string LedWorkingListFilePath = "LedWorkingList.json";
            public const string GroupNotesListFilePath = "GroupNotesList.json";
            public const string GroupDetailsFilePath = "GroupDetailsData.json";
            public const string GroupNotesMetaDataFilePath = "GroupNotesMetadata.json";
            public const string GroupRoutineListFilePath = "GroupRoutineList.json";
            public const string ReportExpectedCalvingFilePath = "ReportExpectedCalving.json";
            public const string KPIsFilePath = "KPIsData.json";
            public const string CowEventsData = "CowEventsData.json";
            public const string ExpectedCalvingGraphFilePath = "ExpectedCalvingGraphData.json";
        }
        #endregion

        #region Wand

        public class Wand
        {
            public class ErrorMessage
            {
                public const string AnimalNotFound = "WandError_AnimalNotFound";
            }

            public class Commands
            {
                public const string GetVersion = "v\r\n";
                public const string GenerateBeep = "beep {0} {1} {2} \r\n";
                public const string GenerateVibration = "vib {0} {1} {2} \r\n";
                public const string ChangeReadMode = "read_mode {0}\r\n";
                public const string DisplayText = "disp \"{0}\" IN M\r\n";
            }

            public const int FetchWorkingListInterval = 600000;
            public const int WandScanningTimeout = 30000;
            public const int BetweenReadsTimeout = 1800000;
            public const string FoundOnWorkingListDisplayText = "In List";
            public const string NotFoundOnWorkingListDisplayText = "Not In List";
            public const string DataTransmissionEnd = "\r\n";
            public static System.Collections.Generic.List<string> ValbelioStartingNames = new System.Collections.Generic.List<string> { "RS420" };
            public static System.Collections.Generic.List<string> AgridentStartingNames = new System.Collections.Generic.List<string> { "AWL200", "AWR250", "AWR300", "APR250", "APR600" };
            public static System.Version MinimumValbelioFirmwareVersion = new System.Version(2, 40, 2);
            public static System.Version MinimumAgridentFirmwareVersion = new System.Version(1, 11);
            public static System.Version MinimumServerVersion = new System.Version(3, 3);
        }

        #endregion

        #region Report
        public class Reports
        {
            public const int ExpectedCalving = 106;
        }
        #endregion

        #region Led
        public class Led
        {
            public const int MaxDurationBlinkFast = 240;
            public const int MaxDurationBlinkSlow = 600;
        }
        #endregion
    }
}
