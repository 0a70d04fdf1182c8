/*
 * Wraps the MvvmCross navigation service passed to the constructor. Each navigate and close
 * request is forwarded to it unchanged, and its task is returned. The overloads differ only in how
 * the target view model is named: by runtime type with a parameter, by type argument alone, or as
 * a BaseViewModel with a parameter and optionally a result.
 */
using System;
using System.Threading.Tasks;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Services
{
    public class NavigationService : INavigationService
    {
        public NavigationService(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public Task<bool> NavigateToView<TParamter>(Type viewModelType, TParamter param)
        {
            // No presentation bundle is passed, and the cancellation token is the default, so this
            // navigation cannot be cancelled from here.
            return _navigationService.Navigate(viewModelType, param, null, default);
        }

        public Task<bool> NavigateToView<ViewModel>() where ViewModel : IMvxViewModel
        {
            return _navigationService.Navigate<ViewModel>();
        }

        public Task<bool> NavigateToView<ViewModel, Paramter>(Paramter param) where ViewModel : BaseViewModel<Paramter>
        {
            return _navigationService.Navigate<ViewModel, Paramter>(param);
        }

        /// <summary>
        /// The returned task completes with the value the target view model closes with, not with a
        /// success flag.
        /// </summary>
        public Task<Result> NavigateToView<ViewModel, Paramter, Result>(Paramter param) where ViewModel : BaseViewModel<Paramter, Result>
        {
            return _navigationService.Navigate<ViewModel, Paramter, Result>(param);
        }

        public Task<bool> CloseViewModel<Paramter>(BaseViewModel<Paramter> viewModel)
        {
            return _navigationService.Close(viewModel);
        }

        public Task<bool> CloseViewModel<T, TResult>(T viewModel, TResult result)
            where T : IMvxViewModelResult<TResult>
        {
            return _navigationService.Close<TResult>(viewModel, result);
        }
        private readonly IMvxNavigationService _navigationService;
    }
}
