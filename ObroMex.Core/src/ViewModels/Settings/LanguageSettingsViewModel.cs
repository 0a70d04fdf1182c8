/*
 * Lets the user choose the app language from a fixed list of language codes, each paired with a
 * flag image name. Initialize builds the toolbar and the list, then marks as selected the item
 * whose code equals the navigation parameter. Tapping a row moves the selection, and the toolbar's
 * right button saves it. Saving loads the text provider for the chosen code, caches the code for
 * the user account, rebuilds the menu items from TextSource and closes the view, in that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Settings;
using ObroMex.Core.Models.Wrappers;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Settings
{
    public class LanguageSettingsViewModel : BaseViewModel<string>, ISettingsSetup
    {
        private SettingsToolbarWrapper _settingsToolBarViewModel;

        private List<LanguageListItem> _languageMenuList;
        private ICommand _rightButton;

        private ICommand _selectLanguageItemCommand;

        public override async Task Initialize()
        {
            await base.Initialize();
            SettingsToolBarViewModel = new SettingsToolbarWrapper(this, TextSource["Language"], false, RightButton);
            // The list must exist before the selection call below, because OnSelectLanguageItem
            // does nothing while LanguageMenuList is null.
            LanguageMenuList = InitLanguageList();
            OnSelectLanguageItem(NavigationParameter);
        }

        /// <summary>
        /// Returns a new list on each call, and its order is the display order. Codes are compared
        /// to the selected code with exact, case-sensitive string equality, so "EN-US" would select
        /// nothing.
        /// </summary>
        private List<LanguageListItem> InitLanguageList()
        {
            return new List<LanguageListItem>
            {
                new LanguageListItem("en-us", "flag_us"),
                new LanguageListItem("en-gb", "flag_uk"),
                new LanguageListItem("de-de", "flag_germany"),
                new LanguageListItem("fr-fr", "flag_french"),
                new LanguageListItem("nl-nl", "flag_netherlands"),
                new LanguageListItem("es-mx", "flag_spain"),
                new LanguageListItem("fi-fi", "flag_finland"),
                new LanguageListItem("da-dk", "flag_denmark"),
                new LanguageListItem("nb-no", "flag_norway"),
                new LanguageListItem("it-it", "flag_italy"),
                new LanguageListItem("pt-pt", "flag_portugal"),
                new LanguageListItem("pt-br", "flag_brazil"),
                new LanguageListItem("zh-chs", "flag_chinese"),
                new LanguageListItem("zh-cht", "flag_hong_kong"),
                new LanguageListItem("ko-kr", "flag_korea"),
                new LanguageListItem("ja-jp", "flag_japan"),
                new LanguageListItem("cs-cz", "flag_czech_republic"),
                new LanguageListItem("pl-pl", "flag_poland"),
                new LanguageListItem("lt-lt", "flag_lithuania"),
                new LanguageListItem("sv-se", "flag_sweden"),
                new LanguageListItem("hu-hu", "flag_hungary"),
                new LanguageListItem("sl-si", "flag_slovenia"),
                new LanguageListItem("sk-sk", "flag_slovakia"),
                new LanguageListItem("ro-ro", "flag_romania"),
                new LanguageListItem("bg-bg", "flag_bulgaria"),
                new LanguageListItem("tr-tr", "flag_turkey"),
                new LanguageListItem("lv-lv", "flag_latvia"),
                new LanguageListItem("el-gr", "flag_greece"),
                new LanguageListItem("ru-ru", "flag_russia"),
                new LanguageListItem("th-th", "flag_thailand"),
                new LanguageListItem("vi-vn", "flag_vietnam")
            };
        }

        #region Properties

        public SettingsToolbarWrapper SettingsToolBarViewModel
        {
            get => _settingsToolBarViewModel;
            set => SetProperty(ref _settingsToolBarViewModel, value);
        }

        public List<LanguageListItem> LanguageMenuList
        {
            get => _languageMenuList;
            set => SetProperty(ref _languageMenuList, value);
        }

        /// <summary>
        /// Created once on first access and then cached, so the toolbar built in Initialize and any
        /// later caller share the same command instance.
        /// </summary>
        public ICommand RightButton =>
            _rightButton = _rightButton ?? new MvxAsyncCommand(OnSaveLanguageCommand);

        public ICommand SelectLanguageItemCommand =>
            _selectLanguageItemCommand = _selectLanguageItemCommand ?? new MvxCommand<LanguageListItem>(item =>
            {
                OnSelectLanguageItem(item.Language);
            });

        #endregion

        /// <summary>
        /// Sets IsSelected on every item. Because the codes in the list are distinct, at most one
        /// item ends up selected, and a null or unknown code clears all selections.
        /// </summary>
        private void OnSelectLanguageItem(string languageCode)
        {
            if (LanguageMenuList != null)
            {
                foreach (LanguageListItem item in LanguageMenuList)
                {
                    item.IsSelected = item.Language == languageCode; //unselect the unneeded items
                }
            }
        }

        private async Task OnSaveLanguageCommand()
        {
            // If no row is selected, for example when the navigation parameter matched no code and
            // the user tapped nothing, saving returns early and the view stays open.
            var selectedItem = LanguageMenuList?.FirstOrDefault(l => l.IsSelected);
            if (selectedItem == null)
            {
                return;
            }

            AppServices.LocalizationService.LoadTextProvider(selectedItem.Language, AppServices.LoginService.FarmModePlan);

            await CacheHelper.InsertObject("UserLanguage", selectedItem.Language, CacheType.UserAccount, false);

            // Comes after LoadTextProvider for the chosen code, so the menu is rebuilt with the
            // language already switched.
            AppServices.AppRepository.SetMenuItems(TextSource);

            await AppServices.NavigationService.CloseViewModel(this);
        }
    }
}
