// Stand-in for MvvmCross's Android binding context and binding layout inflation: only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Binders;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public class MvxSimpleLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        public MvxSimpleLayoutInflaterHolder(LayoutInflater layoutInflater)
        {
            LayoutInflater = layoutInflater;
        }

        public LayoutInflater LayoutInflater { get; }
    }

    // Finds the inflater when it is needed (an activity's or fragment's inflater does not exist when the view object is built).
    internal class MvxLazyLayoutInflaterHolder : IMvxLayoutInflaterHolder
    {
        private readonly Func<LayoutInflater> _find;

        public MvxLazyLayoutInflaterHolder(Func<LayoutInflater> find)
        {
            _find = find;
        }

        public LayoutInflater LayoutInflater => _find();
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    // A binding context that inflates layouts and binds every view that carries an MvxBind attribute.
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context _context;

        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
        {
            _context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
            if (source != null)
            {
                DataContext = source;
            }
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; set; }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(_context ?? viewGroup?.Context);
            return MvxBindingLayoutFactory.Inflate(this, inflater.CloneInContext(_context ?? inflater.Context), resourceId, viewGroup, attachToRoot);
        }
    }

    // The binding context of the layout being inflated on this thread (adapters built during inflation take it).
    internal static class MvxAndroidBindingContextHelpers
    {
        [ThreadStatic]
        private static Stack<IMvxAndroidBindingContext> _stack;

        public static IMvxAndroidBindingContext Current => _stack != null && _stack.Count > 0 ? _stack.Peek() : null;

        public static void Push(IMvxAndroidBindingContext context) => (_stack ??= new Stack<IMvxAndroidBindingContext>()).Push(context);

        public static void Pop() => _stack.Pop();
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public static class MvxAttributeHelpers
    {
        private const string ResAuto = "http://schemas.android.com/apk/res-auto";

        // The layout of a control's MvxTemplate attribute (0 when there is none).
        public static int ReadTemplateId(Context context, IAttributeSet attrs) => ReadResourceId(context, attrs, "MvxTemplate", "layout");

        public static int ReadListItemTemplateId(Context context, IAttributeSet attrs) => ReadResourceId(context, attrs, "MvxItemTemplate", "layout");

        internal static int ReadDropDownListItemTemplateId(Context context, IAttributeSet attrs) => ReadResourceId(context, attrs, "MvxDropDownItemTemplate", "layout");

        // The raw text of an app attribute, with or without its namespace prefix (local:MvxBind or MvxBind).
        internal static string ReadAttribute(IAttributeSet attrs, string name)
        {
            if (attrs == null)
            {
                return null;
            }

            var value = attrs.GetAttributeValue(ResAuto, name);
            for (var i = 0; value == null && i < attrs.AttributeCount; i++)
            {
                var attributeName = attrs.GetAttributeName(i);
                if (attributeName == name || attributeName.EndsWith(":" + name, StringComparison.Ordinal))
                {
                    value = attrs.GetAttributeValue(i);
                }
            }

            return value;
        }

        // "@layout/name", "@+layout/name", "@123" or "123" to a resource id.
        private static int ReadResourceId(Context context, IAttributeSet attrs, string name, string type)
        {
            var value = ReadAttribute(attrs, name)?.Trim();
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            var text = value.TrimStart('@', '+');
            if (int.TryParse(text, out var id))
            {
                return id;
            }

            var slash = text.IndexOf('/');
            var resourceType = slash > 0 ? text.Substring(0, slash) : type;
            var resourceName = slash > 0 ? text.Substring(slash + 1) : text;
            return context.Resources.GetIdentifier(resourceName, resourceType, context.PackageName);
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Binders
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.Views;
    using MvvmCross.Platforms.Android.Core;

    // The inflater factory of a binding inflation: builds each layout element from its tag (app, platform and
    // Mvx view types) and binds it from its MvxBind attribute once the whole layout is built.
    internal sealed class MvxBindingLayoutFactory : LayoutInflater.IFactory
    {
        private readonly List<KeyValuePair<View, string>> _bindings = new List<KeyValuePair<View, string>>();
        private static readonly Stack<MvxBindingLayoutFactory> Running = new Stack<MvxBindingLayoutFactory>();

        // Hands a plain inflation's elements to the binding inflation that is running, if any.
        public static readonly LayoutInflater.IFactory Ambient = new AmbientFactory();

        public static View Inflate(IMvxAndroidBindingContext context, LayoutInflater inflater, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var factory = new MvxBindingLayoutFactory();
            inflater.SetFactory(factory);
            View view;
            MvxAndroidBindingContextHelpers.Push(context);
            Running.Push(factory);
            try
            {
                view = inflater.Inflate(resourceId, viewGroup, attachToRoot);
            }
            finally
            {
                Running.Pop();
                MvxAndroidBindingContextHelpers.Pop();
            }

            foreach (var binding in factory._bindings)
            {
                context.AddBindings(binding.Key, binding.Value);
            }

            return view;
        }

        public View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            // A tag that resolves to no type gives null, and so does a type without a usable
            // constructor. The inflater then builds the view itself and its MvxBind is never
            // applied. MvvmCross binds such views as well.
            var type = MvxViewTypeResolver.Resolve(name);
            if (type == null)
            {
                return null;
            }

            var view = Create(type, context, attrs);
            var bindingText = MvxAttributeHelpers.ReadAttribute(attrs, "MvxBind");
            if (view != null && !string.IsNullOrWhiteSpace(bindingText))
            {
                _bindings.Add(new KeyValuePair<View, string>(view, bindingText));
            }

            return view;
        }

        private sealed class AmbientFactory : LayoutInflater.IFactory
        {
            public View OnCreateView(string name, Context context, IAttributeSet attrs) => Running.Count > 0 ? Running.Peek().OnCreateView(name, context, attrs) : null;
        }

        private static View Create(Type type, Context context, IAttributeSet attrs)
        {
            try
            {
                var withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttributes != null)
                {
                    return (View)withAttributes.Invoke(new object[] { context, attrs });
                }

                var plain = type.GetConstructor(new[] { typeof(Context) });
                return (View)plain?.Invoke(new object[] { context });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    // Layout tag to view type: a full .NET or Java name (case-insensitive, e.g. android.support.v7.widget.Toolbar),
    // "Mvx.X", or a short name looked up in the platform widget namespaces and then the Mvx views.
    internal static class MvxViewTypeResolver
    {
        private static readonly string[] ShortNamespaces =
        {
            "Android.Widget", "Android.Views", "Android.Webkit", "MvvmCross.Platforms.Android.Binding.Views",
            "MvvmCross.Droid.Support.V7.AppCompat.Widget", "MvvmCross.Droid.Support.V7.RecyclerView"
        };

        private static readonly Dictionary<string, Type> Cache = new Dictionary<string, Type>();
        private static Dictionary<string, Type> _byFullName;

        public static Type Resolve(string name)
        {
            lock (Cache)
            {
                if (!Cache.TryGetValue(name, out var type))
                {
                    type = Find(name);
                    Cache[name] = type;
                }

                return type;
            }
        }

        private static Type Find(string name)
        {
            var types = ViewTypes();
            if (types.TryGetValue(name, out var type))
            {
                return type;
            }

            var shortName = name.StartsWith("Mvx.", StringComparison.Ordinal) ? name.Substring(4) : name;
            return shortName.Contains('.')
                ? null
                : ShortNamespaces.Select(ns => types.TryGetValue(ns + "." + shortName, out var t) ? t : null).FirstOrDefault(t => t != null);
        }

        private static Dictionary<string, Type> ViewTypes()
        {
            if (_byFullName != null)
            {
                return _byFullName;
            }

            var assemblies = new HashSet<Assembly>(MvxAndroidSetupSingleton.Setup?.ViewAssemblies ?? Enumerable.Empty<Assembly>()) { typeof(View).Assembly, typeof(MvxListView).Assembly };
            foreach (var assembly in assemblies.ToArray())
            {
                foreach (var reference in assembly.GetReferencedAssemblies())
                {
                    try
                    {
                        var referenced = Assembly.Load(reference);
                        if (referenced.GetReferencedAssemblies().Any(r => r.Name == typeof(View).Assembly.GetName().Name))
                        {
                            assemblies.Add(referenced);
                        }
                    }
                    catch (Exception)
                    {
                        // An optional reference that is not deployed cannot hold layout views.
                    }
                }
            }

            var byName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (var type in assemblies.SelectMany(MvxAndroidSetupSingleton.LoadableTypes))
            {
                if (typeof(View).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && type.FullName != null)
                {
                    byName[type.FullName.Replace('+', '.')] = type;
                }
            }

            return _byFullName = byName;
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        // Inflates a layout through the owner's binding context. A fragment's view is never attached here (the
        // fragment manager adds it to its container); other owners attach it to the parent when one is given.
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            var context = (IMvxAndroidBindingContext)owner.BindingContext;
            return owner is global::Android.Support.V4.App.Fragment
                ? context.BindingInflate(resourceId, viewGroup, false)
                : context.BindingInflate(resourceId, viewGroup);
        }
    }
}
