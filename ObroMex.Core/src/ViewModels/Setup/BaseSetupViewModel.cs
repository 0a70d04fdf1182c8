/*
 * Base class for setup screens. Initialize builds a toolbar with three actions: cancel,
 * apply-without-saving and save preferences. By default each of them hides the keyboard and closes
 * this view model. The save and reset commands are created lazily and call virtual handlers that
 * do nothing here, so derived screens override them and fill MainSectionText and MainRowsInfo.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Constants;
using ObroMex.Core.Helpers;
using ObroMex.Core.Infra;
using ObroMex.Core.Models.Wrappers;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Resources.Strings;
using ObroMex.Core.ViewModels.Settings;
using MvvmCross.Commands;

namespace ObroMex.Core.ViewModels.Setup
{
    public abstract class BaseSetupViewModel<TParameter> : BaseViewModel<TParameter> where TParameter : InitParams
    {
        private ActionEventToolbarWrapper _toolbarWrapper;

        private string _mainSectionText;

        private ObservableCollection<SetupInfoWrapper> _mainRowsInfo;

        private MvxAsyncCommand _saveCommand;
        private MvxAsyncCommand _resetCommand;

        /// <summary>
        /// base.Initialize runs first. The toolbar title reads NavigationParameter.StringValue, so
        /// the navigation parameter must already be set when Initialize runs.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            ToolbarWrapper = new ActionEventToolbarWrapper(OnCancel, OnApplyWithoutSavingCommand, SavePreferencesCommand);
            ToolbarWrapper.Title = NavigationParameter.StringValue;
        }

        public ActionEventToolbarWrapper ToolbarWrapper
        {
            get => _toolbarWrapper;
            set => SetProperty(ref _toolbarWrapper, value);
        }

        public string MainSectionText
        {
            get => _mainSectionText;
            set => SetProperty(ref _mainSectionText, value);
        }

        public ObservableCollection<SetupInfoWrapper> MainRowsInfo
        {
            get => _mainRowsInfo;
            set => SetProperty(ref _mainRowsInfo, value);
        }

        public ICommand SaveCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding gets the
                // same instance.
                _saveCommand = _saveCommand ?? new MvxAsyncCommand(OnSaveCommad);
                return _saveCommand;
            }
        }

        public ICommand ResetCommad
        {
            get
            {
                _resetCommand = _resetCommand ?? new MvxAsyncCommand(OnResetCommad);
                return _resetCommand;
            }
        }

        /// <summary>
        /// Does nothing by default; a derived screen overrides it to give SaveCommand its
        /// behaviour.
        /// </summary>
        protected virtual async Task OnSaveCommad()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing by default; a derived screen overrides it to give ResetCommad its
        /// behaviour.
        /// </summary>
        protected virtual async Task OnResetCommad()
        {
            await Task.CompletedTask;

        }

        /// <summary>
        /// Hides the keyboard, then closes this view model through the navigation service. The
        /// apply and save handlers below do the same unless they are overridden.
        /// </summary>
        protected virtual async Task OnCancel()
        {
            AppServices.ApplicationProvider.HideKeyBoard();
            await AppServices.NavigationService.CloseViewModel(this);
        }

        protected virtual async Task OnApplyWithoutSavingCommand()
        {
            AppServices.ApplicationProvider.HideKeyBoard();
            await AppServices.NavigationService.CloseViewModel(this);
        }

        protected virtual async Task SavePreferencesCommand()
        {
            AppServices.ApplicationProvider.HideKeyBoard();
            await AppServices.NavigationService.CloseViewModel(this);
        }
    }
}
