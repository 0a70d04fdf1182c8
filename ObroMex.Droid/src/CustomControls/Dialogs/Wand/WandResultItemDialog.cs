/*
 * Centered, untitled dialog fragment showing one wand result. Its title bar color comes from the
 * view model, and its cancel icon closes it.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObroMex.Core.ViewModels.Wand.Dialogs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Graphics;

namespace ObroMex.Droid.CustomControls.Dialogs.Wand
{
    public class WandResultItemDialog : StatelessDialogFragment<WandResultItemDialogViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var window = this.Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            // Window features are requested before inflation adds any content.
            window.SetGravity(GravityFlags.Center);
            var view = this.BindingInflate(Resource.Layout.WandResultItemDailog, null);

            _cancelImage = view.FindViewById<ImageView>(Resource.Id.cancelIcon);
            _cancelImage.Click += CancelImage_Click;

            _toolbarMainLayout = view.FindViewById<RelativeLayout>(Resource.Id.alertResultDialogTitle);
            // TitleBackgroundColor is read once here, so the view model must be set and hold a
            // string Color.ParseColor can read, such as "#3366CC". Null or an unknown format
            // throws, and later changes do not recolor the bar.
            _toolbarMainLayout.SetBackgroundColor(Color.ParseColor(ViewModel.TitleBackgroundColor));

            return view;
        }

        private void CancelImage_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private ImageView _cancelImage;
        private RelativeLayout _toolbarMainLayout;
    }
}
