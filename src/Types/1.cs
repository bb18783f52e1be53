using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using MiriDor.Info;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;

namespace MiriDor.Calendar.Types;

public class WorkPeriodStat
{
    public readonly WorkPeriod owner;

    private int _MissionDayInMonth;
    private int _MissionDayTo15;
    private int _HolidaysInMonth;
    private int _PlaneworkDayInMonth;
    private int _PlaneworkDayTo15;
    private double _PlaneworkHoursInMonth;
    private double _PlaneworkHoursTo15;
    private int _WorkDayInMonth;
    private int _WorkDayTo15;
    private double _WorkHoursInMonth;
    private double _WorkHoursTo15;

    internal double[] workTimePeriods;

    public WorkPeriodStat(WorkPeriod period) { owner = period; }

    public int DaysInMonth() { return DateTime.DaysInMonth(owner.Year, owner.Month); }

    public double[] WorkTimePeriods
    {
        get => workTimePeriods;
    }

    /// <summary>
    /// Количество дней в командировке
    /// </summary>
    public int MissionDayInMonth
    {
        get => _MissionDayInMonth;
        internal set
        {
            if (value < 0 || value > DaysInMonth()) throw new ArgumentException($"Количество дней в командировке не может быть больше количества дней в месяце ({DaysInMonth()})");
            // Holidays and mission days together may not exceed the days in the month; the
            // HolidaysInMonth setter makes the same check from the other side.
            if (value + _HolidaysInMonth > DaysInMonth()) throw new ArgumentException($"Сумма дней в отпуске и командировке не может быть больше количества дней в месяце ({DaysInMonth()})");
            _MissionDayInMonth = value;
        }
    }

    /// <summary>
    /// Количество дней в командировке в первой половине месяца
    /// </summary>
    public int MissionDayTo15
    {
        get => _MissionDayTo15;
        internal set
        {
            if (value < 0 || value > 15) throw new ArgumentException("Количество дней в командировке в первой половине не может быть больше 15");
            _MissionDayTo15 = value;
        }
    }

    /// <summary>
    /// Сумма дней в отпуске за месяц
    /// </summary>
    public int HolidaysInMonth
    {
        get => _HolidaysInMonth;
        internal set
        {
            if (value < 0 || value > DaysInMonth()) throw new ArgumentException($"Количество дней в отпуске не может быть больше количества дней в месяце ({DaysInMonth()})");
            if (value + _MissionDayInMonth > DaysInMonth()) throw new ArgumentException($"Сумма дней в отпуске и командировке не может быть больше количества дней в месяце ({DaysInMonth()})");
            _HolidaysInMonth = value;
        }
    }

    /// <summary>
    /// Количество планируемых дней за месяц
    /// </summary>
    public int PlaneWorkDayInMonth
    {
        get => _PlaneworkDayInMonth;
        internal set
        {
            if (value < 0 || value > DaysInMonth()) throw new ArgumentException($"Планируемое количество дней должно быть больше или равно 0 и меньше или равно количеству дней в месяце ({DaysInMonth()})");
            _PlaneworkDayInMonth = value;
        }
    }

    /// <summary>
    /// Количество планируемых дней за первую половину месяца
    /// </summary>
    public int PlaneWorkDayTo15
    {
        get => _PlaneworkDayTo15;
        internal set
        {
            if (value < 0 || value > 15) throw new ArgumentException($"Планируемое количество дней за первую половину месяца должно быть больше или равно 0 и меньше или равно 15");
            _PlaneworkDayTo15 = value;
        }
    }

    /// <summary>
    /// Количество планируемых часов за месяц
    /// </summary>
    public double PlaneWorkHoursInMonth
    {
        get => _PlaneworkHoursInMonth;
        internal set
        {
            // The hours are bounded by 24 for each day in the month, e.g. at most 744 for a 31-day
            // month.
            if (!(value >= 0 && (value / 24) <= DaysInMonth())) throw new ArgumentException("Планируемое количество часов превышает допустимое");
            _PlaneworkHoursInMonth = value;
        }
    }

    /// <summary>
    /// Количество планируемых часов за первую половину месяца
    /// </summary>
    public double PlaneWorkHoursTo15
    {
        get => _PlaneworkHoursTo15;
        internal set
        {
            // The first half of the month allows at most 15 × 24 = 360 hours.
            if (!(value >= 0 && (value / 24) <= 15)) throw new ArgumentException("Планируемое количество часов превышает допустимое");
            _PlaneworkHoursTo15 = value;
        }
    }

    /// <summary>
    /// Количество дней за месяц
    /// </summary>
    public int WorkDayInMonth
    {
        get => _WorkDayInMonth;
        internal set
        {
            if (value < 0 || value > DaysInMonth()) throw new ArgumentException($"Количество дней должно быть больше или равно 0 и меньше или равно количеству дней в месяце ({DaysInMonth()})");
            _WorkDayInMonth = value;
        }
    }

