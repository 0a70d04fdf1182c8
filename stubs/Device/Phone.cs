// Stand-in for the phone that hosts the app: one UI thread with its message queue, the activity stack driven
// through Instrumentation as Android's activity manager would, shown dialogs and toasts, resources and folders.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

namespace Device
{
    // The UI thread's queue: Post enqueues, the device's main loop runs the items.
    public sealed class UiContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();

        // The thread that runs the queue (the device's main loop, or a test driving it).
        public Thread Thread { get; private set; } = Thread.CurrentThread;
        public Action<Exception> Crashed { get; set; }

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
            }
        }

        // Runs one item if one comes within the timeout; an exception in it is reported (the phone would show a crash).
        public bool RunOne(int timeoutMs)
        {
            Thread = Thread.CurrentThread;
            if (!_queue.TryTake(out var item, timeoutMs))
                return false;
            var caller = Current;
            SetSynchronizationContext(this);
            try
            {
                item.Callback(item.State);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[device] exception on the UI thread: " + e);
                Crashed?.Invoke(e);
            }
            finally
            {
                SetSynchronizationContext(caller);
            }
            return true;
        }

        // Runs items until the app is idle: nothing has come for quietMs, no thread-pool work is queued and no
        // one-shot timer (a Task.Delay, a request's timeout) falls due within the horizon; all at most maxMs.
        public void RunUntilIdle(int quietMs = 300, int maxMs = 30000)
        {
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            var cpu = Cpu();
            while (total.ElapsedMilliseconds < maxMs)
            {
                // Quiet counts from the last UI item, queued thread-pool item, due timer or unanswered request, so the work
                // they resume on a pool thread has its time to post its results.
                if (RunOne(50) || ThreadPool.PendingWorkItemCount != 0 || PendingTimer(120000) || Route.Busy)
                {
                    quiet.Restart();
                    cpu = Cpu();
                }
                else if (quiet.ElapsedMilliseconds >= quietMs)
                {
                    // Work that runs without queueing anything (code being compiled, a long computation) still spends the
                    // processor's time: the app is idle when a quiet spell spent little of it.
                    if (Cpu() - cpu < quietMs / 10)
                        return;
                    quiet.Restart();
                    cpu = Cpu();
                }
            }
        }

        static double Cpu() => System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;

        // Periodic timers and polling waits never make the app busy; reads the runtime's timer queues.
        static bool PendingTimer(long horizonMs)
        {
            try
            {
                var assembly = typeof(Timer).Assembly;
                var queueType = assembly.GetType("System.Threading.TimerQueue");
                var timerType = assembly.GetType("System.Threading.TimerQueueTimer");
                const BindingFlags all = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
                FieldInfo Field(Type t, string name) => t.GetField(name, all);
                var queues = (Array)queueType.GetProperty("Instances", all).GetValue(null);
                var now = Environment.TickCount64;
                foreach (var queue in queues)
                {
                    foreach (var head in new[] { "_shortTimers", "_longTimers" })
                    {
                        for (var t = Field(queueType, head).GetValue(queue); t != null; t = Field(timerType, "_next").GetValue(t))
                        {
                            var period = (uint)Field(timerType, "_period").GetValue(t);
                            var due = (uint)Field(timerType, "_dueTime").GetValue(t);
                            if (period != uint.MaxValue || due == uint.MaxValue || (bool)Field(timerType, "_canceled").GetValue(t))
                                continue;
                            if ((long)Field(timerType, "_startTicks").GetValue(t) + due - now > horizonMs)
                                continue;
                            // A delay of seconds is a polling loop's wait (the network ticker, the app's timers), and a delay that
                            // only the runtime's own code awaits is a host polling for a process to exit: neither is the app's work.
                            if (Field(timerType, "_state").GetValue(t) is System.Threading.Tasks.Task delay)
                            {
                                var awaiter = typeof(System.Threading.Tasks.Task).GetField("m_continuationObject", all).GetValue(delay);
                                var stateMachine = awaiter?.GetType().GetField("StateMachine", all)?.GetValue(awaiter);
                                if (due >= 5000 || stateMachine?.GetType().Assembly.GetName().Name.StartsWith("System.") == true)
                                    continue;
                            }
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return Timer.ActiveCount > 0;
            }
        }

        public void RunFor(int ms)
        {
            var total = Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < ms)
                RunOne((int)Math.Max(1, ms - total.ElapsedMilliseconds));
        }
    }

    public sealed class Phone : IHost
    {
        enum State { Created, Started, Resumed, Paused, Stopped }

        sealed class Record
        {
            public Activity Activity;
            public State State;
            public bool NoHistory;
        }

        readonly Instrumentation _instrumentation = new Instrumentation();
        readonly List<Record> _stack = new List<Record>();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        readonly List<string> _events = new List<string>();
        Type _launcher;

        public Phone(Assembly app, string dataDirectory)
        {
            App = app;
            DataDirectory = dataDirectory;
            Resources = new ResourceTable(app, Path.Combine(AppContext.BaseDirectory, "Resources"));
            AssetsDirectory = Path.Combine(AppContext.BaseDirectory, "Assets");
            Ui = new UiContext();
            Ui.Crashed = e => Note("crash: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
            Wand = new Wand(Note);
        }

        public Assembly App { get; }
        public UiContext Ui { get; }
        public ResourceTable Resources { get; }
        public string PackageName => Resources.PackageName;
        public string VersionName => Resources.VersionName;
        public string DataDirectory { get; }
        public string AssetsDirectory { get; }
        public Activity Top => _stack.LastOrDefault()?.Activity;
        public IReadOnlyList<Dialog> Dialogs => _dialogs;
        public Wand Wand { get; }

        // Installs the hooks and queues the launcher activity, as tapping the app's icon would.
        public void Boot()
        {
            SynchronizationContext.SetSynchronizationContext(Ui);
            Application.SynchronizationContext = Ui;
            Application.Host = this;
            Application.Context = new Application();
            LayoutInflater.Resolver = Resources.Inflate;
            MenuInflater.Resolver = Resources.InflateMenu;
            Wand.Pair();
            _launcher = App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] in " + App.GetName().Name);
            StartActivity(Application.Context, new Intent(Application.Context, _launcher));
        }

        // The user taps the app's icon on the home screen: an app with no activity left starts from its launcher again.
        public string Launch()
        {
            if (_stack.Count > 0)
                return "the app is already on screen";
            StartActivity(Application.Context, new Intent(Application.Context, _launcher));
            return null;
        }

        // Events since the last call (toasts, intents no activity of the app handles), for the command's output.
        public List<string> TakeEvents()
        {
            lock (_events)
            {
                var list = _events.ToList();
                _events.Clear();
                return list;
            }
        }

        void Note(string text)
        {
            lock (_events)
                _events.Add(text);
        }

        public string GetResourceValue(int id) => Resources.GetValue(id);

        public int GetIdentifier(string name, string type) => Resources.GetIdentifier(name, type);

        // As on a phone, the new activity starts after the caller's current UI work.
        public void StartActivity(Context context, Intent intent) => Ui.Post(_ => Launch(intent), null);

        public void Finish(Activity activity) => Ui.Post(_ => Remove(activity), null);

        public void ShowDialog(Dialog dialog, bool shown)
        {
            _dialogs.Remove(dialog);
            if (shown)
                _dialogs.Add(dialog);
        }

        // The app's process ends: its activities and dialogs are gone, as on the phone; its icon starts it again (`launch`).
        public void KillProcess() => Ui.Post(_ =>
        {
            foreach (var record in _stack.AsEnumerable().Reverse().ToList())
                Destroy(record);
            Note("the app's process ended");
        }, null);

        public void ShowToast(Toast toast) => Note("toast: " + (toast.Text ?? (toast.View == null ? "" : Screen.TextOf(toast.View))));

        void Launch(Intent intent)
        {
            var type = intent.Component?.Type;
            if (type == null)
            {
                // A chooser shows the intent it offers to other apps: its action, type and the file it hands on.
                var offered = intent.GetParcelableExtra(Intent.ExtraIntent) as Intent;
                Note("intent: " + intent.Action + (intent.Data == null ? "" : " " + intent.Data)
                    + (offered == null ? "" : " of " + offered.Action + " " + offered.Type + (offered.GetParcelableExtra(Intent.ExtraStream) is object stream ? " " + stream : ""))
                    + " (no activity of the app handles it)");
                return;
            }
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var singleTop = attribute?.LaunchMode == LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0;
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = _stack.FindLastIndex(r => r.Activity.GetType() == type && !r.Activity.IsFinishing);
                if (existing >= 0)
                {
                    foreach (var above in _stack.Skip(existing + 1).Reverse().ToList())
                        Destroy(above);
                    if (!singleTop)
                        Destroy(_stack[existing]);
                }
            }
            var top = _stack.LastOrDefault();
            if (singleTop && top != null && top.Activity.GetType() == type && !top.Activity.IsFinishing)
            {
                Pause(top);
                _instrumentation.CallActivityOnNewIntent(top.Activity, intent);
                top.Activity.Intent = intent;
                Resume(top);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            Note("shows " + type.Name);
            if (top != null)
                Pause(top);
            var record = new Record { Activity = activity, NoHistory = attribute?.NoHistory == true };
            _stack.Add(record);
            _instrumentation.CallActivityOnCreate(activity, null);
            _instrumentation.CallActivityOnStart(activity);
            _instrumentation.CallActivityOnPostCreate(activity, null);
            record.State = State.Started;
            Resume(record);
            if (top != null)
            {
                if (top.NoHistory || top.Activity.IsFinishing)
                    Destroy(top);
                else
                    Stop(top);
            }
        }

        void Remove(Activity activity)
        {
            var record = _stack.FirstOrDefault(r => r.Activity == activity);
            if (record == null)
                return;
            var wasTop = record == _stack.Last();
            Pause(record);
            if (wasTop)
            {
                _stack.Remove(record);
                var below = _stack.LastOrDefault();
                if (below != null)
                {
                    if (below.State == State.Stopped)
                        _instrumentation.CallActivityOnStart(below.Activity);
                    Resume(below);
                }
                _stack.Add(record);
            }
            Destroy(record);
            if (_stack.Count == 0)
                Note("the app has no activity left (home screen)");
        }

        void Pause(Record r)
        {
            if (r.State != State.Resumed)
                return;
            _instrumentation.CallActivityOnPause(r.Activity);
            r.State = State.Paused;
        }

        void Resume(Record r)
        {
            _instrumentation.CallActivityOnResume(r.Activity);
            r.State = State.Resumed;
        }

        void Stop(Record r)
        {
            Pause(r);
            if (r.State == State.Stopped)
                return;
            _instrumentation.CallActivityOnStop(r.Activity);
            r.State = State.Stopped;
        }

        void Destroy(Record r)
        {
            Stop(r);
            _stack.Remove(r);
            foreach (var dialog in _dialogs.Where(d => d.Context == r.Activity).ToList())
                _dialogs.Remove(dialog);
            _instrumentation.CallActivityOnDestroy(r.Activity);
        }

        // Back goes to the top dialog, else to an open drawer of the top activity (its layout closes it, as the
        // key reaches it first), else to the top activity.
        public void Back()
        {
            var dialog = TopDialog;
            if (dialog != null)
                dialog.OnBackPressed();
            else if (!CloseDrawer(Top?.Window.DecorView))
                Top?.OnBackPressed();
        }

        static bool CloseDrawer(View view)
        {
            if (!(view is ViewGroup group))
                return false;
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (group is Android.Support.V4.Widget.DrawerLayout drawers && drawers.IsDrawerOpen(child))
                {
                    drawers.CloseDrawer(child);
                    return true;
                }
                if (CloseDrawer(child))
                    return true;
            }
            return false;
        }

        public Dialog TopDialog => _dialogs.LastOrDefault(d => d.IsShowing && (!(d.Context is Activity a) || a == Top || !_stack.Any(r => r.Activity == a)));
    }
}
