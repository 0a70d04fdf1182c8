// Stand-in for MvvmCross binding (target side: modes and target bindings): only the members ObroMex and its platform layer use.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target)
        {
            Target = target;
        }

        protected object Target { get; }

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public abstract void SetValue(object value);

        public virtual void SubscribeToEvents()
        {
        }

        protected virtual void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    // Base of the platform's target bindings: SetValue hands the target over to SetValueImpl.
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        protected MvxConvertingTargetBinding(object target) : base(target)
        {
        }

        private bool _isUpdatingTarget;

        // As in MvvmCross, a change the binding itself makes on the target is not sent back to the source.
        public override void SetValue(object value)
        {
            var target = Target;
            if (target != null)
            {
                _isUpdatingTarget = true;
                try
                {
                    SetValueImpl(target, value);
                }
                finally
                {
                    _isUpdatingTarget = false;
                }
            }
        }

        protected override void FireValueChanged(object newValue)
        {
            if (!_isUpdatingTarget)
            {
                base.FireValueChanged(newValue);
            }
        }

        protected abstract void SetValueImpl(object target, object value);
    }

    // Sets a CLR property; when the target has an event named <Property>Changed it also reports changes back (two-way).
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly EventInfo _changedEvent;
        private Delegate _handler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target)
        {
            TargetPropertyInfo = targetPropertyInfo;
            _changedEvent = target?.GetType().GetEvent(targetPropertyInfo.Name + "Changed");
        }

        protected PropertyInfo TargetPropertyInfo { get; }

        public override Type TargetType => TargetPropertyInfo.PropertyType;

        public override MvxBindingMode DefaultMode => _changedEvent != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            if (TargetPropertyInfo.CanWrite)
            {
                TargetPropertyInfo.SetValue(target, value);
            }
        }

        public override void SubscribeToEvents()
        {
            if (_changedEvent != null && _handler == null && Target != null)
            {
                _handler = MvxEventHandlers.Create(_changedEvent.EventHandlerType, () => FireValueChanged(TargetPropertyInfo.GetValue(Target)));
                _changedEvent.AddEventHandler(Target, _handler);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && _handler != null)
            {
                _changedEvent.RemoveEventHandler(Target, _handler);
                _handler = null;
            }

            base.Dispose(isDisposing);
        }
    }

    public class MvxPropertyInfoTargetBinding<TView> : MvxPropertyInfoTargetBinding where TView : class
    {
        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo)
        {
        }

        protected TView View => Target as TView;
    }

    // A target event bound to an ICommand: raising the event executes the command when it can execute.
    internal class MvxEventHandlerEventInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly EventInfo _eventInfo;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventHandlerEventInfoTargetBinding(object target, EventInfo eventInfo) : base(target)
        {
            _eventInfo = eventInfo;
            _handler = MvxEventHandlers.Create(eventInfo.EventHandlerType, OnEvent);
            _eventInfo.AddEventHandler(target, _handler);
        }

        public override Type TargetType => typeof(ICommand);

        protected override void SetValueImpl(object target, object value)
        {
            _command = value as ICommand;
        }

        private void OnEvent()
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _eventInfo.RemoveEventHandler(Target, _handler);
            }

            base.Dispose(isDisposing);
        }
    }

    internal static class MvxEventHandlers
    {
        // A delegate of any void event type that ignores its arguments and runs the action.
        public static Delegate Create(Type delegateType, Action action)
        {
            var invoke = delegateType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            return Expression.Lambda(delegateType, Expression.Invoke(Expression.Constant(action)), parameters).Compile();
        }
    }
}
