// Stand-in for MvvmCross (navigation service and view presenter contract): only the members ObroMex calls.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    // The platform registers the implementation that shows and closes the views.
    public interface IMvxViewPresenter
    {
        /// <summary>
        /// Show builds the view model through MvxViewModelLoader, passes the request to a
        /// registered IMvxViewPresenter on the main thread, and then waits for the view model's
        /// InitializeTask; if no presenter is registered, the view counts as shown. The Navigate
        /// overload that returns a result puts a completion source on the view model before Prepare
        /// and waits until Close sets it. Hide reports true when no presenter is registered.
        /// </summary>
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Close(IMvxViewModel viewModel);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result);
    }

    // Builds the view model (constructor injection, Prepare, Initialize) and hands it to the registered presenter.
    public class MvxNavigationService : IMvxNavigationService
    {
        public Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            return Show(typeof(TViewModel), false, null, null);
        }

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            return Show(typeof(TViewModel), true, param, null);
        }

        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var closed = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            await Show(typeof(TViewModel), true, param, vm => ((IMvxViewModelResult<TResult>)vm).CloseCompletionSource = closed);
            return await closed.Task is TResult result ? result : default;
        }

        public Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            return Show(viewModelType, true, param, null);
        }

        public async Task<bool> Close(IMvxViewModel viewModel)
        {
            var closed = await Hide(viewModel);
            (viewModel as IMvxDefaultResult)?.SetDefaultResult();
            return closed;
        }

        public Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result)
        {
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return Hide(viewModel);
        }

        private static async Task<bool> Show(Type viewModelType, bool hasParameter, object parameter, Action<IMvxViewModel> beforePrepare)
        {
            var request = new MvxViewModelRequest(viewModelType);
            request.ViewModelInstance = MvxViewModelLoader.Create(viewModelType, hasParameter, parameter, beforePrepare);
            var shown = true;
            if (Mvx.IoCProvider.TryResolve(out IMvxViewPresenter presenter) && presenter != null)
            {
                Task<bool> show = null;
                await MvxMainThread.Run(() => show = presenter.Show(request));
                shown = show != null && await show;
            }

            await request.ViewModelInstance.InitializeTask;
            return shown;
        }

        private static async Task<bool> Hide(IMvxViewModel viewModel)
        {
            if (!Mvx.IoCProvider.TryResolve(out IMvxViewPresenter presenter) || presenter == null)
            {
                return true;
            }

            Task<bool> close = null;
            await MvxMainThread.Run(() => close = presenter.Close(viewModel));
            return close != null && await close;
        }
    }
}
