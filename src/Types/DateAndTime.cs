/*
 * Looks up culture-dependent date values, reading the current thread's culture on every call so
 * that results follow whatever culture the thread holds at that moment. Weekday numbering, month
 * and weekday names, month-name-to-index lookup and days per year all come from the culture's
 * DateTimeFormatInfo or Calendar. The shorter overloads fill in FirstDayOfWeek.Monday or no
 * abbreviation and then delegate to the full overloads.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace MiriDor.Calendar.Types
{
	public static class DateAndTime
	{
		/// <summary>
		/// This is re-read on each access, so a culture change on the thread affects the next call.
		/// </summary>
		private static System.Globalization.Calendar CurrentCalendar
		{
			get
			{
				return Thread.CurrentThread.CurrentCulture.Calendar;
			}
		}

		internal static DateTimeFormatInfo GetDateTimeFormatInfo()
        {
			return Thread.CurrentThread.CurrentCulture.DateTimeFormat;
        }

		internal static CultureInfo GetCultureInfo()
        {
			return Thread.CurrentThread.CurrentCulture;
        }


		public static int Weekday(DateTime dateValue)
		{
			return DateAndTime.Weekday(dateValue, FirstDayOfWeek.Monday);
		}
		public static int Weekday(DateTime dateValue, FirstDayOfWeek dayOfWeek)
		{
			if (dayOfWeek == FirstDayOfWeek.DefaultFirstDay)
            {
				// DefaultFirstDay becomes the culture's first weekday, cast as its DayOfWeek value
				// plus one. Any other value outside the DefaultFirstDay to System range throws.
				dayOfWeek = (FirstDayOfWeek)((int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek + 1);
			}
            else if (dayOfWeek < FirstDayOfWeek.DefaultFirstDay || dayOfWeek > FirstDayOfWeek.System)
            {
				throw new ArgumentException("InvalidValue DayOfWeek");
            }
			// This shifts the calendar's DayOfWeek (Sunday is 0) so that the chosen first day
			// counts as 1, and the +7 keeps the sum non-negative before the modulo. With an enum
			// value of 2, a Wednesday (3) gives (3+1-2+7)%7+1 = 3.
			return ((int)DateAndTime.CurrentCalendar.GetDayOfWeek(dateValue) + 1 - (int)dayOfWeek + 7) % 7 + 1;
		}

		public static DateTime Now
		{
			get
			{
				return DateTime.Now;
			}
		}
		public static string MonthName(int month)
		{
			return DateAndTime.MonthName(month, false);
		}
		public static string MonthName(int month, bool abbreviate)
		{
			// 0 returns an empty string. DateTimeFormatInfo accepts 13 for thirteen-month
			// calendars, but in a twelve-month culture that name is empty and the check below
			// throws.
			if (month < 0 || month > 13)
            {
				throw new ArgumentException("Argument Invalid Value Month");
			}
			if (month == 0)
			{
				return string.Empty;
			}

			string monthName = abbreviate
				? DateAndTime.GetDateTimeFormatInfo().GetAbbreviatedMonthName(month)
				: DateAndTime.GetDateTimeFormatInfo().GetMonthName(month);

			if (monthName.Length == 0)
            {
				throw new ArgumentException("Invalid Value Month");
            }

			return monthName;
		}

		public static string WeekdayName(int weekday)
		{
			return DateAndTime.WeekdayName(weekday, false, FirstDayOfWeek.Monday);
		}
		public static string WeekdayName(int weekday, bool abbreviate)
		{
			return DateAndTime.WeekdayName(weekday, abbreviate, FirstDayOfWeek.Monday);
		}
		public static string WeekdayName(int weekday, bool abbreviate, FirstDayOfWeek firstDayOfWeekValue)
		{
			string result = string.Empty;

			if (weekday < 1 || weekday > 7)
			{
				throw new ArgumentException("Argument Invalid Value Weekday");
			}

			if (firstDayOfWeekValue < FirstDayOfWeek.DefaultFirstDay || firstDayOfWeekValue > FirstDayOfWeek.System)
			{
				throw new ArgumentException("Argument Invalid Value FirstDayOfWeekValue");
			}

			var dateTimeFormatInfo = (DateTimeFormatInfo)DateAndTime.GetCultureInfo().GetFormat(typeof(DateTimeFormatInfo));

			if (dateTimeFormatInfo == null)
			{
				return string.Empty;
			}

			if (firstDayOfWeekValue == FirstDayOfWeek.DefaultFirstDay)
			{
				firstDayOfWeekValue = (FirstDayOfWeek)((int)dateTimeFormatInfo.FirstDayOfWeek + 1);
			}

			// Every exception raised here is caught, including the one for an empty name, so
			// result is returned as it stands: an empty string when no name was found.
			try
			{
				// With a first-day value of 2, weekday 1 maps to (1+2-2)%7 = 1, which is Monday,
				// and weekday 7 maps to 0, which is Sunday.
				result = abbreviate
					? dateTimeFormatInfo.GetAbbreviatedDayName((DayOfWeek)((weekday + (int)firstDayOfWeekValue - 2) % 7))
					: dateTimeFormatInfo.GetDayName((DayOfWeek)((weekday + (int)firstDayOfWeekValue - 2) % 7));

				if (result.Length == 0)
                {
					throw new ArgumentException("Argument Invalid Value Weekday");
                }
			}
			catch (Exception) 
			{
			}

			return result;
		}

		public static int GetMonthId(string name)
        {
			// This is an exact, case-sensitive match. The index is zero-based, so January gives 0,
			// and an absent name gives -1.
			return DateTimeFormatInfo.CurrentInfo.MonthNames.ToList().IndexOf(name);
		}

		public static int GetDayYear(int year)
		{
			return DateAndTime.CurrentCalendar.GetDaysInYear(year);
		}

		public static string Month(int monthNumber)
		{
			return Month(monthNumber, false);
		}

		public static string Month(int monthNumber, bool abbreviate)
		{
			DateTimeFormatInfo dateTimeFormatInfo = Thread.CurrentThread.CurrentCulture.DateTimeFormat;

			// Unlike MonthName, only 1 to 12 pass here.
			if (monthNumber < 1 || monthNumber > 12)
			{
				throw new ArgumentException("Wrong number month");
			}

			if (!abbreviate)
			{
				return dateTimeFormatInfo.GetMonthName(monthNumber);
			}
			return dateTimeFormatInfo.GetAbbreviatedMonthName(monthNumber);
		}
	}
}
