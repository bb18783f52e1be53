/*
 * Holds a start and an end moment, each rounded to the whole minute when set through its property.
 * IsDefine holds when start is not after end.
 */
using System;

namespace MiriDor.Calendar.Types;

public class ScheduleTaskRange
{
    private DateTime start;
    private DateTime end;

    public DateTime Start { get => start; set => start = Round(value); }

    public DateTime End { get => end; set => end = Round(value); }

    public ScheduleTaskRange()
    {
        Start = DateTime.Now.Date;
        End = Start;
    }

    public ScheduleTaskRange(DateTime date)
    {
        Start = date;
        End = date;
    }

    public bool IsDefine => Start <= End;

    /// <summary>
    /// Writes the field directly, so this end is not rounded and may carry seconds.
    /// </summary>
    public void SetEndDate(DateTime value) { end = value; }

    /// <summary>
    /// Rounds to the nearest whole minute, with 30 seconds rounding up: 10:15:30 becomes 10:16:00
    /// and 10:15:29.900 becomes 10:15:00.
    /// </summary>
    public static DateTime Round(DateTime value)
    {
        int secs = value.Second;
        // Drops the seconds and smaller ticks before the round-up test, which uses the seconds
        // saved above.
        value = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerMinute));

        if (secs >= 30)
        {
            return value.AddMinutes(1);
        }
        else
        {
            return value;
        }
    }
}
