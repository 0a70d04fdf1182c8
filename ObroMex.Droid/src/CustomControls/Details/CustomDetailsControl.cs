/*
 * Shows one bound property as a row that, while editable, can be swiped left to reveal an action
 * panel holding an editor that fits the property type, and closed again by swiping right or
 * tapping close or save. The layout is inflated only after binding starts. BuildControl then
 * stores the editor factory and binds IsEditable. Each change of IsEditable posts SetEditMode,
 * which either shows the icon, hooks up swipe and button handlers and builds the editor, or
 * removes all of them. The parent SwipeLinearLayout is found on attach and told about every open
 * and close. Detaching unhooks the handlers, clears bindings and drops all view references.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ObroMex.Core.Infra;
using ObroMex.Core.Interfaces;
using ObroMex.Core.ViewModels.Properties;
using ObroMex.Droid.CustomControls.Swipe;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls.Details
{
    public class CustomDetailsControl : MvxFrameControl, ISwipe
    {
        private ViewGroup _actionLayout;

        private ImageView _btnCloseLayout;
        private SaveImageButton _btnSaveDetails;
        private ImageView _detailsImageList;
        private bool _ignoreCancelAction;
        /// <summary>
        /// Guards open and close so that repeated swipes don't replay the slide animation or notify
        /// the parent again.
        /// </summary>
        private bool _isActionLayoutOpen;
        /// <summary>
        /// Editor factory chosen by BuildControl from the property type; SetEditMode runs it each
        /// time the row becomes editable.
        /// </summary>
        private Action _editableAction;
        private SwipeLinearLayout _parentLayout;
        private ViewGroup _actionControlPlaceHolder;
        private ViewGroup _swipeDetailsLayout;
        private SwipeTouchListener _swipeTouchListener;
        /// <summary>
        /// Null when DataContext is not a PropertyWrapperBase; BuildControl then leaves the row
        /// unbound and read-only.
        /// </summary>
        public PropertyWrapperBase ViewModel => DataContext as PropertyWrapperBase;

        public CustomDetailsControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Waits until the binding context is ready; the Content check keeps the layout from
            // being inflated a second time.
            this.DelayBind(() =>
            {
                if (Content == null)
                    CreateView();
            });
        }

        private bool _isEditable;

        public bool IsEditable
        {
            get => _isEditable;
            // Equal values return early. Post queues SetEditMode on the view's message queue, and
            // SetEditMode does nothing until CreateView has run.
            set
            {
                if (_isEditable == value)
                    return;
                _isEditable = value;
                Post(SetEditMode);
            }
        }

        /// <summary>
        /// Does nothing when the panel is already closed. Otherwise it hides the panel, slides the
        /// details back to the right and tells the parent to clear its open row.
        /// </summary>
        public void CloseSwipe()
        {
            if (!_isActionLayoutOpen) return;

            _actionLayout.Visibility = ViewStates.Gone;
            _swipeDetailsLayout.StartAnimation(AnimationUtils.LoadAnimation(Context, Resource.Animation.slide_right_animation));

            // The parent is null before the first attach and after a detach.
            _parentLayout?.CloseSwipe(this);

            _isActionLayoutOpen = false;

            _actionLayout.Visibility = ViewStates.Gone;
        }

        private void CreateView()
        {
            // Inflating with the binding context lets the child views bind to this control's
            // DataContext.
            Content = AndroidBindingContext.BindingInflate(Resource.Layout.custom_details_control, this);
            _detailsImageList = FindViewById<ImageView>(Resource.Id.detailsImageList);

            // Invisible rather than Gone keeps the icon's space, so switching edit mode doesn't
            // change the row's width.
            _detailsImageList.Visibility = ViewStates.Invisible;

            _swipeDetailsLayout = FindViewById<ViewGroup>(Resource.Id.swipeDetailsLayout);
            _actionLayout = FindViewById<ViewGroup>(Resource.Id.actionLayout);

            _actionLayout.Visibility = ViewStates.Gone;

            _actionControlPlaceHolder = FindViewById<ViewGroup>(Resource.Id.actionControlPlaceHolder);

            BuildControl();
        }

        /// <summary>
        /// Closes the panel, with _ignoreCancelAction raised only while CloseSwipe runs.
        /// </summary>
        private void BtnSaveDetailsClick(object sender, EventArgs e)
        {
            _ignoreCancelAction = true;
            CloseSwipe();
            _ignoreCancelAction = false;
        }

        private void SetSearchEditable()
        {
            if (!IsEditable)
                return;

            // Inflated without attaching to this control, so that it goes into the placeholder
            // instead; the keyboard type follows the view model's IsNumeric.
            var customAutoCompleteTextView = AndroidBindingContext.BindingInflate(Resource.Layout.auto_edit_textview__action_layout, this, false) as CustomAutoCompleteTextView;
            _actionControlPlaceHolder.AddView(customAutoCompleteTextView);

            customAutoCompleteTextView.SetKeyboardType(ViewModel.IsNumeric);
        }

        private void SetSeletEditable()
        {
            if (!IsEditable)
                return;

            var control = AndroidBindingContext.BindingInflate(Resource.Layout.spinner_action_layout, this, false);
            _actionControlPlaceHolder.AddView(control);
        }

        private void SetDateEditable()
        {
            if (!IsEditable)
                return;
            var control = AndroidBindingContext.BindingInflate(Resource.Layout.date_line_control_edit_layout, this, false);
            _actionControlPlaceHolder.AddView(control);
        }

        private void SetEditTextControl()
        {
            if (!IsEditable)
                return;

            // Used for both Text and Numeric properties; IsNumeric picks the keyboard.
            var customAutoCompleteTextView = AndroidBindingContext.BindingInflate(Resource.Layout.edit_line_control_edit_layout, this, false) as EditText;
            var regularFont = AppThemeUtil.GetFont("Fonts/GuardianSans-Light.otf");
            customAutoCompleteTextView.SetTypeface(regularFont, TypefaceStyle.Normal);
            _actionControlPlaceHolder.AddView(customAutoCompleteTextView);

            customAutoCompleteTextView.SetKeyboardType(ViewModel.IsNumeric);
        }

        /// <summary>
        /// Has no IsEditable check of its own, but SetEditMode calls it only from its editable
        /// branch.
        /// </summary>
        private void SetImageControl()
        {
            var control = AndroidBindingContext.BindingInflate(Resource.Layout.image_control_edit_layout, this, false);
            _actionControlPlaceHolder.AddView(control);
        }

        /// <summary>
        /// Returns before inflation. Turning edit mode off empties the placeholder, so editors
        /// don't pile up when the mode is toggled repeatedly.
        /// </summary>
        private void SetEditMode()
        {
            if (_detailsImageList == null)
                return;

            if (IsEditable)
            {
                //Layout variables was not initialized check and load if needed.
                if (_btnCloseLayout == null)
                {
                    // AddSwipeTouchListener subscribes to these buttons' Click events, so they
                    // must be looked up before it runs.
                    _btnCloseLayout = FindViewById<ImageView>(Resource.Id.btnCloseLayout);
                    _btnSaveDetails = FindViewById<SaveImageButton>(Resource.Id.btnSaveDetails);
                }
                _detailsImageList.Visibility = ViewStates.Visible;
                AddSwipeTouchListener();
                _editableAction?.Invoke();
            }
            else
            {
                _detailsImageList.Visibility = ViewStates.Invisible;
                RemoveSwipeTouchListener();
                _actionControlPlaceHolder.RemoveAllViews();
            }
        }

        private void AddSwipeTouchListener()
        {
            // Removing first means the handlers are never attached twice when edit mode is turned
            // on again.
            RemoveSwipeTouchListener();

            if (Content == null || !IsEditable)
                return;
            _swipeTouchListener = new SwipeTouchListener(Context);

            _swipeTouchListener.SwipeLeft += OpenActionLayout;
            _swipeTouchListener.SwipeRight += CloseSwipe;

            _btnCloseLayout.Click += BtnCloseLayoutClick;
            _btnSaveDetails.Click += BtnSaveDetailsClick;
            
            // The listener covers the whole control, so a swipe anywhere on the row opens or
            // closes the panel.
            SetOnTouchListener(_swipeTouchListener);
        }

        private void BtnCloseLayoutClick(object sender, EventArgs e)
        {
            CloseSwipe();
        }

        private void RemoveSwipeTouchListener()
        {
            // A null listener means no handlers are attached, so there is nothing to unsubscribe.
            if (_swipeTouchListener == null)
                return;

            _swipeTouchListener.SwipeLeft -= OpenActionLayout;
            _swipeTouchListener.SwipeRight -= CloseSwipe;

            _btnCloseLayout.Click -= BtnCloseLayoutClick;
            _btnSaveDetails.Click -= BtnSaveDetailsClick;

            SetOnTouchListener(null);
            _swipeTouchListener = null;
        }

        /// <summary>
        /// Sets the flag before showing the panel; the parent's Open then closes any other row that
        /// is open.
        /// </summary>
        private void OpenActionLayout()
        {
            if (_isActionLayoutOpen) return;

            _isActionLayoutOpen = true;

            _actionLayout.Visibility = ViewStates.Visible;
            _swipeDetailsLayout.StartAnimation(AnimationUtils.LoadAnimation(Context, Resource.Animation.slide_left_animation));

            _parentLayout.Open(this);
        }

        private void BuildControl()
        {
            if (ViewModel == null)
                return;

            // Numeric uses the same text editor as Text. An unknown type is logged and returns before
            // binding, so the row stays read-only.
            switch (ViewModel.PropertyType)
            {
                case PropertyWrapperType.DateTime:
                    _editableAction = SetDateEditable;
                    break;
                case PropertyWrapperType.Text:
                    _editableAction = SetEditTextControl;
                    break;
                case PropertyWrapperType.Search:
                    _editableAction = SetSearchEditable;
                    break;
                case PropertyWrapperType.Select:
                    _editableAction = SetSeletEditable;
                    break;
                case PropertyWrapperType.Numeric:
                    _editableAction = SetEditTextControl;
                    break;
                case PropertyWrapperType.Image:
                    _editableAction = SetImageControl;
                    break;
                default:
                    AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak($"Missing Property Wrapper Type {ViewModel.PropertyType}");
                    return;
            }

            // One-way binding from the view model's IsEditable; the setter turns each change into
            // a SetEditMode call.
            var set = this.CreateBindingSet<CustomDetailsControl, PropertyWrapperBase>();
            set.Bind(this).For(v => v.IsEditable).To(vm => vm.IsEditable);
            set.Apply();
        }

        protected override void OnAttachedToWindow()
        {
            // Looked up once and kept until the control is detached.
            if (_parentLayout == null)
                _parentLayout = this.FindViewParent<SwipeLinearLayout>();

            base.OnAttachedToWindow();
        }

        protected override void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);

            // Any visibility change closes an open panel. Before inflation the flag is false, so
            // the call returns at once.
            CloseSwipe();
        }

        protected override void OnDetachedFromWindow()
        {
            // Must run before the button fields are set to null below, because it unsubscribes
            // from their Click events.
            RemoveSwipeTouchListener();

            _parentLayout = null;

            base.OnDetachedFromWindow();

            (Content as ViewGroup)?.RemoveAllViews();
            AndroidBindingContext.ClearAllBindings();

            _btnCloseLayout = null;
            _actionLayout = null;
            _btnSaveDetails = null;
            _detailsImageList = null;
            _actionControlPlaceHolder = null;
            _swipeDetailsLayout = null;
            _isActionLayoutOpen = false;

            // Leaves Content null, the state the constructor's delayed callback checks before
            // inflating the layout.
            Content = null;
        }
    }
}
