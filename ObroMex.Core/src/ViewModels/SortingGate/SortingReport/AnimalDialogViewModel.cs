/*
 * Backs a dialog for one animal from the sorting report. Init takes an AnimalItem, builds the
 * header from its id and translated sorted status, picks the lactation icon, and fills
 * SortingReasons with the main reason first and the other reasons after it. The navigation command
 * first raises NeedToCloseDialog so the bound view can close, then opens the cow card when the
 * item has a usable EntityId. Init must run before the command fires, because the command reads
 * AnimalItem.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MvvmCross.Commands;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.Cards.CowCard;

namespace ObroMex.Core.ViewModels.SortingGate.SortingReport
{
    public class AnimalDialogViewModel : BaseViewModel<InitParams>, IDialogViewModel
    {
        private string _lactationIcon;
        private string _headerTitle;
        private bool _needToCloseDialog;
        private AnimalItem _animalItem;
        private ObservableCollection<AnimalItemSortingReason> _sortingReasons;
        
        public string LactationIcon
        {
            get => _lactationIcon;
            set => SetProperty(ref _lactationIcon, value);
        }

        public string HeaderTitle
        {
            get => _headerTitle;
            set
            {
                _headerTitle = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the SetProperty-backed properties, the setter raises a change on every
        /// assignment, even when the value is the same.
        /// </summary>
        public bool NeedToCloseDialog
        {
            get => _needToCloseDialog;
            set
            {
                _needToCloseDialog = value;
                RaisePropertyChanged(() => NeedToCloseDialog);
            }
        } 
        
        public AnimalItem AnimalItem
        {
            get => _animalItem;
            set => SetProperty(ref _animalItem, value);
        }
        
        public ObservableCollection<AnimalItemSortingReason> SortingReasons
        {
            get => _sortingReasons;
            set => SetProperty(ref _sortingReasons, value);
        }
        
        public void Init(AnimalItem animalItem)
        {
            AnimalItem = animalItem;
            // TextSource is keyed by the enum name, so AnimalId "1234" with status Sorted gives
            // "1234 (" plus the Sorted translation plus ")".
            HeaderTitle = $"{AnimalItem.AnimalId} ({TextSource[AnimalItem.AnimalSortedStatus.ToString()]})";
            LactationIcon = ReportHelper.GetLactationStatus(AnimalItem.LactationStatus);
            SetSortingReasons(animalItem);
        }
        
        /// <summary>
        /// Assigns a fresh collection on every call, so calling Init again replaces the reasons
        /// instead of appending to them.
        /// </summary>
        private void SetSortingReasons(AnimalItem animalItem)
        {
            SortingReasons = new ObservableCollection<AnimalItemSortingReason>();
            
            // The main reason line is shown only when present. Its text is the translated reason
            // followed by the sorting time, and it uses the animal's own text color.
            if (animalItem.AnimalSortingReason?.MainReason != null)
            {
                var themes = ReportHelper.GetThemesByReportName(animalItem.AnimalSortingReason?.MainReason);

                SortingReasons.Add(new AnimalItemSortingReason {Reason = $"{TextSource[animalItem.AnimalSortingReason?.MainReason]} {animalItem.AnimalSortingReason?.Time}", TextColor = animalItem.AnimalItemTextColor, IconName = themes.Icon, TintColor = themes.TileColor});
            }
            
            // Each extra tag is translated on its own and drawn in a fixed grey, whatever the
            // animal's text color.
            if (animalItem.AnimalSortingReason?.OtherReason != null)
            {
                foreach (var tag in animalItem.AnimalSortingReason?.OtherReason)
                {
                    var themes = ReportHelper.GetThemesByReportName(tag);
                    
                    SortingReasons.Add(new AnimalItemSortingReason {Reason = TextSource[tag], TextColor = "#59595C", IconName = themes.Icon, TintColor = themes.TileColor});
                }
            }
        }
        
        // Navigation
        private ICommand _navigateToAnimalCardCommand;

        /// <summary>
        /// The command is created on first access and cached in the field after that.
        /// </summary>
        public ICommand NavigateToAnimalCardCommand => _navigateToAnimalCardCommand ??
                                                        (_navigateToAnimalCardCommand = new MvxAsyncCommand(OnNavigateToAnimalCardCommand));
        
        private async Task OnNavigateToAnimalCardCommand()
        {
            NeedToCloseDialog = true;
            
            // EntityId is 0 when the row's database id failed to parse in AddAnimalToPenGroup, so
            // both 0 and null skip navigation while the dialog still closes.
            if (AnimalItem.EntityId != null && AnimalItem.EntityId != 0)
                await AppServices.NavigationService.NavigateToView<CowCardViewModel, InitParams>(new InitParams { EntityId = AnimalItem.EntityId.Value });
        }
    }
}
