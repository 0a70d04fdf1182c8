// Stand-in for MvvmCross's Android views (splash screen, AppCompat activities, support fragments and dialog
// fragments bound to their view models): only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.Fragment;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    // The launcher: runs the setup in OnCreate and starts the app (IMvxAppStart) once it is resumed, again when launched
    // after the app's last activity was left.
    public class MvxSplashScreenActivity : Activity
    {
        private readonly int _resourceId;

        protected MvxSplashScreenActivity(int resourceId = 0)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (_resourceId != 0)
            {
                SetContentView(_resourceId);
            }

            // The setup runs here, synchronously on the UI thread. MvvmCross's splash screen
            // instead initializes in the background from OnResume and starts the app only once
            // that completes.
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            // Launched again after the user left the app's last activity: the app starts again.
            if (MvxAndroidCurrentTopActivity.Instance.Activity == null)
                Mvx.IoCProvider.Resolve<IMvxAppStart>().ResetStart();
            MvxAndroidCurrentTopActivity.Instance.Raise(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxAndroidCurrentTopActivity.Instance.Raise(this);
            Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MvxAndroidCurrentTopActivity.Instance.Remove(this);
        }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    // An activity bound to its view model: the view model comes from the request in the starting intent (or a new
    // one of its type), layouts set by id are binding-inflated, and the lifecycle is passed on to the view model.
    public class MvxAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity, IMvxView, IMvxBindingContextOwner
    {
        protected MvxAppCompatActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, new MvxLazyLayoutInflaterHolder(() => LayoutInflater));
        }

        protected MvxAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = new MvxAndroidBindingContext(this, new MvxLazyLayoutInflaterHolder(() => LayoutInflater));
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>() where TOwningTarget : class, IMvxBindingContextOwner
        {
            return ((TOwningTarget)(object)this).CreateBindingSet<TOwningTarget, TSource>();
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set => DataContext = value;
        }

        internal virtual Type ViewModelType => typeof(MvxNullViewModel);

        public override void SetContentView(int layoutResID)
        {
            SetContentView(this.BindingInflate(layoutResID, null));
        }

        // The activity's context wrapper: a plain inflation made while a binding inflation runs (a custom control
        // inflating its own layout) binds its MvxBind attributes to that inflation's binding context.
        public override Java.Lang.Object GetSystemService(string name)
        {
            var service = base.GetSystemService(name);
            if (service is LayoutInflater inflater && inflater.Factory == null)
            {
                inflater.SetFactory(MvvmCross.Platforms.Android.Binding.Binders.MvxBindingLayoutFactory.Ambient);
            }
            return service;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            // Launched again after the user left the app's last activity: the app starts again.
            if (MvxAndroidCurrentTopActivity.Instance.Activity == null)
                Mvx.IoCProvider.Resolve<IMvxAppStart>().ResetStart();
            MvxAndroidCurrentTopActivity.Instance.Raise(this);
            if (ViewModel == null)
            {
                var request = MvxViewModelRequests.Take(Intent) ?? new MvxViewModelRequest(ViewModelType);
                ViewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            }

            ViewModel?.ViewCreated();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxAndroidCurrentTopActivity.Instance.Raise(this);
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MvxAndroidCurrentTopActivity.Instance.Remove(this);
            ViewModel?.ViewDestroy(IsFinishing);
            BindingContext.ClearAllBindings();
        }
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        protected MvxAppCompatActivity()
        {
        }

        protected MvxAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }

        internal override Type ViewModelType => typeof(TViewModel);
    }
}

namespace MvvmCross.Droid.Support.Fragment
{
    internal enum MvxFragmentStep
    {
        Create,
        Start,
        Resume,
        Pause,
        Stop,
        Destroy
    }

    // The Mvx fragments between OnCreate and OnDestroy (the presenter closes a view model's fragment through them).
    internal static class MvxFragmentViews
    {
        private static readonly List<global::Android.Support.V4.App.Fragment> Fragments = new List<global::Android.Support.V4.App.Fragment>();

        public static global::Android.Support.V4.App.Fragment[] Live
        {
            get
            {
                lock (Fragments)
                {
                    return Fragments.ToArray();
                }
            }
        }

