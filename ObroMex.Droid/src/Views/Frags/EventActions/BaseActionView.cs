/*
 * Shared base for event-action fragments: it hides the host activity's action bar while the
 * fragment lives, binds the view model's HasError flag to this view, and maps reported errors to
 * the controls that should show them. OnCreateView binds first. OnViewCreated then rebuilds the
 * lookup tables from controls that subclasses found in their own OnCreateView. Each later HasError
 * change walks the view model's ErrorsList and marks or clears each matched control.
 */
using Android.OS;
using Android.Views;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using System;
using System.Collections.Generic;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    public abstract class BaseActionView<T> : BaseFragmentView<T>
        where T : ActionBaseViewModel
    {
        /// <summary>
        /// Backing field for HasError; assignments go through the property so error marking is
        /// reapplied.
        /// </summary>
        bool _hasError = false;

        protected BaseActionView()
        {
            ErrorsAction = new Dictionary<ErrorTypes, Func<View>>();
            TagForView = new Dictionary<string, View>();
        }

        protected CustomDateTimePickerControl StartDateTimeControl { get; set; }
        /// <summary>
        /// Maps an error type to a factory returning the control to mark; it is checked before
        /// TagForView, so a type listed here wins over a field-name match.
        /// </summary>
        protected Dictionary<ErrorTypes, Func<View>> ErrorsAction { get; }
        /// <summary>
        /// Fallback from an error's FieldName to its control, used only when the error's type has
        /// no entry in ErrorsAction.
        /// </summary>
        protected Dictionary<string, View> TagForView { get; set; }
        public bool HasError
        {
            get
            {
                return _hasError;
            }
            set
            {
                _hasError = value;
                // Every assignment, including false, re-runs marking, so clearing the flag also
                // clears the marks on all listed controls.
                HandelError();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(true);
            BindViewModel();
            return v;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // This runs after the subclass's OnCreateView, so StartDateTimeControl is already
            // assigned when the date errors are registered.
            AddErrorsAction();
        }

        protected virtual void BindViewModelExtension(MvxFluentBindingDescriptionSet<BaseActionView<T>, ActionBaseViewModel> set)
        {
        }

        void BindViewModel()
        {
            var set = this.CreateBindingSet<BaseActionView<T>, ActionBaseViewModel>();
            set.Bind<BaseActionView<T>>(this).For(v => v.HasError).To(vm => vm.HasError);
            // Subclass bindings join this set and take effect with the single Apply below.
            BindViewModelExtension(set);
            set.Apply();
        }

        void HandelError()
        {
            // With no view model or no error list there is nothing to mark.
            if (ViewModel?.ErrorsList == null)
                return;

            foreach (var error in ViewModel.ErrorsList)
            {
                View view = null;
                if (ErrorsAction.ContainsKey(error.Key))
                {
                    view = ErrorsAction[error.Key]();
                }
                else if (TagForView.ContainsKey(error.FieldName))
                    view = TagForView[error.FieldName];

                view.SetErrorControl(HasError);
            }
        }

        public override void OnDestroy()
        {
            ParentActivity.HideActionBar(false);
            base.OnDestroy();
        }

        protected virtual void AddErrorsAction()
        {
            // Clearing first keeps Dictionary.Add from throwing on duplicate keys if the view is
            // created again.
            TagForView.Clear();
            ErrorsAction.Clear();
            AddStartDateControlErrors();
        }

        protected virtual void AddStartDateControlErrors()
        {
            // Subclasses without a date picker, such as NewSireView, register no date errors.
            if (StartDateTimeControl == null)
                return;

            // All of these date and calving rule failures point at the same start date picker.
            ErrorsAction.Add(ErrorTypes.DateNotInFuture, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.DateNotInPast, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.DateOutSideHerdStartDate, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.NewbornBirthWeightMustBeLonger, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.NewbornBirthWeightNot10PercentHeavier, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.CalvingInTooSoon, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.AbortionDateNotValid, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.DateNotValid, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.CalvingAndConceptionAreNotCompatible, () => { return StartDateTimeControl; });
            ErrorsAction.Add(ErrorTypes.DateNotWithinTimeRange, () => { return StartDateTimeControl; });
        }
    }
}
