using System;
using System.Collections;
using System.Collections.Generic;

namespace MiriDor.Calendar.Types;

public class ScheduleDay : IEnumerable<ScheduleTimeRange>
{
    public ScheduleDay(int weekday)
    {
        Schedule = new List<ScheduleTimeRange>();
        Weekday = weekday;
    }

    public List<ScheduleTimeRange> Schedule { get; private set; }
    public int Weekday { get; private set; }

    public ScheduleDay(DayOfWeek weekday) : this((int)weekday) { }

    public void AddScheduleRange(ScheduleTimeRange range) { Schedule.Add(range); }

    public decimal GetLaborTime
    {
        get
        {
            decimal result = new();

            foreach (ScheduleTimeRange time in Schedule)
            {
                result += time.LaborTime;
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the working hours left from start_time: for each range, the hours from the later of
    /// its start and start_time to its end. For ranges 8–12 and 13–17 with start_time 10, the
    /// result is 2 + 4 = 6; after the last range it is 0.
    /// </summary>
    public decimal GetRemainerLaborTime(decimal start_time)
    {
        decimal result = new();

        foreach (ScheduleTimeRange time in Schedule)
        {
            // Временная метка раньше чем время начала диапазона
            decimal from = Math.Max((decimal)time.Start.Time.TotalHours, start_time);
            result += Math.Max(decimal.Zero, (decimal)time.End.Time.TotalHours - from); // объем рабочего времени
        }

        return result;
    }

    public decimal GetNoLaborTime => 24m - GetLaborTime;

    public bool IsWorkDay => GetLaborTime > decimal.Zero;

    public int CountScheduleRange => Schedule.Count;

    /// <summary>
    /// Returns null instead of throwing when the index is out of range.
    /// </summary>
    public ScheduleTimeRange? this[int index]
    { get => (index >= 0 && index < Schedule.Count) ? Schedule[index] : null; }

    public ScheduleTimeRange[] GetSchedules() { return Schedule.ToArray(); }

    public IEnumerator<ScheduleTimeRange> GetEnumerator() { return Schedule.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return Schedule.GetEnumerator(); }
}
