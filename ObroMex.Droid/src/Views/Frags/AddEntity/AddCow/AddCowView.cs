/*
 * Hosts the add-cow wizard as a full-screen fragment. It hides the action bar, builds a
 * non-swipeable pager holding the two stage pages, and turns pages whenever the view model's
 * SelectedStage changes. Both pages get this fragment's DataContext, so all three views bind to
 * the same AddCowViewModel instance.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.AddEntity.Animal;
using ObroMex.Droid.Adapters;
using ObroMex.Droid.CustomControls.Pager;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.AddEntity.AddCow
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame,
        AddToBackStack = true)]
    [Register(nameof(AddCowView))]
    public class AddCowView : BaseFragmentView<AddCowViewModel>
    {
        private View _rootView;

        private NonSwipeableViewPager _viewPager;
        private ViewPagerAdapter _adapter;

        private WizardStage _selectedStage;

        /// <summary>
        /// The enum value is cast straight to the page index, so WizardStage values must follow the
        /// order of the page list: 0 shows stage one and 1 shows stage two. The setter uses
        /// _viewPager, so it must not run before InitPager.
        /// </summary>
        public WizardStage SelectedStage
        {
            get => _selectedStage;
            set
            {
                _selectedStage = value;
                _viewPager.SetCurrentItem((int)_selectedStage, true);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(true);
            _rootView = this.BindingInflate(Resource.Layout.view_frg_add_cow, null);
            InitPager();
            // BindViewModel runs after InitPager so the first SelectedStage value already has a
            // pager to move.
            BindViewModel();
            return _rootView;
        }

        private void InitPager()
        {
            _viewPager = _rootView.FindViewById<NonSwipeableViewPager>(Resource.Id.viewPager);
            // With swiping off, pages change only through SelectedStage. With SaveEnabled false,
            // the pager does not restore its own saved page, so the binding decides which page
            // shows.
            _viewPager.PagingEnabled = false;
            _viewPager.SaveEnabled = false;
            // ChildFragmentManager is used because the stage pages are nested inside this
            // fragment.
            _adapter = new ViewPagerAdapter(ChildFragmentManager,
                new List<MvxFragment>
                {
                    new AddCowStage1View {DataContext = DataContext},
                    new AddCowStage2View {DataContext = DataContext}
                });
            _viewPager.Adapter = _adapter;
        }

        private void BindViewModel()
        {
            this.CreateBindingSet<AddCowView, AddCowViewModel>().Bind(this).For(v => v.SelectedStage)
                .To(vm => vm.SelectedStage).Apply();
        }
    }
}
