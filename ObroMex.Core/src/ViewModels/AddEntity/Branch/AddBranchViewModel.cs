/*
 * Collects a branch name and number, allows saving only when both are filled, and sends the branch
 * to the data service. Each input change clears any shown error and rechecks whether save is
 * allowed. A successful save shows a done notice and closes the view with cancel tracking off. A
 * failed save keeps the view open and shows the returned error.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Models.GrouupBranch;
using ObroMex.Core.Models.Responses;

namespace ObroMex.Core.ViewModels.AddEntity.Branch
{
    public class AddBranchViewModel : BaseAddEntityViewModel
    {
		#region Members

	    private string _branchName;
        private string _branchNumber;
		#endregion

		#region Public Properties

		#region Inputs

		public string BranchName
		{
		   get => _branchName;
		   set
		   {
                SetProperty(ref _branchName, value);
                // Each edit drops a stale error before the save state is recomputed.
                ClearError();
                ValidSaveCommand();
            } 
		}

        public string BranchNumber
		{
		   get => _branchNumber;
		   set
		   {
                SetProperty(ref _branchNumber, value);
                ClearError();
                ValidSaveCommand();
            }
		}
		#endregion

		#endregion

		#region Constructors

		#endregion

		#region Methods

		public override async Task Initialize()
		{
            await base.Initialize();
            // Runs after base setup so the save button starts disabled while both inputs are
            // empty.
            ValidSaveCommand();
            Title = TextSource["BranchListView_AddBranchActionList"];
        }

		protected override Task OnCloseCommand(bool sendAnalytic)
		{		  
            // Only a user cancel is tracked; the save path passes false so a successful save is
            // not also counted as a cancel.
            if (sendAnalytic)
            {
                var finishingEntity = NavigationParameter?.IsFinishingEnity;
                AppServices.AnalyticBizModelProvider.TrackEvent("add_branch", "cancel", finishingEntity);
            }
			
			AppServices.ApplicationProvider.HideKeyBoard();
		    return AppServices.NavigationService.CloseViewModel(this);
		}

		protected override void ValidSaveCommand()
		{
		    // Checks emptiness only, so BranchNumber need not be numeric for save to be enabled.
		    IsSaveCommandEnabeld = (!string.IsNullOrEmpty(BranchName) && !string.IsNullOrEmpty(BranchNumber));
		}

        protected override async Task OnSaveCommand()
        {
            try
            {
                IsLoading = true;
                var branch = new GroupBranchFinishing();
                branch.GroupBranchName = BranchName;
                // A value such as "12a" fails parsing, so GroupBranchNumber stays unset and the
                // branch is still sent.
                if (int.TryParse(BranchNumber, out var branchNumberToInt))
                {
                    branch.GroupBranchNumber = branchNumberToInt;
                }

                var result = await AppServices.DataService.CreateBranchFinishing(branch);
                if (result.HasError)
                {
                    // Returning keeps the form open; the finally block still clears loading and
                    // records the save event.
                    SetErrorMessage(result.Data);
                    return;
                }

                AppServices.NotifyUserProvider.ShowDone();
                await OnCloseCommand(false);
            }
            catch (Exception e)
            {
                AppServices.LogService.HandleException(e);
            }
            finally
            {
                IsLoading = false;
                // Runs after success, an error result or an exception, so every save attempt is
                // tracked.
                AppServices.AnalyticBizModelProvider.TrackEvent("add_branch", "save", default(bool?));
            }
        }

        #endregion
    }
}
