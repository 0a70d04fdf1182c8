/*
 * Shared base for the add-cow wizard pages. It binds each page's HasError to the shared
 * AddCowViewModel. Whenever that value is set, it walks the view model's error list and marks or
 * unmarks every registered control whose field name matches. Subclasses fill TagForView in
 * AddErrorsAction after finding their controls.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.Views;
using ObroMex.Core.ViewModels.AddEntity;
using ObroMex.Core.ViewModels.AddEntity.Animal;
using ObroMex.Droid.CustomViews;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.AddEntity.AddCow
{
    public abstract class AddCowStageBase : CustomMvxFragmentCache
    {
        private bool _hasError;

        protected abstract void AddErrorsAction();

        public bool HasError
        {
            get => _hasError;
            set
            {
                _hasError = value;
                HandelError();
            }
        }

        protected Dictionary<string, View> TagForView { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // The dictionary is created before the binding is applied, because applying it can
            // call the HasError setter, which reads TagForView.
            TagForView = new Dictionary<string, View>();
            BindViewModel();
            return view;
        }

        private void BindViewModel()
        {
            this.CreateBindingSet<AddCowStageBase, AddCowViewModel>().Bind(this).For(v => v.HasError)
                .To(vm => vm.HasError).Apply();
        }

        private void HandelError()
        {
            // Without an AddCowViewModel or an error list, nothing changes. Errors with no
            // registered control on this page are skipped, so a "calvingDate" error marks nothing
            // on the first page. The same HasError value is passed for every match, so false
            // clears the marks on those controls.
            if (!(ViewModel is AddCowViewModel viewModel) || viewModel.ErrorsList == null) return;

            foreach (var error in viewModel.ErrorsList)
                if (TagForView.ContainsKey(error.FieldName))
                    AppThemeUtil.SetErrorControl(TagForView[error.FieldName], HasError);
        }
    }
}
