using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace ObroMex.Droid.CustomControls.DateTime
{
    /// <summary>
    /// Date picker dialog limited to the optional MinDate and MaxDate. Set both before Show; they
    /// are handed to the picker when the dialog is created.
    /// </summary>
    public class CustomDatePickerDialog : DatePickerDialog
    {
        public CustomDatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth)
            : base(context, listener, year, month, dayOfMonth)
        {
        }

        public System.DateTime? MinDate { get; set; }

        public System.DateTime? MaxDate { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The picker takes its limits as milliseconds since 1970 (UTC).
            if (MinDate.HasValue)
            {
                DatePicker.MinDate = ToJavaTime(MinDate.Value);
            }
            if (MaxDate.HasValue)
            {
                DatePicker.MaxDate = ToJavaTime(MaxDate.Value);
            }
        }

        private static long ToJavaTime(System.DateTime date)
        {
            return new DateTimeOffset(date).ToUnixTimeMilliseconds();
        }
    }
}
