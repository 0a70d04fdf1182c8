using System;
using System.Reflection;
using ObroMex.Droid.CustomControls;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace ObroMex.Droid.CustomBinding
{
    /// <summary>
    /// Two-way SelectedObject of the search box. Besides SelectedObjectChanged it also sends the
    /// selection on NullItemClick, so picking the same item again after the box was cleared still
    /// reaches the view model.
    /// </summary>
    public class CustomMvxAutoCompleteTextViewSelectedObjectTargetBinding : MvxPropertyInfoTargetBinding<CustomAutoCompleteTextView>
    {
        private bool _subscribed;

        public CustomMvxAutoCompleteTextViewSelectedObjectTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target, targetPropertyInfo)
        {
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            var view = View;
            if (view == null || _subscribed)
            {
                return;
            }

            view.NullItemClick += OnNullItemClick;
            _subscribed = true;
        }

        private void OnNullItemClick(object sender, EventArgs e)
        {
            FireValueChanged(View?.SelectedObject);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _subscribed && View != null)
            {
                View.NullItemClick -= OnNullItemClick;
                _subscribed = false;
            }

            base.Dispose(isDisposing);
        }
    }
}
