/*
 * Reacts to each broadcast address by switching the login service's base URL. A value equal to the
 * reverse-proxy URL restores proxy mode, and any other value is treated as a host for a direct
 * REST URL. Both services are resolved from the MvvmCross IoC container on first use. In dev mode
 * it then raises a BaseUrl property change on the main view model so the displayed URL refreshes.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using System;
using Mvx = MvvmCross.Mvx;

namespace ObroMex.Core.Observers.IP
{
    public class BaseUrlObserver : IObserver<string>
    {

        private ILoginService _loginService;
        private IAppRepository _appRepository;
        private ILoginService LoginService => _loginService ?? (_loginService = Mvx.IoCProvider.Resolve<ILoginService>());
        private IAppRepository AppRepository => _appRepository ?? (_appRepository = Mvx.IoCProvider.Resolve<IAppRepository>());

        public void OnCompleted()
        {
            
        }

        public void OnError(Exception error)
        {
            
        }

        public async void OnNext(string value)
        {
            // The ticker sends the reverse-proxy URL itself to signal proxy mode, so equality with
            // it is how proxy mode is recognised.
            if (value == LoginService.GetReverseProxyBaseUrl())
            {
                await LoginService.SetReverseProxyBaseUrl();
            }
            else
            {
                await LoginService.SetBaseUrl($"http://{value}/rest/api", false);
            }
            if (AppConsts.IsDevMode())
                await AppRepository.MainVm.RaisePropertyChanged("BaseUrl");
        }
    }
}