    /// <summary>
    /// Количество дней за первую половину месяца
    /// </summary>
    public int WorkDayTo15
    {
        get => _WorkDayTo15;
        internal set
        {
            if (value < 0 || value > 15) throw new ArgumentException($"Количество дней за первую половину месяца должно быть больше или равно 0 и меньше или равно 15");
            _WorkDayTo15 = value;
        }
    }

    /// <summary>
    /// Количество рабочих часов за месяц
    /// </summary>
    public double WorkHoursInMonth
    {
        get => _WorkHoursInMonth;
        internal set
        {
            if (!(value >= 0 && (value / 24) <= DaysInMonth())) throw new ArgumentException("Количество часов превышает допустимое");
            _WorkHoursInMonth = value;
        }
    }

    /// <summary>
    /// Количество рабочих часов за первую половину месяца
    /// </summary>
    public double WorkHoursTo15
    {
        get => _WorkHoursTo15;
        internal set
        {
            if (!(value >= 0 && (value / 24) <= 15)) throw new ArgumentException("Количество часов превышает допустимое");
            _WorkHoursTo15 = value;
        }
    }

    public override bool Equals(object obj) { return obj is WorkPeriodStat stat && this == stat; }

    public static bool operator ==(WorkPeriodStat left, WorkPeriodStat right)
    {
        // Both null gives true and exactly one null gives false; only when neither is null are the
        // members compared.
        return (left is null && right is null)
            || (!(left is null ^ right is null)
                && left.MissionDayInMonth == right.MissionDayInMonth
                && left.MissionDayTo15 == right.MissionDayTo15
                && left.HolidaysInMonth == right.HolidaysInMonth
                && left.PlaneWorkDayInMonth == right.PlaneWorkDayInMonth
                && left.PlaneWorkDayTo15 == right.PlaneWorkDayTo15
                && left.PlaneWorkHoursInMonth == right.PlaneWorkHoursInMonth
                && left.PlaneWorkHoursTo15 == right.PlaneWorkHoursTo15
                && left.WorkDayInMonth == right.WorkDayInMonth
                && left.WorkDayTo15 == right.WorkDayTo15
                && left.WorkHoursInMonth == right.WorkHoursInMonth
                && left.WorkHoursTo15 == right.WorkHoursTo15);
    }

    public static bool operator !=(WorkPeriodStat left, WorkPeriodStat right) { return !(left == right); }

    public override int GetHashCode() { return PlaneWorkHoursInMonth.GetHashCode() ^ WorkHoursInMonth.GetHashCode(); }
}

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

    /// <summary>
    /// The argument is a whole OLE day number, so the date comes out at midnight.
    /// </summary>
    public ScheduleDate(int date) : this(DateTime.FromOADate(date)) { }

    public ScheduleDate(DateTime date)
    {
        DateTime dDate = date.Date;
        Date = dDate;
        WeekDay = (int)dDate.DayOfWeek;
        // Times are dropped before conversion, so the OLE value is a whole day number and can
        // serve as a key.
        DateOA = (int)dDate.ToOADate();
        Schedule = new ScheduleDay(WeekDay);
    }

    /// <summary>
    /// Добавить в расписание время работы
    /// </summary>
    /// <param name="range"></param>
    public void AddScheduleRange(ScheduleTimeRange range) { Schedule.AddScheduleRange(range); }

    public decimal GetLaborTime => Schedule.GetLaborTime;

    /// <summary>
    /// Counts the hours outside the labour time in a 24-hour day.
    /// </summary>
    public decimal GetNoLaborTime => 24 - Schedule.GetLaborTime;

    public bool IsWorkDay => Schedule.IsWorkDay;

    public int CountScheduleRange => Schedule.CountScheduleRange;

    public ScheduleTimeRange[] ScheduleRange => Schedule.GetSchedules();

    public IEnumerator<ScheduleTimeRange> GetEnumerator() { return Schedule.GetEnumerator(); }

    IEnumerator IEnumerable.GetEnumerator() { return Schedule.GetEnumerator(); }
}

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

    public decimal GetNoLaborTime => new decimal(24) - GetLaborTime;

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

/// <summary>
///     Структура, содержащая информацию о расписании на день
/// </summary>
[Serializable]
[TypeConverter(typeof(ScheduleDayConverter))]
[Category("Data")]
[RefreshProperties(RefreshProperties.All)]
public struct ScheduleDayOptions : IEquatable<ScheduleDayOptions>, ISerializable
{
    private ScheduleTime start;
    private ScheduleTime end;
    private ScheduleTime over;

