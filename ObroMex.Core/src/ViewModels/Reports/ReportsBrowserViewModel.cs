/*
 * Loads the report headers, groups them by category and publishes them as Groups for the reports
 * menu. It also adds a teaser group for each category the user has no reports in. Initialize loads
 * once and marks the first visit, so the first OnNavigateTo skips a second load; later visits
 * reload. While the view is shown, the view model listens to the cache's ReportsChanged event and
 * rebuilds the groups when it fires. It also handles opening a report and toggling a report as
 * favorite. On success the favorite toggle reloads the list.
 */
using ObroMex.Core.Converters;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.Infra.Interface;
using ObroMex.Core.Models.Reports;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.Models.System.BizModel;
using ObroMex.Core.ViewModels.ExpectedCalving;
using ObroMex.Core.ViewModels.General;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ObroMex.Core.ViewModels.Reports
{
    public class ReportsBrowserViewModel : BaseViewModel<InitParams>
	{
		private bool _isFirstTime;
		private List<ReportsBrowserWrapper> _groups;
		public bool IsFinishingPlan => AppServices.BizModelRepository.IsFinishingPackage;
		public ReportsBrowserViewModel()
		{
			Groups = new List<ReportsBrowserWrapper>();
		}

		public List<ReportsBrowserWrapper> Groups
		{
			get => _groups;
			set => SetProperty(ref _groups, value);
		}

		private ICommand _selectedReportCommand;
		public ICommand SelectedReportCommand
		{
			get => _selectedReportCommand = _selectedReportCommand ?? new MvxAsyncCommand<ReportHeaderModel>(OnSelectedReportCommand);
		}

		private async Task OnSelectedReportCommand(ReportHeaderModel report)
		{
			// A null report or one whose CanEnter is false is ignored, so locked reports cannot be
			// opened.
			if (report == null || !report.CanEnter)
			{
				return;
			}

			AppServices.AnalyticBizModelProvider.TrackEvent("navigate_to_report", report.Name, IsFinishingPlan);

			// The report with key 106 opens the expected calving view; every other key opens the
			// generic reports view with the key as EntityId.
			if (report.Key == 106)
				await AppServices.NavigationService.NavigateToView<ExpectedCalvingViewModel, InitParams>(new InitParams { EntityId = report.Key });
			else
				await AppServices.NavigationService.NavigateToView<ReportsViewModel, InitParams>(new InitParams { EntityId = report.Key });
		}

		private ICommand _setIsFavoirteCommand;
		public ICommand SetIsFavoirteCommand
		{
			get => _setIsFavoirteCommand = _setIsFavoirteCommand ?? new MvxAsyncCommand<ReportHeaderModel>(OnSetIsFavoirteCommand);
		}

		private async Task OnSetIsFavoirteCommand(ReportHeaderModel report)
		{
			IsLoading = true;
			try
			{
				// The value sent is the report's current IsFavorite.
				var result = await AppServices.DataService.SetReportIsFavorite(report.Key, report.IsFavorite);

				if (result.HasError || result.Data == UpdateResponse.Failed)
				{
					ErrorHelper.ShowReportFavoriteError(result.ErrorMessage, TextSource["General_Failed"]);
					// On failure the flag is flipped, and Groups is raised so bound views read the
					// reverted value again.
					report.IsFavorite = !report.IsFavorite;
					await this.RaisePropertyChanged(() => this.Groups);
				}
				else
				{
					if (report.IsFavorite)
						AppServices.AnalyticBizModelProvider.TrackEvent("report_add_to_favorite", string.Empty, IsFinishingPlan);
					else
						AppServices.AnalyticBizModelProvider.TrackEvent("report_remove_from_favorite", string.Empty, IsFinishingPlan);

					await RefreshReports();
					IsLoading = false;

					AppServices.NotifyUserProvider.ShowDone();
				}
			}
			catch (Exception ex)
			{
				AppServices.LogService.HandleException(ex);
			}
			finally
			{
				IsLoading = false;
			}
		}

		private Task OnLearnMore(string link)
		{
			return NavigateToWebPage(link);
		}

		private string GetLink(ReportCategory category)
		{
			// Falls back to "en-us" when the user has no language code.
			string userLanguageCode = AppServices.LocalizationService.UserLanguageCode ?? "en-us";
			return AppConsts.Url.GetUpgradeLink(category, userLanguageCode);
		}

		private Task OnStartPermiumTrail(string link)
		{
			// Adds the app's URL parameters, with "Reports" as the source, before the trial page
			// is opened.
			link = AppServices.BizModelRepository.FillUrlParameters(link, "Reports");
			return NavigateToWebPage(link);
		}

		private async Task NavigateToWebPage(string url)
		{
			// A null or empty URL, such as a missing trial link, opens nothing.
			if (!string.IsNullOrEmpty(url))
			{
				await AppServices.NavigationService.NavigateToView<WebPageViewModel, string>(url);
			}
		}

		public override async Task Initialize()
		{
			_isFirstTime = true;
			// Initialize does the first load, so the first OnNavigateTo returns early instead of
			// loading again.
			await RefreshReports();
			AppServices.AnalyticBizModelProvider.TrackView("reports_menu", IsFinishingPlan);
		}

		public async Task RefreshReports()
		{
			try
			{
				IsLoading = true;
				// Empties the current list in place; the view only sees the change when
				// BuildReports assigns a new list.
				Groups.Clear();
				// Registers this method with the base class as the network error callback; the
				// finally block always unregisters it.
				RegisterForNetWorkError(RefreshReports);
				var result = await AppServices.DataService.GetAllReports(false);

				if (!result.HasError)
				{
					await BuildReports(result.Data);
				}
			}
			finally
			{
				UnRegisterForNetWorkError();
				IsLoading = false;
			}
		}

		private async Task BuildReports(List<ReportHeaderModel> reports)
		{
			// The grouping runs on a worker thread; only the final Groups assignment publishes the
			// result.
			await Task.Run(() =>
			{
				foreach (var report in reports)
				{
					report.SelectedReportAction = SelectedReportCommand;
					report.SetFavoriteAction = SetIsFavoirteCommand;
				}
                // The report with key 106 can never be a favorite: its favorite action is turned
                // off and its flag cleared.
                var reportWithYLE = reports.Find(r => r.Key == 106);
                if (reportWithYLE != null)
                {
                    reportWithYLE.HasFavoriteAction = false;
                    reportWithYLE.IsFavorite = false;
                }

				var reportGroup = reports
					.GroupBy(g => g.Category)
					.ToDictionary(
						rp => rp.Key,
						rp => rp.ToList());

				var premiumTrialInfo = AppServices.LoginService.LoginData?.PremiumTrialInfo;

				var list = reportGroup
					.Select(pair => new ReportsBrowserWrapper(pair.Key,pair.Value, premiumTrialInfo))
					.ToList();

				// Holds the candidate categories for teaser groups: every ReportCategory value,
				// narrowed by the plan below.
				var allReports = ((ReportCategory[])Enum.GetValues(typeof(ReportCategory))).ToList();

				if (AppServices.BizModelRepository.IsFinishingPackage)
				{
					// With the finishing package active, no teaser groups are added at all.
					allReports.Clear();
				}
				else if (!AppServices.BizModelRepository.HasFinishingPackage)
				{
					// Without a finishing package, Finishing and YoungStock never get teasers.
					allReports.Remove(ReportCategory.Finishing);
					allReports.Remove(ReportCategory.YoungStock);
				}

				// A category becomes a teaser only if it is not Null and has no report. For
				// example, with reports only in Health and Reproduction, Maintenance can become a
				// teaser, depending on the plan rules above.
				var missingReports = allReports
					.Where(g => g != ReportCategory.Null && !reportGroup.ContainsKey(g))
					.Select(category =>
					{
						var link = GetLink(category);

						// Returning null drops the category; nulls are filtered out before Groups
						// is set.
						if (string.IsNullOrEmpty(link) || (AppServices.LoginService.FarmModePlan == FarmMode.Beef && category == ReportCategory.YoungStock))
							return null;					

						// The premium trial button is offered only for Health and Group, only when
						// a trial link exists, and only when the user may activate a trial.
						var canActivatePremiumTrial = 
							(category == ReportCategory.Health || category == ReportCategory.Group) &&
							!string.IsNullOrEmpty(AppServices.LoginService.LoginData?.PremiumTrialInfo?.Link) &&
							AppServices.BizModelRepository.IsUserCanActivatePremiumTrial();

						
						var Rows = new List<ITemplate>
						{
							new ReportTeaserModel(category, canActivatePremiumTrial)
							{
								ClickLearnMoreCommand = new MvxAsyncCommand(() => OnLearnMore(link)),
								ClickStartPermiumTrailCommand = new MvxAsyncCommand(() => OnStartPermiumTrail(premiumTrialInfo?.Link))
							}
						};

						return new ReportsBrowserWrapper(category, Rows, premiumTrialInfo);
					});

				// Groups with reports come first, then teasers in enum order.
				Groups = list.Union(missingReports)
					.Where(g => g != null)
					.ToList();
			});
		}

		public override async void OnNavigateTo()
		{
			base.OnNavigateTo();
			Title = TextSource["ReportBrowser_ViewTitle"];

			// The handler is added on every visit and removed in OnNavigateFrom and in OnDestroy,
			// so events are only handled while the view is shown.
			AppServices.CacheService.ReportsChanged += ReportsChanged;

			if (_isFirstTime)
			{
				_isFirstTime = false;
				return;
			}			

			await RefreshReports();
		}

		private async void ReportsChanged()
		{
			// Rebuilds the groups without the loading flag or the network error callback that
			// RefreshReports uses.
			var result = await AppServices.DataService.GetAllReports(favoriteOnly: false);

			if (!result.HasError && result.HasData)
			{
				await BuildReports(result.Data);
			}
		}

		public override void OnNavigateFrom()
		{
			base.OnNavigateFrom();
			Title = string.Empty;

			AppServices.CacheService.ReportsChanged -= ReportsChanged;
		}

		public void ShowMenu()
		{
			AppServices.NavigationService.NavigateToView<MenuViewModel>();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			AppServices.CacheService.ReportsChanged -= ReportsChanged;
		}
	}
}
