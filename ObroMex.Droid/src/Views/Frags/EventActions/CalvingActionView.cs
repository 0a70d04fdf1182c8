/*
 * Drives the calving-event screen, which is shown in the main view model's content frame.
 * OnCreateView inflates the bound layout, finds the date picker, the calving-group spinner, the
 * newborn strip and the add-newborn button and label, and only then binds two view properties to
 * the view model. After that, view-model changes to Newborns rebuild the strip of tiles, and
 * changes to CanAddNewBorn recolor the add controls. Tapping a tile hands that newborn to the view
 * model's AddNewbornsCommand. AddErrorsAction adds the calving-group error to the base error map
 * so that it targets the spinner.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using ObroMex.Core.Models.Enums.Error;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.EventActions;
using ObroMex.Droid.Utiles;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.Models.Events.Lactation;
using Android.Widget;
using ObroMex.Core.Models.Enums;
using Android.Graphics;
using Android.Support.V4.Content;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.DateTime;
using MvvmCross.Droid.Support.V7.AppCompat.Widget;

namespace ObroMex.Droid.Views.Frags.EventActions
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true, popBackStack: MvxPopBackStack.Root)]
    [Register(nameof(CalvingActionView))]
    public class CalvingActionView : BaseActionView<CalvingActionViewModel>
    {
        View _rootView;

        CalvingActionViewModel CurrentVm => ViewModel;

        MvxAppCompatSpinner _calvingGroupComobox;

        LinearLayout _newBornLayout;

        bool _canAddNewBorn;

        List<NewbornsModel> _newborns;

        ImageView _addNewBornBtn;

        TextView _addNewBornText;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The layout is inflated through the binding inflater so its own bindings resolve
            // against this fragment's view model; the parent is null, so the container does not
            // supply layout params here.
            _rootView = this.BindingInflate(Resource.Layout.EventActionCalving, null);
            // StartDateTimeControl is a base-class member and is filled in from this layout's
            // calving date picker.
            StartDateTimeControl = _rootView.FindViewById<CustomDateTimePickerControl>(Resource.Id.calvingDate);
            _calvingGroupComobox = _rootView.FindViewById<MvxAppCompatSpinner>(Resource.Id.calvingGroupSelect);
            _newBornLayout = _rootView.FindViewById<LinearLayout>(Resource.Id.calvingNewbornsLayout);
            _addNewBornBtn = _rootView.FindViewById<ImageView>(Resource.Id.new_born_add_btn);
            _addNewBornText = _rootView.FindViewById<TextView>(Resource.Id.new_born_textview);

            // Binding must follow the lookups above, because the bound setters write straight into
            // _newBornLayout and the add button; bound earlier, SetNewBorn would run against a
            // null layout.
            BindViewModel();

            return _rootView;
        }

        /// <summary>
        /// The equality check skips redundant recoloring. Because the field starts false, an
        /// initial false from the view model changes nothing, and the add controls keep their
        /// layout colors until the value first turns true.
        /// </summary>
        public bool CanAddNewBorn
        {
            get => _canAddNewBorn;

            set
            {
                if (_canAddNewBorn == value) return;

                _canAddNewBorn = value;

                UpDateCanAddNewBorn();
            }
        }

        void UpDateCanAddNewBorn()
        {
            // This guard covers a value that arrives before OnCreateView has found the add
            // controls.
            if (_addNewBornBtn == null || _addNewBornText == null) return;

            // A gray tint and gray text mark adding as unavailable; enabled restores a black tint
            // and a theme color looked up from a hex string.
            if (!CanAddNewBorn)
            {
                _addNewBornBtn?.Background.SetColorFilterCompat(Color.Gray, PorterDuff.Mode.SrcIn);
                _addNewBornText.SetTextColor(Color.Gray);
            }
            else
            {
                _addNewBornBtn?.Background.SetColorFilterCompat(Color.Black, PorterDuff.Mode.SrcIn);
                _addNewBornText.SetTextColor(AppThemeUtil.GetAppColor("#003040"));
            }
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<CalvingActionView, CalvingActionViewModel>();

            // These bindings push view-model values into the view's Newborns and CanAddNewBorn
            // setters, which then redraw the views.
            set.Bind(this)
                .For(v => v.Newborns)
                .To(vm => vm.Newborns);

            set.Bind(this)
                .For(v => v.CanAddNewBorn)
                .To(vm => vm.CanAddNewBorn);

            set.Apply();
        }

        protected override void AddErrorsAction()
        {
            base.AddErrorsAction();
            // The lambda reads the spinner field only when the error is handled, so it sees the
            // spinner found in OnCreateView.
            ErrorsAction.Add(ErrorTypes.ChooseCalvingGroup, () => _calvingGroupComobox);
        }

        /// <summary>
        /// The setter has no equality check, so every assignment rebuilds the strip, even the same
        /// list again. Changing the list in place redraws nothing, because only assignment calls
        /// SetNewBorn.
        /// </summary>
        public List<NewbornsModel> Newborns
        {
            get => _newborns;

            set
            {
                _newborns = value;

                SetNewBorn();
            }
        }

        void SetNewBorn()
        {
            // Old tiles are cleared first, so repeated assignments do not stack duplicate tiles.
            _newBornLayout.RemoveAllViews();

            // A null or empty list hides the strip entirely instead of leaving an empty row.
            if (Newborns == null || Newborns.Count == 0)
            {
                _newBornLayout.Visibility = ViewStates.Gone;

                return;
            }

            _newBornLayout.Visibility = ViewStates.Visible;

            foreach (var newborn in Newborns)
                _newBornLayout.AddView(AddNewbornButton(newborn));
        }

        LinearLayout AddNewbornButton(NewbornsModel newborn)
        {
            // A width of 0 with a weight of 0.333 lets the strip's weights decide each tile's
            // width, and the 8-pixel right margin separates neighboring tiles.
            var mainContentParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.333f);
            mainContentParams.SetMargins(0, 0, 8, 0);

            // With WeightSum 1, the children's weights of 0.6 and 0.4 split the tile's height, so
            // the letter takes 60% and the footer takes 40%.
            var layout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = mainContentParams,
                WeightSum = 1
            };

            layout.AddView(GetNewbornButton(newborn));
            layout.AddView(GetNewbornButtonFooter());

            // The lambda captures this tile's newborn, so tapping a tile passes that specific
            // model to the command.
            layout.Click += (s, e) =>
            {
                CurrentVm.AddNewbornsCommand.Execute(newborn);
            };

            return layout;
        }

        TextView GetNewbornButton(NewbornsModel newborn)
        {
            var mainContentParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 0.6f);

            var yellowColor = new Color(ContextCompat.GetColor(Context, Resource.Color.F1Yellow1));
            var font = Typeface.CreateFromAsset(Context.Assets,
"Fonts/GuardianSans-Light.otf");
            var textColor = new Color(ContextCompat.GetColor(Context, Resource.Color.F1Teal2));

            var textView = new TextView(Context)
            {
                Text = (newborn.Sex == Sex.Female) ? "F" : "M",
                LayoutParameters = mainContentParams,
                TextSize = 20,
                Gravity = GravityFlags.Center,
            };

            // The 25-pixel top padding moves the letter down inside its 60% area.
            textView.SetPadding(0, 25, 0, 0);
            textView.SetBackgroundColor(yellowColor);
            textView.SetTypeface(font, TypefaceStyle.Normal);
            textView.SetTextColor(textColor);

            return textView;
        }

        View GetNewbornButtonFooter()
        {
            var mainContentParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 0.4f);

            var control = new NewbornDetailsButtonFooterView(Context)
            {
                LayoutParameters = mainContentParams,
            };

            // The footer uses the same yellow as the letter area, so the two parts read as one
            // tile. It is also read-only, so it only displays details.
            control.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.F1Yellow1)));
            control.IsReadOnly = true;

            return control;
        }
    }
}
