// Stand-in for the phone a user holds: starts the app from its launcher activity, then reads one command a line
// from standard input and prints the result once the app is idle (see "The device" in the design notes).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Directory.GetCurrentDirectory(), "devdata");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--farm-server" && i + 1 < args.Length)
                    Route.To(args[++i]);
                else
                {
                    Console.Error.WriteLine("usage: Device [--data DIR] [--farm-server URL]");
                    return 2;
                }
            }
            data = Path.GetFullPath(data);
            Directory.CreateDirectory(data);
            // The app's LocalApplicationData (caches, logs) lives in the data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // What the app writes to the console goes to the phone's log (standard error); the device's output keeps standard output.
            Commands.Out = Console.Out;
            Console.SetOut(Console.Error);

            var phone = new Phone(Assembly.Load("ObroMex.Droid"), data);
            var device = new Commands(phone);
            phone.Boot();
            phone.Ui.RunUntilIdle();
            device.PrintEvents();

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (true)
            {
                string line;
                // The UI keeps running while the user types.
                while (!lines.TryTake(out line))
                {
                    if (lines.IsCompleted)
                        return 0;
                    phone.Ui.RunOne(50);
                }
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                if (line == "quit")
                    return 0;
                device.Run(line);
                Commands.Out.Flush();
            }
        }
    }

    public sealed class Commands
    {
        readonly Phone _phone;
        readonly Screen _screen;

        public static TextWriter Out { get; set; } = Console.Out;

        public Commands(Phone phone)
        {
            _phone = phone;
            _screen = new Screen(phone);
        }

        public void PrintEvents()
        {
            foreach (var e in _phone.TakeEvents())
                Out.WriteLine(e);
        }

        public void Run(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var command = parts[0];
            string result;
            // The user's touch is handled on the UI thread.
            var caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_phone.Ui);
            try
            {
                result = command switch
                {
                    "screen" => _screen.Render().TrimEnd('\n'),
                    "tap" when parts.Length >= 2 => Tap(parts[1], parts.Length > 2 ? parts[2] : null),
                    "swipe" when parts.Length == 3 => Swipe(parts[1], parts[2]),
                    "refresh" when parts.Length == 2 => Pull(parts[1]),
                    "type" when parts.Length >= 2 => Type(parts[1], parts.Length > 2 ? parts[2] : ""),
                    "pick" when parts.Length == 3 => Pick(parts[1], parts[2]),
                    "menu" when parts.Length >= 2 => Menu(parts[1], parts.Length > 2 ? parts[2] : null),
                    "set" when parts.Length == 2 => Set(parts[1]),
                    "back" => Back(),
                    "wait" when parts.Length == 2 && int.TryParse(parts[1], out var ms) => Wait(ms),
                    "button" when parts.Length >= 2 => PressButton(line.Substring(line.IndexOf(' ') + 1)),
                    "push" when parts.Length >= 2 => Push(line.Substring(line.IndexOf(' ') + 1)),
                    "notification" when parts.Length == 2 && int.TryParse(parts[1], out var k) => OpenNotification(k),
                    "wand" when parts.Length == 2 && (parts[1] == "off" || parts[1] == "on") => _phone.Wand.Switch(parts[1] == "on"),
                    "wand" when parts.Length == 2 => _phone.Wand.Read(parts[1]),
                    "nfc" when parts.Length >= 2 => Android.Nfc.NfcAdapter.TagInRange(line.Substring(4)) ? null : "nfc: no screen is reading tags",
                    "launch" => _phone.Launch(),
                    _ => "unknown command: " + line + " (screen, tap ID [N], swipe ID [N] left|right, refresh ID, type ID TEXT, pick ID N, menu ID [N], back, wait MS, wand TAG|off|on, nfc TEXT, launch, quit)"
                };
            }
            catch (Exception e)
            {
                result = "error: " + e.GetBaseException().Message;
                Console.Error.WriteLine("[device] " + e);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(caller);
            }
            if (command != "screen" && command != "wait")
            {
                _phone.Ui.RunUntilIdle();
                // Once the UI settles the phone draws the action bar, which builds and prepares a changed options menu.
                for (var i = 0; i < 5 && BuildMenu(); i++)
                    _phone.Ui.RunUntilIdle();
            }
            if (result != null)
                Out.WriteLine(result);
            PrintEvents();
        }

        IMenu _menu;

        bool BuildMenu()
        {
            var caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_phone.Ui);
            try
            {
                var menu = _phone.Top == null ? null : new Instrumentation().GetOptionsMenu(_phone.Top);
                var built = menu != null && menu != _menu;
                _menu = menu;
                return built;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(caller);
            }
        }

        string NotShown(string id) => "no view @" + id + " on screen";

        string Tap(string id, string row)
        {
            var view = _screen.Find(id);
            if (view == null)
                return NotShown(id);
            // `tap ID N` on a view that is no list clicks the Nth view of that id on screen (the same view in each row).
            if (row != null && !(view is AdapterView) && !(view is RecyclerView) && !(view is AutoCompleteTextView))
            {
                var all = _screen.FindAll(id);
                if (!int.TryParse(row, out var k) || k < 0 || k >= all.Count)
                    return "@" + id + " has no view " + row;
                (view, row) = (all[k], null);
            }
            if (row == null)
            {
                if (!view.Enabled)
                    return "@" + id + " is disabled";
                // A view that takes no click (nor, outside an edit box, the touch itself) leaves the touch to the
                // nearest parent that does, as a finger's would.
                for (var v = view; v != null && !v.PerformClick() && (v is EditText || v.Clickable || !Touch(v, 0)); v = v.Parent as View)
                {
                }
                return null;
            }
            if (!int.TryParse(row, out var n))
                return "row must be a number";
            if (view is AutoCompleteTextView auto)
            {
                if (!auto.IsPopupShowing || n < 0 || n >= auto.Adapter.Count)
                    return "@" + id + " has no suggestion " + n;
                auto.PerformCompletion(n);
                return null;
            }
            if (view is AdapterView list)
            {
                if (n < 0 || n >= list.Count)
                    return "@" + id + " has no row " + n;
                var rowView = view is ViewGroup g && n < g.ChildCount ? g.GetChildAt(n) : null;
                // A row whose content takes clicks gets the touch itself, as on the phone; else the list's item click.
                for (var v = rowView; v != null; v = v is ViewGroup rg && rg.ChildCount == 1 ? rg.GetChildAt(0) : null)
                {
                    if (v.PerformClick())
                        return null;
                }
                list.PerformItemClick(rowView, n, n);
                return null;
            }
            if (view is RecyclerView recycler)
            {
                if (n < 0 || n >= recycler.ChildCount)
                    return "@" + id + " has no row " + n;
                // A finger's tap: the row's touch listener gets it first, then its click.
                var rowView = recycler.GetChildAt(n);
                if (!Touch(rowView, 0))
                    rowView.PerformClick();
                return null;
            }
            return "@" + id + " is not a list";
        }

        // A press and a lift on the view, the lift dx pixels to the side (0: a tap); true when the view took it.
        static bool Touch(View view, float dx)
        {
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 500, 100, 0));
            return view.DispatchTouchEvent(MotionEvent.Obtain(0, 100, MotionEventActions.Up, 500 + dx, 100, 0));
        }

        // swipe ID [N] left|right: a finger moved across the view (row N of a list, or the Nth view of that id) to that side.
        string Swipe(string id, string rest)
        {
            var view = _screen.Find(id);
            if (view == null)
                return NotShown(id);
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 2)
            {
                // Row N of a list, else (as for tap) the Nth view of that id.
                var rows = view is AdapterView || view is RecyclerView ? Enumerable.Range(0, ((ViewGroup)view).ChildCount).Select(((ViewGroup)view).GetChildAt).ToList() : _screen.FindAll(id);
                if (!int.TryParse(args[0], out var n) || n < 0 || n >= rows.Count)
                    return "@" + id + " has no row " + args[0];
                view = rows[n];
            }
            var side = args[args.Length - 1];
            if (side != "left" && side != "right")
                return "swipe ID [N] left|right";
            // A row's single-child frames (item holders) leave the touch to their content, as a finger's would.
            for (var v = view; v != null; v = v is ViewGroup g && g.ChildCount == 1 ? g.GetChildAt(0) : null)
            {
                if (Touch(v, side == "left" ? -1000 : 1000))
                    return null;
            }
            return "@" + id + " takes no swipe";
        }

        // refresh ID: a finger pulls the view (a list) down; the refresh layout holding it refreshes.
        string Pull(string id)
        {
            var view = _screen.Find(id);
            if (view == null)
                return NotShown(id);
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v is Android.Support.V4.Widget.SwipeRefreshLayout layout)
                {
                    layout.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 500, 100, 0));
                    layout.DispatchTouchEvent(MotionEvent.Obtain(0, 100, MotionEventActions.Up, 500, 600, 0));
                    return null;
                }
            }
            return "@" + id + " takes no pull";
        }

        string Type(string id, string text)
        {
            var view = _screen.Find(id);
            if (view == null)
                return NotShown(id);
            if (!(view is EditText edit))
                return "@" + id + " is not an edit view";
            edit.RequestFocus();
            edit.Text = text;
            return null;
        }

        string Pick(string id, string item)
        {
            var view = _screen.Find(id);
            if (view == null)
                return NotShown(id);
            if (!int.TryParse(item, out var n))
                return "item must be a number";
            switch (view)
            {
                case AdapterView list:
                    if (n < 0 || n >= list.Count)
                        return "@" + id + " has no item " + n;
                    list.SetSelection(n);
                    return null;
                case ViewPager pager:
                    pager.SetCurrentItem(n);
                    return null;
                case Com.Syncfusion.Sfrangeslider.SfRangeSlider slider:
                    // The knob dragged to that value.
                    slider.Value = n;
                    return null;
                default:
                    return "@" + id + " has no items to pick";
            }
        }

        string Menu(string id, string subItem)
        {
            var activity = _phone.Top;
            if (activity == null)
                return "no activity";
            // "home" is the action bar's home button (the drawer's hamburger, or the back arrow).
            var itemId = id == "home" ? Android.Resource.Id.Home : int.TryParse(id, out var number) ? number : _phone.Resources.GetIdentifier(id, "id");
            if (itemId == 0 || !new Instrumentation().PerformMenuItem(activity, itemId))
                return "no menu item @" + id + " on screen";
            if (subItem == null)
                return null;
            // The item's sub-menu drops down; item N of it is chosen.
            var sub = new Instrumentation().GetOptionsMenu(activity)?.FindItem(itemId)?.SubMenu;
            if (sub == null || !int.TryParse(subItem, out var n) || n < 0 || n >= sub.Size())
                return "@" + id + " has no sub-menu item " + subItem;
            activity.OnMenuItemSelected(0, sub.GetItem(n));
            return null;
        }

        // set yyyy-MM-dd or set HH:mm: the wheels of the open dialog's date or time picker turned to that value.
        string Set(string value)
        {
            var dialog = _phone.TopDialog;
            var picker = dialog == null ? null : All(dialog.Window.DecorView).FirstOrDefault(v => v is DatePicker || v is TimePicker);
            if (picker is DatePicker date && DateTime.TryParseExact(value, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var d))
            {
                date.UpdateDate(d.Year, d.Month - 1, d.Day);
                return null;
            }
            if (picker is TimePicker time && TimeSpan.TryParseExact(value, "hh\\:mm", null, out var t))
            {
                var wheels = All(time).OfType<NumberPicker>().ToList();
                if (wheels.Count == 3)
                {
                    wheels[2].Value = t.Hours >= 12 ? 1 : 0;
                    wheels[0].Value = t.Hours % 12 == 0 ? 12 : t.Hours % 12;
                }
                else
                    wheels[0].Value = t.Hours;
                wheels[1].Value = t.Minutes;
                return null;
            }
            return picker == null ? "no date or time picker on screen" : "set yyyy-MM-dd or set HH:mm";
        }

        static IEnumerable<View> All(View view) =>
            new[] { view }.Concat(view is ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => All(g.GetChildAt(i))) : Enumerable.Empty<View>());

        string Back()
        {
            _phone.Back();
            return null;
        }

        // A button that has no id (a dialog's actions made in code) is tapped by its text.
        string PressButton(string text)
        {
            var button = _screen.Buttons().OfType<Button>().FirstOrDefault(b => b.Text == text);
            if (button == null)
                return "no button \"" + text + "\" on screen";
            if (!button.Enabled)
                return "button \"" + text + "\" is disabled";
            button.PerformClick();
            return null;
        }

        // The phone's notifications, in the order they were posted.
        readonly System.Collections.Generic.List<Notification> _notifications = new System.Collections.Generic.List<Notification>();

        // A push message reaches the app's messaging service with its data (one JSON object of keys and values), as
        // the messaging service of the phone hands it on; the notifications it posts are printed.
        string Push(string json)
        {
            var type = _phone.App.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && t.GetMethod("OnMessageReceived").DeclaringType == t);
            if (type == null)
                return "the app has no messaging service";
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
            service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(json)));
            var posted = ((NotificationManager)service.GetSystemService(Android.Content.Context.NotificationService)).Posted.Values.Except(_notifications).ToList();
            _notifications.AddRange(posted);
            return posted.Count == 0 ? "no notification" : string.Join("\n", posted.Select(n => "notification " + _notifications.IndexOf(n) + " \"" + n.Title + "\" \"" + n.Text + "\""));
        }

        // A tap on a notification sends its intent.
        string OpenNotification(int n)
        {
            if (n < 0 || n >= _notifications.Count)
                return "no notification " + n;
            var intent = _notifications[n].ContentIntent;
            _phone.StartActivity(intent.Context, intent.Intent);
            return null;
        }

        string Wait(int ms)
        {
            _phone.Ui.RunFor(ms);
            return null;
        }
    }
}
