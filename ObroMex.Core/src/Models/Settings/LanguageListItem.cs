/*
 * Represents one selectable language row. Title, Language, IconName and IsSelected each raise a
 * change notification for bound views.
 */
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using MvvmCross.ViewModels;


namespace ObroMex.Core.Models.Settings
{
    public class LanguageListItem : MvxNotifyPropertyChanged
    {
        #region Fields

        private string _title;
        private string _language;
        private string _iconName;
        private bool _isSelected;
        #endregion

        #region Constructors

        /// <summary>
        /// Title is resolved only once, here, from the language code through the
        /// ILocalizationService that AppServices returns, so that service must be registered before
        /// any item is built. Assigning Language later does not refresh Title.
        /// </summary>
        public LanguageListItem(string language, string iconName)
        {
            Language = language;
            Title = AppServices.GetIocDependcy<ILocalizationService>().GetLanguageCodeTranslation(language);
            IconName = iconName;
        }
        #endregion

        #region Properties

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Language
        {
            get => _language;
            set => SetProperty(ref _language, value);
        }

        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        #endregion
    }
}
