/*
 * Shows the breeding event form. It inflates its own layout after the base setup and hands the
 * breeding date picker and sire search to the base error mapping. A setup menu opens and closes
 * from a button click, from the button's focus, or from any touch on the form. Handlers attached
 * in OnCreateView are detached in OnDestroyView.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;


namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(ObroMex.Core.ViewModels.MainViewModel), Resource.Id.content_frame, true)]
    [Register(nameof(BreedingActionView))]
    public class BreedingActionView : BaseActionView<BreedingActionViewModel>, View.IOnTouchListener
    {
        View _rootView;

        CustomAutoCompleteTextView _breedingSireSearch;
        ImageView _setupImageBtn;
        MvxLinearLayout _menu;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call hides the action bar and applies the bindings; its returned view is
            // replaced by this layout.
            base.OnCreateView(inflater, container, savedInstanceState);
            _rootView = this.BindingInflate(Resource.Layout.breeding_action_fragment, null);
            // The root and the setup button are both made focusable so focus can move between
            // them, which drives the menu through the focus handler.
            _rootView.Focusable = true;
            _rootView.FocusableInTouchMode = true;

            _setupImageBtn = _rootView.FindViewById<ImageView>(Resource.Id.btn_setup);
            _setupImageBtn.Focusable = true;
            _setupImageBtn.FocusableInTouchMode = true;
            _setupImageBtn.Click += SetupImageBtn_Click;
            _setupImageBtn.FocusChange += _setupImageBtn_FocusChange;
            _menu = _rootView.FindViewById<MvxLinearLayout>(Resource.Id._setup_items_layout);
            // This must be assigned here, before OnViewCreated, so the base class registers date
            // errors against this picker.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id._breeding_date);
            _breedingSireSearch = _rootView.FindViewById<CustomAutoCompleteTextView>(Resource.Id._breeding_sire_id);

            _rootView.SetOnTouchListener(this);

            return _rootView;
        }

        private void _setupImageBtn_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Losing focus hides the menu and gaining it shows it; the keyboard is hidden in both
            // cases.
            if (!e.HasFocus)
            {
                _menu.Visibility = ViewStates.Gone;
            }
            else
            {
                _menu.Visibility = ViewStates.Visible;
            }

            Mvx.IoCProvider.Resolve<IApplicationProvider>().HideKeyBoard();
        }

        private void SetupImageBtn_Click(object sender, System.EventArgs e)
        {
            // A click toggles the menu independently of focus.
            if (_menu.Visibility == ViewStates.Gone)
            {
                _menu.Visibility = ViewStates.Visible;
            }
            else
            {
                _menu.Visibility = ViewStates.Gone;
            }
        }

        public override void OnDestroyView()
        {
            // Detaching here stops callbacks reaching a fragment whose view is gone.
            _rootView.SetOnTouchListener(null);
            _setupImageBtn.FocusChange -= _setupImageBtn_FocusChange;
            _setupImageBtn.Click -= SetupImageBtn_Click;
            base.OnDestroyView();
        }

        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            // Makes the sire search the target for empty-animal errors; the base runs first
            // because it clears both tables.
            ErrorsAction.Add(ErrorTypes.AnimalValueIsEmpty, () => { return _breedingSireSearch; });
        }

        public void OnClick(View v)
        {
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Any touch on the root closes an open menu, and returning true consumes the touch.
            if (_menu.Visibility == ViewStates.Visible)
            {
                _menu.Visibility = ViewStates.Gone;
            }

            return true;
        }
    }
}
