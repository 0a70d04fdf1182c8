/*
 * An MvxSpinner that reads a boolean from attribute 0 of the CustomSpinner styleable. When that
 * flag is true, it installs a CustomNullSpinnerAdapter so the first drop-down row is hidden. The
 * flag is read once, during construction.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;

namespace ObroMex.Droid.CustomControls
{
    public class CustomSpinner : MvxSpinner
    {
        #region Fields

        /// <summary>
        /// Read once in the constructor and not changed afterwards.
        /// </summary>
        private bool _enabledNull;
        #endregion

        #region ctor

        public CustomSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
        }

        public CustomSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs, adapter)
        {
            Initialize(attrs);
        }

        #endregion

        #region Methods

        private void Initialize(IAttributeSet attrs)
        {
            SetAttributes(attrs);
            // When the flag is true, this replaces any adapter passed to the second constructor.
            if (_enabledNull)
            {
                Adapter = new CustomNullSpinnerAdapter(Context);
            }
        }

        private void SetAttributes(IAttributeSet attrs)
        {
            var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomSpinner);
            // False when the attribute is absent.
            _enabledNull = a.GetBoolean(0,false);
        }

        #endregion


        #region Overrides of View

        /// <summary>
        /// Only passes through to the base.
        /// </summary>
        public override IList<View> GetFocusables([GeneratedEnum] FocusSearchDirection direction)
        {
            return base.GetFocusables(direction);
        }

        #endregion
    }
}
