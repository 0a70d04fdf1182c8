// Stand-in for MvvmCross (view models, application and app start): only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, Action afterAction, [CallerMemberName] string propertyName = null)
        {
            if (!SetProperty(ref storage, value, propertyName))
            {
                return false;
            }

            afterAction?.Invoke();
            return true;
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            return Raise(new PropertyChangedEventArgs(whichProperty));
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            if (!(body is MemberExpression member))
            {
                throw new ArgumentException("The expression must name a property", nameof(property));
            }

            return RaisePropertyChanged(member.Member.Name);
        }

        public Task RaiseAllPropertiesChanged()
        {
            return Raise(new PropertyChangedEventArgs(string.Empty));
        }

        private Task Raise(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            return handler == null ? Task.CompletedTask : MvxMainThread.Run(() => handler(this, args));
        }
    }

    public interface IMvxBundle
    {
    }

    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void Prepare();
        Task Initialize();
        Task InitializeTask { get; set; }
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public Task InitializeTask { get; set; }

        public virtual void ViewCreated()
        {
        }

        public virtual void ViewAppearing()
        {
        }

        public virtual void ViewAppeared()
        {
        }

        public virtual void ViewDisappearing()
        {
        }

        public virtual void ViewDisappeared()
        {
        }

        public virtual void ViewDestroy(bool viewFinishing = true)
        {
        }

        public virtual void Prepare()
        {
        }

        public virtual Task Initialize()
        {
            return Task.CompletedTask;
        }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    internal interface IMvxDefaultResult
    {
        void SetDefaultResult();
    }

    public abstract class MvxViewModel<TParameter, TResult> : MvxViewModel<TParameter>, IMvxViewModel<TParameter, TResult>, IMvxDefaultResult
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        void IMvxDefaultResult.SetDefaultResult() => CloseCompletionSource?.TrySetResult(default(TResult));

        // A view that goes away for good without a result hands the waiting caller the default result.
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
            {
                ((IMvxDefaultResult)this).SetDefaultResult();
            }

            base.ViewDestroy(viewFinishing);
        }
    }

    public class MvxNullViewModel : MvxViewModel
    {
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; set; }
        public IMvxViewModel ViewModelInstance { get; set; }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, object parameter);
    }

    // Builds view models through the IoC container and runs Prepare and Initialize on them.
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, object parameter)
        {
            if (request.ViewModelInstance == null)
            {
                request.ViewModelInstance = Create(request.ViewModelType, parameter != null, parameter, null);
            }

            return request.ViewModelInstance;
        }

        internal static IMvxViewModel Create(Type viewModelType, bool hasParameter, object parameter, Action<IMvxViewModel> beforePrepare)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            beforePrepare?.Invoke(viewModel);
            // The older lifecycle's public Init() runs first, as the platform's loader calls it.
            viewModelType.GetMethod("Init", BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)?.Invoke(viewModel, null);
            viewModel.Prepare();
            if (hasParameter)
            {
                var prepare = viewModelType.GetInterfaces()
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxViewModel<>))
                    .FirstOrDefault(i => parameter == null || i.GetGenericArguments()[0].IsInstanceOfType(parameter));
                try
                {
                    prepare?.GetMethod("Prepare").Invoke(viewModel, new[] { parameter });
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }

            viewModel.InitializeTask = RunInitialize(viewModel);
            return viewModel;
        }

        // Like the platform's watched start-up task: a failing Initialize is reported, not thrown at the navigator.
        private static async Task RunInitialize(IMvxViewModel viewModel)
        {
            try
            {
                await viewModel.Initialize();
            }
            catch (Exception e)
            {
                MvxLog.Error(viewModel.GetType().Name + ".Initialize failed: " + e);
            }
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        // Concrete classes of the application's own assembly that have a public constructor.
        protected IEnumerable<Type> CreatableTypes()
        {
            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            return types
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters)
                .Where(t => t.GetConstructors().Length > 0);
        }

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(() => Mvx.IoCProvider.IoCConstruct<TMvxAppStart>());
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
        void ResetStart();
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        private int _isStarted;

        /// <summary>
        /// The application argument is dropped here; MvvmCross keeps it and runs its start-up
        /// before navigating to the first view model, which this stub never does.
        /// </summary>
        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted => _isStarted != 0;

        // Does not block the caller (usually the UI thread); a failure that happens at once is thrown here.
        public void Start(object hint = null)
        {
            var task = StartAsync(hint);
            if (task.IsFaulted)
            {
                task.GetAwaiter().GetResult();
            }
        }

        public Task StartAsync(object hint = null)
        {
            if (Interlocked.Exchange(ref _isStarted, 1) != 0)
            {
                return Task.CompletedTask;
            }

            return NavigateToFirstViewModel(hint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);

        // Lets a later launch of the app start it again.
        public void ResetStart() => Interlocked.Exchange(ref _isStarted, 0);
    }
}
