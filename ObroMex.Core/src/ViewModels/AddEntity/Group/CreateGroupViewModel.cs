/*
 * Drives the create-group form for either a finishing or a breeding farm, chosen by the navigation
 * argument. Initialize loads the matching group metadata, fills the branch picker and, for
 * breeding, the default heat-index threshold. Each editable field's setter clears any shown error
 * and reruns ValidSaveCommand. OnSaveCommand builds the finishing or breeding request from the
 * text fields and sends it, then either shows the server's error or confirms and closes without
 * the cancel analytic. _metaData is shared by all of these steps and is released in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Group;
using ObroMex.Core.Models.Group.Breeding;
using ObroMex.Core.Models.Group.Finishing;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.NavigationsArgs;
using ObroMex.Core.Models.Responses;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.AddEntity.Group
{
    public class CreateGroupViewModel : BaseAddEntityViewModel
    {
        /// <summary>
        /// Holds the loaded metadata, and its runtime type (breeding or finishing model) decides
        /// how the branches and the threshold are filled.
        /// </summary>
        private BaseGroupsDetailsModel _metaData;
        private ICommand _restoreCommand;

        private bool _isFinishingEntity;
        private string _stringHeatIndexThreshold;
        private List<SelectItemModel<KeyValueModel<string, string>>> _branchItemsSource;
        private SelectItemModel<KeyValueModel<string, string>> _branchSelectedItem;
        private string _groupNumber;
        private string _groupName;

        public ICommand RestoreCommand
        {
            get
            {
                // Restores the threshold to the breeding metadata default. On a finishing form it
                // changes nothing because the metadata is not a breeding model.
                _restoreCommand = _restoreCommand ?? new MvxCommand(SetHeatIndexThreshold);
                return _restoreCommand;
            }
        }

        public bool IsFinishingEntity
        {
            get => _isFinishingEntity;
            set => SetProperty(ref _isFinishingEntity, value);
        }

        public string StringHeatIndexThreshold
        {
            get => _stringHeatIndexThreshold;
            set
            {
                SetProperty(ref _stringHeatIndexThreshold, value);
                // Each edit hides a stale server error and recomputes whether saving is allowed.
                ClearError();
                ValidSaveCommand();
            }
        }

        public List<SelectItemModel<KeyValueModel<string, string>>> BranchItemsSource
        {
            get => _branchItemsSource;
            set => SetProperty(ref _branchItemsSource, value);
        }

        public SelectItemModel<KeyValueModel<string, string>> BranchSelectedItem
        {
            get => _branchSelectedItem;
            set
            {
                SetProperty(ref _branchSelectedItem, value);
                ClearError();
                ValidSaveCommand();
            }
        }

        public string GroupNumber
        {
            get => _groupNumber;
            set
            {
                SetProperty(ref _groupNumber, value);
                ClearError();
                ValidSaveCommand();
            }
        }

        public string GroupName
        {
            get => _groupName;
            set
            {
                SetProperty(ref _groupName, value);
                ClearError();
                ValidSaveCommand();
            }
        }

        protected override Task OnCloseCommand(bool sendAnalytic = true)
        {
            if (sendAnalytic)
            {
                // Skipped when called after a successful save, so only a real cancel is tracked as
                // one.
                AppServices.AnalyticBizModelProvider.TrackEvent("add_group", "cancel", IsFinishingEntity);
            }
            AppServices.ApplicationProvider.HideKeyBoard();
            return AppServices.NavigationService.CloseViewModel(this);
        }

        protected override async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;
                IWebResult result;
                if (IsFinishingEntity)
                {
                    var request = new GroupEditFinishModel { GroupName = GroupName };
                    {
                        // A number that does not parse, such as "12a", leaves the request's
                        // GroupNumber unset instead of blocking the request.
                        if(int.TryParse(GroupNumber,out int groupNumber))
                            request.GroupNumber = groupNumber;
                    }
                    // The branch is sent only when the metadata is the finishing model. The
                    // placeholder first item has no Model, so leaving it selected sends no branch.
                    if (BranchSelectedItem?.Model != null && _metaData != null && _metaData is GroupsDetailsFinishingModel)
                    {
                        request.BranchName = BranchSelectedItem.Model.Key;
                    }
                    result = await AppServices.DataService.CreateGroupFinishing(request);
                }
                else
                {
                    var request = new GroupEditBreedingModel { GroupName = GroupName};
                    {
                        if (int.TryParse(GroupNumber, out int groupNumber))
                            request.GroupNumber = groupNumber;
                    }

                    // For example, "35" becomes 35, and text that is not a whole number leaves the
                    // request's threshold unset.
                    if(int.TryParse(StringHeatIndexThreshold, out int heatIndexThreshold))
                        request.HeatIndexThreshold = heatIndexThreshold;

                    if (BranchSelectedItem?.Model != null)
                    {
                        request.BranchName = BranchSelectedItem.Model.Key;
                    }
                    result = await AppServices.DataService.CreateGroupBreeding(request);
                }

                // A null result does nothing here, so the form stays open with no message.
                if (result != null)
                {
                    if (result.HasError)
                    {
                        // The error comes back as JSON text and is deserialized into
                        // ErrorModelResult before display.
                        var error = JsonHelper.DeSerializerResponse<ErrorModelResult>(result.ErrorMessage);
                        SetErrorMessage(error);
                    }
                    else
                    {
                        AppServices.NotifyUserProvider.ShowDone();
                        // Passing false avoids tracking this close as a cancel.
                        await OnCloseCommand(false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                IsLoading = false;
                // Runs in finally on every attempt, so this event counts save attempts, including
                // failed ones.
                AppServices.AnalyticBizModelProvider.TrackEvent("add_group", "save", IsFinishingEntity);
            }
        }

        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                Title = TextSource["AnimalListView_AddGroupActionList"];
                // This flag from navigation picks which metadata call, request model and
                // validation rule the whole screen uses.
                IsFinishingEntity = NavigationParameter.IsFinishingEnity;

                IWebResult result = null;
                if (IsFinishingEntity)
                {
                    var webResult = await AppServices.DataService.GetGroupFinishingMetaData();
                    _metaData = webResult.Data.GroupMetadata;
                    result = webResult;
                }

                else
                {
                    var webResult2 = await AppServices.DataService.GetGroupBreedingMetaData();
                    _metaData = webResult2.Data.GroupMetadata;
                    result = webResult2;
                }

                // On failure no picker items are built and a generic server error is shown. The
                // finally block still runs ValidSaveCommand, which leaves save disabled because no
                // branch is selected.
                if (result.SucessWithData)
                {
                    InitCollections();
                    SetHeatIndexThreshold();
                }
                else
                    ErrorHelper.ShowInternalServerError();
            }
            catch (System.Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
            finally
            {
                // Placed in finally so the save button state is set even if loading threw.
                ValidSaveCommand();
                IsLoading = false;
            }
        }

        private void SetHeatIndexThreshold()
        {
            if (_metaData != null)
            {
                // Only breeding metadata carries a default threshold. The value is assigned
                // through the property setter, so it also clears errors and revalidates.
                if (_metaData is GroupsDetailsBreedingModel breedingModel)
                    StringHeatIndexThreshold = breedingModel.HealthIndexDefaultThreshold.ToString();
            }
        }

        private void InitCollections()
        {
            var list = new List<KeyValueModel<string, string>>();
            if (_metaData != null)
            {
                if (_metaData is GroupsDetailsBreedingModel breedingModel)
                {
                    // Breeding branches are keyed by their string form, and their caption comes
                    // from the text source under "Enum_Branch_" plus that name.
                    foreach (var branch in breedingModel.Branches)
                    {
                        list.Add(new KeyValueModel<string, string>
                        {
                            Key = branch.ToString(),
                            Value = TextSource[$"Enum_{nameof(Branch)}_{branch}"]
                        });
                    }
                }
                else if (_metaData is GroupsDetailsFinishingModel finishingModel)
                {
                    // Finishing branches use their Value as key and take a localized caption from
                    // ReportHelper.
                    foreach (var branch in finishingModel.Branches)
                    {
                        list.Add(new KeyValueModel<string, string>
                        {
                            Key = branch.Value,
                            Value = ReportHelper.GetLocalizationName(branch)
                        });
                    }
                }
                else
                    return;
            }
            BranchItemsSource = SearchHelper.GetSelectItemsSource(list, s => s.Value);
            // A caption-only placeholder is inserted first and selected, so the user must pick a
            // real branch before ValidSaveCommand allows saving.
            BranchItemsSource.Insert(0, new SelectItemModel<KeyValueModel<string, string>> { Caption = TextSource["EventActionView_SelectBranch"] });
            BranchSelectedItem = BranchItemsSource.FirstOrDefault();
        }
        protected override void ValidSaveCommand()
        {
            // Finishing needs a name, a number and a real branch, and breeding also needs a
            // non-empty threshold. For example, name "A", number "7", a chosen branch and an empty
            // threshold enable save on finishing but not on breeding.
            if (IsFinishingEntity)
                IsSaveCommandEnabeld = !string.IsNullOrEmpty(GroupName) && !string.IsNullOrEmpty(GroupNumber) && BranchSelectedItem?.Model != null;
            else
                IsSaveCommandEnabeld = !string.IsNullOrEmpty(GroupName) && !string.IsNullOrEmpty(GroupNumber) && !string.IsNullOrEmpty(StringHeatIndexThreshold) && BranchSelectedItem?.Model != null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Writes the backing fields directly, so no change notifications or validation run
            // during teardown.
            _branchItemsSource = null;
            _branchSelectedItem = null;
            _metaData = null;
        }
    }
}
