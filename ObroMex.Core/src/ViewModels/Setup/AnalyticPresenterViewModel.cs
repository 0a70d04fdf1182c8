/*
 * Shows analytic output text, taken from the registered dev-environment analytic provider, as a
 * bindable string.
 */
using ObroMex.Core.Models.Infra;
using ObroMex.Core.IProviders;


namespace ObroMex.Core.ViewModels.Setup
{
    public class AnalyticPresenterViewModel : BaseViewModel<InitParams>
    {
        string _analyticOutput;

        public string AnalyticOutput
        {
            get => _analyticOutput;
            set => SetProperty(ref _analyticOutput, value);
        }

        public AnalyticPresenterViewModel()
        {
            // The provider's text is copied once when the view model is built, so later changes in
            // the provider are not reflected.
            AnalyticOutput = MvvmCross.Mvx.IoCProvider.Resolve<IDevEnvAnalyticProvider>().AnalyticOutput;
        }
    }
}
