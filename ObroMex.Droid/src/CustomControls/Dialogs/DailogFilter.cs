using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObroMex.Core.Converters;
using ObroMex.Core.Models.Reports.Enums;
using ObroMex.Core.ViewModels.Setup.Filters;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.CustomControls.Dialogs
{
    /// <summary>
    /// Edits one report filter. The content follows the view model's filter type (check list,
    /// search, number or date range); Save hands the filter to the view model and Cancel drops it,
    /// and both close the dialog.
    /// </summary>
    public class DailogFilter : BaseMvxDailogFragment<BaseFilterDailogViewModel>
    {
        private Button _saveButton;
        private Button _cancelButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base must run first, because it builds the dialog that Dialog.Window reads from.
            base.OnCreateView(inflater, container, savedInstanceState);

            var window = Dialog.Window;
            // RequestFeature must come before the dialog gets its content view, which happens
            // after this method returns.
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Center);

            var view = this.BindingInflate(Resource.Layout.dialog_filter, null);
            var contentId = GetContentLayout(ViewModel.PropertyType);
            // 0 means this filter type has no editor, so the content area stays empty.
            if (contentId != 0)
            {
                // Inflated through this fragment's binding context, so the editor binds to the
                // same view model.
                view.FindViewById<ViewGroup>(Resource.Id.filter_dialog_content).AddView(this.BindingInflate(contentId, null));
            }

            _saveButton = view.FindViewById<Button>(Resource.Id.filter_dialog_save_button);
            _saveButton.Text = TextSourceValueConverter.Instance.GetTranslation("Dailog_Text_Save");
            _saveButton.Click += SaveButton_Click;

            _cancelButton = view.FindViewById<Button>(Resource.Id.filter_dialog_cancel_button);
            _cancelButton.Text = TextSourceValueConverter.Instance.GetTranslation("Dailog_Text_Cancel");
            _cancelButton.Click += CancelButton_Click;

            return view;
        }

        public override void OnDestroyView()
        {
            // Removes the handlers added in OnCreateView; a new view adds them again.
            _saveButton.Click -= SaveButton_Click;
            _cancelButton.Click -= CancelButton_Click;
            base.OnDestroyView();
        }

        /// <summary>
        /// Filter types without an editor (None, Boolean) show only the buttons.
        /// </summary>
        private static int GetContentLayout(FilterType filterType)
        {
            // Date and DateTime share one layout.
            switch (filterType)
            {
                case FilterType.CheckList:
                    return Resource.Layout.filter_dialog_check_list;
                case FilterType.Search:
                    return Resource.Layout.filter_dialog_search;
                case FilterType.Numeric:
                    return Resource.Layout.filter_dialog_numeric;
                case FilterType.DateTime:
                case FilterType.Date:
                    return Resource.Layout.filter_dialog_date_time;
                default:
                    return 0;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // The command runs first; the dialog then closes whatever the command did.
            ViewModel.SaveCommand.Execute(null);
            Dismiss();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            ViewModel.CancelCommand.Execute(null);
            Dismiss();
        }
    }
}
