/*
 * Pairs one calendar date, kept as a DateTime, a whole OLE day number and a weekday, with an empty
 * ScheduleDay for that weekday. Ranges added later go into that ScheduleDay, and the labour-time,
 * count and enumeration members all read from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MiriDor.Calendar.Types;

public class ScheduleDate : IEnumerable<ScheduleTimeRange>
{
    /// <summary>
    ///     дата в OLE
    /// </summary>
    public int DateOA { get; private set; }

    public DateTime Date { get; private set; }

    public ScheduleDay Schedule { get; private set; }

    /// <summary>
    /// 0 - воскресенье, 1 - понедельник, 6 - суббота
    /// </summary>
    public int WeekDay { get; private set; }

    public ScheduleDate(int date) : this(DateTime.FromOADate(date)) { }

    public ScheduleDate(DateTime date)
    {
        // Dropping the time of day first makes DateOA a whole day number, so a date at 18:00 and
        // the same date at midnight give the same key.
        DateTime dDate = date.Date;
        Date = dDate;
        WeekDay = (int)dDate.DayOfWeek;
        DateOA = (int)dDate.ToOADate();
        Schedule = new ScheduleDay(WeekDay);
    }

    /// <summary>
    /// Добавить в расписание время работы
    /// </summary>
    /// <param name="range"></param>
    public void AddScheduleRange(ScheduleTimeRange range) { Schedule.AddScheduleRange(range); }

    public decimal GetLaborTime => Schedule.GetLaborTime;

    public decimal GetNoLaborTime => 24 - Schedule.GetLaborTime;

    public bool IsWorkDay => Schedule.IsWorkDay;

    public int CountScheduleRange => Schedule.CountScheduleRange;

    public ScheduleTimeRange[] ScheduleRange => Schedule.GetSchedules();

    public IEnumerator<ScheduleTimeRange> GetEnumerator() { return Schedule.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return Schedule.GetEnumerator(); }
}
