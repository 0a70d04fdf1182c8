/*
 * Backs the mini cow card dialog for one report animal. The constructor copies the animal's
 * reasons into a single list, picks the lactation icon, and sets the header text and toolbar
 * colours from the LED state. TurnLedOffCommand sends a turn-off for this animal alone. On success
 * it raises OnDismiss so the host can close the dialog, shows a done notice, and awaits the
 * refresh action it was given.
 */
namespace ObroMex.Core.ViewModels.LedLightning.Reports
{
    using Interfaces;
    using Models.LedLightning;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using MvvmCross.Commands;

    public class LedMiniCowCardViewModel : BaseViewModel<Models.Infra.InitParams>, IDialogViewModel
    {
        #region private members
        private Func<Task> _refreshDataAction;
        private LedReportItem _ledReportItem;
        private List<LedReportModel> _reasons;
        private string _headerTitle;
        private string _iconName;
        private string _toolbarForeground;
        private string _toolbarBackground;
        private bool _isTurnLedOffAvailable;
        private ICommand _turnLedOffCommand;

        #endregion

        public delegate void DismissDialogDelegate();

        #region Public Properties

        /// <summary>
        /// Raised only after a successful turn-off, before the refresh starts.
        /// </summary>
        public event DismissDialogDelegate OnDismiss;
        public LedReportItem LedReportItem
        {
            get => _ledReportItem;
            set => SetProperty(ref _ledReportItem, value);
        }

        public List<LedReportModel> Reasons
        {
            get => _reasons;
            set => SetProperty(ref _reasons, value);
        }

        public string HeaderTitle
        {
            get => _headerTitle;
            set => SetProperty(ref _headerTitle, value);
        }

        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        public string ToolbarForeground
        {
            get => _toolbarForeground;
            set => SetProperty(ref _toolbarForeground, value);
        }

        public string ToolbarBackground
        {
            get => _toolbarBackground;
            set => SetProperty(ref _toolbarBackground, value);
        }

        public bool IsTurnLedOffAvailable
        {
            get => _isTurnLedOffAvailable;
            set => SetProperty(ref _isTurnLedOffAvailable, value);
        }
        public ICommand TurnLedOffCommand => _turnLedOffCommand ??
                                             (_turnLedOffCommand = new MvxAsyncCommand(OnTurnLedOff));
        #endregion
        #region ctor
        public LedMiniCowCardViewModel(LedReportItem item, Func<Task> refreshDataAction)
        {
            _refreshDataAction = refreshDataAction;
            LedReportItem = item;
            IconName = Helpers.ReportHelper.GetLactationStatus(LedReportItem.LactationStatus);
            Reasons = new List<LedReportModel>();
            // Report reasons come first and keep their category; non-report reasons follow with
            // ReportCategory.Null. Unlike the reason tab, entries with empty names are kept here.
            if (LedReportItem.ReportReasons != null)
            {
                Reasons.AddRange(LedReportItem.ReportReasons.Select(reason => new LedReportModel(reason.Title, reason.ReportCategory)).ToList());
            }
            if (LedReportItem.NonReportReasons != null)
            {
                Reasons.AddRange(LedReportItem.NonReportReasons.Select(reason => new LedReportModel(reason.ReasonName, Models.Reports.Enums.ReportCategory.Null)).ToList());
            }
            
            HeaderTitle = LedReportItem.AnimalName;
            // Only an animal whose LED is on gets the title suffix. Its toolbar colours are the
            // same pair the tabs use for lit animals in EntityColor and TextColor.
            if (LedReportItem.IsLedOn)
            {
                ToolbarBackground = "#1999D6";
                ToolbarForeground = "#FFFFFF";
                HeaderTitle += " (" + TextSource["Led_MiniCowCard_Title_On"] + ")";
            }
            else
            {
                ToolbarBackground = "#669FA1A1";
                ToolbarForeground = "#053040";
            }
            // The turn-off action is offered only when the LED is on and the user is not
            // view-only.
            IsTurnLedOffAvailable = LedReportItem.IsLedOn && !IsViewOnlyUser;
        }
        #endregion
        #region Private Methods
        private async Task OnTurnLedOff()
        {
            // An id of 0 sends nothing.
            if (LedReportItem?.AnimalId == 0)
            {
                return;
            }
            // The request carries a single id, although the model takes a list.
            var model = new TurnOffLedModel
            {
                AnimalIds = new List<int>{LedReportItem.AnimalId}
            };
            var response = await AppServices.DataService.TurnOffLed(model);
            if (!response.HasError)
            {
                OnDismiss?.Invoke();
                AppServices.NotifyUserProvider.ShowDone();
                // The refresh is awaited, so the command keeps running until the report reload
                // ends.
                await _refreshDataAction?.Invoke();
            }
            else
            {
                AppServices.NotifyUserProvider.ShowError(TextSource["General_Failed"], TextSource["General_InternalServerError"]);
            }
            
            // Tracked after both success and failure, but not when the id is 0.
            AppServices.AnalyticBizModelProvider.TrackEvent("led_lightning", "light_led_ad_hoc", "turned_off");
        }
        #endregion
    }
}
