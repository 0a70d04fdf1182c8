/*
 * Side-bar menu view model that shares its menu collection with MainViewModel through the app
 * repository and forwards taps to it. ViewCreated registers the instance as the repository's
 * MenuVm. A tap passes an index, which is turned into the item at that index and executed on
 * MainVm's SelectMenuItemCommand; nothing happens when no main view model is registered.
 */
using System.Collections.ObjectModel;
using ObroMex.Core.Models.Infra;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace ObroMex.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel<InitParams>
    {
        private string _iconColor = "#FF000000";      
        private string _farmName;
        private MvxCommand _closeSideBarCommand;
        private MvxCommand<int> _selectMenuItemCommand;
        public ObservableCollection<MenuItemModel> MenuItems
        {
            get
            { 
                return AppServices.AppRepository.SharedMenuItems;
            }
            set
            {
                AppServices.AppRepository.SharedMenuItems = value;
                RaisePropertyChanged(nameof(MenuItems));

            }
        }

        public string IconColor
        {
            get { return _iconColor; }
            set { SetProperty(ref _iconColor, value); }
        }

        /// <summary>
        /// Replaces the shared collection with a fresh one (empty, or a copy of the current items)
        /// and then calls SetMenuItems, so the repository's collection reference changes on every
        /// call.
        /// </summary>
        public void ReloadItems()
        {
            if (AppServices.AppRepository.SharedMenuItems == null)
            {
                MenuItems = new ObservableCollection<MenuItemModel>();
            }
            else
            {
                MenuItems = new ObservableCollection<MenuItemModel>(AppServices.AppRepository.SharedMenuItems);
            }


            AppServices.AppRepository.SetMenuItems(TextSource);
        }

        public string FarmName
        {
            get { return _farmName; }
            set { SetProperty(ref _farmName, value); }
        }

        public MvxCommand CloseSideBarCommand
        {
            get
            {
                _closeSideBarCommand = _closeSideBarCommand ?? new MvxCommand(AppServices.ApplicationProvider.CloseSideBarMenu);
                return _closeSideBarCommand;
            }
        }

        public MvxCommand<int> SelectMenuItemCommand
        {
            get
            {
                // The index must be within MenuItems. The item is looked up here, but selection,
                // navigation and closing the side bar are all done by MainViewModel's handler.
                _selectMenuItemCommand = _selectMenuItemCommand ?? new MvxCommand<int>((int index) =>
                {
                    AppServices.AppRepository.MainVm?.SelectMenuItemCommand.Execute(MenuItems[index]);
                });
                return _selectMenuItemCommand;
            }
        }

        /// <summary>
        /// Loads the farm name only once; after a non-empty value is set, later calls keep it.
        /// </summary>
        public void SetMenuTitle()
        {
            if(string.IsNullOrEmpty(FarmName))
                FarmName = AppServices.LoginService?.LoginData?.FarmName;

        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            //set the menu view model
            AppServices.AppRepository.MenuVm = this;

        }
    }
}
