/*
 * Base class for the add-entity fragments. It inflates the subclass's layout, hides the action bar
 * and the status label, and binds HasError to the view model. Each time HasError is set, every
 * error in the view model's ErrorsList is matched to a control, first by field name through
 * TagForView and then by error type through ErrorsAction, and the control's error state is
 * updated. Subclasses supply the layout id and fill both dictionaries in AddErrorsAction after
 * calling the base.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels.AddEntity;
using ObroMex.Droid.Utiles;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.AddEntity
{
    public abstract class BaseAddEntityView<VM> : BaseFragmentView<VM> where VM : BaseAddEntityViewModel
    {
        private bool _hasError;

        protected View RootView { get; private set; }


        #region resource
        protected abstract int ResId { get; }
        protected Dictionary<ErrorTypes, Func<View>> ErrorsAction { get; private set; }
        protected Dictionary<string, View> TagForView { get; private set; }
        #endregion resource

        public bool HasError
        {
            get => _hasError;

            set
            {
                _hasError = value;
                HandelError();
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.RootView = this.BindingInflate(ResId, null);

            ParentActivity.HideActionBar(true);
            // Called before the binding is applied, so the dictionaries are already filled when
            // the first HasError value arrives.
            AddErrorsAction();

            this.RootView.FindViewById<TextView>(Resource.Id.lblStatus).Visibility = ViewStates.Gone;

            MvxFluentBindingDescriptionSet<BaseAddEntityView<VM>, VM> set = this.CreateBindingSet<BaseAddEntityView<VM>, VM>();

            set.Bind(this)
                .For(v => (object)v.HasError)
                .To(vm => (object)vm.HasError);

            set.Apply();

            return this.RootView;
        }

        protected virtual void AddErrorsAction()
        {
            // Creates new dictionaries on every call, so a recreated view does not keep the
            // entries of the previous one.
            ErrorsAction = new Dictionary<ErrorTypes, Func<View>>();
            TagForView = new Dictionary<string, View>();
        }



        private void HandelError()
        {
            if (ViewModel.ErrorsList == null)
                return;

            foreach (Core.Models.Errors.ErrorModel error in ViewModel.ErrorsList)
            {
                View v = null;

                //first check if the error names an exact field
                if (this.TagForView.ContainsKey(error.FieldName))
                {
                    v = this.TagForView[error.FieldName];
                }
                else if (this.ErrorsAction.ContainsKey(error.Key))
                {
                    // ErrorsAction entries are factories, so the control is resolved only when the
                    // error is handled.
                    v = this.ErrorsAction[error.Key]();
                }

                // The current HasError value is passed for every error, including when neither
                // lookup matched and v is still null.
                AppThemeUtil.SetErrorControl(v, HasError);
            }
        }
    }
}
