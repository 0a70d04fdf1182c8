/*
 * Shows the screen for creating an LED working list. It hides the action bar and inflates the
 * bound layout. It copies the duration slider's value into the view model by hand, and binds a
 * delete dialog model that opens a confirmation dialog when it names a task. The slider handler is
 * attached when the view is created and detached when it is destroyed.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Com.Syncfusion.Sfrangeslider;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.WorkingList;
using ObroMex.Core.ViewModels.WorkingList.Dialogs;
using ObroMex.Droid.CustomControls;
using ObroMex.Droid.CustomControls.Dialogs.WorkingList;
using ObroMex.Droid.Utiles;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace ObroMex.Droid.Views.Frags.WorkingList
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame,
        AddToBackStack = true)]
    [Android.Runtime.Register(nameof(LedWorkingListCreateView))]
    public class LedWorkingListCreateView : BaseFragmentView<LedWorkingListCreateViewModel>
    {
        private View _rootView;
        private CustomSlider _durationSlider;
        private DeleteDialog _deleteDialog;
        private DeleteDialogViewModel _deleteDialogViewModel;
        /// <summary>
        /// Only a non-null model with a TaskId other than 0 opens a dialog. A model with TaskId 0
        /// is just stored. One with TaskId 12 dismisses any dialog still open and shows a new one
        /// under the tag "deleteWorkingListDialog".
        /// </summary>
        public DeleteDialogViewModel DeleteDialogViewModel
        {
            get => _deleteDialogViewModel;
            set
            {
                _deleteDialogViewModel = value;
                if (_deleteDialogViewModel != null && _deleteDialogViewModel.TaskId != 0)
                {
                    _deleteDialog?.Dismiss();
                    _deleteDialog = new DeleteDialog { ViewModel = _deleteDialogViewModel };
                    _deleteDialog.Show(FragmentManager.BeginTransaction(),
                        "deleteWorkingListDialog");
                }
            }
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            ParentActivity.HideActionBar(true);
            _rootView = this.BindingInflate(Resource.Layout.view_fragment_led_working_list_create, null);
            _durationSlider = _rootView.FindViewById<CustomSlider>(Resource.Id.durationSlider);
            // The slider is not bound. Each ValueChanged event writes e.Value into
            // LedBlinkDurationViewModel.Value, so changes flow only from the slider to the view
            // model.
            _durationSlider.ValueChanged += DurationSlider_ValueChanged;
            BindViewModel();

            return _rootView;
        }

        public override void OnDestroyView()
        {
            // Unsubscribing before base.OnDestroyView stops the slider from calling into this
            // fragment after its view is gone. It also keeps the next OnCreateView from attaching
            // a second copy of the handler to the same slider.
            _durationSlider.ValueChanged -= DurationSlider_ValueChanged;
            base.OnDestroyView();
        }

        private void DurationSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            ViewModel.LedBlinkDurationViewModel.Value = e.Value;
        }

        private void BindViewModel()
        {
            this.CreateBindingSet<LedWorkingListCreateView, LedWorkingListCreateViewModel>().Bind(this)
                .For(v => v.DeleteDialogViewModel)
                .To(vm => vm.DeleteDialogViewModel).Apply();
        }
    }
}
