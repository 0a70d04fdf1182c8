/*
 * Observable row for one wand result, holding tag numbers, animal identity, the working-list
 * animal data, error state and display flags. Each setter goes through SetProperty so bound views
 * update. The background color is derived from HasError, so that setter also announces the color
 * change.
 */
namespace ObroMex.Core.Models.Wand
{
    public class WandResultReportItem : MvvmCross.ViewModels.MvxNotifyPropertyChanged
    {
        private string _title;
        private bool _hasError;
        /// <summary>
        /// Starts as an empty string rather than null, so a fresh item reads as having no error
        /// text.
        /// </summary>
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Content is visible by default; ShowUnassigned starts false.
        /// </summary>
        private bool _showContent = true;
        private string _flexTagNumber;
        private string _eidTagNumber;
        private int _animalId;
        private string _animalName;
        private bool _showUnassigned;
        private WorkingList.WorkingListAnimalData _workingListAnimalData;

        public string Title
        {
            get => _title;
            set => this.SetProperty<string>(ref _title, value);
        }

        public bool HasError
        {
            get => _hasError;
            set
            {
                this.SetProperty<bool>(ref _hasError, value);
                // BackgroundColorName has no backing field, so its change is raised by hand on
                // every HasError assignment, even when the value is unchanged.
                RaisePropertyChanged(nameof(BackgroundColorName));
            }
        }

        public string FlexTagNumber
        {
            get => _flexTagNumber;
            set => this.SetProperty<string>(ref _flexTagNumber, value);
        }

        public string EidTagNumber
        {
            get => _eidTagNumber;
            set => this.SetProperty<string>(ref _eidTagNumber, value);
        }

        public int AnimalId
        {
            get => _animalId;
            set => this.SetProperty<int>(ref _animalId, value);
        }

        public string AnimalName
        {
            get => _animalName;
            set => this.SetProperty<string>(ref _animalName, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => this.SetProperty<string>(ref _errorMessage, value);
        }

        public bool ShowContent
        {
            get => _showContent;
            set => this.SetProperty<bool>(ref _showContent, value);
        }

        public bool ShowUnassigned
        {
            get => _showUnassigned;
            set => this.SetProperty<bool>(ref _showUnassigned, value);
        }

        public WorkingList.WorkingListAnimalData WorkingListAnimalData
        {
            get => _workingListAnimalData;
            set => this.SetProperty<WorkingList.WorkingListAnimalData>(ref _workingListAnimalData, value);
        }

        /// <summary>
        /// One hex color for errors and another otherwise, recomputed on each read.
        /// </summary>
        public string BackgroundColorName => HasError ? "#FFBAB2" : "#D1E8E6";

        public WandResultReportItem()
        {
        }
    }

}
