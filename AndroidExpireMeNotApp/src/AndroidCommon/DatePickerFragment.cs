using System;

using Android.App;
using Android.OS;

namespace AndroidCommon
{
    /// <summary>
    /// A date picker on today's date; the date the user sets goes to the action.
    /// </summary>
    public class DatePickerFragment : DialogFragment
    {
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        private int titleId;
        private Action<DateTime> onDateSelected;

        public static DatePickerFragment NewInstance(int titleId, Action<DateTime> onDateSelected)
        {
            return new DatePickerFragment { titleId = titleId, onDateSelected = onDateSelected };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime today = DateTime.Today;
            // The picker counts months from 0.
            DatePickerDialog dialog = new DatePickerDialog(Activity, (sender, e) => onDateSelected(e.Date), today.Year, today.Month - 1, today.Day);
            dialog.SetTitle(titleId);
            return dialog;
        }
    }
}
