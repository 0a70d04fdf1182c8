/*
 * Shows the sorting report as a list of pen-group rows, each holding an inner list of groups whose
 * animals fill a grid in rows of three, and lets the user pick a shift from an options submenu.
 * The nested lists are sized by hand: a ChildViewAdded handler on the outer list hooks each inner
 * list once, and a handler on every inner list sizes each grid from its animal count. Bindings
 * bring in the title, a reset flag that rebuilds the view, and a dialog view model that opens
 * AnimalDialog. The chosen shift is kept as a menu item, drawn in the main color, and its command
 * runs on the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels.SortingGate.SortingReport;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Dialogs.SortingGate;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.SortingGate.SortingReport
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.MainViewModel), Resource.Id.content_frame, false)]
    [Register(nameof(SortingReportView))]
    public class SortingReportView : BaseFragmentView<SortingReportViewModel>
    {
        #region FIELD 
        private IMenuItem _moreActionsItem;
        private ISubMenu _subMenu;
        private View _rootView;
        private MvxListView _pensGroupsMvxListView;
        /// <summary>
        /// Inner lists already hooked, so each gets one handler and all can be unhooked later.
        /// </summary>
        private List<MvxListView> _penGroupsList;
        /// <summary>
        /// Highlighted shift item. It lives on the fragment, not the view, so it is kept across
        /// view rebuilds.
        /// </summary>
        private IMenuItem _selectedMenuItem;
        private AnimalDialog _animalDialog;

        private bool _needToClearView;
        private AnimalDialogViewModel _animalDialogViewModel;
        public bool NeedToClearView
        {
            get => _needToClearView;
            set
            {
                _needToClearView = value;
                // When set to true, the handlers are unhooked and the flag is reset here and on
                // the view model, so the next true triggers again. Detach then attach in one
                // transaction destroys and recreates the view, which runs OnCreateView and its
                // bindings again.
                if (_needToClearView)
                {
                    UnregisterEvents();
                    _needToClearView = false;
                    ViewModel.NeedToClearView = false;
                    FragmentManager
                        .BeginTransaction()
                        .Detach(this)
                        .Attach(this)
                        .Commit();
                }
            }
        }

        public AnimalDialogViewModel AnimalDialogViewModel
        {
            get => _animalDialogViewModel;
            set
            {
                _animalDialogViewModel = value;
                if (_animalDialogViewModel != null)
                {
                    // The dialog opens only if it is not already showing; a value arriving while
                    // it is open is stored, but the open dialog keeps its view model.
                    if (!_animalDialog.IsShow)
                    {
                        _animalDialog.ViewModel = ViewModel.AnimalDialogViewModel;
                        _animalDialog.Show(FragmentManager.BeginTransaction(), "animalDialog");
                    }
                }
            }
        }
        #endregion

        #region METHODS
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Required for the options menu callbacks below to be called for this fragment.
            HasOptionsMenu = true;
        }


        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this._rootView = this.BindingInflate(Resource.Layout.view_sorting_report, null);
            this._rootView.AddGradientBackGround();
            ParentActivity.HideActionBar(false);

            // A new dialog is built with each view, so a rebuild replaces the old reference.
            _animalDialog = new AnimalDialog()
            {
                Cancelable = true
            };

            //Binding with view model
            BindViewModel();
            InitView();
            return this._rootView;
        }

        private void InitView()
        {
            _pensGroupsMvxListView = _rootView.FindViewById<MvxListView>(Resource.Id.pensGroupsListView);
            _penGroupsList = new List<MvxListView>();
            _pensGroupsMvxListView.ChildViewAdded += PensGroupsMvxListViewOnChildViewAdded;

            // After a rebuild, the remembered shift item is drawn in the main color again.
            if (_selectedMenuItem != null)
            {
                SetMenuItemTextColor(_selectedMenuItem, Resource.Color.mainColor);
            }
        }

        private void PensGroupsMvxListViewOnChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            var penGroupListview = e.Child.FindViewById<MvxListView>(Resource.Id.penGroupListView);
            // ChildViewAdded can fire more than once for the same row, so an inner list seen
            // before is skipped; this stops a second handler or extra height being added.
            if (_penGroupsList.Contains(penGroupListview))
            {
                return;
            }

            var penGroupParenet = e.Parent;
            var layoutParams = penGroupParenet.LayoutParameters;
            // The row container wraps its content so it grows with the inner list's height.
            layoutParams.Height = ViewGroup.LayoutParams.WrapContent;
            penGroupParenet.LayoutParameters = layoutParams;


            penGroupListview.ChildViewAdded += PenGroupOnChildViewAdded;
            _penGroupsList.Add(penGroupListview);

            var itemHeight = (int)Resources.GetDimension(Resource.Dimension.listview_item_height);
            var penGroupListviewLayoutParams = penGroupListview.LayoutParameters;

            if (penGroupListview.ItemsSource != null)
            {
                foreach (SortingReportPenGroupModel model in penGroupListview.ItemsSource)
                {
                    // Each group adds 2 rows plus one row per three animals, rounded up. For 7
                    // animals, 7 % 3 is 1, so 7 / 3 + 1 = 3, giving 5 rows and 5 × itemHeight
                    // added.
                    var height = 2;
                    if (model.AnimalItems != null)
                    {
                        height += model.AnimalItems.Count % 3 == 0 ? model.AnimalItems.Count / 3 : model.AnimalItems.Count / 3 + 1;
                    }

                    // The height builds up on top of whatever height the layout already gave the
                    // inner list.
                    penGroupListviewLayoutParams.Height += (height * itemHeight);
                }
            }
        }

        private void PenGroupOnChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            var animalGridView = e.Child.FindViewById<MvxGridView>(Resource.Id.animalGridView);
            var animalCount = animalGridView.ItemsSource.Count();

            var animalGridViewLayoutParams = animalGridView.LayoutParameters;
            var itemHeight = (int)Resources.GetDimension(Resource.Dimension.listview_item_height);

            // Rows of three, rounded up: 9 animals give 3 rows and 10 give 4. The height is set,
            // not added, then written back to the grid.
            var height = animalCount % 3 == 0 ? animalCount / 3 : animalCount / 3 + 1;
            animalGridViewLayoutParams.Height = height * itemHeight;
            animalGridView.LayoutParameters = animalGridViewLayoutParams;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<SortingReportView, SortingReportViewModel>();
            // Each bound value flows from the view model into the setters above, which react to
            // the change.
            set.Bind(this).For(vm => vm.Title).To(vm => vm.Title);
            set.Bind(this).For(vm => vm.NeedToClearView).To(vm => vm.NeedToClearView);
            set.Bind(this).For(vm => vm.AnimalDialogViewModel).To(vm => vm.AnimalDialogViewModel);
            set.Apply();

        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.sorting_report_menu, menu);
            // The advanced filters item is hidden on this screen.
            menu.FindItem(Resource.Id.menu_advanced_filters).SetVisible(false);

            _moreActionsItem = menu.FindItem(Resource.Id.menu_more_actions);
            // Kept so InitShifts can refill the submenu with shift titles.
            _subMenu = _moreActionsItem.SubMenu;
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Because this is async void, the framework regains control at the await. Hiding the item,
        /// building the submenu and the base call all run only after GetShiftsHistory completes.
        /// </summary>
        public override async void OnPrepareOptionsMenu(IMenu menu)
        {
            await ViewModel.GetShiftsHistory();
            if (ViewModel?.ShiftMenus == null || ViewModel.ShiftMenus.Count == 0)
            {
                // With no shifts, the more-actions item is hidden entirely.
                _moreActionsItem.SetVisible(false);
            }
            else
            {
                InitShifts();
            }
            base.OnPrepareOptionsMenu(menu);
        }

        private void InitShifts()
        {
            _subMenu.Clear();

            // The submenu is rebuilt in ShiftMenus order with every title in black. The item whose
            // title matches the remembered one, compared through ToString(), becomes the new
            // selection and is highlighted.
            for (int i = 0; i < ViewModel?.ShiftMenus.Count; i++)
            {
                _subMenu.Add(ViewModel?.ShiftMenus[i]?.Title);
                SetMenuItemTextColor(_subMenu.GetItem(i), Resource.Color.black);

                if (ViewModel?.ShiftMenus[i]?.Title == _selectedMenuItem?.ToString())
                {
                    _selectedMenuItem = _subMenu.GetItem(i);
                    SetMenuItemTextColor(_selectedMenuItem, Resource.Color.mainColor);
                }
            }

            // With nothing selected yet, the first shift is highlighted and its command runs, so
            // the report opens on that shift. This branch is reached only when ShiftMenus holds at
            // least one entry.
            if (_selectedMenuItem == null)
            {
                var firstMenu = _subMenu.GetItem(0);
                SetMenuItemTextColor(firstMenu, Resource.Color.mainColor);

                _selectedMenuItem = firstMenu;
                var firstShiftMenu = ViewModel.ShiftMenus.FirstOrDefault(s => s.Title == _selectedMenuItem.ToString());
                firstShiftMenu?.Command?.Execute(firstShiftMenu);
            }
        }

        private void SetMenuItemTextColor(IMenuItem setupItem, int color)
        {
            var spanTxt = new SpannableString(setupItem.ToString());
            // The span runs from 0 to the title's length, so it colors the whole title.
            spanTxt.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(Context, color))), 0, spanTxt.Length(), 0);
            setupItem.SetTitle(spanTxt);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The parent item only opens its submenu and is not itself a shift.
            if (item.HasSubMenu)
            {
                return base.OnOptionsItemSelected(item);
            }

            // The highlight moves from the previous item to this one. The shift whose title
            // matches this item then has its command executed with itself as the parameter.
            SetMenuItemTextColor(item, Resource.Color.mainColor);

            if (_selectedMenuItem != null)
            {
                SetMenuItemTextColor(_selectedMenuItem, Resource.Color.black);
            }

            _selectedMenuItem = item;
            var shiftMenu = ViewModel.ShiftMenus.FirstOrDefault(s => s.Title == item.ToString());
            shiftMenu?.Command?.Execute(shiftMenu);

            return base.OnOptionsItemSelected(item);
        }

        private void UnregisterEvents()
        {
            if (_pensGroupsMvxListView != null)
            {
                _pensGroupsMvxListView.ChildViewAdded -= PensGroupsMvxListViewOnChildViewAdded;
            }

            foreach (MvxListView ml in _penGroupsList)
            {
                ml.ChildViewAdded -= PenGroupOnChildViewAdded;
            }
        }

        public override void OnDestroyView()
        {
            // Handlers are removed before the base tears down the view, so the discarded list
            // views hold no handler pointing back to this fragment.
            UnregisterEvents();
            base.OnDestroyView();
        }
        #endregion
    }
}
