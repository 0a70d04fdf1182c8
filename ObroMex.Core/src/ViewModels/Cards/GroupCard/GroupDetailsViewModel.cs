/*
 * Loads one group's details for a group card, either a breeding or a finishing group, and turns
 * them into editable property rows and summary texts. RefreshGroupDetails fetches the group
 * through the data service, using the parent card's IsFinishingEntity to pick the endpoint, and
 * then UpDateControls builds the rows. Each row's value callback writes edits straight into
 * GroupDetails. Each SaveAction ends in SaveDetailsAsync, which sends the current GroupDetails
 * back, reloads the parent card and rebuilds the rows. Removing a bull first shows a yes/no dialog
 * through CurrentDialogViewModel, and its confirm action does the removal and save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Events.MetaData;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels.General;
using ObroMex.Core.ViewModels.Properties;
using Plugin.Connectivity;
using PropertyTextWrapper = ObroMex.Core.ViewModels.Properties.PropertyTextWrapper;

namespace ObroMex.Core.ViewModels.Cards.GroupCard
{
    public class GroupDetailsViewModel : BaseViewModel<InitParams>, IViewModelWithDialog
    {
        /// <summary>
        /// Supplies IsFinishingEntity and EntityId for every fetch and save, and its GetEntityInfo
        /// is awaited after each successful save.
        /// </summary>
        private readonly GroupCardViewModel _parentGroupCard;

        #region Bindings

        private ObservableCollection<PropertyWrapperBase> _propertyWrappers;

        private string _totalAnimalsValue;

        private string _percentagePregnantValue;

        private string _averageLactationNumber;

        private string _averageDaysPregnant;

        private string _averageDIMAgeTitle;

        private string _averageDIMAge;

        private BaseGroupCardModel _groupDetails;

        private bool _isBreedingEntity;

        private bool _disabledView;

        private bool _resetView;
        private IDialogViewModel _currentDialogViewModel;

        #endregion

        #region C'tor

        public GroupDetailsViewModel(GroupCardViewModel parentGroupCard)
        {
            _parentGroupCard = parentGroupCard;
            PropertyWrappers = new ObservableCollection<PropertyWrapperBase>();
        }

        #endregion

        #region Properties

        public ObservableCollection<PropertyWrapperBase> PropertyWrappers
        {
            get => _propertyWrappers;
            set => SetProperty(ref _propertyWrappers, value);
        }

        /// <summary>
        /// A plain auto-property with no change notification; it is only read to build
        /// TotalAnimalsValue.
        /// </summary>
        public string NumberOfEntities { get; private set; }


        public string TotalAnimalsValue
        {
            get => _totalAnimalsValue;
            set => SetProperty(ref _totalAnimalsValue, value);
        }

        public string PercentagePregnantValue
        {
            get => _percentagePregnantValue;
            set => SetProperty(ref _percentagePregnantValue, value);
        }

        public string AverageLactationNumber
        {
            get => _averageLactationNumber;
            set => SetProperty(ref _averageLactationNumber, value);
        }

        public string AverageDaysPregnant
        {
            get => _averageDaysPregnant;
            set => SetProperty(ref _averageDaysPregnant, value);
        }

        public string AverageDIMAgeTitle
        {
            get => _averageDIMAgeTitle;
            set => SetProperty(ref _averageDIMAgeTitle, value);
        }

        public string AverageDIMAge
        {
            get => _averageDIMAge;
            set => SetProperty(ref _averageDIMAge, value);
        }

        public BaseGroupCardModel GroupDetails
        {
            get => _groupDetails;
            set => SetProperty(ref _groupDetails, value);
        }

        public bool IsBreedingEntity
        {
            get => _isBreedingEntity;
            set => SetProperty(ref _isBreedingEntity, value);
        }

        public bool DisabledView
        {
            get => _disabledView;
            set => SetProperty(ref _disabledView, value);
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged, so
        /// RefreshGroupDetails setting it to true notifies listeners on each refresh.
        /// </summary>
        public bool ResetView
        {
            get => _resetView;
            set
            {
                _resetView = value;
                RaisePropertyChanged(() => ResetView);
            }
        }

        public IDialogViewModel CurrentDialogViewModel
        {
            get => _currentDialogViewModel;
            set => SetProperty(ref _currentDialogViewModel, value);
        }
        #endregion

        /// <summary>
        /// Runs on a background task: it fetches branch options, fills rows and summary texts by
        /// the runtime type of GroupDetails, then replaces PropertyWrappers once at the end.
        /// </summary>
        private Task UpDateControls()
        {
            return Task.Run(async () =>
            {
                PropertyTextWrapper groupNameProperty = DetailsHelper.InitProperty<PropertyTextWrapper>("GroupDetailsView_GroupName", nameof(GroupDetails.GroupName));
                groupNameProperty.SaveAction = w => SaveDetails(w);
                // The callback stores the edited value back into GroupDetails, which is where
                // SaveDetailsAsync later reads it from.
                groupNameProperty.SetValue(GroupDetails.GroupName, s => { GroupDetails.GroupName = s; });

                PropertyNumericWrapper groupNumProperty = DetailsHelper.InitProperty<PropertyNumericWrapper>("GroupDetailsView_GroupNumber", nameof(GroupDetails.GroupNumber));
                groupNumProperty.SaveAction = w => SaveDetails(w);
                // The edited numeric value is cast to int before it is stored as the group number.
                groupNumProperty.SetValue(GroupDetails.GroupNumber, s => { GroupDetails.GroupNumber = (int) s; });
                groupNumProperty.IsNumeric = NumericType.Intger;


                PropertySelectWrapper<KeyValueModel<string, string>> branchProperty = DetailsHelper.InitProperty<PropertySelectWrapper<KeyValueModel<string, string>>>("GroupDetailsView_Branch", "Branch");
                branchProperty.SaveAction = w => SaveDetails(w);
                // Branch options come from the metadata endpoint that matches the entity kind; see
                // BuildCollections.
                List<SelectItemModel<KeyValueModel<string, string>>> lists = await BuildCollections();

                // Stays null for finishing groups, so the heat index row is only added for
                // breeding groups.
                PropertyNumericWrapper p2 = null;
                switch (GroupDetails)
                {
                    case GroupCardBreedingModel card:
                        // Matches on the branch key; when nothing matches, FirstOrDefault gives
                        // null and the row shows no selection and a null caption.
                        SelectItemModel<KeyValueModel<string, string>> selected = lists.FirstOrDefault(s => s.Model.Key == (card.BranchName));
                        branchProperty.SetList(lists, selected, b => card.BranchName = b.Key);
                        branchProperty.SetValue(branchProperty?.SelectedItem?.Caption);

                        p2 = DetailsHelper.InitProperty<PropertyNumericWrapper>("GroupDetailsView_HeatIndexThreshold", nameof(GroupCardBreedingModel.HeatIndexThreshold));
                        // At most two characters, so the heat index threshold can hold values up
                        // to 99.
                        p2.MaxLength = 2;
                        p2.IsNumeric = NumericType.Intger;
                        p2.SetValue(card.HeatIndexThreshold, s =>
                        {
                            card.HeatIndexThreshold = (int) s;
                        });
                        p2.SaveAction = w => SaveDetails(w);

                        // Name and number editability is only changed when third-party parameters
                        // exist; otherwise the rows keep the editability InitProperty gave them.
                        if (AppServices.LoginService.LoginData?.ThirdPartyParameters != null)
                        {
                            groupNameProperty.IsEditable = GetIsEditable(AppServices.LoginService.LoginData.ThirdPartyParameters.EditGroupName);
                            groupNumProperty.IsEditable = GetIsEditable(AppServices.LoginService.LoginData.ThirdPartyParameters.EditGroupNumber);
                        }

                        // Even with true, GetIsEditable returns false for a default group or a
                        // view-only user.
                        branchProperty.IsEditable = GetIsEditable(true);
                        p2.IsEditable = GetIsEditable(true);
                        
                        NumberOfEntities = card.NumberOfAnimals.ToString();
                        // For example 40 animals with a TotalRenrevelTag of 35 shows "40 (35)".
                        TotalAnimalsValue = $"{NumberOfEntities} ({card.TotalRenrevelTag})";
                        // For example, 62 is shown as "62%".
                        PercentagePregnantValue = $"{card.PercentagePregnant}%";
                        AverageLactationNumber = card.AverageLactationNumber.ToString();
                        AverageDaysPregnant = card.AverageDaysPregnant.ToString();
                        // Breeding groups use the DIM/age label, while finishing groups use the
                        // age-at-entry label together with AverageAgeOrEntry.
                        AverageDIMAgeTitle = TextSource["GroupDetailsView_DimAge"];
                        AverageDIMAge = card.AverageDIMAge.ToString();
                        break;
                    case GroupCardFinsihginModel card:
                        // Finishing cards keep the branch in BranchName.Value, so both the match
                        // and the write-back go through Value.
                        SelectItemModel<KeyValueModel<string, string>> selectedFinishing = lists.FirstOrDefault(s => s.Model.Key == (card.BranchName.Value));
                        branchProperty.SetList(lists, selectedFinishing, b => card.BranchName.Value = b.Key);
                        branchProperty.SetValue(branchProperty?.SelectedItem?.Caption);
                        groupNameProperty.IsEditable = GetIsEditable(true);
                        groupNumProperty.IsEditable = GetIsEditable(true);
                        branchProperty.IsEditable = GetIsEditable(true);
                        NumberOfEntities = card.NumberOfAnimals.ToString();
                        TotalAnimalsValue = $"{NumberOfEntities} ({card.TotalRenrevelTag})";
                        AverageDIMAgeTitle = TextSource["GroupDetailsView_AgeEnter"];
                        AverageDIMAge = card.AverageAgeOrEntry.ToString();
                        break;
                    // Any other type, null included, only clears the summary texts and returns,
                    // which leaves PropertyWrappers as it was.
                    default:
                        ResetProperties();
                        return;
                }

                // The list order is the display order: name, number and branch, then the heat
                // index if present, then one row per bull.
                var properties = new List<PropertyWrapperBase>
                {
                    groupNameProperty,
                    groupNumProperty,
                    branchProperty
                };
                if (p2 != null) properties.Add(p2);

                // Assigned Bulls
                foreach (SireModel sireModel in GroupDetails?.AssignedBulls)
                {
                    PropertyImageWrapper<SireModel> bull = DetailsHelper.InitProperty<PropertyImageWrapper<SireModel>>("Bull", "Bull");
                    bull.DisplayValue = sireModel.DisplayInfo;
                    bull.Data = sireModel;
                    // Unlike the other rows, a default group does not block this; only view-only
                    // users do.
                    bull.IsEditable = !IsViewOnlyUser;
                    bull.ImagePath = "remove";
                    bull.SaveAction = w =>
                    {
                        // The bull is read from the wrapper passed in, so the callback acts on the
                        // row that was tapped.
                        SireModel selectedBull = ((PropertyImageWrapper<SireModel>) w).Data;
                        CurrentDialogViewModel = new YesNoDialogViewModel(() =>
                        {
                            // Removal matches on Id; if the bull is already gone, the list stays
                            // the same but the save is still sent.
                            SireModel removedBull = GroupDetails.AssignedBulls.FirstOrDefault(b => b.Id == selectedBull.Id);
                            if (removedBull != null) GroupDetails.AssignedBulls.Remove(removedBull);

                            // Passing a custom analytic makes SaveDetailsAsync track the
                            // remove_bull event instead of the generic group_edit_details one.
                            return SaveDetailsAsync(w, () =>
                            {
                                AppServices.AnalyticBizModelProvider.TrackEvent("group_card", "remove_bull_click", "remove_bull_from_group", _parentGroupCard.IsFinishingEntity);
                            });
                        })
                        {
                            DialogTitle = TextSource["RemovingBullDialog_Title"], DialogText = TextSource["RemovingBullTextDialog_Message"], DialogSecondText = TextSource["RemovingBullSecondTextDialog_Message"], YesButtonColor = "#1999D6", NoButtonColor = "#2978A0", DialogTextColor = "#1999D6"
                        };
                    };
                    properties.Add(bull);
                }

                // Assigning a new collection gives the binding one property change instead of one
                // notification per added row.
                PropertyWrappers = new ObservableCollection<PropertyWrapperBase>(properties);
            });
        }

        /// <summary>
        /// Fire-and-forget entry for SaveAction delegates; failures inside the save are logged by
        /// SaveDetailsAsync's catch.
        /// </summary>
        private void SaveDetails(PropertyWrapperBase property, Action customAnalytic = null)
        {
            SaveDetailsAsync(property, customAnalytic).SafeFireAndForget();
        }

        /// <summary>
        /// Sends the current GroupDetails to the edit endpoint for its type, records analytics, and
        /// on success reloads the parent card and rebuilds the rows. On an exception it logs and
        /// calls the edited row's CancelCommand.
        /// </summary>
        private async Task SaveDetailsAsync(PropertyWrapperBase property, Action customAnalytic)
        {
            try
            {
                IsLoading = true;

                // When offline it shows an error and returns; the edit is kept only locally in
                // GroupDetails, and finally still clears IsLoading.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"], TextSource["NewtWorkErrorView_NoInternet"]);
                    return;
                }

                IWebResult result = null;
                switch (GroupDetails)
                {
                    // The finishing edit sends only id, number, name and branch; it has no heat
                    // index or bull list.
                    case GroupCardFinsihginModel card:
                        GroupEditFinishModel model = new GroupEditFinishModel
                        {
                            Id = card.Id,
                            GroupNumber = card.GroupNumber,
                            GroupName = card.GroupName,
                            BranchName = card.BranchName.Value
                        };
                        result = await AppServices.DataService.EditGroupFinishing(model);
                        break;
                    case GroupCardBreedingModel card:
                        GroupEditBreedingModel breedingModel = new GroupEditBreedingModel
                        {
                            Id = card.Id,
                            GroupNumber = card.GroupNumber,
                            GroupName = card.GroupName,
                            HeatIndexThreshold = card.HeatIndexThreshold,
                            BranchName = card.BranchName,
                            BullIds = GroupDetails?.AssignedBulls?.Select(a => a.Id).ToList()
                        };
                        result = await AppServices.DataService.EditGroupBreeding(breedingModel);
                        break;
                }

                // The result is null only when GroupDetails matched neither type, and then nothing
                // is tracked or refreshed.
                if (result == null) return;

                // Analytics is recorded before the error check, so failed saves are tracked as
                // well.
                if (customAnalytic == null) AppServices.AnalyticBizModelProvider.TrackEvent("group_edit_details", property.Key, _parentGroupCard.IsFinishingEntity);
                else customAnalytic?.Invoke();

                // On a server error the message is shown with the row's title and no refresh
                // happens, so GroupDetails keeps the edited values.
                if (result.HasError)
                {
                    // Set Error logic
                    ErrorHelper.ShowGroupError(result.ErrorMessage, property.DisplayTitle);
                    return;
                }

                // The parent card is reloaded first, then the rows are rebuilt, then the done
                // notice is shown.
                await _parentGroupCard.GetEntityInfo();
                await UpDateControls();
                AppServices.NotifyUserProvider.ShowDone();
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
                property.CancelCommand.Execute();
            }
            finally
            {
                // Runs on every exit path, the early returns included.
                IsLoading = false;
            }
        }

        #region Navigation
        public override void OnNavigateFrom()
        {
            base.OnNavigateFrom();
            // Leaving the view drops any pending dialog, such as a bull-removal confirmation.
            CurrentDialogViewModel = null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Disposes each wrapper in the current PropertyWrappers collection.
            ClearProperty();

        }
        #endregion

        #region Methods

        /// <summary>
        /// A default group or a view-only user always gets false; otherwise the given value passes
        /// through. For example, GetIsEditable(true) on a default group returns false.
        /// </summary>
        private bool GetIsEditable(bool defualtValue)
        {
            if (GroupDetails.IsDefaultGroup) return false;
            if (IsViewOnlyUser) return false;
            return defualtValue;
        }

        private void ClearProperty()
        {
            if (PropertyWrappers != null)
            {
                foreach (PropertyWrapperBase propertyWrapper in PropertyWrappers)
                {
                    propertyWrapper.Dispose();
                }
            }
        }

        /// <summary>
        /// Public entry point that reloads the group and rebuilds the rows. It has no catch, so
        /// exceptions reach the caller, but finally still updates DisabledView and IsLoading.
        /// </summary>
        public async Task RefreshGroupDetails()
        {
            try
            {
                IsBreedingEntity = !_parentGroupCard.IsFinishingEntity;
                IsLoading = true;
                ResetView = true;
                if (_parentGroupCard.IsFinishingEntity)
                {
                    WebResult<GroupCardFinsihginModel> webResult = await AppServices.DataService.GetGroupDetailsFinishing(_parentGroupCard.EntityId);
                    // The Data is stored as returned and may be null; UpDateControls then takes
                    // its default branch.
                    GroupDetails = webResult.Data;
                }
                else
                {
                    WebResult<GroupCardBreedingModel> webResult = await AppServices.DataService.GetGroupDetailsBreeding(_parentGroupCard.EntityId, true);
                    GroupDetails = webResult.Data;
                }

                await UpDateControls();
            }
            finally
            {
                // The view is disabled whenever no group data was loaded, including after a failed
                // fetch.
                DisabledView = GroupDetails == null;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Clears only the summary texts; the rows and NumberOfEntities are left unchanged.
        /// </summary>
        private void ResetProperties()
        {
            TotalAnimalsValue = string.Empty;
            PercentagePregnantValue = string.Empty;
            AverageLactationNumber = string.Empty;
            AverageDaysPregnant = string.Empty;
            AverageDIMAgeTitle = string.Empty;
            AverageDIMAge = string.Empty;
        }

        /// <summary>
        /// Builds the branch options for the selector, or an empty list when the metadata has no
        /// branches.
        /// </summary>
        private async Task<List<SelectItemModel<KeyValueModel<string,string>>>> BuildCollections()
        {
            List<KeyValueModel<string, string>> branchesSourceList = new List<KeyValueModel<string, string>>();
            if (_parentGroupCard.IsFinishingEntity)
            {
                WebResult<GroupsFinisingMetaDataModel> controlData = await AppServices.DataService.GetGroupFinishingMetaData();
                if (controlData.Data?.GroupMetadata?.Branches != null)
                {
                    foreach (var branch in controlData.Data.GroupMetadata.Branches)
                    {
                        // Finishing branches use branch.Value as the key and a localized name from
                        // ReportHelper as the caption.
                        branchesSourceList.Add(new KeyValueModel<string, string>
                        {
                            Key = branch.Value,
                            Value = ReportHelper.GetLocalizationName(branch)
                        });
                    }
                }
            }
            else
            {
                WebResult<GroupsBreedingMetaDataModel> controlData = await AppServices.DataService.GetGroupBreedingMetaData();
                if (controlData.Data?.GroupMetadata?.Branches != null)
                {
                    foreach (Branch? branch in controlData.Data.GroupMetadata.Branches)
                    {
                        // Breeding branches use the enum name as the key; for a value named X the
                        // caption comes from the text key "Enum_Branch_X".
                        branchesSourceList.Add(new KeyValueModel<string, string>
                        {
                            Key = branch.ToString(),
                            Value = TextSource[$"Enum_{nameof(Branch)}_{branch}"]
                        });
                    }
                }
            }

            // Converts the pairs to select items, with each entry's Value as the text selector.
            return SearchHelper.GetSelectItemsSource(branchesSourceList, grp => grp.Value);
        }
        #endregion
    }
}
