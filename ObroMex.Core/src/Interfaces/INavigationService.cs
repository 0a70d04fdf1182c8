/*
 * Navigates by view model type, with or without a parameter, and closes view models. Five calls
 * return a bool task, and one returns a typed result.
 */
using System.Threading.Tasks;
using ObroMex.Core.ViewModels;
using MvvmCross.ViewModels;

namespace ObroMex.Core.Interfaces
{
    public interface INavigationService
    {
        Task<bool> NavigateToView<TParamter>(System.Type viewModelType, TParamter param);

        Task<bool> NavigateToView<ViewModel>() where ViewModel : IMvxViewModel;

        Task<bool> NavigateToView<ViewModel,Paramter>(Paramter param) where ViewModel : BaseViewModel<Paramter>;

        /// <summary>
        /// Resolves to the Result the target view model produces, which CloseViewModel&lt;T,
        /// TResult&gt; supplies when it closes.
        /// </summary>
        Task<Result> NavigateToView<ViewModel, Paramter, Result>(Paramter param) where ViewModel : BaseViewModel<Paramter, Result>;

        Task<bool> CloseViewModel<Paramter>(BaseViewModel<Paramter> viewModel);

        Task<bool> CloseViewModel<T, TResult>(T viewModel, TResult result) where T : IMvxViewModelResult<TResult>;
    }
}
