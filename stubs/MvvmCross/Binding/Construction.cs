// Stand-in for MvvmCross binding (target binding factories): only the members ObroMex and its platform layer use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }
        public string Name { get; }
    }

    public interface IMvxPluginTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string _targetName;
        private readonly Func<TTarget, IMvxTargetBinding> _targetBindingCreator;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
        {
            _targetName = targetName;
            _targetBindingCreator = targetBindingCreator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            return target is TTarget typed ? _targetBindingCreator(typed) : null;
        }
    }

    internal class MvxPropertyInfoBindingFactory : IMvxPluginTargetBindingFactory
    {
        private readonly Type _bindingType;
        private readonly Type _targetType;
        private readonly string _targetName;

        public MvxPropertyInfoBindingFactory(Type bindingType, Type targetType, string targetName)
        {
            _bindingType = bindingType;
            _targetType = targetType;
            _targetName = targetName;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(_targetType, _targetName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var property = MvxReflection.FindProperty(target.GetType(), targetName);
            return property == null ? null : (IMvxTargetBinding)Activator.CreateInstance(_bindingType, target, property);
        }
    }

    // Looks up a factory for the target's type (most derived first, later registrations win), then falls
    // back to a CLR property binding and then to an event-to-command binding.
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> _factories = new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            lock (_factories)
            {
                foreach (var pair in factory.SupportedTypes)
                {
                    _factories[(pair.Type, pair.Name)] = factory;
                }
            }
        }

        public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null || string.IsNullOrEmpty(targetName))
            {
                return false;
            }

            var type = target.GetType();
            foreach (var candidate in Ancestry(type))
            {
                IMvxPluginTargetBindingFactory factory;
                lock (_factories)
                {
                    _factories.TryGetValue((candidate, targetName), out factory);
                }

                binding = factory?.CreateBinding(target, targetName);
                if (binding != null)
                {
                    return true;
                }
            }

            var property = MvxReflection.FindProperty(type, targetName);
            if (property != null)
            {
                binding = new MvxPropertyInfoTargetBinding(target, property);
                return true;
            }

            var eventInfo = type.GetEvent(targetName);
            if (eventInfo != null)
            {
                binding = new MvxEventHandlerEventInfoTargetBinding(target, eventInfo);
                return true;
            }

            return false;
        }

        private static IEnumerable<Type> Ancestry(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                yield return t;
            }

            foreach (var i in type.GetInterfaces())
            {
                yield return i;
            }
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator)
            where TView : class
        {
            registry.RegisterFactory(new MvxCustomBindingFactory<TView>(customName, creator));
        }

        // bindingType needs a constructor (object target, PropertyInfo targetPropertyInfo).
        public static void RegisterPropertyInfoBindingFactory(this IMvxTargetBindingFactoryRegistry registry, Type bindingType, Type targetType, string targetName)
        {
            registry.RegisterFactory(new MvxPropertyInfoBindingFactory(bindingType, targetType, targetName));
        }
    }

    internal static class MvxReflection
    {
        // The public instance property of that name declared nearest to the type (a 'new' property hides the base one).
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (property != null)
                {
                    return property;
                }
            }

            return type.IsInterface
                ? type.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null)
                : null;
        }
    }
}
