// Stand-in for MvvmCross's Android platform start-up (setup singleton, setup, platform services): only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }

    internal class MvxAndroidGlobals : IMvxAndroidGlobals
    {
        public MvxAndroidGlobals(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public Context ApplicationContext { get; }
    }

    // The live activities that report their lifecycle (the Mvx ones), most recently created or resumed last.
    internal class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public static readonly MvxAndroidCurrentTopActivity Instance = new MvxAndroidCurrentTopActivity();
        private readonly List<Activity> _activities = new List<Activity>();

        public Activity Activity
        {
            get
            {
                lock (_activities)
                {
                    return _activities.LastOrDefault();
                }
            }
        }

        public Activity[] Live
        {
            get
            {
                lock (_activities)
                {
                    return _activities.ToArray();
                }
            }
        }

        public void Raise(Activity activity)
        {
            lock (_activities)
            {
                _activities.Remove(activity);
                _activities.Add(activity);
            }
        }

        public void Remove(Activity activity)
        {
            lock (_activities)
            {
                _activities.Remove(activity);
            }
        }
    }

    // Runs work on the UI thread that the device provides as Application.SynchronizationContext (inline when already there).
    internal class MvxAndroidMainThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            var ui = Application.SynchronizationContext;
            if (ui == null || SynchronizationContext.Current == ui)
            {
                Run(action, maskExceptions);
                return Task.CompletedTask;
            }

            var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            ui.Post(_ =>
            {
                try
                {
                    Run(action, maskExceptions);
                    done.SetResult(null);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        private static void Run(Action action, bool maskExceptions)
        {
            try
            {
                action();
            }
            catch (Exception e) when (maskExceptions)
            {
                MvxAndroidLog.Error("Exception on the main thread: " + e);
            }
        }
    }

    internal static class MvxAndroidLog
    {
        public static void Error(string message)
        {
            Console.Error.WriteLine("[MvvmCross] " + message);
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    using MvvmCross.Platforms.Android;

    // Base of the app's Setup: registers the platform services, the binding engine, the presenter and the app.
    public abstract class MvxAndroidSetup
    {
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[]
        {
            typeof(View).Assembly,
            typeof(global::Android.Support.V4.App.Fragment).Assembly,
            typeof(MvxAndroidSetup).Assembly
        };

        internal IEnumerable<Assembly> ViewAssemblies => AndroidViewAssemblies.Concat(new[] { GetType().Assembly }).Distinct();

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxAndroidViewPresenter CreateViewPresenter();

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            MvxAndroidBindingBuilder.FillTargetFactories(registry);
        }

        /// <summary>
        /// This stub registers only these services; MvvmCross's setup also runs its first- and
        /// last-chance initialization and loads plugins, so anything that depends on those steps is
        /// not set up here.
        /// </summary>
        internal void Run(Context applicationContext)
        {
            var ioc = Mvx.IoCProvider;
            ioc.RegisterSingleton<IMvxAndroidGlobals>(new MvxAndroidGlobals(applicationContext));
            ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(MvxAndroidCurrentTopActivity.Instance);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxAndroidMainThreadDispatcher());
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());

            var presenter = CreateViewPresenter();
            ioc.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);

            var app = CreateApp();
            ioc.RegisterSingleton(app);
            app.Initialize();

            // Bindings come last: the app's converters may need the services its Initialize registered.
            new MvxBindingBuilder().DoRegistration();
            FillTargetFactories(ioc.Resolve<IMvxTargetBindingFactoryRegistry>());
            MvxAndroidBindingBuilder.FillDefaultBindingNames(ioc.Resolve<MvvmCross.Binding.BindingContext.MvxBindingNameRegistry>());
            var converters = ioc.Resolve<MvxValueConverterRegistry>();
            MvxAndroidBindingBuilder.FillValueConverters(converters);
            foreach (var assembly in new[] { app.GetType().Assembly, GetType().Assembly }.Distinct())
            {
                converters.AddOrOverwriteFrom(assembly);
            }
        }
    }

    // Finds the app's Setup class by reflection and runs it once per process.
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Lock = new object();
        private static MvxAndroidSetupSingleton _instance;
        private readonly Context _applicationContext;
        private readonly MvxAndroidSetup _setup;
        private bool _initialized;

        private MvxAndroidSetupSingleton(Context applicationContext, MvxAndroidSetup setup)
        {
            _applicationContext = applicationContext;
            _setup = setup;
        }

        internal static MvxAndroidSetup Setup => _instance?._setup;

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Lock)
            {
                return _instance ??= new MvxAndroidSetupSingleton(applicationContext, CreateSetup());
            }
        }

        public virtual void EnsureInitialized()
        {
            lock (Lock)
            {
                if (_initialized)
                {
                    return;
                }

                _initialized = true;
                _setup.Run(_applicationContext);
            }
        }

        private static MvxAndroidSetup CreateSetup()
        {
            var setupType = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == typeof(MvxAndroidSetup).Assembly.GetName().Name))
                .SelectMany(LoadableTypes)
                .FirstOrDefault(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null);
            if (setupType == null)
            {
                throw new InvalidOperationException("No Setup class deriving from MvxAndroidSetup was found in the loaded assemblies");
            }

            return (MvxAndroidSetup)Activator.CreateInstance(setupType);
        }

        internal static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    using MvvmCross.Platforms.Android.Core;

    public abstract class MvxAppCompatSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();

        protected override IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAppCompatViewPresenter(AndroidViewAssemblies);

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            MvxAppCompatSetupHelper.FillTargetFactories(registry);
        }
    }
}
