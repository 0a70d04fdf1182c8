// Stand-in for MvvmCross (IoC container): only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Exceptions;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// This container exists from first use and holds only what the app registers; in MvvmCross
        /// the provider is null until setup creates it and fills it with the framework's services.
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; } = new MvxIoCContainer();
    }
}

namespace MvvmCross.Exceptions
{
    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message)
        {
        }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        T Resolve<T>() where T : class;
        bool TryResolve<T>(out T resolved) where T : class;
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    internal class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            Register(typeof(TInterface), () => theObject);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            var lazy = new Lazy<object>(() => theConstructor());
            Register(typeof(TInterface), () => lazy.Value);
        }

        internal void RegisterLazy(Type type, Lazy<object> instance)
        {
            Register(type, () => instance.Value);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[type] = resolver;
            }
        }

        private bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        private bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_lock)
            {
                _resolvers.TryGetValue(type, out resolver);
            }

            resolved = resolver?.Invoke();
            return resolver != null;
        }

        public T Resolve<T>() where T : class
        {
            if (!TryResolve(typeof(T), out var resolved))
            {
                throw new MvxIoCResolveException("Failed to resolve type " + typeof(T).FullName);
            }

            return (T)resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = value as T;
            return found;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || CanResolve(p.ParameterType)));
            if (constructor == null)
            {
                throw new MvxIoCResolveException("No constructor of " + type.FullName + " can be satisfied from the container");
            }

            var arguments = constructor.GetParameters()
                .Select(p => TryResolve(p.ParameterType, out var value) ? value : p.DefaultValue)
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public static class MvxTypeExtensions
    {
        public class ServiceTypeAndImplementationTypePair
        {
            internal ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
            {
                ServiceTypes = serviceTypes;
                ImplementationType = implementationType;
            }

            internal List<Type> ServiceTypes { get; }
            internal Type ImplementationType { get; }
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
        {
            return types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            var container = (MvxIoCContainer)Mvx.IoCProvider;
            foreach (var pair in pairs)
            {
                // One instance per implementation, shared by every interface it is registered under.
                var implementation = pair.ImplementationType;
                var instance = new Lazy<object>(() => container.IoCConstruct(implementation));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    container.RegisterLazy(serviceType, instance);
                }
            }
        }
    }
}
