// Stand-in for MvvmCross's Android target bindings (the base class the app derives from, and the default
// bindings and converters a layout's MvxBind relies on): only what ObroMex and its layouts use.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target)
        {
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding
{
    using MvvmCross.Platforms.Android.Binding.Target;

    // The default Android target bindings, binding names and value converters that the setup registers.
    internal static class MvxAndroidBindingBuilder
    {
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextBinding(view));
            registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view));
            registry.RegisterCustomBindingFactory<View>("Visible", view => new MvxViewVisibleBinding(view, false));
            registry.RegisterCustomBindingFactory<View>("Hidden", view => new MvxViewVisibleBinding(view, true));
            registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedBinding(view));
            registry.RegisterCustomBindingFactory<MvxSpinner>("SelectedItem", view => new MvxSpinnerSelectedItemBinding(view));
        }

        public static void FillDefaultBindingNames(MvxBindingNameRegistry names)
        {
            names.AddOrOverwrite(typeof(View), "Visibility");
            names.AddOrOverwrite(typeof(TextView), "Text");
            names.AddOrOverwrite(typeof(Button), "Click");
            names.AddOrOverwrite(typeof(CompoundButton), "Checked");
            names.AddOrOverwrite(typeof(MvxListView), "ItemsSource");
            names.AddOrOverwrite(typeof(MvxGridView), "ItemsSource");
            names.AddOrOverwrite(typeof(MvxSpinner), "ItemsSource");
            names.AddOrOverwrite(typeof(MvvmCross.Droid.Support.V7.AppCompat.Widget.MvxAppCompatSpinner), "ItemsSource");
            names.AddOrOverwrite(typeof(MvxLinearLayout), "ItemsSource");
            names.AddOrOverwrite(typeof(MvxRecyclerView), "ItemsSource");
            names.AddOrOverwrite(typeof(MvxAutoCompleteTextView), "SelectedObject");
            names.AddOrOverwrite(typeof(MvxFrameControl), "DataContext");
        }

        public static void FillValueConverters(MvxValueConverterRegistry converters)
        {
            converters.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter(false));
            converters.AddOrOverwrite("InvertedVisibility", new MvxVisibilityValueConverter(true));
        }
    }

    // Truthy values (true, non-zero, non-empty) give Visible, others Gone; inverted for InvertedVisibility.
    internal class MvxVisibilityValueConverter : IMvxValueConverter
    {
        private readonly bool _inverted;

        public MvxVisibilityValueConverter(bool inverted)
        {
            _inverted = inverted;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsTrue(value) != _inverted ? ViewStates.Visible : ViewStates.Gone;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ViewStates state && (state == ViewStates.Visible) != _inverted;
        }

        public static bool IsTrue(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool b:
                    return b;
                case string s:
                    return s.Length > 0;
                case IEnumerable e:
                    return e.Cast<object>().Any();
                case IConvertible c when value.GetType().IsPrimitive || value is decimal:
                    return c.ToDouble(CultureInfo.InvariantCulture) != 0;
                default:
                    return true;
            }
        }
    }

    // A binding that reports the view's value back whenever the view's change event fires.
    internal abstract class MvxTwoWayAndroidBinding<TView> : MvxAndroidTargetBinding where TView : class
    {
        private bool _subscribed;

        protected MvxTwoWayAndroidBinding(TView view) : base(view)
        {
        }

        protected TView View => (TView)Target;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected abstract void Listen(bool on);

        public override void SubscribeToEvents()
        {
            if (!_subscribed)
            {
                _subscribed = true;
                Listen(true);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _subscribed)
            {
                _subscribed = false;
                Listen(false);
            }

            base.Dispose(isDisposing);
        }
    }

    // Text on a TextView; two-way on edit views (through TextChanged), one-way on labels.
    internal class MvxTextViewTextBinding : MvxTwoWayAndroidBinding<TextView>
    {
        public MvxTextViewTextBinding(TextView view) : base(view)
        {
        }

        public override Type TargetType => typeof(string);

        public override MvxBindingMode DefaultMode => View is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            var text = value?.ToString() ?? string.Empty;
            if (View.Text != text)
            {
                View.Text = text;
            }
        }

        protected override void Listen(bool on)
        {
            if (on)
            {
                View.TextChanged += OnTextChanged;
            }
            else
            {
                View.TextChanged -= OnTextChanged;
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e) => FireValueChanged(View.Text);
    }

    // Click runs the command when it can execute, and the view is enabled only while it can.
    internal class MvxViewClickBinding : MvxAndroidTargetBinding
    {
        private ICommand _command;

        public MvxViewClickBinding(View view) : base(view)
        {
            view.Click += OnClick;
        }

        private View View => (View)Target;

        public override Type TargetType => typeof(ICommand);

        protected override void SetValueImpl(object target, object value)
        {
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            }

            _command = value as ICommand;
            if (_command != null)
            {
                _command.CanExecuteChanged += OnCanExecuteChanged;
            }

            RefreshEnabled();
        }

        private void OnClick(object sender, EventArgs e)
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        private void OnCanExecuteChanged(object sender, EventArgs e) => RefreshEnabled();

        private void RefreshEnabled()
        {
            // With no command bound, this stub leaves the view enabled. MvvmCross's click binding
            // disables the view when no command is bound.
            View.Enabled = _command == null || _command.CanExecute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                View.Click -= OnClick;
                if (_command != null)
                {
                    _command.CanExecuteChanged -= OnCanExecuteChanged;
                    _command = null;
                }
            }

            base.Dispose(isDisposing);
        }
    }

    // Visible: a truthy value shows the view, otherwise Gone. Hidden: the reverse.
    internal class MvxViewVisibleBinding : MvxAndroidTargetBinding
    {
        private readonly bool _hidden;

        public MvxViewVisibleBinding(View view, bool hidden) : base(view)
        {
            _hidden = hidden;
        }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            ((View)target).Visibility = MvxVisibilityValueConverter.IsTrue(value) != _hidden ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    internal class MvxCompoundButtonCheckedBinding : MvxTwoWayAndroidBinding<CompoundButton>
    {
        public MvxCompoundButtonCheckedBinding(CompoundButton view) : base(view)
        {
        }

        public override Type TargetType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            View.Checked = value is bool b && b;
        }

        protected override void Listen(bool on)
        {
            if (on)
            {
                View.CheckedChange += OnCheckedChange;
            }
            else
            {
                View.CheckedChange -= OnCheckedChange;
            }
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) => FireValueChanged(e.IsChecked);
    }

    // The selected item of an Mvx spinner, as an item of its ItemsSource (two-way through ItemSelected).
    internal class MvxSpinnerSelectedItemBinding : MvxTwoWayAndroidBinding<AbsSpinner>
    {
        public MvxSpinnerSelectedItemBinding(AbsSpinner view) : base(view)
        {
        }

        public override Type TargetType => typeof(object);

        private IMvxAdapter Adapter => View.Adapter as IMvxAdapter;

        // As MvvmCross's binding, it keeps the value last set or chosen and reports only a choice that changes it.
        private object _currentValue;

        protected override void SetValueImpl(object target, object value)
        {
            _currentValue = value;
            var position = Adapter?.GetPosition(value) ?? AdapterView.InvalidPosition;
            if (Adapter != null && position != View.SelectedItemPosition)
            {
                View.SetSelection(position);
            }
        }

        protected override void Listen(bool on)
        {
            if (on)
            {
                View.ItemSelected += OnItemSelected;
            }
            else
            {
                View.ItemSelected -= OnItemSelected;
            }
        }

        private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var value = Adapter?.GetRawItem(e.Position);
            if (!Equals(value, _currentValue))
            {
                _currentValue = value;
                FireValueChanged(value);
            }
        }
    }
}
