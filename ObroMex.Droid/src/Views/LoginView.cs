/*
 * Drives the sign-in screen for LoginViewModel. Three validity flags are bound from the view
 * model, and each setter paints its field's marker bar green or red. Touching any of the three
 * text fields counts as the keyboard opening: the form slides up and the logo shrinks and lifts. A
 * back press from the keyboard reverses this, and _isKeyboardOpen makes each direction run only
 * once. Field handlers are attached in OnResume and detached in OnPause; pressing Done in the farm
 * id field runs the login command, and long-pressing the logo runs the settings command.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Account;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Dialogs;
using ObroMex.Droid.Utiles;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.ViewModels;
using System;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop,
        WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class LoginView : MvxAppCompatActivity<LoginViewModel>, View.IOnTouchListener, CustomEditText.IBackPressedListener
    {
        private ViewGroup _mainLayout;
        private bool _isFarmIdValid;
        /// <summary>
        /// True from the first field touch until a keyboard back press or OnPause. It keeps
        /// repeated touches from restarting the open animation.
        /// </summary>
        private bool _isKeyboardOpen;
        private bool _isPasswordValid;
        private bool _isUserNameValid;
        private ImageView _iconLayout;
        private CustomEditText _txtFarmId;
        private CustomEditText _txtPassword;
        private CustomEditText _txtUserName;
        private View _userLayout;
        private View _validationFarmId;
        private View _validationPassword;
        private View _validationUserName;
        private CustomSpinner _chkProxyUrl;
        private CustomSpinner _chkLoglevel;
        private Button _loginBtn;

        /// <summary>
        /// Set through the binding made in BindViewModel. The setter also recolours the user name
        /// marker, so the marker follows every change from the view model.
        /// </summary>
        public bool IsUserNameValid
        {
            get { return _isUserNameValid; }
            set
            {
                _isUserNameValid = value;
                SetValidationState(IsUserNameValid, _validationUserName);
            }
        }

        public bool IsPasswordValid
        {
            get { return _isPasswordValid; }
            set
            {
                _isPasswordValid = value;
                SetValidationState(IsPasswordValid, _validationPassword);
            }
        }

        public bool IsFarmIdValid
        {
            get { return _isFarmIdValid; }
            set
            {
                _isFarmIdValid = value;
                SetValidationState(IsFarmIdValid, _validationFarmId);
            }
        }
        /// <summary>
        /// CustomEditText calls this on a back press while the keyboard is up. The same handler
        /// serves all three fields.
        /// </summary>
        public void OnImeBack(CustomEditText editText)
        {
            OnKeyBoardClose();
        }

        /// <summary>
        /// When There is a touch on one of the edit text open the virtual keyboard.
        /// </summary>
        /// <param name="v">View of control being touch. </param>
        /// <param name="e">Touch event.</param>
        public bool OnTouch(View v, MotionEvent e)
        {
            // A touch on a field is taken as the keyboard opening, without checking whether it
            // actually appears. Returning false leaves the touch unconsumed, so the field still
            // receives it.
            OnKeyBoardOpen();
            return false;
        }

        /// <summary>
        /// On Activity view create.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            CustomProgressDialog.Instance.CreateDialog(this);
            AppThemeUtil.SetStatusBarColor(this, "#178B82");

            SetContentView(Resource.Layout.LoginScreenView);
            _mainLayout = FindViewById<ViewGroup>(Resource.Id.layout_root);

            _mainLayout.SetBackgroundResource(Android.Resource.Color.White);

            _validationUserName = FindViewById<View>(Resource.Id.valUserName);
            _validationPassword = FindViewById<View>(Resource.Id.validationView2);
            _validationFarmId = FindViewById<View>(Resource.Id.validationFarmId);
            _txtUserName = FindViewById<CustomEditText>(Resource.Id.txtUserName);

            _txtPassword = FindViewById<CustomEditText>(Resource.Id.txtPassword);
            // Sets the masked password input type in code, overriding whatever the layout
            // declares.
            _txtPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
            _txtFarmId = FindViewById<CustomEditText>(Resource.Id.txtFarmId);
            _iconLayout = FindViewById<ImageView>(Resource.Id.logo);

            _userLayout = FindViewById<View>(Resource.Id.layout_user);
            // Done on the last field is the action that _txtFarmId_EditorAction listens for to
            // start the login.
            _txtFarmId.ImeOptions = Android.Views.InputMethods.ImeAction.Done;

            _chkProxyUrl = FindViewById<CustomSpinner>(Resource.Id.chkProxyUrl);
            _chkLoglevel = FindViewById<CustomSpinner>(Resource.Id.chkLoglevel);

            _iconLayout.LongClick += _iconLayout_LongClick;
            _loginBtn = FindViewById<Button>(Resource.Id.loginButton);
            _loginBtn.Click += LoginButton_Click;
            // Bindings are applied last, after the marker views are found. Applying them pushes
            // the current validity values into the setters, and those setters colour these views.
            BindViewModel();
        }


        private void LoginButton_Click(object sender, EventArgs e)
        {
            // Follows the view model's lock, as the layout's binding does: disabled while a sign-in
            // runs, enabled again when the tap has already ended, for example on an empty field.
            _loginBtn.Enabled = !ViewModel.ViewDisEnabled;
        }

        private void _iconLayout_LongClick(object sender, View.LongClickEventArgs e)
        {
            // Runs the settings command without a parameter.
            ViewModel.ShowSettingsCommand.Execute(null);
        }

        /// <summary>
        /// Add the Edit text touch event and event when editing begin and End.
        /// </summary>
        private void AddKeyBaordNotification()
        {
            _txtUserName.SetOnTouchListener(this);
            _txtPassword.SetOnTouchListener(this);
            _txtFarmId.SetOnTouchListener(this);
            _txtUserName.SetBackPressedListener(this);
            _txtPassword.SetBackPressedListener(this);
            _txtFarmId.SetBackPressedListener(this);
            // This runs on every OnResume. The matching removal in OnPause keeps the handler from
            // being subscribed twice.
            _txtFarmId.EditorAction += _txtFarmId_EditorAction;
        }

        private void _txtFarmId_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Any other editor action from the farm id field is ignored.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                ViewModel.LoginCommand.Execute(null);
            }
        }

        /// <summary>
        /// Remove the EditText event handle.
        /// </summary>
        private void RemoveKeyBaordNotification()
        {
            // Passing null clears the listeners, so the paused activity no longer reacts to the
            // fields.
            _txtUserName.SetOnTouchListener(null);
            _txtPassword.SetOnTouchListener(null);
            _txtFarmId.SetOnTouchListener(null);
            _txtUserName.SetBackPressedListener(null);
            _txtPassword.SetBackPressedListener(null);
            _txtFarmId.SetBackPressedListener(null);
            _txtFarmId.EditorAction -= _txtFarmId_EditorAction;
        }

        /// <summary>
        /// Handle the Open Virtual keyboard Animation
        /// </summary>
        private void OnKeyBoardOpen()
        {

            if (_isKeyboardOpen)
            {
                return;
            }

            // The flag is set before the null check. That way the state still reads as open even
            // without a logo, and OnKeyBoardClose can reset it.
            _isKeyboardOpen = true;
            if (_iconLayout == null)
            {
                return;
            }

            // Example: the logo is measured at 200 px high, the form's Y is 600 and its top margin
            // is 50. The logo rises 200 / 4 = 50 px. The form rises 600 − 200 * 3 / 4 − 50 = 600 −
            // 150 − 50 = 400 px. The multiplication happens before the integer division.
            int logoPart1MoveDistance = _iconLayout.MeasuredHeight / 4;
            float logoPart2MoveDistance = (_userLayout.GetY()) - _iconLayout.MeasuredHeight * 3 / 4;
            // The cast requires the form's layout parameters to be RelativeLayout ones; any other
            // kind throws here.
            int topMargin = ((RelativeLayout.LayoutParams)_userLayout.LayoutParameters).TopMargin;
            logoPart2MoveDistance = logoPart2MoveDistance - topMargin;

            var t2UpAndScale = new Android.Animation.AnimatorSet();
            // Because a start and an end value are given, each open animation starts from a
            // translation of 0 rather than from the view's current position.
            Android.Animation.ObjectAnimator anim2Iamge = Android.Animation.ObjectAnimator.OfFloat(_userLayout, "TranslationY", 0, -logoPart2MoveDistance);
            anim2Iamge.SetDuration(1000);

            Android.Animation.ObjectAnimator anim3XScale = Android.Animation.ObjectAnimator.OfFloat(_iconLayout, "scaleX", 0.5f);
            anim3XScale.SetDuration(1000);
            Android.Animation.ObjectAnimator anim4YScale = Android.Animation.ObjectAnimator.OfFloat(_iconLayout, "scaleY", 0.5f);
            anim4YScale.SetDuration(1000);

            Android.Animation.ObjectAnimator anim6logo = Android.Animation.ObjectAnimator.OfFloat(_iconLayout, "TranslationY", 0, -logoPart1MoveDistance);
            anim6logo.SetDuration(1000);

            // All four animations run in parallel for one second.
            t2UpAndScale.PlayTogether(anim2Iamge, anim3XScale, anim4YScale, anim6logo);
            t2UpAndScale.Start();
        }

        /// <summary>
        /// Handle the Close Virtual keyboard Animation
        /// </summary>
        private void OnKeyBoardClose()
        {
            if (!_isKeyboardOpen)
            {
                return; // No keyboard is open.
            }

            _isKeyboardOpen = false;
            if (_iconLayout == null)
            {
                return;
            }

            var t2UpAndScale = new Android.Animation.AnimatorSet();
            // With a single value, each animator goes from the view's current translation or scale
            // back to the resting state.
            Android.Animation.ObjectAnimator anim2Iamge = Android.Animation.ObjectAnimator.OfFloat(_userLayout, "TranslationY", 0);
            anim2Iamge.SetDuration(1000);

            Android.Animation.ObjectAnimator anim3XScale = Android.Animation.ObjectAnimator.OfFloat(_iconLayout, "scaleX", 1);
            anim3XScale.SetDuration(1000);
            Android.Animation.ObjectAnimator anim4YScale = Android.Animation.ObjectAnimator.OfFloat(_iconLayout, "scaleY", 1);
            anim4YScale.SetDuration(1000);

            Android.Animation.ObjectAnimator anim6logo = Android.Animation.ObjectAnimator.OfFloat(_iconLayout, "TranslationY", 0);
            anim6logo.SetDuration(1000);

            t2UpAndScale.PlayTogether(anim2Iamge, anim3XScale, anim4YScale, anim6logo);
            t2UpAndScale.Start();
        }
        /// <summary>
        /// Set the screen binding event. to connect the two class together.
        /// </summary>
        private void BindViewModel()
        {
            // Each For/To pair routes a view model property to the property of the same name on
            // this activity, whose setter then colours the marker.
            var set = this.CreateBindingSet<LoginView, LoginViewModel>();
            set.Bind(this).For(v => v.IsUserNameValid).To(cvm => cvm.IsUserNameValid);
            set.Bind(this).For(v => v.IsPasswordValid).To(cvm => cvm.IsPasswordValid);
            set.Bind(this).For(v => v.IsFarmIdValid).To(cvm => cvm.IsFarmIdValid);
            set.Apply();
        }

        /// <summary>
        /// Set the validation view to red or green.
        /// </summary>
        /// <param name="isValid">is Valid, if is valid, then a green color should appear</param>
        /// <param name="validationView">the validation View inside the layout</param>
        private void SetValidationState(bool isValid, View validationView)
        {
            // Green marks a valid field and red an invalid one; both colours are fixed in code.
            Android.Graphics.Color color = isValid ? AppThemeUtil.GetAppColor("#93C83D") : AppThemeUtil.GetAppColor("#E42420");
            validationView.SetBackgroundColor(color);
        }
        protected override void OnPause()
        {
            base.OnPause();
            // The flag is cleared without playing the close animation, so the next touch after
            // resuming runs the open animation again.
            _isKeyboardOpen = false;
            RemoveKeyBaordNotification(); // Handle the Remove Editext event.
        }
        protected override void OnResume()
        {
            base.OnResume();
            // Re-enables the login button on every return to the screen, whatever state
            // LoginButton_Click left it in.
            _loginBtn.Enabled = true;
            AddKeyBaordNotification(); // Handle the add editext event
            ViewModel?.CheckIfCompatibilityInstallationEnded(); // check if the proccess of installation compatibiltiy service is finished.

            CustomProgressDialog.Instance.CreateDialog(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The field handlers are removed again here, and the click and long-click
            // subscriptions made in OnCreate are detached.
            RemoveKeyBaordNotification();
            _iconLayout.LongClick -= _iconLayout_LongClick;
            _loginBtn.Click -= LoginButton_Click;
        }  
    }


}
