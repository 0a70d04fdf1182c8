// Stand-in for MvvmCross's Android view presenter (view-model request to activity, fragment or dialog) and its
// presentation attributes: only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Droid.Support.Fragment;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using SupportFragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    // Root: stack over the screen it was opened from, which closing it shows again (a calving keeps its screen under the newborn's); Inclusive: pop back to and including an earlier copy of this fragment;
    // Close: pop the current top entry first (the new fragment takes its place).
    public enum MvxPopBackStack
    {
        None,
        Root,
        Inclusive,
        Close
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxActivityPresentationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        public MvxFragmentPresentationAttribute(
            Type activityHostViewModelType = null,
            int fragmentContentId = global::Android.Resource.Id.Content,
            bool addToBackStack = false,
            MvxPopBackStack popBackStack = MvxPopBackStack.None,
            MvxPopBackStack popBackStackMode = MvxPopBackStack.None,
            MvxPopBackStack popBackStackImmediateFlag = MvxPopBackStack.None)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
            AddToBackStack = addToBackStack;
            PopBackStack = popBackStack != MvxPopBackStack.None ? popBackStack : popBackStackMode != MvxPopBackStack.None ? popBackStackMode : popBackStackImmediateFlag;
        }

        public Type ActivityHostViewModelType { get; set; }
        public int FragmentContentId { get; set; }
        public bool AddToBackStack { get; set; }
        public MvxPopBackStack PopBackStack { get; set; }
        public Type ViewModelType { get; set; }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    // Shows a view model's view: an activity through an intent that carries the request, a fragment through a
    // transaction of its host activity, a dialog fragment through Show. Close finishes, pops or dismisses it.
    public class MvxAppCompatViewPresenter : IMvxAndroidViewPresenter
    {
        private readonly Assembly[] _assemblies;
        private Dictionary<Type, Type> _views;
        private Type[] _allViews;

        public MvxAppCompatViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            _assemblies = androidViewAssemblies.ToArray();
        }

        public Task<bool> Show(MvxViewModelRequest request)
        {
            var viewType = ViewTypeFor(request.ViewModelType);
            if (viewType == null)
            {
                MvxAndroidLog.Error("No view found for " + request.ViewModelType?.Name);
                return Task.FromResult(false);
            }

            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                return Task.FromResult(ShowActivity(viewType, request));
            }

            if (typeof(SupportFragment).IsAssignableFrom(viewType))
            {
                return Task.FromResult(ShowFragment(viewType, request));
            }

            MvxAndroidLog.Error(viewType.Name + " is neither an activity nor a fragment");
            return Task.FromResult(false);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            var activity = MvxAndroidCurrentTopActivity.Instance.Live.LastOrDefault(a => (a as IMvxView)?.ViewModel == viewModel);
            if (activity != null)
            {
                activity.Finish();
                return Task.FromResult(true);
            }

            // Pages inside a fragment, or a dialog it opens, may share its view model: the fragment that shows them
            // (the view presented for that view model, where it is shown) is the one to close.
            var shown = MvxFragmentViews.Live.Where(f => ((IMvxView)f).ViewModel == viewModel && (f.ParentFragment as IMvxView)?.ViewModel != viewModel).ToList();
            var fragment = shown.LastOrDefault(f => f.GetType() == ViewTypeFor(viewModel.GetType())) ?? shown.LastOrDefault();
            if (fragment is global::Android.Support.V4.App.DialogFragment dialog)
            {
                dialog.Dismiss();
                return Task.FromResult(true);
            }

            if (fragment?.FragmentManager != null)
            {
                var manager = fragment.FragmentManager;
                if (fragment.Tag == null || !manager.PopBackStackImmediate(fragment.Tag, FragmentManager.PopBackStackInclusive))
                {
                    manager.BeginTransaction().Remove(fragment).Commit();
                }

                return Task.FromResult(true);
            }

            MvxAndroidLog.Error("No shown view holds " + viewModel?.GetType().Name + " to close");
            return Task.FromResult(false);
        }

        private static bool ShowActivity(Type viewType, MvxViewModelRequest request)
        {
            var top = MvxAndroidCurrentTopActivity.Instance.Activity;
            var context = (Context)top ?? Application.Context;
            var intent = new Intent(context, viewType);
            MvxViewModelRequests.Put(intent, request);
            if (top == null)
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }

            context.StartActivity(intent);
            return true;
        }

        private static bool ShowFragment(Type viewType, MvxViewModelRequest request)
        {
            var attribute = viewType.GetCustomAttribute<MvxFragmentPresentationAttribute>();
            var host = MvxAndroidCurrentTopActivity.Instance.Live
                .OfType<global::Android.Support.V4.App.FragmentActivity>()
                .LastOrDefault(a => attribute?.ActivityHostViewModelType == null || attribute.ActivityHostViewModelType.IsInstanceOfType((a as IMvxView)?.ViewModel));
            if (host == null)
            {
                MvxAndroidLog.Error("No activity hosts " + viewType.Name);
                return false;
            }

            var fragment = (SupportFragment)Activator.CreateInstance(viewType);
            ((IMvxView)fragment).ViewModel = request.ViewModelInstance;
            var manager = host.SupportFragmentManager;
            var tag = viewType.FullName;
            if (fragment is global::Android.Support.V4.App.DialogFragment dialog)
            {
                dialog.Show(manager, tag);
                return true;
            }

            switch (attribute?.PopBackStack ?? MvxPopBackStack.None)
            {
                case MvxPopBackStack.Inclusive:
                    manager.PopBackStackImmediate(tag, FragmentManager.PopBackStackInclusive);
                    break;
                case MvxPopBackStack.Close:
                    manager.PopBackStackImmediate();
                    break;
            }

            var transaction = manager.BeginTransaction().Replace(attribute?.FragmentContentId ?? global::Android.Resource.Id.Content, fragment, tag);
            if (attribute?.AddToBackStack == true)
            {
                transaction.AddToBackStack(tag);
            }

            transaction.Commit();
            return true;
        }

        // The view of a view model: the attribute's ViewModelType, the generic argument of its Mvx base, or XxxView for XxxViewModel.
        private Type ViewTypeFor(Type viewModelType)
        {
            if (_views == null)
            {
                var views = new Dictionary<Type, Type>();
                var candidates = _assemblies.Concat(new[] { MvxAndroidSetupSingleton.Setup?.GetType().Assembly })
                    .Where(a => a != null)
                    .Distinct()
                    .SelectMany(MvxAndroidSetupSingleton.LoadableTypes)
                    .Where(t => typeof(IMvxView).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                    .OrderBy(t => t.GetCustomAttribute<MvxFragmentPresentationAttribute>() == null && t.GetCustomAttribute<MvxActivityPresentationAttribute>() == null && !typeof(Activity).IsAssignableFrom(t));
                _allViews = candidates.ToArray();
                foreach (var view in _allViews)
                {
                    var vm = view.GetCustomAttribute<MvxFragmentPresentationAttribute>()?.ViewModelType ?? GenericViewModelType(view);
                    if (vm != null && !views.ContainsKey(vm))
                    {
                        views[vm] = view;
                    }
                }

                _views = views;
            }

            if (_views.TryGetValue(viewModelType, out var viewType))
            {
                return viewType;
            }

            var name = viewModelType.Name.EndsWith("ViewModel", StringComparison.Ordinal) ? viewModelType.Name.Substring(0, viewModelType.Name.Length - 5) : null;
            return _allViews.FirstOrDefault(v => v.Name == name);
        }

        private static Type GenericViewModelType(Type view)
        {
            for (var t = view; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.Assembly == typeof(MvxAppCompatViewPresenter).Assembly)
                {
                    return t.GetGenericArguments()[0];
                }
            }

            return null;
        }
    }

    // Requests travel to the activity they start by an id in the intent (the request itself stays in this process).
    internal static class MvxViewModelRequests
    {
        private const string Extra = "MvxLaunchData";
        private static readonly Dictionary<string, MvxViewModelRequest> Pending = new Dictionary<string, MvxViewModelRequest>();
        private static int _next;

        /// <summary>
        /// The intent carries only a counter id, and the request stays in this process until Take
        /// removes it. MvvmCross instead serializes the request into the intent extra, so here a
        /// request only reaches an activity started in the same process, and one never taken stays
        /// in Pending.
        /// </summary>
        public static void Put(Intent intent, MvxViewModelRequest request)
        {
            lock (Pending)
            {
                var id = (++_next).ToString(System.Globalization.CultureInfo.InvariantCulture);
                Pending[id] = request;
                intent.PutExtra(Extra, id);
            }
        }

        public static MvxViewModelRequest Take(Intent intent)
        {
            var id = intent?.GetStringExtra(Extra);
            lock (Pending)
            {
                if (id != null && Pending.TryGetValue(id, out var request))
                {
                    Pending.Remove(id);
                    return request;
                }

                return null;
            }
        }
    }
}
