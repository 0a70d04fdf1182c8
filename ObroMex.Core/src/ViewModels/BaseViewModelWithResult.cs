/*
 * A base MvvmCross view model that takes a navigation parameter of type TParameter and returns a
 * TResult. Prepare stores the incoming parameter for subclasses, and every view lifecycle override
 * runs the base behaviour before writing a trace line tagged with the concrete type name. Services
 * come from one AppServices instance that is created lazily. IsLoading shows and hides a progress
 * dialog, and the network-error members register this instance with the network service.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Infra;

namespace ObroMex.Core.ViewModels
{
    public class BaseViewModel<TParameter, TResult> : MvxViewModel<TParameter, TResult>, INavigationAware, IErrorConsumer
    {
        private bool _isLoading;
        private string _title;
        private IAppServices _appServices;
        private bool _viewModelInitialize;
       
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // SetProperty returns true only when the value actually changes, so setting
                // IsLoading to its current value neither shows nor hides the dialog again. Both
                // calls pass GetType(), so the show and the hide for a given subclass use the same
                // key.
                if (SetProperty(ref _isLoading, value, nameof(IsLoading)))
                {
                    if (_isLoading)
                        AppServices.NotifyUserProvider.ShowProgressDialog(GetType());
                    else
                        AppServices.NotifyUserProvider.HideProgressDialog(GetType());
                }
            }
        }
        public virtual string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Unlike IsLoading, Title raises a change notification on every assignment, even
                // when the value is unchanged.
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public IAppServices AppServices
        {
            get
            {
                // Every service-backed member goes through this getter, so the first access
                // creates AppServices and later accesses reuse that instance.
                _appServices = _appServices ?? (_appServices = new AppServices());
                return _appServices;
            }
        }

        public bool ViewModelInitialize
        {
            get { return _viewModelInitialize; }
            set
            {
                SetProperty(ref _viewModelInitialize, value, nameof(ViewModelInitialize));
            }
        }

        /// <summary>
        /// This is read from the login service on each access and is not cached.
        /// </summary>
        public bool IsViewOnlyUser => AppServices.LoginService.IsViewOnlyUser;

        public IndexerProvider<string, string> TextSource => AppServices.LocalizationService.TextSource;

        public TParameter NavigationParameter { get; private set; }

        public override void Prepare(TParameter parameter)
        {
            // This is the only place NavigationParameter is assigned.
            NavigationParameter = parameter;
        }
        public override void ViewCreated()
        {
            base.ViewCreated();
            // This and the other lifecycle overrides keep the MvvmCross base call first, then log.
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> " + GetType().Name + " Created", "");
        }
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> " + GetType().Name + " Appearing", "");
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> " + GetType().Name + " Appeared ", "");
        }
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> " + GetType().Name + " Destroy " + GetType().Name, "");
        }
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> " + GetType().Name + " Disappeared " + GetType().Name, "");
        }
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            AppServices.DebugTraceProvider.LogViewState(null, $"Core --> {GetType().Name} Destroy, Finishing : {viewFinishing}", "");
        }
        /// <summary>
        /// This method and the two after it only write a trace line, and subclasses override them
        /// to add behaviour.
        /// </summary>
        public virtual void OnNavigateTo()
        {
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> Navigate to " + GetType().Name, "");
        }
        public virtual void OnNavigateFrom()
        {
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> Navigate from " + GetType().Name, "");
        }
        public virtual void OnDestroy()
        {
            AppServices.DebugTraceProvider.LogViewState(null, "Core --> Destroy ViewModel " + GetType().Name, "");
        }


        #region "IErrorConsumer"

        public Func<Task> NetWorkErrorTask { get; private set; }

        public void RegisterForNetWorkError(Func<Task> netWorkErrorTask)
        {
            // The callback is stored before this instance is handed to the network service, so it
            // is already set once the service holds the reference.
            NetWorkErrorTask = netWorkErrorTask;
            AppServices.NetworkService.RegisterForError(this);

        }

        public void UnRegisterForNetWorkError()
        {
            // NetWorkErrorTask is left as it was, and only the registration is removed.
            AppServices.NetworkService.UnregisterForError(this);

        }

        #endregion
    }
}
