/*
 * Toolbar state for a settings page: a title, a left icon that either opens the side menu or goes
 * back, and an optional right action.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;
using ObroMex.Core.Infra;
using ObroMex.Core.IProviders;

namespace ObroMex.Core.Models.Wrappers
{
  public class SettingsToolbarWrapper : MvxNotifyPropertyChanged
  {
    private readonly bool _isOnMainSettingsMenu;
    private readonly IMvxViewModel _parentViewModel;

    public SettingsToolbarWrapper(IMvxViewModel parentViewModel, string settingTitle, bool isOnMainSettings, ICommand rightClickCommand)
    {
      _parentViewModel = parentViewModel;
      _isOnMainSettingsMenu = isOnMainSettings;
      SettingsTitle = settingTitle;
      // On the main settings menu the left button shows the menu icon; on any nested page it shows
      // a back arrow.
      LeftIconPath = _isOnMainSettingsMenu ? "mobile_menu" : "back";
      RightIconPath = rightClickCommand != null ? "apply" : "";
      // Without a right command the icon is empty and a do-nothing command is bound instead of
      // null.
      RightClickCommand = rightClickCommand ?? new MvxCommand(() => { });
    }
    
    private string _setingsTitle;
    private string _leftIconPath;
    private string _rightIconPath;
    private ICommand _leftCommand;

    public string SettingsTitle
    {
      get => _setingsTitle;
      set => SetProperty(ref _setingsTitle, value);
    }

    public string LeftIconPath
    {
      get => _leftIconPath;
      set => SetProperty(ref _leftIconPath, value);
    }

    public string RightIconPath
    {
      get => _rightIconPath;
      set => SetProperty(ref _rightIconPath, value);
    }

    public ICommand RightClickCommand { get; set; }

    public ICommand LeftClickCommand
    {
      get
      {
        _leftCommand = _leftCommand ?? new MvxAsyncCommand(OnLeftClickCommand);
        return _leftCommand;
      }
    }

    private async Task OnLeftClickCommand()
    {
      // Services are resolved from the container at click time: the main menu toggles the sidebar,
      // other pages close the parent view model through the navigation service.
      if (_isOnMainSettingsMenu)
      {
        AppServices.GetIocDependcy<IApplicationProvider>().ToggleSideBarMenu();
        return;
      }

            await AppServices.GetIocDependcy<IMvxNavigationService>().Close(_parentViewModel);
        }
  }
}