    /// <summary>
    /// A zero schedule: start, end and break at 00:00, so no work time.
    /// </summary>
    public ScheduleDayOptions() : this(0d, 0d, 0d) { }

    public ScheduleDayOptions(double[] parameters)
    {
        if (parameters.Length != 3) throw new Exception("Non Correct paremeters");
        start = new ScheduleTime(parameters[0]);
        end = new ScheduleTime(parameters[1]);
        over = new ScheduleTime(parameters[2]);
    }

    public ScheduleDayOptions(double start, double end, double stop)
        : this(new ScheduleTime(start), new ScheduleTime(end), new ScheduleTime(stop)) { }

    public ScheduleDayOptions(ScheduleTime start, ScheduleTime end, ScheduleTime stop)
    {
        this.start = start;
        this.end = end;
        over = stop;
    }

    // десериализация
    private ScheduleDayOptions(SerializationInfo info, StreamingContext context)
    {
        start = (ScheduleTime)info.GetValue("start", typeof(ScheduleTime));
        end = (ScheduleTime)info.GetValue("end", typeof(ScheduleTime));
        over = (ScheduleTime)info.GetValue("over", typeof(ScheduleTime));
        // Work time is not serialized; it is counted from the three stored settings, so the stored
        // form holds only "start", "end" and "over".
    }

