/*
 * Shows a weekly Syncfusion SfSchedule in which each hour row stands for one sorting shift, driven
 * by an MvvmCross view model. Bound properties feed setters: HasData builds the schedule,
 * ReloadAppointments refreshes its items, and SortingShiftViewModel opens a ShiftDialog. Each
 * appointment's Subject carries its Guid key into SortingSchedulerCustomAppointments, and the
 * AppointmentLoaded and CellTapped handlers parse it back to find the shift's tasks or run the tap
 * command. Row heights and the column of shift start times need measured sizes, so they are set on
 * the first global layout pass after creation or resume. Moving to another week asks the view
 * model to fetch that week's appointments.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Com.Syncfusion.Schedule;
using Com.Syncfusion.Schedule.Enums;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.SortingGate;
using ObroMex.Core.ViewModels;
using ObroMex.Core.ViewModels.SortingGate.SortingScheduler;
using ObroMex.Droid.CustomControls.Dialogs.SortingGate;
using ObroMex.Droid.Converters;
using ObroMex.Droid.Provaiders;
using ObroMex.Droid.Utiles;
using Calendar = Java.Util.Calendar;

namespace ObroMex.Droid.Views.Frags.SortingGate.SortingScheduler
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = false)]
    [Register(nameof(SortingSchedulerView))]
    public class SortingSchedulerView : BaseFragmentView<SortingSchedulerViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Resolved from the IoC container and cast with "as", so this is null when the registered
        /// IDateTimeProvider is another type; AddAppointments then gives appointments null start
        /// and end times.
        /// </summary>
        private readonly DateTimeProvider _dateTimeProvider = Mvx.IoCProvider.Resolve<IDateTimeProvider> () as DateTimeProvider;

        /// <summary>
        /// First visible date of the week last shown, kept so that a rebuilt schedule opens on the
        /// same week rather than on today.
        /// </summary>
        private Calendar _navigatedWeekOfYear;
        private View _rootView;
        private RelativeLayout _scheduleView;
        private SfSchedule _schedule;
        private ScheduleCustomHeader _scheduleCustomHeader;
        private ShiftDialog _shiftDialog;
        /// <summary>
        /// Makes OnGlobalLayout do its sizing only once; OnResume clears it so the next layout pass
        /// runs it again.
        /// </summary>
        private bool _isLaidOut;
        /// <summary>
        /// Number of shifts, which is also the number of hour rows in the week view.
        /// </summary>
        private int _rows;

        private bool _hasData;
        /// <summary>
        /// Each set to true calls InitScheduler, which creates a new SfSchedule and adds it to the
        /// layout.
        /// </summary>
        public bool HasData
        {
            get => _hasData;
            set
            {
                _hasData = value;
                if(_hasData) InitScheduler();
            }
        }

        private bool _reloadAppointments;
        /// <summary>
        /// A true value replaces the schedule's ItemsSource, so InitScheduler must already have
        /// created _schedule.
        /// </summary>
        public bool ReloadAppointments
        {
            get => _reloadAppointments;
            set
            {
                _reloadAppointments = value;
                if(_reloadAppointments) AddAppointments();
            }
        }

        private ShiftDialogViewModel _sortingShiftViewModel;

        /// <summary>
        /// The dialog opens only for a non-null view model when no dialog exists or the current one
        /// is not showing; a value set while a dialog is open is stored but not shown.
        /// </summary>
        public ShiftDialogViewModel SortingShiftViewModel
        {
            get => _sortingShiftViewModel;
            set
            {
                _sortingShiftViewModel = value;
                if(_sortingShiftViewModel != null && (_shiftDialog == null || !_shiftDialog.IsShow))
                {
                    _shiftDialog = new ShiftDialog{ViewModel = _sortingShiftViewModel};
                    _shiftDialog.Show(FragmentManager.BeginTransaction(), "shiftDialog");
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate attaches the layout's own MvvmCross bindings. The schedule is not
            // built here but later, once HasData turns true.
            _rootView = this.BindingInflate(Resource.Layout.view_scheduler_view, null);

            AppThemeUtil.AddGradientBackGround(_rootView);
            ParentActivity.HideActionBar(false);
            
            // Created before BindViewModel because the binding set targets this header's text
            // views.
            _scheduleCustomHeader = new ScheduleCustomHeader(Context);

            BindViewModel();

            return _rootView;
        }

        private void BindViewModel()
        {
            var set = this.CreateBindingSet<SortingSchedulerView, SortingSchedulerViewModel>();

            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(this).For(v => v.HasData).To(vm => vm.HasData);
            set.Bind(this).For(v => v.ReloadAppointments).To(vm => vm.ReloadAppointments);
            set.Bind(this).For(v => v.SortingShiftViewModel).To(vm => vm.SortingShiftViewModel);

            set.Bind(_scheduleCustomHeader.DateText).To(vm => vm.DateTitle);
            set.Bind(_scheduleCustomHeader.BackToCurrentDateText).To(vm => vm.TextSource["SchedulerBackToCurrentWeek"]);
            // The "back to current week" text shows only while the view model reports that another
            // week is displayed.
            set.Bind(_scheduleCustomHeader.BackToCurrentDateText).For(v => v.Visibility).To(vm => vm.NotInCurrent).WithConversion(new BoolToVisibilityValueConverter());

            set.Apply();
        }

        private void InitScheduler()
        {
            // One hour per shift: 3 shifts give hours 0 to 3, so the view has three rows and row n
            // stands for shift n.
            _rows = ViewModel.SchedulerModel.Shifts.Count;

            // HeaderHeight 0 hides the built-in header, whose place is taken by
            // ScheduleCustomHeader.
            _schedule = new SfSchedule(Context)
            {
                Locale = new Java.Util.Locale(ViewModel.Language2DigitCode),
                ScheduleView = ScheduleView.WeekView,
                HeaderHeight = 0,
                ViewHeaderHeight = 60
            };
            // Restores the week the user navigated to before the schedule was rebuilt.
            if (_navigatedWeekOfYear != null)
                _schedule.MoveToDate = _navigatedWeekOfYear;

            _schedule.ViewHeaderStyle = new ViewHeaderStyle
            {
                DayTextSize = 15,
                DateTextSize = 14,
                DayTextColor = (int)Color.Black,
                DateTextColor = (int)Color.Black,
                BackgroundColor = (int)AppThemeUtil.GetAppColor("#EBEAEB"),
                DateTextStyle = Typeface.CreateFromAsset(Resources.Assets, "Fonts/GuardianSans-Regular.otf"),
                DayTextStyle = Typeface.CreateFromAsset(Resources.Assets, "Fonts/GuardianSans-Light.otf")
            };

            // Hour labels are transparent; AddShiftsTimeLayout draws shift start times over that
            // column instead.
            _schedule.WeekViewSettings = new WeekViewSettings
            {
                WorkStartHour = 0,
                WorkEndHour = _rows,
                StartHour = 0,
                EndHour = _rows,
                TimeSlotBorderColor = (int)Color.LightGray,
                VerticalLineColor = (int)Color.LightGray,
                TimeSlotBorderStrokeWidth = 2,
                VerticalLineStrokeWidth = 2,
                WeekLabelSettings = new WeekLabelSettings
                {
                    TimeFormat = "HH mm",
                    TimeLabelColor = (int)Color.Transparent
                }
            };

            _schedule.FirstDayOfWeek = ViewModel.FirstDayOfWeek;

            // Handlers are attached before the items are set, so AppointmentLoaded is in place
            // when the appointments are first drawn.
            RegisterEvents();

            AddAppointments();

            var linearLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new ViewGroup.LayoutParams(-1, -1)
            };
            linearLayout.AddView(_scheduleCustomHeader.HeaderLayout);
            linearLayout.AddView(_schedule);

            _scheduleView = _rootView.FindViewById<RelativeLayout>(Resource.Id.layoutSchdulerView);
            _scheduleView.AddView(linearLayout);
            // Row heights depend on MeasuredHeight, which is only known after layout, so sizing
            // waits for OnGlobalLayout.
            _scheduleView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }
        /// <summary>
        /// Splits the schedule's measured height, minus the day header, evenly across the shift
        /// rows, converts it from pixels to density units and takes 2 off for the border strokes.
        /// For example, 1260 px of height, a 60 header, 4 rows and density 3 give (1200 / 4) / 3 -
        /// 2 = 98. A week with no shifts splits it as for one row, so the height stays finite.
        /// </summary>
        private void UpdateTimeInterValHeight(double density) => _schedule.TimeIntervalHeight = ((_schedule.MeasuredHeight - _schedule.ViewHeaderHeight) / Math.Max(_rows, 1)) / density - 2;
        /// <summary>
        /// Overlays a vertical column with one start-time label per shift. The WeightSum equals the
        /// shift count and each label has weight 1, so the labels split the column evenly, one per
        /// hour row.
        /// </summary>
        private void AddShiftsTimeLayout(double density)
        {
            var headerHeight = (int)Resources.GetDimension(Resource.Dimension.schedular_header_height);
            // Only ViewHeaderHeight is divided by density: a 1260 px schedule, header 60, density
            // 3 and a 100 px header dimension give 1260 - 20 - 2 - 100 = 1138.
            var height = (int)(_schedule.MeasuredHeight - _schedule.ViewHeaderHeight / density - 2 - headerHeight);

            var shiftTimelayoutParams = new LinearLayout.LayoutParams(-2, height);
            var shiftTimeLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = shiftTimelayoutParams
            };

            // Puts the column below the custom header and the day header, 8 further down; for
            // example a 60 day header and a 120 px custom header give Y = 188.
            var viewY = 8 + _schedule.ViewHeaderHeight + _scheduleCustomHeader.HeaderLayout.Height;
            shiftTimeLayout.SetY((float)viewY);

            shiftTimeLayout.WeightSum = ViewModel.SchedulerModel.Shifts.Count;

            var layoutParams = new LinearLayout.LayoutParams(-2, -2, 1);
            foreach (var shift in ViewModel.SchedulerModel.Shifts)
            {
                var shiftText = new TextView(Context)
                {
                    Text = shift.StartTime.ToString("hh\\:mm"),
                    TextSize = 10
                };
                shiftText.SetTextColor(AppThemeUtil.GetAppColor("#053040"));
                shiftText.LayoutParameters = layoutParams;
                shiftText.Gravity = GravityFlags.Top;
                shiftText.SetPadding(25, 0, 0, 0);
                shiftTimeLayout.AddView(shiftText);
            }

            _scheduleView.AddView(shiftTimeLayout);
        }

        /// <summary>
        /// Each -= before += keeps a single subscription per handler even when this runs again on
        /// the same object, as for the header text that outlives rebuilt schedules.
        /// </summary>
        private void RegisterEvents()
        {
            _schedule.VisibleDatesChanged -= ScheduleVisibleDatesChanged;
            _schedule.VisibleDatesChanged += ScheduleVisibleDatesChanged;

            _schedule.AppointmentLoaded -= ScheduleAppointmentLoaded;
            _schedule.AppointmentLoaded += ScheduleAppointmentLoaded;

            _scheduleCustomHeader.BackToCurrentDateText.Click -= ScheduleCustomHeaderBackToCurrentDateOnClick;
            _scheduleCustomHeader.BackToCurrentDateText.Click += ScheduleCustomHeaderBackToCurrentDateOnClick;

            _schedule.CellTapped -= ScheduleWeeklyAppointmentTapped;
            _schedule.CellTapped += ScheduleWeeklyAppointmentTapped;
        }

        /// <summary>
        /// Builds a fresh collection each call. Subject holds the dictionary key as a string so the
        /// load and tap handlers can parse it back into a Guid.
        /// </summary>
        private void AddAppointments()
        {
            var _appointments = new ObservableCollection<ScheduleAppointment>();

            foreach (var customAppointment in ViewModel.SortingSchedulerCustomAppointments)
            {
                var appointment = new ScheduleAppointment
                {
                    StartTime = _dateTimeProvider?.GetCalendar(customAppointment.Value.StartTime),
                    EndTime = _dateTimeProvider?.GetCalendar(customAppointment.Value.EndTime),
                    Subject = customAppointment.Key.ToString()
                };
                _appointments.Add(appointment);
            }

            _schedule.ItemsSource = _appointments;
        }

        /// <summary>
        /// Uses the first visible date as a date inside the new week and awaits the view model's
        /// fetch for that week; with no visible dates nothing is fetched.
        /// </summary>
        private async void ScheduleVisibleDatesChanged(object sender, VisibleDatesChangedEventArgs e)
        {
            _navigatedWeekOfYear = e.VisibleDates?.FirstOrDefault();
            if (_navigatedWeekOfYear != null)
            {
                var dateInSelectedWeek = _dateTimeProvider.GetDateTimeFromCalender(_navigatedWeekOfYear);
                await ViewModel.GetWeeklyAppointmentsByDate(dateInSelectedWeek);
            }
        }

        /// <summary>
        /// Builds each appointment's view: an empty row, a 30 px spacer, then rows of task icons
        /// two per line. Returns without setting e.View when the Subject is not a Guid key in the
        /// dictionary, so the schedule keeps its default drawing.
        /// </summary>
        private void ScheduleAppointmentLoaded(object sender, AppointmentLoadedEventArgs e)
        {
            if (e.Appointment == null)
                return;

            var parseResult = Guid.TryParse(e.Appointment.Subject, out var appointmentId)
                              && ViewModel.SortingSchedulerCustomAppointments.ContainsKey(appointmentId);

            // The marker only appears in the console log line below.
            var missing = parseResult ? "" : "(Missing)";

            Console.WriteLine($"Appointment Loading... {missing} Key => {appointmentId}");

            if (!parseResult)
                return;

            var customAppointment = ViewModel.SortingSchedulerCustomAppointments[appointmentId];

            var tasks = customAppointment?.SortingTasks;

            var appointmentViewLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical
            };

            var appointmentLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal
            };

            appointmentViewLayout.AddView(appointmentLayout);

            var imageSizeDp = (int)Resources.GetDimension(Resource.Dimension.appointment_image_size_dp);
            var imageLayoutParam = new RelativeLayout.LayoutParams(imageSizeDp, imageSizeDp);

            // Caps the icons at MaxTasksInAppointment: 5 tasks with a maximum of 4 give 4 icons in
            // two rows, and 3 tasks give rows of 2 and 1. With null tasks the count is null, "i <
            // null" is false and the loop adds no rows.
            var bottomImagesCount = tasks?.Take(ViewModel.MaxTasksInAppointment).Count();

            appointmentViewLayout.AddView(new LinearLayout(Context)
                                          {
                                              Orientation = Orientation.Horizontal,
                                              LayoutParameters = new LinearLayout.LayoutParams(-2, 30)
                                          });

            LinearLayout bottomImagesLayout = null;

            for (var i = 0; i < bottomImagesCount; i++)
            {
                //Two images per line
                if (i % 2 == 0)
                {
                    bottomImagesLayout = new LinearLayout(Context)
                    {
                        Orientation = Orientation.Horizontal
                    };

                    bottomImagesLayout.SetGravity(GravityFlags.Center);
                    appointmentViewLayout.AddView(bottomImagesLayout);
                }

                var task = tasks.GetItemInIndex(i);
                // A null item leaves a gap in its row rather than shifting later icons forward.
                if (task != null)
                {
                    var dragImage = new ImageView(Context);

                    dragImage.SetImageResource(AppThemeUtil.GetIconIdentifier(task.IconName));
                    dragImage.SetColorFilter(AppThemeUtil.GetAppColor(task.TintColor));
                    bottomImagesLayout?.AddView(dragImage, imageLayoutParam);
                }
            }

            SetSelectionOnCurrentAppointment(ViewModel.SortingSchedulerCustomAppointments[appointmentId], appointmentViewLayout);

            e.View = appointmentViewLayout;
        }

        /// <summary>
        /// When the view model reports the shift's start and end as the current appointment, the
        /// layout's background becomes a bordered drawable; otherwise no background is set.
        /// </summary>
        private void SetSelectionOnCurrentAppointment(SortingSchedulerCustomAppointment customAppointment,
                                                      LinearLayout appointmentViewLayout)
        {
            if (ViewModel.IfCurrentAppointment(customAppointment.ShiftStartDateTime, customAppointment.ShiftEndDateTime))
            {
                var layerDrawable = AppThemeUtil.GetBorders(AppThemeUtil.GetAppColor("#EBEAEB"),
                                                     Color.Transparent, Color.Transparent, Color.Transparent, Color.Red, 3, 3, 3, 4);

                appointmentViewLayout.Background = layerDrawable;
            }
        }

        /// <summary>
        /// Resets the view model's date first, then moves the schedule to today and remembers today
        /// for later rebuilds.
        /// </summary>
        private void ScheduleCustomHeaderBackToCurrentDateOnClick(object sender, System.EventArgs e)
        {
			ViewModel.ResetDate();
            _navigatedWeekOfYear = Calendar.Instance;
            _schedule.MoveToDate = _navigatedWeekOfYear;
        }

        /// <summary>
        /// Ignores taps before data has loaded, on empty cells, and on subjects that are not Guids.
        /// The Guid is passed to the command without checking the dictionary.
        /// </summary>
        private void ScheduleWeeklyAppointmentTapped(object sender, CellTappedEventArgs e)
        {
            var appintment = e?.ScheduleAppointment;
            if (!HasData || appintment == null || !Guid.TryParse(e.ScheduleAppointment.Subject, out var appointmentId))
                return;

            ViewModel.ClickOnCellCommand.Execute(appointmentId);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Lets the next layout pass size the rows again and add a shift-time column.
            _isLaidOut = false;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            //Unregister from events to prevent memory leaks
            if (_schedule != null)
            {
                _schedule.VisibleDatesChanged -= ScheduleVisibleDatesChanged;
                _schedule.AppointmentLoaded -= ScheduleAppointmentLoaded;
                _schedule.CellTapped -= ScheduleWeeklyAppointmentTapped;
            }
        }

        /// <summary>
        /// Runs its work on the first pass only: adding the shift-time column itself causes another
        /// layout pass, and without the flag each pass would add one more column.
        /// </summary>
        public void OnGlobalLayout()
        {
            if (_isLaidOut)
                return;

            var density = AppThemeUtil.GetDeviceDensityValue(Context);
            UpdateTimeInterValHeight(density);
            AddShiftsTimeLayout(density);

            _isLaidOut = true;
        }
    }
}
