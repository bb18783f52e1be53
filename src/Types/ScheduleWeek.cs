/*
 * Keeps a week of ScheduleDay objects in a seven-slot array indexed like DayOfWeek, with Sunday at
 * 0 and Saturday at 6, and answers labor-hour questions about it. The constructor creates every
 * day, and the private day setters ignore null, so no slot is ever left empty. Ranges are added
 * per day, and every labor figure is summed on demand from the ranges' LaborTime in hours, so
 * totals always reflect the current ranges.
 */
using System;

namespace MiriDor.Calendar.Types
{
	public class ScheduleWeek
	{
		/// <summary>
		/// Hours in a week, 168; TotalNoLaborTime subtracts the worked hours from it.
		/// </summary>
		private const int TotalHoursWeek = 7 * 24;

		/// <summary>
		/// Takes indexes 0 to 6 with Sunday at 0; any other value throws from the array access.
		/// </summary>
		public ScheduleDay this[int weekday] => schedule[weekday];

		public ScheduleDay this[DayOfWeek weekday] => schedule[(int)weekday];

		public bool IsWorkDay(int weekday) => this.GetLaborTime(weekday) > decimal.Zero;

		public bool IsWorkDay(DayOfWeek weekday) => this.GetLaborTime((int)weekday) > decimal.Zero;

		private readonly ScheduleDay[] schedule;

		public ScheduleDay Monday
		{
			get => this.schedule[1];
            private set
            {
                if (value != null)
					this.schedule[1] = value;
			}
		}

		public ScheduleDay Tuesday
		{
			get => schedule[2];
            private set
            {
                if (value != null)
					this.schedule[2] = value;
			}
		}

		public ScheduleDay Wednesday
		{
			get => schedule[3];
            private set
            {
                if (value != null)
					this.schedule[3] = value;
			}
		}

		public ScheduleDay Thursday
		{
			get => schedule[4];
            private set
            {
                if (value != null)
					this.schedule[4] = value;
			}
		}

		public ScheduleDay Friday
		{
			get => schedule[5];
            private set
            {
                if (value != null)
					this.schedule[5] = value;
			}
		}

		public ScheduleDay Satuday
		{
			get => schedule[6];
            private set
            {
                if (value != null)
					this.schedule[6] = value;
			}
		}

		public ScheduleDay Sunday
		{
			get => schedule[0];
            private set
            {
                if (value != null)
					this.schedule[0] = value;
			}
		}

		public ScheduleWeek()
		{
			schedule = (ScheduleDay[])Array.CreateInstance(typeof(ScheduleDay), 7);

			for (int i = 0; i < 7; i++)
			{
				schedule[i] = new ScheduleDay(i);
			}
		}

		public void AddScheduleRange(int weekday, ScheduleTimeRange range) => this.schedule[weekday].AddScheduleRange(range);

		public decimal GetLaborTime(int weekday)
		{
			decimal sum = decimal.Zero;

			// Each ScheduleTimeRange of the day adds its End minus Start in hours: ranges
			// 09:00–13:00 and 14:00–18:00 give 4 + 4 = 8, and GetNoLaborTime then returns 24 − 8 =
			// 16.
			foreach (ScheduleTimeRange scheduleTime in this.schedule[weekday])
			{
				sum += scheduleTime.LaborTime;
			}

			return sum;
		}

		public decimal GetNoLaborTime(int weekday) => 24m - this.GetLaborTime(weekday);

		public int CountScheduleRange(int weekday) => this.schedule[weekday].CountScheduleRange;

		public decimal TotalLaborTime()
		{
			decimal sum = decimal.Zero;

			for (int i = 0; i < 7; i++)
			{
				sum += this.GetLaborTime(i);
			}

			return sum;
		}

		public decimal TotalNoLaborTime() => (decimal)TotalHoursWeek - this.TotalLaborTime();
	}
}