        public static void Add(global::Android.Support.V4.App.Fragment fragment)
        {
            lock (Fragments)
            {
                Fragments.Remove(fragment);
                Fragments.Add(fragment);
            }
        }

        public static void Remove(global::Android.Support.V4.App.Fragment fragment)
        {
            lock (Fragments)
            {
                Fragments.Remove(fragment);
            }
        }

        // Passes a fragment's lifecycle on to its view model (a removed fragment, or one of a finishing activity, is destroyed for good).
        public static void Lifecycle(global::Android.Support.V4.App.Fragment fragment, IMvxViewModel viewModel, MvxFragmentStep step)
        {
            switch (step)
            {
                case MvxFragmentStep.Create:
                    Add(fragment);
                    viewModel?.ViewCreated();
                    break;
                case MvxFragmentStep.Start:
                    viewModel?.ViewAppearing();
                    break;
                case MvxFragmentStep.Resume:
                    viewModel?.ViewAppeared();
                    break;
                case MvxFragmentStep.Pause:
                    viewModel?.ViewDisappearing();
                    break;
                case MvxFragmentStep.Stop:
                    viewModel?.ViewDisappeared();
                    break;
                case MvxFragmentStep.Destroy:
                    Remove(fragment);
                    viewModel?.ViewDestroy(fragment.IsRemoving || fragment.Activity == null || fragment.Activity.IsFinishing);
                    break;
            }
        }

        public static IMvxAndroidBindingContext NewBindingContext(global::Android.Support.V4.App.Fragment fragment)
        {
            return new MvxAndroidBindingContext(null, new MvxLazyLayoutInflaterHolder(() => fragment.Activity?.LayoutInflater ?? LayoutInflater.From(fragment.Context)));
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : global::Android.Support.V4.App.Fragment, IMvxView, IMvxBindingContextOwner
    {
        public MvxFragment()
        {
            BindingContext = MvxFragmentViews.NewBindingContext(this);
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = MvxFragmentViews.NewBindingContext(this);
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get => BindingContext;
            set => BindingContext = (IMvxAndroidBindingContext)value;
        }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>() where TOwningTarget : class, IMvxBindingContextOwner
        {
            return ((TOwningTarget)(object)this).CreateBindingSet<TOwningTarget, TSource>();
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual void OnViewModelSet()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Create);
        }

        public override void OnStart()
        {
            base.OnStart();
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Start);
        }

        public override void OnResume()
        {
            base.OnResume();
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Resume);
        }

        public override void OnPause()
        {
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Pause);
            base.OnPause();
        }

        public override void OnStop()
        {
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Stop);
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Destroy);
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public MvxFragment()
        {
        }

        protected MvxFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }
    }

    public class MvxDialogFragment : global::Android.Support.V4.App.DialogFragment, IMvxView, IMvxBindingContextOwner
    {
        public MvxDialogFragment()
        {
            BindingContext = MvxFragmentViews.NewBindingContext(this);
        }

        protected MvxDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BindingContext = MvxFragmentViews.NewBindingContext(this);
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get => BindingContext;
            set => BindingContext = (IMvxAndroidBindingContext)value;
        }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>() where TOwningTarget : class, IMvxBindingContextOwner
        {
            return ((TOwningTarget)(object)this).CreateBindingSet<TOwningTarget, TSource>();
        }

        public virtual IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual void OnViewModelSet()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Create);
        }

        public override void OnStart()
        {
            base.OnStart();
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Start);
        }

        public override void OnResume()
        {
            base.OnResume();
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Resume);
        }

        public override void OnPause()
        {
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Pause);
            base.OnPause();
        }

        public override void OnStop()
        {
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Stop);
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            MvxFragmentViews.Lifecycle(this, ViewModel, MvxFragmentStep.Destroy);
        }
    }

    public class MvxDialogFragment<TViewModel> : MvxDialogFragment where TViewModel : class, IMvxViewModel
    {
        public MvxDialogFragment()
        {
        }

        protected MvxDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public new TViewModel ViewModel
        {
            get => base.ViewModel as TViewModel;
            set => base.ViewModel = value;
        }
    }
}
