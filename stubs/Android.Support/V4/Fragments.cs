// Stand-in for the Android support library's fragments (Android.Support.V4.App): fragments follow their host's
// lifecycle; transactions (add, replace, remove, attach/detach, show/hide, back stack) run as on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        internal int State;
        internal FragmentManager ChildManager;

        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentActivity Activity => FragmentManager?.HostActivity;
        public Context Context => Activity;
        /// <summary>
        /// When the fragment is not attached, this stub gives the system resources; the support
        /// library throws instead.
        /// </summary>
        public Resources Resources => Activity?.Resources ?? Resources.System;
        public FragmentManager FragmentManager { get; internal set; }
        public FragmentManager ChildFragmentManager => ChildManager ??= new FragmentManager(this);
        public Fragment ParentFragment => FragmentManager?.ParentFragment;
        public Android.Views.View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        bool _hasMenu;

        public bool HasOptionsMenu
        {
            get => _hasMenu;
            set
            {
                _hasMenu = value;
                if (IsAdded && !IsHidden)
                    Activity?.InvalidateOptionsMenu();
            }
        }
        public bool IsAdded => FragmentManager != null && !IsRemoving;
        public bool IsDetached { get; internal set; }
        public bool IsHidden { get; internal set; }
        public bool IsRemoving { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;
        public virtual bool UserVisibleHint { get; set; } = true;
        public bool MenuVisible { get; private set; } = true;
        public LayoutInflater LayoutInflater => OnGetLayoutInflater(null);

        public virtual void SetMenuVisibility(bool menuVisible) => MenuVisible = menuVisible;

        public virtual LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState) => LayoutInflater.From(Activity);

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual void OnPrepareOptionsMenu(IMenu menu)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        public void StartActivity(Intent intent) => Activity?.StartActivity(intent);

        internal virtual void BeforeCreateView()
        {
        }

        internal virtual void PlaceView(ViewGroup container)
        {
            if (View == null || container == null)
                return;
            if (View.Parent is ViewGroup old)
                old.RemoveView(View);
            container.AddView(View);
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager _fragments;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
                base.OnBackPressed();
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            SupportFragmentManager.ForEachActive(f => f.OnConfigurationChanged(newConfig));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            SupportFragmentManager.ForEachActive(f => f.OnRequestPermissionsResult(requestCode, permissions, grantResults));
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item) =>
            base.OnMenuItemSelected(featureId, item) || SupportFragmentManager.DispatchOptionsItemSelected(item);

        internal override bool DispatchCreateOptionsMenu(IMenu menu)
        {
            var show = base.DispatchCreateOptionsMenu(menu);
            return SupportFragmentManager.DispatchCreateOptionsMenu(menu, MenuInflater) | show;
        }

        internal override bool DispatchPrepareOptionsMenu(IMenu menu)
        {
            var show = base.DispatchPrepareOptionsMenu(menu);
            SupportFragmentManager.DispatchPrepareOptionsMenu(menu);
            return show;
        }

        internal override void DispatchCreate(Bundle state)
        {
            base.DispatchCreate(state);
            SupportFragmentManager.MoveHost(FragmentManager.Created);
        }

        internal override void DispatchStart()
        {
            SupportFragmentManager.MoveHost(FragmentManager.ViewCreated);
            base.DispatchStart();
            SupportFragmentManager.MoveHost(FragmentManager.Started);
        }

        internal override void DispatchResume()
        {
            base.DispatchResume();
            SupportFragmentManager.MoveHost(FragmentManager.Resumed);
        }

        internal override void DispatchPause()
        {
            SupportFragmentManager.MoveHost(FragmentManager.Started);
            base.DispatchPause();
        }

        internal override void DispatchStop()
        {
            SupportFragmentManager.MoveHost(FragmentManager.ViewCreated);
            base.DispatchStop();
        }

        internal override void DispatchDestroy()
        {
            SupportFragmentManager.MoveHost(FragmentManager.Initializing);
            base.DispatchDestroy();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;
        internal const int Initializing = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4;

        readonly FragmentActivity _activity;
        readonly List<Fragment> _added = new List<Fragment>();
        readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
        readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();
        readonly List<IOnBackStackChangedListener> _listeners = new List<IOnBackStackChangedListener>();
        int _hostState;
        bool _executing;

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        internal FragmentManager(Fragment parent)
        {
            ParentFragment = parent;
            _hostState = Math.Min(parent.State, Resumed);
        }

        internal Fragment ParentFragment { get; }
        internal FragmentActivity HostActivity => _activity ?? ParentFragment?.Activity;

        public IList<Fragment> Fragments => _added.ToList();
        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => _listeners.Add(listener);
        public void RemoveOnBackStackChangedListener(IOnBackStackChangedListener listener) => _listeners.Remove(listener);

        public bool ExecutePendingTransactions()
        {
            if (_executing)
                return false;
            var any = false;
            _executing = true;
            try
            {
                while (_pending.Count > 0)
                {
                    var t = _pending[0];
                    _pending.RemoveAt(0);
                    Execute(t);
                    any = true;
                }
            }
            finally
            {
                _executing = false;
            }
            return any;
        }

        public void PopBackStack() => Android.App.Application.Post(() => PopBackStackImmediate());

        public bool PopBackStackImmediate() => PopBackStackImmediate(null, -1);

        // flags: PopBackStackInclusive pops the named entry too; a null name with it pops everything.
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            var keep = _backStack.Count - 1;
            if (name != null || flags == PopBackStackInclusive)
            {
                var index = name == null ? 0 : _backStack.FindLastIndex(t => t.Name == name);
                if (index < 0)
                    return false;
                if (flags == PopBackStackInclusive)
                    while (index > 0 && name != null && _backStack[index - 1].Name == name)
                        index--;
                keep = flags == PopBackStackInclusive ? index : index + 1;
            }
            if (keep < 0 || keep >= _backStack.Count)
                return false;
            while (_backStack.Count > keep)
            {
                var t = _backStack[_backStack.Count - 1];
                _backStack.RemoveAt(_backStack.Count - 1);
                t.Reverse();
            }
            BackStackChanged();
            return true;
        }

        internal void Enqueue(FragmentTransaction t)
        {
            _pending.Add(t);
            Android.App.Application.Post(() => ExecutePendingTransactions());
        }

        internal void Execute(FragmentTransaction t)
        {
            t.Apply();
            if (t.AddedToBackStack)
            {
                _backStack.Add(t);
                BackStackChanged();
            }
        }

        void BackStackChanged()
        {
            foreach (var listener in _listeners.ToArray())
                listener.OnBackStackChanged();
        }

        internal void ForEachActive(Action<Fragment> action)
        {
            foreach (var f in _added.ToArray())
            {
                action(f);
                f.ChildManager?.ForEachActive(action);
            }
        }

        internal bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            var show = false;
            foreach (var f in _added.ToArray().Where(f => !f.IsHidden && f.MenuVisible && f.State >= ViewCreated))
            {
                if (f.HasOptionsMenu)
                {
                    f.OnCreateOptionsMenu(menu, inflater);
                    show = true;
                }
                if (f.ChildManager != null)
                    show |= f.ChildManager.DispatchCreateOptionsMenu(menu, inflater);
            }
            return show;
        }

        internal void DispatchPrepareOptionsMenu(IMenu menu)
        {
            foreach (var f in _added.ToArray().Where(f => !f.IsHidden && f.MenuVisible && f.State >= ViewCreated))
            {
                if (f.HasOptionsMenu)
                    f.OnPrepareOptionsMenu(menu);
                f.ChildManager?.DispatchPrepareOptionsMenu(menu);
            }
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            foreach (var f in _added.ToArray().Where(f => !f.IsHidden && f.MenuVisible && f.State >= ViewCreated))
            {
                if (f.HasOptionsMenu && f.OnOptionsItemSelected(item))
                    return true;
                if (f.ChildManager != null && f.ChildManager.DispatchOptionsItemSelected(item))
                    return true;
            }
            return false;
        }

        internal void MoveHost(int state)
        {
            _hostState = state;
            foreach (var f in _added.ToArray())
                MoveTo(f, Target(f));
            if (state >= Created)
                ExecutePendingTransactions();
        }

        int Target(Fragment f) => f.IsDetached ? Math.Min(_hostState, Created) : _hostState;

        ViewGroup FindContainer(int id)
        {
            if (id == 0)
                return null;
            var root = ParentFragment != null ? ParentFragment.View : HostActivity?.Window.DecorView;
            return root?.FindViewById(id) as ViewGroup ?? throw new ArgumentException($"No view found for id 0x{id:x} for fragment");
        }

        internal void Add(Fragment f)
        {
            if (_added.Contains(f))
                return;
            _added.Add(f);
            f.FragmentManager = this;
            f.IsRemoving = false;
            MoveTo(f, Target(f));
            InvalidateMenu(f);
        }

        // A fragment that a back-stack entry can bring back keeps its instance (its view goes).
        internal void Remove(Fragment f, bool kept = false)
        {
            if (!_added.Remove(f))
                return;
            f.IsRemoving = true;
            MoveTo(f, kept ? Created : Initializing);
            InvalidateMenu(f);
            f.FragmentManager = null;
            f.IsRemoving = false;
        }

        internal void SetDetached(Fragment f, bool detached)
        {
            f.IsDetached = detached;
            if (_added.Contains(f))
                MoveTo(f, Target(f));
            InvalidateMenu(f);
        }

        internal void SetHidden(Fragment f, bool hidden)
        {
            if (f.IsHidden == hidden)
                return;
            f.IsHidden = hidden;
            if (f.View != null)
                f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
            InvalidateMenu(f);
        }

        void InvalidateMenu(Fragment f)
        {
            if (f.HasOptionsMenu)
                HostActivity?.InvalidateOptionsMenu();
        }

        internal List<Fragment> InContainer(int id) => _added.Where(f => f.Id == id).ToList();

        void MoveTo(Fragment f, int target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    case Initializing:
                        f.OnAttach(HostActivity);
                        f.OnCreate(null);
                        break;
                    case Created:
                        var container = FindContainer(f.Id);
                        f.BeforeCreateView();
                        // Saved state is always null here and OnSaveInstanceState is never called;
                        // the support library saves state and restores it after recreation.
                        f.View = f.OnCreateView(f.OnGetLayoutInflater(null), container, null);
                        f.PlaceView(container);
                        if (f.View != null)
                        {
                            if (f.IsHidden)
                                f.View.Visibility = ViewStates.Gone;
                            f.OnViewCreated(f.View, null);
                        }
                        f.OnActivityCreated(null);
                        break;
                    case ViewCreated:
                        f.OnStart();
                        break;
                    case Started:
                        f.OnResume();
                        break;
                }
                f.State++;
                f.ChildManager?.MoveHost(f.State);
            }
            while (f.State > target)
            {
                f.ChildManager?.MoveHost(f.State - 1);
                switch (f.State)
                {
                    case Resumed:
                        f.OnPause();
                        break;
                    case Started:
                        f.OnStop();
                        break;
                    case ViewCreated:
                        f.OnDestroyView();
                        if (f.View?.Parent is ViewGroup parent)
                            parent.RemoveView(f.View);
                        f.View = null;
                        break;
                    case Created:
                        f.OnDestroy();
                        f.OnDetach();
                        break;
                }
                f.State--;
            }
        }

        public interface IOnBackStackChangedListener
        {
            void OnBackStackChanged();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        enum Op { Add, Remove, Replace, Attach, Detach, Show, Hide }

        readonly FragmentManager _manager;
        readonly List<(Op Op, Fragment Fragment, int Container, List<Fragment> Removed)> _ops = new List<(Op, Fragment, int, List<Fragment>)>();
        bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal bool AddedToBackStack { get; private set; }
        public string Name { get; private set; }

        FragmentTransaction Do(Op op, Fragment f, int container = 0, string tag = null)
        {
            if (tag != null)
                f.Tag = tag;
            if (op == Op.Add || op == Op.Replace)
                f.Id = container;
            _ops.Add((op, f, container, null));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Do(Op.Add, fragment, 0, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Do(Op.Add, fragment, containerViewId);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(Op.Add, fragment, containerViewId, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Do(Op.Replace, fragment, containerViewId);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Do(Op.Replace, fragment, containerViewId, tag);
        public FragmentTransaction Remove(Fragment fragment) => Do(Op.Remove, fragment);
        public FragmentTransaction Attach(Fragment fragment) => Do(Op.Attach, fragment);
        public FragmentTransaction Detach(Fragment fragment) => Do(Op.Detach, fragment);
        public FragmentTransaction Show(Fragment fragment) => Do(Op.Show, fragment);
        public FragmentTransaction Hide(Fragment fragment) => Do(Op.Hide, fragment);
        /// <summary>
        /// The animations are ignored here; the support library plays them on enter, exit and pop.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            Name = name;
            return this;
        }

        public int Commit()
        {
            if (_committed)
                throw new InvalidOperationException("commit already called");
            _committed = true;
            _manager.Enqueue(this);
            return AddedToBackStack ? _manager.BackStackEntryCount : -1;
        }

        /// <summary>
        /// Same as Commit here, because this stub never checks saved state; the support library's
        /// Commit throws after state is saved.
        /// </summary>
        public int CommitAllowingStateLoss() => Commit();

        /// <summary>
        /// The support library throws here if AddToBackStack was called; this stub runs the
        /// transaction and puts it on the back stack.
        /// </summary>
        public void CommitNow()
        {
            _committed = true;
            _manager.Execute(this);
        }

        public void CommitNowAllowingStateLoss() => CommitNow();

        internal void Apply()
        {
            for (int i = 0; i < _ops.Count; i++)
            {
                var (op, f, container, _) = _ops[i];
                switch (op)
                {
                    case Op.Add:
                        _manager.Add(f);
                        break;
                    case Op.Replace:
                        var removed = _manager.InContainer(container);
                        foreach (var old in removed)
                            _manager.Remove(old, AddedToBackStack);
                        f.Id = container;
                        _manager.Add(f);
                        _ops[i] = (op, f, container, removed);
                        break;
                    case Op.Remove:
                        _manager.Remove(f);
                        break;
                    case Op.Attach:
                        _manager.SetDetached(f, false);
                        break;
                    case Op.Detach:
                        _manager.SetDetached(f, true);
                        break;
                    case Op.Show:
                        _manager.SetHidden(f, false);
                        break;
                    case Op.Hide:
                        _manager.SetHidden(f, true);
                        break;
                }
            }
        }

        internal void Reverse()
        {
            for (int i = _ops.Count - 1; i >= 0; i--)
            {
                var (op, f, container, removed) = _ops[i];
                switch (op)
                {
                    case Op.Add:
                        _manager.Remove(f);
                        break;
                    case Op.Replace:
                        _manager.Remove(f);
                        foreach (var old in removed ?? new List<Fragment>())
                        {
                            old.Id = container;
                            _manager.Add(old);
                        }
                        break;
                    case Op.Remove:
                        _manager.Add(f);
                        break;
                    case Op.Attach:
                        _manager.SetDetached(f, true);
                        break;
                    case Op.Detach:
                        _manager.SetDetached(f, false);
                        break;
                    case Op.Show:
                        _manager.SetHidden(f, true);
                        break;
                    case Op.Hide:
                        _manager.SetHidden(f, false);
                        break;
                }
            }
        }
    }

    public class DialogFragment : Fragment
    {
        Dialog _dialog;
        bool _dismissed = true;

        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog Dialog => _dialog;
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        public int Theme { get; private set; }

        /// <summary>
        /// The style argument is ignored here; the support library uses it to choose the dialog's
        /// window style, such as no title.
        /// </summary>
        public void SetStyle(int style, int theme) => Theme = theme;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity, Theme);

        public virtual void Show(FragmentManager manager, string tag)
        {
            _dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            _dismissed = false;
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public virtual void Dismiss() => DismissInternal();

        void DismissInternal()
        {
            if (_dismissed)
                return;
            _dismissed = true;
            _dialog?.Dismiss();
            FragmentManager?.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!_dismissed)
                DismissInternal();
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public override LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState) =>
            ShowsDialog && _dialog != null ? LayoutInflater.From(_dialog.Context) : base.OnGetLayoutInflater(savedInstanceState);

        internal override void BeforeCreateView()
        {
            if (!ShowsDialog)
                return;
            _dialog = OnCreateDialog(null);
            _dialog.SetCancelable(Cancelable);
            var dialog = _dialog;
            dialog.DismissEvent += (s, e) => OnDismiss(dialog);
            dialog.CancelEvent += (s, e) => OnCancel(dialog);
        }

        internal override void PlaceView(ViewGroup container)
        {
            if (!ShowsDialog)
            {
                base.PlaceView(container);
                return;
            }
            if (View != null)
                _dialog.SetContentView(View);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (_dialog != null)
            {
                _dialog.SetCancelable(Cancelable);
                _dialog.Show();
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (_dialog != null)
            {
                _dismissed = true;
                _dialog.Dismiss();
                _dialog = null;
            }
        }
    }
}
