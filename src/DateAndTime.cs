using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace MiriDor.Calendar
{
    /// <summary>
    /// Helpers modelled on the Visual Basic date functions, always reading the culture of the
    /// calling thread rather than a fixed one.
    /// </summary>
    public static class DateAndTime
    {
        private static System.Globalization.Calendar CurrentCalendar
        {
            get
            {
                return Thread.CurrentThread.CurrentCulture.Calendar;
            }
        }
        #region - Date and time functions in Visual Basic -

        internal static DateTimeFormatInfo GetDateTimeFormatInfo()
        {
            return Thread.CurrentThread.CurrentCulture.DateTimeFormat;
        }
        internal static CultureInfo GetCultureInfo()
        {
            return Thread.CurrentThread.CurrentCulture;
        }
        // Summary:
        //     Returns an integer representing the day of the week.
        //
        // Parameters:
        //   DateValue:
        //     Required. Date value from which you want to find the day of the week.
        //
        //   FirstDayOfWeekValue:
        //     Optional. Day of the week considered first day of week. Default is FirstDayOfWeek.Monday.
        //
        // Returns:
        //     An integer representing the day of the week.
        public static int Weekday(DateTime dateValue)
        {
            return Weekday(dateValue, FirstDayOfWeek.Monday);
        }
        public static int Weekday(DateTime dateValue, FirstDayOfWeek dayOfWeek)
        {
            if (dayOfWeek == FirstDayOfWeek.System)
            {
                // DayOfWeek counts Sunday as 0, while FirstDayOfWeek counts Sunday as 1 and
                // reserves 0 for System, hence the +1.
                dayOfWeek = (FirstDayOfWeek)((int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek + 1);
            }
            else if (dayOfWeek < FirstDayOfWeek.Sunday || dayOfWeek > FirstDayOfWeek.Saturday)
            {
                throw new ArgumentException("InvalidValue DayOfWeek");
            }
            // Adding 7 before the modulo keeps the operand positive. For example, a Sunday (0)
            // with Monday (2) first gives (0 + 1 - 2 + 7) % 7 + 1 = 7, so Sunday is the last day
            // of the week.
            return ((int)CurrentCalendar.GetDayOfWeek(dateValue) + 1 - (int)dayOfWeek + 7) % 7 + 1;
        }
        // Summary:
        //     Returns the current date and time.
        //
        // Returns:
        //     The current date and time according to your computer's system date and time.
        public static DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }
        // Summary:
        //     Returns the name of the specified month.
        //
        // Parameters:
        //   Month:
        //     Integer from 1 to 13 identifying the month whose name is to be returned.
        //     Usually 1 to 12. Can be 13 in some calendars.
        //
        //   Abbreviate:
        //     Optional. Boolean value that indicates if the month name is to be abbreviated.
        //     If omitted, the default is False, which means the month name is not abbreviated.
        //
        // Returns:
        //     Returns a string containing the name of the specified month.
        public static string MonthName(int month)
        {
            return MonthName(month, false);
        }
        /// <summary>
        /// Month 13 exists only in calendars with a thirteenth month. In a twelve-month culture its
        /// name is empty, which is rejected below.
        /// </summary>
        public static string MonthName(int month, bool abbreviate)
        {
            if (month < 0 || month > 13)
            {
                throw new ArgumentException("Argument Invalid Value Month");
            }

            // Zero is accepted and yields an empty string instead of an exception.
            if (month == 0)
                return string.Empty;

            string monthName = abbreviate ? GetDateTimeFormatInfo().GetAbbreviatedMonthName(month) : GetDateTimeFormatInfo().GetMonthName(month);

            if (monthName.Length != 0)
                return monthName;

            throw new ArgumentException("Invalid Value Month");
        }
        // Summary:
        //     Returns a string containing the name of the specified weekday.
        //
        // Parameters:
        //   Weekday:
        //     Required. An integer from 1 through 7. The integer evaluates to the weekday
        //     for which you are retrieving the name.
        //
        //   Abbreviate:
        //     Optional. Boolean value that indicates if the weekday name is to be abbreviated.
        //     If omitted, the default is false, which means the weekday name is not abbreviated.
        //
        //   FirstDayOfWeekValue:
        //     Optional. Constant indicating the first day of the week.
        //
        // Returns:
        //     Returns a String containing the name of the specified weekday.
        public static string WeekdayName(int weekday)
        {
            return WeekdayName(weekday, false, FirstDayOfWeek.Monday);
        }
        public static string WeekdayName(int weekday, bool abbreviate)
        {
            return WeekdayName(weekday, abbreviate, FirstDayOfWeek.Monday);
        }
        public static string WeekdayName(int weekday, bool abbreviate, FirstDayOfWeek firstDayOfWeekValue)
        {
            string retValue = string.Empty;

            if (weekday < 1 || weekday > 7)
            {
                throw new ArgumentException("Argument Invalid Value Weekday");
            }

            // The range starts at System (0) here, unlike Weekday, so System is accepted and
            // resolved below.
            if (firstDayOfWeekValue < FirstDayOfWeek.System | firstDayOfWeekValue > FirstDayOfWeek.Saturday)
            {
                throw new ArgumentException("Argument Invalid Value FirstDayOfWeekValue");
            }

            DateTimeFormatInfo formatInfo = (DateTimeFormatInfo)GetCultureInfo().GetFormat(typeof(DateTimeFormatInfo));

            if (firstDayOfWeekValue == FirstDayOfWeek.System)
                firstDayOfWeekValue = (FirstDayOfWeek)((int)formatInfo.FirstDayOfWeek + 1);

            try
            {
                // The weekday number 1..7 is shifted by the first day of the week and wrapped to
                // DayOfWeek 0..6. For example, weekday 1 with Monday (2) first gives (1 + 2 - 2) %
                // 7 = 1, which is Monday.
                retValue = abbreviate ? formatInfo.GetAbbreviatedDayName((DayOfWeek)((weekday + (int)firstDayOfWeekValue - 2) % 7)) : formatInfo.GetDayName((DayOfWeek)((weekday + (int)firstDayOfWeekValue - 2) % 7));

                if (retValue.Length == 0)
                {
                    throw new ArgumentException("Argument Invalid Value Weekday");
                }
            }
            catch (Exception)
            {
            }

            return retValue;
        }
        #endregion
        /// <summary>
        /// The match is exact against full month names of the current culture. The result is
        /// zero-based, and -1 means not found.
        /// </summary>
        public static int GetMonthId(string name)
        {
            return DateTimeFormatInfo.CurrentInfo.MonthNames.ToList().IndexOf(name);
        }
        public static int GetDayYear(int year)
        {
            return CurrentCalendar.GetDaysInYear(year);
        }
        public static string Month(int monthNumber)
        {
            return Month(monthNumber, false);
        }
        /// <summary>
        /// Unlike MonthName, only 1..12 is allowed, so a thirteenth month is never returned.
        /// </summary>
        public static string Month(int monthNumber, bool abbreviate)
        {
            DateTimeFormatInfo formatInfo = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
            if (monthNumber < 1 || monthNumber > 12)
            {
                throw new ArgumentException("Wrong number month");
            }
            if (abbreviate == false)
            {
                return formatInfo.GetMonthName(monthNumber);

            }
            return formatInfo.GetAbbreviatedMonthName(monthNumber);
        }
    }
}
