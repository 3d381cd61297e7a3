using System;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Widget;
using docxresumecreator.Constants;

namespace docxresumecreator.Utilities
{
    /// <summary>
    /// A date picker dialog for a date field: it opens on the field's date (today when the field
    /// holds none) and writes the chosen date into the field as Constant.DD_MM_YYYY.
    /// </summary>
    public class DatePickerFragment : AndroidX.Fragment.App.DialogFragment
    {
        private EditText mDateView;

        public void SetDateView(EditText dateView)
        {
            mDateView = dateView;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime date;
            if (!DateTime.TryParseExact(mDateView.Text, Constant.DD_MM_YYYY, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                date = DateTime.Today;
            }
            return new DatePickerDialog(Activity, OnDateSet, date.Year, date.Month - 1, date.Day);
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Setting the text fires AfterTextChanged, which the screens use to mark their data as changed.
            mDateView.Text = e.Date.ToString(Constant.DD_MM_YYYY, CultureInfo.InvariantCulture);
        }
    }
}
