/*
 * Starts navigation at the splash screen. App registers this class as its app start only after
 * localisation has loaded, so the splash view always has texts.
 */
using ObroMex.Core.IProviders;
using ObroMex.Core.Infra;
using MvvmCross.Exceptions;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace ObroMex.Core
{
    public class AppStart :  MvxAppStart
    {
        /// <summary>
        /// Both arguments pass straight to the base class, which exposes the NavigationService used
        /// below.
        /// </summary>
        public AppStart(IMvxApplication application, IMvxNavigationService navigationService) : base(application, navigationService)
        {            
        }  

        /// <summary>
        /// Always opens the splash screen first, whatever hint is passed.
        /// </summary>
        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            return NavigationService.Navigate<ViewModels.SplashViewModel>();
            
        }

    }
}
