/*
 * Keeps special-day schedules in a dictionary keyed by whole OLE day number. The DateTime
 * overloads drop the time of day and convert the date to that key. Adding a day that is already
 * present keeps the first entry. GetScheduleDate returns null for an unknown day, while the
 * indexers and GetLaborTime throw KeyNotFoundException instead.
 */
using System;
using System.Collections.Generic;

namespace MiriDor.Calendar.Types;

public class ScheduleExceptionDays
{
    public Dictionary<int, ScheduleDate> Schedule { get; private set; }

    public ScheduleExceptionDays() { Schedule = new Dictionary<int, ScheduleDate>(); }

    public void Add(ScheduleDate date)
    {
        // A second schedule for the same day is silently ignored, not merged or replaced;
        // AddScheduleDate behaves the same way.
        if (!Schedule.ContainsKey(date.DateOA)) Schedule.Add(date.DateOA, date);
    }

    /// <summary>
    /// Получить расписание по даты в виде OLE
    /// </summary>
    /// <param name="dateOle"></param>
    /// <returns></returns>
    public ScheduleDate GetScheduleDate(int dateOle)
    {
        if (Schedule.TryGetValue(dateOle, out ScheduleDate value))
            return value;
        else
            return null;
    }

    public ScheduleDate GetScheduleDate(DateTime date)
    {
        int dateOle = (int)date.Date.ToOADate();

        if (Schedule.TryGetValue(dateOle, out ScheduleDate value))
            return value;
        else
            return null;
    }

    /// <summary>
    /// Содержит ключ
    /// </summary>
    /// <param name="dateOle"></param>
    /// <returns></returns>
    public bool Contains(int dateOle) => Schedule.ContainsKey(dateOle);

    public bool Contains(DateTime date)
    {
        int dateOle = (int)date.Date.ToOADate();

        return Contains(dateOle);
    }

    public ScheduleDate this[int dateOle]
    { get => Schedule[dateOle]; }

    public ScheduleDate this[DateTime date]
    {
        get
        {
            int dateOle = (int)date.Date.ToOADate();

            return Schedule[dateOle];
        }
    }

    public void AddScheduleDate(ScheduleDate schDate)
    {
        if (!Schedule.ContainsKey(schDate.DateOA)) Schedule.Add(schDate.DateOA, schDate);
    }

    public decimal GetLaborTime(int exceptionDay)
    {
        decimal result = new();

        // Sums LaborTime over the day's ranges; a day with no ranges gives 0.
        foreach (ScheduleTimeRange time in Schedule[exceptionDay])
        {
            result += time.LaborTime;
        }

        return result;
    }

    /// <summary>
    /// The rest of the 24 hours: for example, 4 labour hours give 20.
    /// </summary>
    public decimal GetNoLaborTime(int Exceptionsday) { return 24m - GetLaborTime(Exceptionsday); }
}
