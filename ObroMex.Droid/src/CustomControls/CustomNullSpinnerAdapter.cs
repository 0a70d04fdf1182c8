/*
 * A spinner adapter that hides the first row of the drop-down by replacing it with an empty,
 * zero-height TextView. The first entry stays in the data but can't be picked from the open list.
 * It is also the only adapter shown that disables the drop-down's vertical scrollbar.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls
{
    public class CustomNullSpinnerAdapter : MvxAdapter
    {
        #region Fields

        /// <summary>
        /// Only holds the last position asked for. It is -1 until the first drop-down row is built.
        /// </summary>
        private int _currentPosition = -1;

        #endregion

        #region ctor
        public CustomNullSpinnerAdapter(Context context) : base(context) { }
        public CustomNullSpinnerAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext) { }
        public CustomNullSpinnerAdapter(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        #endregion

        #region Overrides of MvxAdapter

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            _currentPosition = position;
            // The base row is still built for position 0 and then thrown away. A recycled
            // zero-height view may come back as convertView.
            var view = base.GetDropDownView(position, convertView, parent);

            if (_currentPosition == 0)
            {
                var nullItem = new TextView(parent.Context);
                nullItem.SetHeight(0);
                view = nullItem;
            }

            // Set on the drop-down list each time a row is built.
            parent.VerticalScrollBarEnabled = false;

            return view;
        }
        #endregion
    }
}
