/*
 * Prepares the text for a breeding window dialog from a wrapper, a group name, a title and a
 * lactation status. The constructor fills every field once. The current value gets a translated
 * hours unit, and the status is looked up in TextSource under a key built from the enum type and
 * the value name.
 */
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Wrappers;

namespace ObroMex.Core.ViewModels.Reports.Dialogs
{
    public class BreedingWindowDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private string _animalName;
        private string _groupName;
        private string _status;
        private string _currentValue;
        public BreedingWindowWrapper BreedingWindow { get; }
        public string AnimalName
        {
            get { return _animalName; }
            set { SetProperty(ref _animalName, value); }
        }
        public string GroupName
        {
            get { return _groupName; }
            set { SetProperty(ref _groupName, value); }
        }
        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        public string CurrentValue { get => _currentValue; set => SetProperty(ref _currentValue, value); }

        public BreedingWindowDialogViewModel(BreedingWindowWrapper breedingWindow,
            string groupName,
            string displayTitle,
            LactationStatuses lactationStatuses)
        {
            BreedingWindow = breedingWindow;
            if (breedingWindow.CurrentValue.HasValue)
            {
                // Left null when the wrapper has no current value. A value of 12 shows as "12"
                // followed by the translated Hours text.
                CurrentValue = string.Format("{0} {1}", breedingWindow.CurrentValue, TextSource["Hours"]);
            }
            AnimalName = displayTitle;
            GroupName = groupName;
            // For a status named X, the key is Enum_LactationStatuses_X.
            Status = TextSource[string.Format("Enum_{0}_{1}", nameof(LactationStatuses), lactationStatuses)];
        }
    }
}
