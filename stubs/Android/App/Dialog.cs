// Stand-in for the Android platform's dialogs (Android.App): a dialog holds its window and content; Show and
// Dismiss go through the device host.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }
}

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool _created;
        Window _window;

        public Dialog(Context context) : this(context, 0)
        {
        }

        /// <summary>
        /// The theme resource id is ignored here, so every dialog looks the same whatever theme is
        /// passed; Android applies the theme to the dialog's context.
        /// </summary>
        public Dialog(Context context, int themeResId)
        {
            Context = context;
        }

        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; private set; }
        public Window Window => _window ??= new Window(Context);
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; } = true;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public void SetContentView(View view) => Window.SetContentView(view);
        public void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, Window.ContentParent, false));
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public virtual void SetTitle(string title) => Title = title;
        public string Title { get; private set; }

        public void Create()
        {
            if (_created)
                return;
            _created = true;
            OnCreate(null);
        }

        public virtual void Show()
        {
            if (IsShowing)
                return;
            Create();
            OnStart();
            IsShowing = true;
            Window.DecorView.DispatchAttached();
            Application.Host?.ShowDialog(this, true);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            Window.DecorView.DispatchDetached();
            OnStop();
            Application.Host?.ShowDialog(this, false);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (Cancelable)
                Cancel();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;

        View _customView;
        readonly LinearLayout _panel;
        readonly TextView _title;
        readonly TextView _message;

        protected AlertDialog(Context context) : this(context, 0)
        {
        }

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
            _panel = new LinearLayout(context) { Orientation = Orientation.Vertical };
            _title = new TextView(context) { Id = Android.Resource.Id.Title, Visibility = ViewStates.Gone };
            _message = new TextView(context) { Id = Android.Resource.Id.Message, Visibility = ViewStates.Gone };
            _panel.AddView(_title);
            _panel.AddView(_message);
            SetContentView(_panel);
        }

        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void SetTitle(string title)
        {
            base.SetTitle(title);
            _title.Text = title;
            _title.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetMessage(string message)
        {
            _message.Text = message;
            _message.Visibility = string.IsNullOrEmpty(message) ? ViewStates.Gone : ViewStates.Visible;
        }

        public virtual void SetView(View view)
        {
            if (_customView != null)
                _panel.RemoveView(_customView);
            _customView = view;
            if (view != null)
                _panel.AddView(view, 2);
        }

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(ButtonPositive, text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(ButtonNegative, text, handler);

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            // Any value other than ButtonPositive lands on Button2 here. On Android the neutral
            // button has its own Button3.
            var id = whichButton == ButtonPositive ? Android.Resource.Id.Button1 : Android.Resource.Id.Button2;
            var button = _panel.FindViewById<Button>(id);
            if (button == null)
                _panel.AddView(button = new Button(Context) { Id = id });
            button.Text = text;
            // Each call for the same button adds one more click handler in this stub, so earlier
            // handlers still run. On Android the new listener replaces the old one.
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            bool _cancelable = true;

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _cancelable = cancelable;
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                dialog.SetCancelable(_cancelable);
                return dialog;
            }
        }
    }

    public class TimePickerDialog : AlertDialog, TimePicker.IOnTimeChangedListener
    {
        readonly IOnTimeSetListener _listener;
        readonly EventHandler<TimeSetEventArgs> _callBack;
        readonly TimePicker _picker;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : this(context, 0, callBack, hourOfDay, minute, is24HourView)
        {
        }

        public TimePickerDialog(Context context, int theme, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : this(context, theme, (IOnTimeSetListener)null, hourOfDay, minute, is24HourView)
        {
            _callBack = callBack;
        }

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : this(context, 0, listener, hourOfDay, minute, is24HourView)
        {
        }

        public TimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context, themeResId)
        {
            _listener = listener;
            _picker = new TimePicker(context, is24HourView);
            _picker.UpdateTime(hourOfDay, minute);
            _picker.SetOnTimeChangedListener(this);
            SetView(_picker);
            // The button labels are fixed English text here. Android uses its localized OK and
            // Cancel strings.
            SetButton(ButtonPositive, "OK", (s, e) =>
            {
                _listener?.OnTimeSet(_picker, _picker.Hour, _picker.Minute);
                _callBack?.Invoke(this, new TimeSetEventArgs(_picker.Hour, _picker.Minute));
            });
            SetButton(ButtonNegative, "Cancel", null);
        }

        protected TimePickerDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour) => _picker.UpdateTime(hourOfDay, minuteOfHour);

        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly IOnDateSetListener _listener;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            _listener = listener;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            SetView(DatePicker);
            SetButton(ButtonPositive, "OK", (s, e) => _listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            SetButton(ButtonNegative, "Cancel", null);
        }

        protected DatePickerDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DatePicker DatePicker { get; }

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }
}
