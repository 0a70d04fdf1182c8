/*
 * Backs the Details tab of a branch card. RefreshBranchDetails fetches the branch by the parent
 * card's EntityId, stores it in BranchDetails and rebuilds two editable wrappers, one for the name
 * and one for the number. Each wrapper's setter callback writes its value into BranchDetails, and
 * its SaveAction runs SaveDetails. SaveDetails sends the name and number to the server; on success
 * it reloads the parent's entity info and rebuilds the wrappers. The parent card owns this view
 * model and supplies its id, name and finishing flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Models.Branches;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.ViewModels.Properties;
using Plugin.Connectivity;

namespace ObroMex.Core.ViewModels.Cards.BranchCard
{
	public class BranchDetailsViewModel : BaseViewModel<InitParams>
	{
		private readonly BranchCardViewModel _parentBranchCard;
		private PropertyTextWrapper _branchNameProperty;
		private PropertyNumericWrapper _branchNumProperty;
		private BranchDetailsFinishingModel _originalBranchDetails;
		private BranchDetailsFinishingModel _branchDetails;
		private bool _disabledView;
		private bool _resetView;

		public BranchDetailsViewModel(BranchCardViewModel branchCardViewModel)
		{
			_parentBranchCard = branchCardViewModel;
		}
		public PropertyTextWrapper BranchNameProperty
		{
			get => _branchNameProperty;
			set { SetProperty(ref _branchNameProperty, value); }
		}
		public PropertyNumericWrapper BranchNumProperty
		{
			get => _branchNumProperty;
			set { SetProperty(ref _branchNumProperty, value); }
		}
		public BranchDetailsFinishingModel OriginalBranchDetails
		{
			get => _originalBranchDetails;
			set { SetProperty(ref _originalBranchDetails, value); }
		}

		public BranchDetailsFinishingModel BranchDetails
		{
			// Synchronized locks on this instance, so calls to these accessors are serialized
			// between UpdateControls' pool thread and other threads.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get => _branchDetails;
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { SetProperty(ref _branchDetails, value); }
		}

		public bool DisabledView
		{
			get => _disabledView;
			set { SetProperty(ref _disabledView, value); }
		}

		public bool ResetView
		{
			get => _resetView;
			set
			{
				// Unlike SetProperty, this raises a change on every assignment, even when true is
				// set again, so each refresh signals a reset to the view.
				_resetView = value;
				RaisePropertyChanged(() => ResetView);
			}
		}

		#region Private Methods


		/// <summary>
		/// fill all controls
		/// </summary>
		private Task UpdateControls()
		{
			// Runs on a pool thread and replaces both wrappers with new instances on every call.
			return Task.Run(() =>
			{
				#region Init controls parameters

				BranchNameProperty = DetailsHelper.InitProperty<PropertyTextWrapper>("BranchDetailsView_BranchName", "BranchName");
				BranchNameProperty.SaveAction = SaveDetails;
				// The shown name is the parent's localized EntityName, not
				// BranchDetails.GroupBranchName.Value; edits are written into the latter.
				BranchNameProperty.SetValue(_parentBranchCard?.EntityName, s => { BranchDetails.GroupBranchName.Value = s; });

				BranchNumProperty = DetailsHelper.InitProperty<PropertyNumericWrapper>("BranchDetailsView_BranchNumber", "BranchNumber");
				BranchNumProperty.SaveAction = SaveDetails;
				BranchNumProperty.SetValue(BranchDetails.GroupBranchNumber, s => { BranchDetails.GroupBranchNumber = (int)s; });
				BranchNumProperty.IsNumeric = NumericType.Intger;

				SetIsEditable();

				#endregion
			});
		}

		/// <summary>
		/// handle editable
		/// </summary>
		private void SetIsEditable()
		{
			// Without third-party parameters, the wrappers keep whatever editability InitProperty
			// gave them.
			if (AppServices.LoginService.LoginData?.ThirdPartyParameters == null)
				return;
			// A localized name or a view-only user makes both fields read-only, whatever the login
			// permissions allow.
			if (BranchDetails.GroupBranchName.IsLocalization || IsViewOnlyUser)
			{
				BranchNameProperty.IsEditable = false;
				BranchNumProperty.IsEditable = false;
			}
			else
			{
				BranchNameProperty.IsEditable = AppServices.LoginService.LoginData.ThirdPartyParameters.EditGroupName;
				BranchNumProperty.IsEditable = AppServices.LoginService.LoginData.ThirdPartyParameters.EditGroupNumber;
			}
		}

		/// <summary>
		/// update data in local cache and send to WS
		/// </summary>
		private void SaveDetails(PropertyWrapperBase property)
		{
			// SaveAction is given this void method, so the async save is started and not awaited.
			SaveDetailsAsync(property).SafeFireAndForget();
		}

		private async Task SaveDetailsAsync(PropertyWrapperBase property)
		{
			try
			{
				IsLoading = true;


				// Without a connection the save stops here; the finally block still clears the
				// loading flag and hides the keyboard.
				if (!CrossConnectivity.Current.IsConnected)
				{
					AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"], TextSource["NewtWorkErrorView_NoInternet"]);
					return;
				}
				var branchNewData = new BranchFinishingModel
				{
					Id = BranchDetails.Id,
					GroupBranchName = BranchDetails.GroupBranchName.Value,
					GroupBranchNumber = BranchDetails.GroupBranchNumber
				};
				AppServices.AnalyticBizModelProvider.TrackEvent("group_edit_details", property.Key, _parentBranchCard?.IsFinishingEntity);

				// The payload carries the name and the number from BranchDetails, which the
				// properties' setters have already updated.
				var result = await AppServices.DataService.EditBranchFinishing(branchNewData);

				// If there are data error retain old property(BranchDetails don't refresh yet)
				if (result.HasError)
				{
					ErrorHelper.ShowGroupError(result.ErrorMessage, property.DisplayTitle);
					return;
				}

				// Refreshing the parent updates its EntityName, which UpdateControls then reads
				// for the name wrapper; BranchDetails itself is not fetched again.
				await _parentBranchCard.GetEntityInfo();
				await UpdateControls();

				AppServices.NotifyUserProvider.ShowDone();
			}
			catch (Exception ex)
			{
				AppServices.LogService.HandleException(ex);
				// On an exception, the edited property's cancel command runs.
				property.CancelCommand.Execute();
			}
			finally
			{
				IsLoading = false;
				AppServices.ApplicationProvider.HideKeyBoard();
			}
		}


		#endregion

		#region API Methods

		public async Task RefreshBranchDetails()
		{
			// There is no catch, so exceptions reach the caller, such as the catch in
			// InitCurrentTab.
			try
			{
				IsLoading = true;
				ResetView = true;
				var branchDetailsResult = await AppServices.DataService.GetBranchInfo(_parentBranchCard.EntityId);
				if (!branchDetailsResult.HasError && branchDetailsResult.HasData)
				{
					BranchDetails = branchDetailsResult.Data;
					await UpdateControls();
				}
			}
			finally
			{
				// If the first load fails, BranchDetails stays null and the view is disabled; a
				// later failed load keeps the earlier details and leaves the view enabled.
				DisabledView = BranchDetails == null;
				IsLoading = false;
			}
		}
		#endregion

		public override void OnDestroy()
		{
			base.OnDestroy();
			ClearProperty();
		}

		/// <summary>
		/// Disposes both wrappers and nulls them, so a second call finds nothing to dispose.
		/// </summary>
		private void ClearProperty()
		{
			if (BranchNameProperty != null)
			{
				BranchNameProperty.Dispose();
				BranchNameProperty = null;
			}

			if (BranchNumProperty != null)
			{
				BranchNumProperty.Dispose();
				BranchNumProperty = null;
			}
		}
	}
}
