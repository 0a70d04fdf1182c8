/*
 * Receives a URL string as its navigation parameter, exposes it as the bindable Url once
 * Initialize runs, and clears the title.
 */
using System.Threading.Tasks;
using ObroMex.Core.Enums;

namespace ObroMex.Core.ViewModels.General
{
    public class WebPageViewModel : BaseViewModel<string>
    {
        public override async Task Initialize()
        {
            await base.Initialize();

            Url = NavigationParameter;
            Title = string.Empty;
        }

        private string _url;
        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }
    }
}
