/*
 * Screen for turning an LED on with a chosen blink type and duration. OnSave writes both into the
 * payload passed in as the navigation parameter and sends it through the data service. The
 * constructor pairs a blink selector with a duration slider whose maximum follows the blink type,
 * subscribing to BlinkTypeChanged; OnDestroy removes that handler. On success the screen shows a
 * done notice and closes; on failure the first error is shown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.LedLightning;
using ObroMex.Core.Models.Responses;
using ObroMex.Core.ViewModels.WorkingList;
using MvvmCross;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.LedLightning
{
    public class TurnOnLedViewModel : BaseViewModel<InitParamsWithType<TurnOnLedModel>>, ILedToolbarSetup,
        IRadioBtnSetup
    {
        #region Fields

        private string _leftIconPath;
		private string _rightIconPath;
		private string _ledTitle;
		private BlinkSelectorViewModel _blinkSelectorViewModel;
		private LedBlinkDurationViewModel _ledBlinkDurationViewModel;
		private string _error;
		private bool _hasError;
        private ICommand _goBackCommand;
        private ICommand _saveCommand;

        #endregion

        #region Properties

        public string LeftIconPath
		{
			get => _leftIconPath;
			set => SetProperty(ref _leftIconPath, value);
		}

		public string RightIconPath
		{
			get => _rightIconPath;
			set => SetProperty(ref _rightIconPath, value);
		}

		public string LedTitle
		{
			get => _ledTitle;
			set => SetProperty(ref _ledTitle, value);
		}

		public BlinkSelectorViewModel BlinkSelectorViewModel
		{
			get => _blinkSelectorViewModel;
			set => SetProperty(ref _blinkSelectorViewModel, value);
		}

		public LedBlinkDurationViewModel LedBlinkDurationViewModel
		{
			get => _ledBlinkDurationViewModel;
			set => SetProperty(ref _ledBlinkDurationViewModel, value);
		}

		public string Error
		{
			get => _error;
			set => SetProperty(ref _error, value);
		}

		public bool HasError
		{
			get => !string.IsNullOrEmpty(Error);
			set => SetProperty(ref _hasError, value);
		}

        public ICommand GoBackCommand
        {
			get { return _goBackCommand ?? (_goBackCommand = new MvxAsyncCommand(OnGoBack)); }
        }

        public ICommand SaveCommand
        {
			get { return _saveCommand ?? (_saveCommand = new MvxAsyncCommand(OnSave)); }
        }

        #endregion

        #region Methods

        public TurnOnLedViewModel()
        {
			BlinkSelectorViewModel = new BlinkSelectorViewModel();
			LedTitle = TextSource["Led_TurnLedOnTitle"];
			LeftIconPath = "cancel";
			RightIconPath = "apply";

			// Initializers run in order. MinValue 10 lifts Value from 0 to 10, the maximum is 600
			// for slow blink or 240 otherwise, and then Value 120 gives a Duration of 120.
			LedBlinkDurationViewModel = new LedBlinkDurationViewModel()
			{
				MinValue = 10,
				MaxValue = BlinkSelectorViewModel.IsBlinkSlow ? 600 : 240,
				Value = 120,
			};

			BlinkSelectorViewModel.BlinkTypeChanged += BlinkSelectorViewModel_BlinkTypeChanged;
        }

        public override void OnDestroy()
        {
			BlinkSelectorViewModel.BlinkTypeChanged -= BlinkSelectorViewModel_BlinkTypeChanged;
            base.OnDestroy();
        }

		#endregion

		#region Error Handling

		/// <summary>
		/// Only the first failure's key is translated and shown. Any exception raised while doing
		/// this is logged and swallowed.
		/// </summary>
		protected void SetErrorMessage(ErrorModelResult error)
        {
            try
            {
                AppServices.ApplicationProvider.HideKeyBoard();

                Error = null;

                var firstFailure = error?.Failures?.FirstOrDefault();

                if (error?.Failures != null)
                {
                    if (firstFailure != null)
                    {
						Error = ErrorHelper.GetErrorTypeTranslation(firstFailure.Key) + Environment.NewLine;                     
                    }                    
                }

                HasError = true;
            }
            catch (Exception ex)
            {
                AppServices.LogService.HandleException(ex);
            }
        }


		#endregion

		private async Task OnSave()
		{
			// Clears the previous error before trying again.
			Error = null; 
			HasError = false;

			var payload = this.NavigationParameter?.Paramater;
			// Without a payload, nothing is sent and the screen stays open.
			if (payload != null)
			{
				payload.BlinkRate = BlinkSelectorViewModel.IsBlinkFast ? BlinkType.Fast : BlinkType.Slow;
				payload.Duration = this.LedBlinkDurationViewModel.Duration;

				var result = await AppServices.DataService.TurnOnLed(payload);

				if (!result.HasError)
				{
					AppServices.NotifyUserProvider.ShowDone();

                    // The keyboard is hidden in a continuation that runs after the close finishes.
                    await Mvx.IoCProvider.Resolve<INavigationService>()
                        .CloseViewModel(this)
                        .ContinueWith((v) =>
					    {
                            AppServices.ApplicationProvider.HideKeyBoard();
                        });
				}
				else
				{
					SetErrorMessage(result.Data);
				}
			}

			// Runs after every save attempt, whether the request succeeded, failed or was never
			// sent for lack of a payload.
			AppServices.AnalyticBizModelProvider.TrackEvent("led_lightning", "light_led_ad_hoc", "turned_on");
		}

		private async Task OnGoBack()
		{
			AppServices.ApplicationProvider.HideKeyBoard();
            await AppServices.NavigationService.CloseViewModel(this);
		}

		private void BlinkSelectorViewModel_BlinkTypeChanged(object sender, EventArgs e)
		{
			// Lowering the maximum pulls Value and Duration down. For example, switching away from
			// slow with 480 set gives 240, and switching back raises only the limit, so the value
			// stays at 240.
			LedBlinkDurationViewModel.MaxValue = BlinkSelectorViewModel.IsBlinkSlow ? 600 : 240;			
        }
    }
}
