using System;

namespace MiriDor.Calendar.Types
{
	/// <summary>
	/// Диапозон времени
	/// </summary>
	public class ScheduleTimeRange
	{
		public ScheduleTimeRange(ScheduleTime start, ScheduleTime end)
		{
			// A range that crosses midnight, such as 22:00 to 06:00, is rejected.
			if (start > end)
			{
				throw new Exception("Start>End");
			}
			

			// Copies, so the seconds are cleared on these and not on the caller's objects.
			this.Start = new ScheduleTime(start);
			this.End = new ScheduleTime(end);
			this.Start.ShowSeconds = false;
			this.End.ShowSeconds = false;
		}
		
		public ScheduleTime Start { get; set; }
		
		public ScheduleTime End { get; set; }
		
		/// <summary>
		/// 09:00 to 17:30 gives 8.5 hours.
		/// </summary>
		public decimal LaborTime => (decimal)(new TimeSpan(End.Ticks - Start.Ticks).TotalHours);
	}
}
