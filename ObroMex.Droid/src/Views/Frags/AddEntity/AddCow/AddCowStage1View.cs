/*
 * Builds the first page of the add-cow wizard. It inflates the stage-one layout with bindings and
 * keeps the cow ID, group spinner, birth date picker and lactation controls. It registers these
 * controls under their server field names so the base class can mark them when validation fails.
 * It also watches touches on the group spinner to clear focus and hide the keyboard before the
 * list opens, and detaches that listener when the view is destroyed.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Helpers;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.Models.Errors;
using ObroMex.Core.ViewModels.AddEntity;
using ObroMex.Core.ViewModels.AddEntity.Animal;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using ObroMex.Droid.CustomViews;
using ObroMex.Droid.Utiles;
using Felipecsl.GifImageViewLib;
using Java.Interop;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SkiaSharp;

namespace ObroMex.Droid.Views.Frags.AddEntity.AddCow
{
    /// <summary>
    /// The fragment is its own touch listener, so one OnTouch handler serves the group spinner.
    /// </summary>
    public class AddCowStage1View : AddCowStageBase, View.IOnTouchListener
    {
        private CustomDateTimePickerControl _birthDatePicker;

        private MvxAppCompatSpinner _groupComobox;

        private View _rootView;

        private CustomEditText _txtCowId;
        private CustomEditText _txtLactation;


        /// <summary>
        /// The base call creates TagForView and the HasError binding; the view it returns is
        /// discarded and replaced by the stage-one layout. AddErrorsAction must run after the
        /// FindViewById calls, or the dictionary would hold nulls instead of controls.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)

        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.view_frg_add_cow_stage1, null);
            _txtCowId = _rootView.FindViewById<CustomEditText>(Resource.Id.txtCowId);
            _groupComobox = _rootView.FindViewById<MvxAppCompatSpinner>(Resource.Id.txtGropuComobox);
            _birthDatePicker = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.claBirthDate);
            _txtLactation = _rootView.FindViewById<CustomEditText>(Resource.Id.txtLactation);
            _groupComobox.SetOnTouchListener(this);
            _rootView.FindViewById<TextView>(Resource.Id.lblBorder).Visibility = ViewStates.Gone;
            AddErrorsAction();
            return _rootView;
        }

        protected override void AddErrorsAction()
        {
            TagForView.Clear();
            TagForView.Add("animalName", _txtCowId);
            TagForView.Add("group", _groupComobox);
            TagForView.Add("birthDate", _birthDatePicker);
            TagForView.Add("lactation", _txtLactation);
        }

       /// <summary>
       /// Only the Down action clears focus from the root and hides the keyboard, so the following
       /// Move and Up events do nothing here. Returning false leaves the event unconsumed, so the
       /// spinner still gets the touch and opens its list.
       /// </summary>
       public bool OnTouch(View v, MotionEvent e)
        {
            if (v is MvxAppCompatSpinner && e.Action == MotionEventActions.Down)
            {
                _rootView.ClearFocus();
                Mvx.IoCProvider.Resolve<IApplicationProvider>().HideKeyBoard();
            }
            return false;
        }


        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Detaching the listener drops the spinner's reference to this fragment. The null
            // check covers a destroy that happens before OnCreateView found the spinner.
            if (_groupComobox != null)
            {
                _groupComobox.SetOnTouchListener(null);
            }
        }
    }
}
