// Stand-in for MvvmCross binding (binding contexts and the fluent binding set): only the members ObroMex and its platform layer use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        event EventHandler DataContextChanged;
        object DataContext { get; set; }
        void DelayBind(Action action);
        void RegisterBinding(object target, IMvxUpdateableBinding binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    // Holds a view's bindings; setting DataContext rebinds all of them and then runs the delayed binding actions.
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<IMvxUpdateableBinding> _bindings = new List<IMvxUpdateableBinding>();
        private readonly List<Action> _delayedActions = new List<Action>();
        private object _dataContext;

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                IMvxUpdateableBinding[] bindings;
                lock (_bindings)
                {
                    bindings = _bindings.ToArray();
                }

                foreach (var binding in bindings)
                {
                    binding.DataContext = value;
                }

                if (value != null)
                {
                    RunDelayedActions();
                }

                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void DelayBind(Action action)
        {
            lock (_delayedActions)
            {
                _delayedActions.Add(action);
            }

            if (_dataContext != null)
            {
                RunDelayedActions();
            }
        }

        private void RunDelayedActions()
        {
            Action[] actions;
            lock (_delayedActions)
            {
                actions = _delayedActions.ToArray();
                _delayedActions.Clear();
            }

            foreach (var action in actions)
            {
                action();
            }
        }

        /// <summary>
        /// The target argument is not stored here; MvvmCross keeps it with the binding so that the
        /// bindings of one target can be cleared on their own.
        /// </summary>
        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            lock (_bindings)
            {
                _bindings.Add(binding);
            }

            binding.DataContext = _dataContext;
        }

        /// <summary>
        /// Only the registered bindings are disposed here. Pending DelayBind actions stay queued
        /// and still run on the next non-null DataContext, whereas MvvmCross's ClearAllBindings
        /// also drops the delayed bindings.
        /// </summary>
        public void ClearAllBindings()
        {
            IMvxUpdateableBinding[] bindings;
            lock (_bindings)
            {
                bindings = _bindings.ToArray();
                _bindings.Clear();
            }

            foreach (var binding in bindings)
            {
                binding.Dispose();
            }
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>(this TOwningTarget self)
            where TOwningTarget : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwningTarget, TSource>(self);
        }

        public static void DelayBind(this IMvxBindingContextOwner owner, Action action)
        {
            owner.BindingContext.DelayBind(action);
        }

        public static void ClearAllBindings(this IMvxBindingContextOwner owner)
        {
            owner.BindingContext.ClearAllBindings();
        }
    }

    public static class MvxBindingContextExtensions
    {
        // Binds target to the context's data context from the text of a layout's MvxBind attribute,
        // e.g. "Text Name; Click SaveCommand; Visibility IsBusy, Converter=Visibility".
        public static void AddBindings(this IMvxBindingContext context, object target, string bindingText)
        {
            foreach (var description in MvxBindingDescriptionParser.Parse(bindingText))
            {
                MvxBinder.Bind(context, target, description);
            }
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<Action<IMvxBindingContext>> _pending = new List<Action<IMvxBindingContext>>();

        internal MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var description = new MvxFluentBindingDescription<TTarget, TSource>(target, Apply);
            _pending.Add(context => MvxBinder.Bind(context, target, description.Description));
            return description;
        }

        public void Apply()
        {
            var context = _owner.BindingContext;
            foreach (var create in _pending)
            {
                create(context);
            }

            _pending.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        private readonly TTarget _target;
        private readonly Action _applySet;

        internal MvxFluentBindingDescription(TTarget target, Action applySet)
        {
            _target = target;
            _applySet = applySet;
        }

        internal MvxBindingDescription Description { get; } = new MvxBindingDescription { SourcePath = string.Empty };

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            Description.TargetName = MvxExpressionPath.Of(targetPropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
        {
            Description.SourcePath = MvxExpressionPath.Of(sourcePropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            Description.Mode = mode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            Description.Converter = converter;
            Description.ConverterParameter = converterParameter;
            return this;
        }

        // A chain may end here instead of at the set: this applies the set the description belongs to.
        public void Apply() => _applySet();
    }

    // Default target property per view type, used when a binding names none (e.g. Text for a text view).
    public class MvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name)
        {
            lock (_names)
            {
                _names[type] = name;
            }
        }

        internal string DefaultFor(Type type)
        {
            lock (_names)
            {
                for (var t = type; t != null; t = t.BaseType)
                {
                    if (_names.TryGetValue(t, out var name))
                    {
                        return name;
                    }
                }

                return type.GetInterfaces().Select(i => _names.TryGetValue(i, out var n) ? n : null).FirstOrDefault(n => n != null);
            }
        }
    }

    // Turns a lambda into a binding path: casts are dropped, members joined with '.', indexers as [key].
    internal static class MvxExpressionPath
    {
        public static string Of(LambdaExpression lambda)
        {
            return Walk(lambda.Body);
        }

        private static string Walk(Expression expression)
        {
            switch (expression)
            {
                case UnaryExpression unary when unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.TypeAs:
                    return Walk(unary.Operand);
                case ParameterExpression _:
                    return string.Empty;
                case MemberExpression member:
                    return Join(Walk(member.Expression), member.Member.Name);
                case MethodCallExpression call when call.Method.Name == "get_Item" && call.Arguments.Count == 1:
                    return Walk(call.Object) + "[" + MvxSourcePath.Quote(Evaluate(call.Arguments[0])) + "]";
                case BinaryExpression index when index.NodeType == ExpressionType.ArrayIndex:
                    return Walk(index.Left) + "[" + MvxSourcePath.Quote(Evaluate(index.Right)) + "]";
                default:
                    throw new ArgumentException("Unsupported binding expression: " + expression);
            }
        }

        private static string Join(string left, string name) => left.Length == 0 ? name : left + "." + name;

        private static object Evaluate(Expression expression)
        {
            return expression is ConstantExpression constant ? constant.Value : Expression.Lambda(expression).Compile().DynamicInvoke();
        }
    }
}

namespace MvvmCross.Binding.Binders
{
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Binding.Bindings.Target;
    using MvvmCross.Binding.Bindings.Target.Construction;

    internal static class MvxBinder
    {
        private static readonly MvxTargetBindingFactoryRegistry DefaultFactories = new MvxTargetBindingFactoryRegistry();

        // Creates the target binding through the registered factories and adds the full binding to the context.
        public static void Bind(IMvxBindingContext context, object target, MvxBindingDescription description)
        {
            if (target == null)
            {
                MvxLog.Error("Binding: null target for source " + description.SourcePath);
                return;
            }

            var targetName = description.TargetName;
            if (string.IsNullOrEmpty(targetName) && Mvx.IoCProvider.TryResolve(out MvxBindingNameRegistry names) && names != null)
            {
                targetName = names.DefaultFor(target.GetType());
            }

            var factories = Mvx.IoCProvider.TryResolve(out IMvxTargetBindingFactoryRegistry registry) && registry != null ? registry : DefaultFactories;
            if (!factories.TryCreateBinding(target, targetName, out IMvxTargetBinding targetBinding))
            {
                MvxLog.Error("Binding: " + target.GetType().Name + " has no bindable '" + targetName + "' (source " + description.SourcePath + ")");
                return;
            }

            context.RegisterBinding(target, new MvxFullBinding(targetBinding, description));
        }
    }
}
