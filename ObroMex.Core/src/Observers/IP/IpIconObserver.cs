/*
 * Sets the menu icon color on each broadcast address. Production always gets black. Elsewhere the
 * icon is black for the reverse-proxy URL and green for a direct IP, giving a visible sign of
 * which route is active.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.Interfaces;
using System;
using Mvx = MvvmCross.Mvx;

namespace ObroMex.Core.Observers.IP
{
    public class IpIconObserver : IObserver<string>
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

        public void OnNext(string value)
        {
            // Before a main view model exists the notification is ignored and the color is left
            // unchanged.
            if (AppRepository.MainVm == null)
            {
                return;
            }

            if (LoginService.AppEnvironment == EnvironmentMode.Prod)
            {
                AppRepository.MenuIconColor = "#FF000000"; // black
            }
            else
            {
                // Compared against the reverse-proxy URL, the same value the ticker sends when
                // falling back to the proxy.
                AppRepository.MenuIconColor = value == LoginService.GetReverseProxyBaseUrl() ? "#FF000000" : "#93C83D"; // Black or Green
            }
        }
    }
}
