/*
 * A log-in form for data sharing, with user name and password fields. While the keyboard is taken
 * to be open, the form slides up and the header shrinks. Touching either field runs the opening
 * animation. IME back, or Done on the password field, runs the closing animation, and Done also
 * hides the keyboard and runs ApplyCommand. The touch and back listeners exist only between
 * OnResume and OnPause.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.Settings;
using ObroMex.Core.IProviders;
using ObroMex.Droid.CustomControls;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.Settings
{
    /// <summary>
    /// Pushed onto the back stack, so going back returns to the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("DataSharingLogInView")]
    public class DataSharingLogInView : BaseFragmentView<DataSharingLogInViewModel>, View.IOnTouchListener, CustomEditText.IBackPressedListener
    {
        private CustomEditText _txtPassword;
        private CustomEditText _txtUserName;
        /// <summary>
        /// Makes each animation run once per change of state; it is reset in OnPause.
        /// </summary>
        private bool _isKeyboardOpen;
        private View _userLayout;
        private View _headerLayout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBarWithoutLock(true);
            View root = this.BindingInflate(Resource.Layout.data_sharing_log_in, null);
            _txtUserName = root.FindViewById<CustomEditText>(Resource.Id.email_edit_text);
            _txtPassword = root.FindViewById<CustomEditText>(Resource.Id.password_edit_text);
            _txtPassword.EditorAction += TxtPassword_EditorAction;
            _userLayout = root.FindViewById<LinearLayout>(Resource.Id.userLayout);
            _headerLayout = root.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            return root;
        }

        public void OnImeBack(CustomEditText editText)
        {
            OnKeyBoardClose();
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            OnKeyBoardOpen();
            // Returning false leaves the touch unconsumed, so the field still gets focus and
            // places the cursor.
            return false;
        }

        private void TxtPassword_EditorAction(object sender, global::Android.Widget.TextView.EditorActionEventArgs e)
        {
            // Only the Done action closes the form and submits; other editor actions are ignored.
            if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
            {
                Mvx.IoCProvider.Resolve<IApplicationProvider>().HideKeyBoard();
                OnKeyBoardClose();
                ViewModel.ApplyCommand.Execute(null);
            }
        }

        private void OnKeyBoardOpen()
        {
            if (_isKeyboardOpen)
            {
                return;
            }
            _isKeyboardOpen = true;
            // With no header, the flag is still set but nothing animates.
            if (_headerLayout == null)
            {
                return;
            }
            // Example: header height 400, user layout at Y 600, top margin 40. Then height = 100
            // and distance = 600 - 300 - 40 = 260. The form moves up 260 while the header halves
            // in size and moves up 100.
            int height = _headerLayout.MeasuredHeight / 4;
            float distance = _userLayout.GetY() - (_headerLayout.MeasuredHeight * 3 / 4);
            // The cast requires the user layout to sit inside a RelativeLayout.
            var marginLayoutParams = (ViewGroup.MarginLayoutParams)((RelativeLayout.LayoutParams)_userLayout.LayoutParameters);
            int margin = marginLayoutParams.TopMargin;
            distance = distance - margin;
            var animatorSet = new global::Android.Animation.AnimatorSet();
            global::Android.Animation.ObjectAnimator animator1 = global::Android.Animation.ObjectAnimator.OfFloat(_userLayout, "TranslationY", 0, -distance);
            animator1.SetDuration(1000);
            global::Android.Animation.ObjectAnimator animator2 = global::Android.Animation.ObjectAnimator.OfFloat(_headerLayout, "scaleX", 0.5f);
            animator2.SetDuration(1000);
            global::Android.Animation.ObjectAnimator animator3 = global::Android.Animation.ObjectAnimator.OfFloat(_headerLayout, "scaleY", 0.5f);
            animator3.SetDuration(1000);
            global::Android.Animation.ObjectAnimator animator4 = global::Android.Animation.ObjectAnimator.OfFloat(_headerLayout, "TranslationY", 0f, -height);
            animator4.SetDuration(1000);
            // All four animations run together over 1000 ms.
            animatorSet.PlayTogether(animator1, animator2, animator3, animator4);
            animatorSet.Start();
        }

        private void OnKeyBoardClose()
        {
            if (!_isKeyboardOpen)
            {
                return;
            }
            _isKeyboardOpen = false;
            if (_headerLayout == null)
            {
                return;
            }
            var animatorSet = new global::Android.Animation.AnimatorSet();
            // With a single value, each animator starts from the property's current value. A close
            // during an opening animation therefore reverses from wherever the views are.
            global::Android.Animation.ObjectAnimator animator1 = global::Android.Animation.ObjectAnimator.OfFloat(_userLayout, "TranslationY", 0f);
            animator1.SetDuration(1000);
            global::Android.Animation.ObjectAnimator animator2 = global::Android.Animation.ObjectAnimator.OfFloat(_headerLayout, "scaleX", 1);
            animator2.SetDuration(1000);
            global::Android.Animation.ObjectAnimator animator3 = global::Android.Animation.ObjectAnimator.OfFloat(_headerLayout, "scaleY", 1);
            animator3.SetDuration(1000);
            global::Android.Animation.ObjectAnimator animator4 = global::Android.Animation.ObjectAnimator.OfFloat(_headerLayout, "TranslationY", 0f);
            animator4.SetDuration(1000);
            animatorSet.PlayTogether(animator1, animator2, animator3, animator4);
            animatorSet.Start();
        }

        public override void OnResume()
        {
            base.OnResume();
            AddKeyBoardNotification();
        }

        public override void OnPause()
        {
            base.OnPause();
            // After a pause, the next touch is treated as opening the keyboard again.
            _isKeyboardOpen = false;
            RemoveKeyBoardNotification();
        }

        public override void OnDestroy()
        {
            // Unhooks the editor handler added in OnCreateView and clears the listeners in case
            // OnPause did not.
            _txtPassword.EditorAction -= TxtPassword_EditorAction;
            RemoveKeyBoardNotification();
            base.OnDestroy();
        }

        private void AddKeyBoardNotification()
        {
            // These listeners register this fragment's OnTouch and OnImeBack, which drive the two
            // animations.
            _txtUserName.SetOnTouchListener(this);
            _txtPassword.SetOnTouchListener(this);
            _txtUserName.SetBackPressedListener(this);
            _txtPassword.SetBackPressedListener(this);
        }

        private void RemoveKeyBoardNotification()
        {
            _txtUserName.SetOnTouchListener(null);
            _txtPassword.SetOnTouchListener(null);
            _txtUserName.SetBackPressedListener(null);
            _txtPassword.SetBackPressedListener(null);
        }
    }
}
