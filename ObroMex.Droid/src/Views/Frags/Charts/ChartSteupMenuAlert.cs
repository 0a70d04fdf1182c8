/*
 * Dialog fragment that shows the chart switch popup at the top right without a title and tracks in
 * IsShow whether it has been shown and not yet dismissed.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace ObroMex.Droid.Views.Frags.Charts
{
    public class ChartSteupMenuAlert : MvxDialogFragment
    {
        /// <summary>
        /// Set to true by both Show overloads before the dialog is shown and set back to false by
        /// Dismiss.
        /// </summary>
        public bool IsShow { get; set; }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var window = Dialog.Window;
            window.RequestFeature(WindowFeatures.NoTitle);
            window.SetGravity(GravityFlags.Top | GravityFlags.Right);
            return this.BindingInflate(Resource.Layout.chart_popup_switches, null);
        }

        public override void Show(FragmentManager manager, string tag)
        {
            IsShow = true;
            base.Show(manager, tag);
        }

        public override int Show(FragmentTransaction transaction, string tag)
        {
            IsShow = true;
            return base.Show(transaction, tag);
        }
        public override void Dismiss()
        {
            IsShow = false;
            base.Dismiss();
        }
    }
}
