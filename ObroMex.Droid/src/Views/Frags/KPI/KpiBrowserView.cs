/*
 * KPI browser screen shown in the main activity's content frame. It inflates a list layout and
 * binds the title. It rebuilds the list whenever the view model raises InvalidateList; that
 * handler is subscribed in OnCreateView and removed in OnDestroyView.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.KPI;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V7.RecyclerView;
using ObroMex.Core.Interfaces;

namespace ObroMex.Droid.Views.Frags.KPI
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("KpiBrowserView")]
    public class KpiBrowserView : BaseFragmentView<KpiBrowserViewModel>
    {
        View _rootView;
        MvxRecyclerView _mainList;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Lets this fragment add items to the activity's options menu.
            HasOptionsMenu = true;
            ParentActivity.HideActionBar(false);

            _rootView = this.BindingInflate(Resource.Layout.KPI_BROWSER_FRAG_VIEW_LAYOUT, null);
            _mainList = _rootView.FindViewById<MvxRecyclerView>(Resource.Id.list);
            ViewModel.InvalidateList += ViewModel_InvalidateList;
            
            AppThemeUtil.AddGradientBackGround(_rootView);
            BindViewModel();
            return _rootView;
        }

        private void ViewModel_InvalidateList()
        {
            // Detaching and reattaching the adapter and layout manager, then clearing the recycled
            // view pool, makes the list create every row view fresh instead of reusing old ones.
            // The final notify then rebinds every item.
            var adapter = _mainList.GetAdapter();
            var layout = _mainList.GetLayoutManager();
            _mainList.SetAdapter(null);
            _mainList.SetLayoutManager(null);
            _mainList.SetAdapter(adapter);
            _mainList.SetLayoutManager(layout);
            _mainList.GetRecycledViewPool().Clear();
            adapter.NotifyDataSetChanged();
        }

        private void BindViewModel()
        {
            var bindingSet = this.CreateBindingSet<KpiBrowserView, KpiBrowserViewModel>();  
            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);

            bindingSet.Apply();
        }
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Stops the view model from calling into the list of a destroyed view.
            ViewModel.InvalidateList -= ViewModel_InvalidateList;
        }
    }
}
