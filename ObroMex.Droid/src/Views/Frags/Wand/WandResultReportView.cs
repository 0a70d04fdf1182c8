/*
 * Fragment that shows the wand scan result report and binds three view-model properties to itself:
 * the title, the current dialog view model and the paired wand device list. Each non-null dialog
 * view model closes the dialog shown before it and opens the dialog fragment that matches its
 * type. The device list fills the submenu of the switch-device menu item. Picking an entry moves
 * the highlight to that entry and passes its address to the view model. Bindings are applied in
 * OnCreateView, before the options menu exists, so the list can arrive first; for that reason both
 * the property setter and OnCreateOptionsMenu fill the submenu.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.App;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;

using ObroMex.Core.Resources;
using ObroMex.Core.ViewModels;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models;
using ObroMex.Core.ViewModels.Wand;
using ObroMex.Core.Models.Wand;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using ObroMex.Core.Helpers;
using ObroMex.Droid.Utiles;
using ObroMex.Droid.CustomControls.Dialogs.Wand;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Wand
{
    /// <summary>
    /// The result report page - displaying the task summary of the scan operation report
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false)]
    [Register(nameof(WandResultReportView))]
    public class WandResultReportView : BaseFragmentView<WandResultReportViewModel>
    {
        #region FIELDS
        private View _rootView;
        /// <summary>
        /// These are color resource ids, not color values; SetMenuItemTextColor resolves them
        /// through ContextCompat.
        /// </summary>
        private const int SelectedMenuItemColor = Resource.Color.F1White;
        private const int UnSelectedMenuItemColor = Resource.Color.F1Dimmed;
        private IMenuItem _moreActionsItem;
        /// <summary>
        /// The highlighted device entry, kept so that its color can be reset when another entry is
        /// chosen.
        /// </summary>
        private IMenuItem _selectedMenuItem;
        private ISubMenu _subMenu;
        /// <summary>
        /// The last dialog shown; a new dialog view model dismisses it before the next one is
        /// shown.
        /// </summary>
        private MvxDialogFragment _currentDialog;
        private List<BluetoothDeviceModel> _pairedWandDevicesList;
        private IDialogViewModel _currentDialogViewModel;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Setting this from the binding rebuilds the device submenu once OnCreateOptionsMenu
        /// has set _subMenu; before that, OnCreateOptionsMenu builds it. The loop reads
        /// ViewModel.PairedWandDevicesList, not the value just stored.
        /// </summary>
        public List<BluetoothDeviceModel> PairedWandDevicesList
        {
            get => _pairedWandDevicesList;
            set
            {
                _pairedWandDevicesList = value;
                InitWandDevicesList();
            }
        }
        public IDialogViewModel CurrentDialogVm
        {
            get => _currentDialogViewModel;
            set
            {
                _currentDialogViewModel = value;
                // A null value is stored but leaves any open dialog in place.
                if (_currentDialogViewModel != null)
                {
                    _currentDialog?.Dismiss();
                    ShowDialogByViewModel(_currentDialogViewModel);
                }
            }
        }
        #endregion

        /// <summary>
        /// Type pattern cases are tested in order, so a view model that matches several cases gets
        /// the dialog of the first one. An unknown type is logged and nothing is shown, and
        /// _currentDialog still points at the dialog the setter already dismissed.
        /// </summary>
        private void ShowDialogByViewModel(IDialogViewModel currentDialogViewModel)
        {
            string tag = string.Empty;

            switch (currentDialogViewModel)
            {
                case WandErrorDialogViewModel result:
                    tag = "wandErrorDialog";
                    _currentDialog = new WandErrorDialog{ ViewModel = result };
                    break;
                case WandResumeActionViewModel result:
                    tag = "wandResumeDialog";
                    _currentDialog = new WandResumeDialog{ ViewModel = result };
                    break;
                case WandActionSelectViewModel result:
                    tag = "wandActionSelectDialog";
                    _currentDialog = new WandActionSelectDialog{ ViewModel = result };
                    break;
                case WandScanningViewModel result:
                    tag = "wandScanningDialog";
                    _currentDialog = new WandScanningDialog{ ViewModel = result };
                    break;
                case WandResultItemDialogViewModel result:
                    tag = "wandResultItemDialog";
                    _currentDialog = new WandResultItemDialog{ ViewModel = result };
                    break;
                case WandAssignFlexTagViewModel result:
                    tag = "wandAssignFlexTagDialog";
                    _currentDialog = new WandAssignFlexTagDialog { ViewModel = result };
                    break;
                case WandMiniCowCardViewModel result:
                    tag = "wandMiniCowCardDialog";
                    _currentDialog = new WandMiniCowCardDialog { ViewModel = result };
                    break;
                case WandAssignEidTagViewModel result:
                    tag = "wandAssignEidTagDialog";
                    _currentDialog = new WandAssignEidTagDialog { ViewModel = result };
                    break;
                case WandUnsupportedActionViewModel result:
                    tag = "wandTeaserDialog";
                    _currentDialog = new WandUnsupportedActionDialog { ViewModel = result };
                    break;
                default:
                    Mvx.IoCProvider.Resolve<ILogService>().LogInfoAndBreak("Invalid dialog view model");
                    return;
            }
            // Show commits the given transaction itself and adds the dialog under the tag chosen
            // above.
            _currentDialog.Show(FragmentManager.BeginTransaction(), tag);
        }

        #region FRAGMENT LIFECYCLE
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(false);
            _rootView = this.BindingInflate(Resource.Layout.F1_WAND_ResultUI, null);
            _rootView.AddGradientBackGround();
            // Bindings take effect here, so the device-list setter may run now while _subMenu is
            // still null, and it then returns early.
            BindViewModel();
            // Makes the host call OnCreateOptionsMenu, which fills the submenu from the list that
            // was already bound.
            HasOptionsMenu = true;
            return _rootView;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.F1_WAND_More_Action_Menu, menu);
            menu.FindItem(Resource.Id.F1_WAND_More_Action_Menu_Search).SetVisible(false);
            _moreActionsItem = menu.FindItem(Resource.Id.F1_WAND_More_Action_Menu_Switch_Device);
            _subMenu = _moreActionsItem.SubMenu;
            // Handles a list that was bound before the menu existed; _subMenu is set on the line
            // above, so this rebuild does not return early.
            if (_pairedWandDevicesList != null) InitWandDevicesList();
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Submenu item ids and order are the list index. OnOptionsItemSelected relies on
        /// item.Order to find the device again. The submenu is cleared first, so each call leaves
        /// one full set.
        /// </summary>
        private void InitWandDevicesList()
        {
            if (_subMenu == null) return;
            _subMenu.Clear();
            for (var i = 0; i < ViewModel.PairedWandDevicesList.Count; i++)
            {
                _subMenu.Add(0, i, i, ViewModel.PairedWandDevicesList[i].Name);
                // With no current device the right side is null, and no entry is highlighted
                // unless an entry's Address is also null. For three devices where the second is
                // current, items 0, 1 and 2 are added and only item 1 gets the selected color.
                if (ViewModel.PairedWandDevicesList[i].Address == WandDeviceHelper.CurrentWandDevice?.Address)
                {
                    _selectedMenuItem = _subMenu.GetItem(i);
                    SetMenuItemTextColor(_subMenu.GetItem(i), SelectedMenuItemColor);
                }
                else
                {
                    SetMenuItemTextColor(_subMenu.GetItem(i), UnSelectedMenuItemColor);
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Items that open a submenu, such as the switch-device item, skip this branch and go
            // straight to base.
            if (!item.HasSubMenu)
            {
                // item.Order is the list index set in InitWandDevicesList; choosing the third
                // entry gives Order 2 and reads that device's address.
                var selectedWandAddress = ViewModel.PairedWandDevicesList[item.Order].Address;
                if (_selectedMenuItem != null)
                {
                    // Resets the previous highlight, which stays null until an entry matches the
                    // current device or is picked.
                    SetMenuItemTextColor(_selectedMenuItem, UnSelectedMenuItemColor);
                }
                _selectedMenuItem = item;
                SetMenuItemTextColor(_selectedMenuItem, SelectedMenuItemColor);
                // Only the address reaches the view model; the color change above is purely
                // visual.
                ViewModel.OnSelectedWandDeviceChanged(selectedWandAddress);
            }
            return base.OnOptionsItemSelected(item); 
        }

        private void SetMenuItemTextColor(IMenuItem setupItem, int color)
        {
            // Wraps the item's string form in a span that colors its full length, from 0 to
            // s.Length(), and sets the result back as the item title.
            SpannableString s = new SpannableString(setupItem.ToString());
            s.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(Context, color))), 0, s.Length(), 0);
            setupItem.SetTitle(s);
        }
        #endregion

        #region BINDING
        private void BindViewModel()
        {
            var set = this.CreateBindingSet<WandResultReportView, WandResultReportViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            // CurrentDialogVm and PairedWandDevicesList bind to this fragment's own properties, so
            // their setters above run whenever the view model raises a change.
            set.Bind(this).For(v => v.CurrentDialogVm).To(vm => vm.CurrentDialogVm);
            set.Bind(this).For(v => v.PairedWandDevicesList).To(vm => vm.PairedWandDevicesList);
            set.Apply();
        }
        #endregion
    }
}
