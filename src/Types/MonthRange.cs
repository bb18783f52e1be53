/*
 * Totals the working hours of one month from a given date onward, using a CalendarData owner to
 * classify each day. The constructor sets Start to the date's midnight and End to the month's last
 * day. It then runs Initialize to sum GetLaborTime over the work days in between, and finally
 * trims the first day by the hours before the given time of day.
 */
using System;
using System.ComponentModel;

namespace MiriDor.Calendar.Types
{
	public class MonthRange
    {
		[Description("Месяц, Integer")]
		[RefreshProperties(RefreshProperties.All)]
		public int Month { private set; get; }

		[Description("Год, Integer")]
		[RefreshProperties(RefreshProperties.All)]
		public int Year { private set; get; }
		public DateTime End { private set; get; }
		public DateTime Start { private set; get; }
		public bool IsInitialized { private set; get; }

		private DateTime nextDate;
		public DateTime NextDate()
        {
			return nextDate;
        }

		public decimal LaborTime { private set; get; }

		private readonly CalendarData calendar;

		private PropertyChangedEventHandler onPropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			onPropertyChanged?.Invoke(this, e);
		}
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				onPropertyChanged += value;
			}
			remove
			{
				onPropertyChanged -= value;
			}
		}

		public MonthRange(DateTime date, CalendarData owner)
        {
			calendar = owner;

			Month = date.Month;
			Year = date.Year;

			Start = date.Date;
			End = new DateTime(Year, Month, DateTime.DaysInMonth(Year, Month));

			Initialize();
			// On the first day only the hours after the given time of day count.
			ScheduleDay first = calendar.GetScheduleDay(date);
			// If the first day has 8 hours and GetRemainerLaborTime returns 6, LaborTime drops by
			// 2.
			LaborTime -= first.GetLaborTime - first.GetRemainerLaborTime((decimal)date.TimeOfDay.TotalHours);
		}

		private void Initialize()
        {
			nextDate = new DateTime(Start.Ticks); 

			// The loop stops on the first day after End, so NextDate() then returns the first day
			// of the following month.
			while (nextDate <= End)
			{
				ScheduleDay day = calendar.GetScheduleDay(nextDate);
				if (day.IsWorkDay)
				{
					LaborTime += day.GetLaborTime;
				}
				nextDate = nextDate.AddDays(1);
			}
			IsInitialized = true;
		}

		[Description("Дата месяц, строка")]
		[RefreshProperties(RefreshProperties.All)]
		public override string ToString()
		{
			return string.Format("{0} {1}", DateAndTime.MonthName(Month), (Year).ToString());
		}

		public static string Key(DateTime date)
        {
			return string.Format("{0}.{1}", DateAndTime.MonthName(date.Month), date.Year.ToString());
		}
    }
}