    /// <summary>
    /// The key names must match the ones read by the deserializing constructor.
    /// </summary>
    public readonly void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("start", start, typeof(ScheduleTime));
        info.AddValue("end", end, typeof(ScheduleTime));
        info.AddValue("over", over, typeof(ScheduleTime));
    }

    [PropertyOrder(10)]
    [TypeConverter(typeof(ScheduleTimeConverter))]
    [Editor(typeof(ScheduleTimeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    public ScheduleTime StartWork
    {
        readonly get => start;
        set { start = value; }
    }

    [PropertyOrder(20)]
    [TypeConverter(typeof(ScheduleTimeConverter))]
    [Editor(typeof(ScheduleTimeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    public ScheduleTime EndWork
    {
        readonly get => end;
        set { end = value; }
    }

    [PropertyOrder(30)]
    [TypeConverter(typeof(ScheduleTimeConverter))]
    [Editor(typeof(ScheduleTimeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    public ScheduleTime StopOver
    {
        readonly get => over;
        set { over = value; }
    }

    [PropertyOrder(40)]
    [RefreshProperties(RefreshProperties.All)]
    public readonly string LabourTime => WorkTime.ToString();

    [PropertyOrder(50)]
    [RefreshProperties(RefreshProperties.All)]
    public readonly double TotalHours => WorkTime.TotalHours;

    /// <summary>
    /// Work time is end minus break minus start, e.g. 8.0, 17.0 and 1.0 give 8 hours. It is counted
    /// on each read, so a time changed in place, as a sub-row of the property grid does, counts too.
    /// </summary>
    internal readonly ScheduleTime WorkTime => new(end.ToTimeSpan() - over.ToTimeSpan() - start.ToTimeSpan());

    [PropertyOrder(60)]
    [RefreshProperties(RefreshProperties.All)]
    public readonly bool IsCorrect
    {
        // Valid when the break fits inside the span and start is before end, or when all three
        // settings are zero. For 8, 17, 1 the check gives 17 - 8 - 1 = 8 >= 0, so it is valid; for
        // 8, 17, 10 it gives -1, so it is not.
        get => EndWork.TotalHours - StartWork.TotalHours - StopOver.TotalHours >= 0
            && StartWork.TotalHours < EndWork.TotalHours
            || (Math.Abs(EndWork.TotalHours) + Math.Abs(StartWork.TotalHours) + Math.Abs(StopOver.TotalHours)) == 0;
    }

    [PropertyOrder(70)]
    [RefreshProperties(RefreshProperties.All)]
    public readonly bool IsDefine => WorkTime.IsDefine();

    public void AddTime(ScheduleParam param, int hours, int minutes, int seconds)
    {
        AddTime(param, new TimeSpan(hours, minutes, seconds));
    }

    /// <summary>
    /// Adds the span to one of the three settings; any other ScheduleParam value changes nothing.
    /// </summary>
    public void AddTime(ScheduleParam param, TimeSpan time)
    {
        switch (param)
        {
            case ScheduleParam.StartWork: start = start.AddTime(time); break;
            case ScheduleParam.EndWork: end = end.AddTime(time); break;
            case ScheduleParam.StopOver: over = over.AddTime(time); break;
            default: return;
        }
    }

    /// <summary>
    /// Same formula as the work time, rounded to two decimals, e.g. 8, 17.5, 0.75 gives 8.75.
    /// </summary>
    public static double GetLabourTime(double startWork, double endWork, double stopOver) { return Math.Round(endWork - stopOver - startWork, 2); }

    public override readonly bool Equals(object o)
    {
        if (o is ScheduleDayOptions options)
        {
            return Equals(options);
        }
        return false;
    }

    public readonly bool Equals(ScheduleDayOptions other)
    {
        // Equality compares the ToString text, so settings that differ only below two decimal
        // hours count as equal.
        return GetHashCode() == other.GetHashCode();
    }

    public static bool Equals(object obj1, object obj2) { return obj1.Equals(obj2); }

    public static bool operator ==(ScheduleDayOptions left, ScheduleDayOptions right)
    {
        return left.StartWork == right.StartWork
            && left.EndWork == right.EndWork
            && left.StopOver == right.StopOver;
    }

    public static bool operator !=(ScheduleDayOptions left, ScheduleDayOptions right) { return !(left == right); }

    /// <summary>
    /// The hash comes from the rounded text form, so it agrees with Equals; it can differ from
    /// operator ==, which compares the settings themselves.
    /// </summary>
    public override readonly int GetHashCode() { return ToString().GetHashCode(); }

    /// <summary>
    /// Gives "start:end:stop" in hours with two decimals, e.g. "8.00:17.00:1.00". The number format
    /// follows the current culture.
    /// </summary>
    public override readonly string ToString()
    {
        string res1 = StartWork.TotalHours.ToString("0.00");
        string res2 = EndWork.TotalHours.ToString("0.00");
        string res3 = StopOver.TotalHours.ToString("0.00");

        return string.Join(":", res1, res2, res3);
    }

    [Description("string correct  {Start:End:Stop} Lesson //8.0:17.0:1.0")]
    public static bool TryParse(string str, out ScheduleDayOptions scheduleDay)
    {
        // Accepts a single number equal to zero as an empty schedule. Otherwise it needs at least
        // three parts split on ':' and checks the result with IsCorrect; on failure the out value
        // stays default.
        scheduleDay = new ScheduleDayOptions();
        bool ok = double.TryParse(str, out double result);

        if (ok)
        {
            if (result == 0)
            {
                scheduleDay = new ScheduleDayOptions();
                return true;
            }
        }

        // The split is capped at three parts, so any extra ':' stays in the third part and makes
        // its parse fail.
        string[] range = str.Split(":".ToCharArray(), 3);
        if (range.Length < 3) return false;

        return double.TryParse(range[0], out double start)
            && double.TryParse(range[1], out double end)
            && double.TryParse(range[2], out double stop)
            && TryParse(start, end, stop, out scheduleDay);
    }

    /// <summary>
    /// Returns false and a default value when the settings fail IsCorrect.
    /// </summary>
    public static bool TryParse(double startWork, double endWork, double stopOver, out ScheduleDayOptions scheduleDay)
    {
        scheduleDay = new ScheduleDayOptions();
        ScheduleDayOptions temp = new(startWork, endWork, stopOver);
        if (!temp.IsCorrect) return false;

        scheduleDay = temp;
        return true;
    }
}

public class ScheduleExceptionDays
{
    public Dictionary<int, ScheduleDate> Schedule { get; private set; }

    public ScheduleExceptionDays() { Schedule = new Dictionary<int, ScheduleDate>(); }

    /// <summary>
    /// A date already present is kept and the new one is ignored, as in AddScheduleDate.
    /// </summary>
    public void Add(ScheduleDate date)
    {
        if (!Schedule.ContainsKey(date.DateOA)) Schedule.Add(date.DateOA, date);
    }

    /// <summary>
    /// Получить расписание по даты в виде OLE
    /// </summary>
    /// <param name="dateOle"></param>
    /// <returns></returns>
    public ScheduleDate GetScheduleDate(int dateOle)
    {
        // Returns null for an unknown date, while the indexers throw KeyNotFoundException.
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

        // Throws KeyNotFoundException when the day is not in the dictionary.
        foreach (ScheduleTimeRange time in Schedule[exceptionDay])
        {
            result += time.LaborTime;
        }

        return result;
    }

    /// <summary>
    /// The result is 24 hours less the labour time of the exception day.
    /// </summary>
    public decimal GetNoLaborTime(int Exceptionsday) { return new decimal(24) - GetLaborTime(Exceptionsday); }
}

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

    /// <summary>
    /// A range with equal start and end counts as defined.
    /// </summary>
    public bool IsDefine => Start <= End;

    /// <summary>
    /// Sets the end as given, without the rounding applied by the End setter.
    /// </summary>
    public void SetEndDate(DateTime value) { end = value; }

    /// <summary>
    /// Rounds to the nearest whole minute, with 30 seconds rounding up: 10:15:30 becomes 10:16:00
    /// and 10:15:29.900 becomes 10:15:00.
    /// </summary>
    public static DateTime Round(DateTime value)
    {
        int secs = value.Second;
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
