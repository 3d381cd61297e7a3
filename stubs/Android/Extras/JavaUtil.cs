// Stand-in for Mono.Android's Java.Util and Java.Text: locale, calendar, date and date formatting over .NET.
using System;
using System.Globalization;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        private static Locale sDefault;

        public Locale(string language)
        {
            Language = (language ?? "").ToLowerInvariant();
        }

        public string Language { get; }

        /// <summary>
        /// Starts as the system's language (English when the system names none); the app may set it, and null
        /// (for a new device start) goes back to the system's.
        /// </summary>
        public static Locale Default
        {
            get
            {
                if (sDefault == null)
                {
                    var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                    sDefault = new Locale(language == "iv" ? "en" : language);
                }
                return sDefault;
            }
            set
            {
                sDefault = value;
            }
        }

        public override string ToString()
        {
            return Language;
        }
    }

    public enum CalendarField
    {
        Year = 1
    }

    public class Calendar : Java.Lang.Object
    {
        private readonly DateTime mTime = DateTime.Now;

        public static Calendar Instance => new Calendar();

        public int Get(CalendarField field)
        {
            return field == CalendarField.Year ? mTime.Year : throw new ArgumentOutOfRangeException(nameof(field));
        }
    }

    public class Date : Java.Lang.Object
    {
        public Date()
        {
            Time = DateTime.Now;
        }

        internal DateTime Time { get; }
    }
}

namespace Java.Text
{
    /// <summary>
    /// Formats with the pattern as .NET reads it; the letters y, M, d, H, m and s mean the same in both.
    /// </summary>
    public class SimpleDateFormat : Java.Lang.Object
    {
        private readonly string mPattern;

        public SimpleDateFormat(string pattern)
        {
            mPattern = pattern;
        }

        public string Format(Java.Util.Date date)
        {
            return date.Time.ToString(mPattern, CultureInfo.InvariantCulture);
        }
    }
}
