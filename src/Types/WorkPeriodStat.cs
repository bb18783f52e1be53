/*
 * Holds monthly counters for one WorkPeriod: mission, holiday, planned and worked days and hours,
 * each for the whole month and for days 1 to 15. Every setter is internal and validates before
 * storing. Whole-month limits come from DaysInMonth for the owner's year and month; half-month
 * limits are fixed at 15 days or 360 hours. A bad value throws ArgumentException and leaves the
 * old value in place. Equality compares all eleven counters, while the hash uses only two of them.
 */
using System;

namespace MiriDor.Calendar.Types;

public class WorkPeriodStat
{
    /// <summary>
    /// Every range check reads its Year and Month through DaysInMonth.
    /// </summary>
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

    /// <summary>
    /// WorkTimePeriods returns this same array as is, not a copy.
    /// </summary>
    internal double[] workTimePeriods;

    public WorkPeriodStat(WorkPeriod period) { owner = period; }

    /// <summary>
    /// For February 2028 this gives 29, so the limits follow leap years.
    /// </summary>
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
            // Checked against the holiday count stored at that moment: in a 30-day month with 10
            // holiday days, a mission count of 21 throws. HolidaysInMonth makes the mirror check.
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
            // The first-half limit is a fixed 15 and is not compared with the whole-month value.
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
            // The hours divided by 24 must fit in the month, so 744 hours is the cap in a 31-day
            // month. Because the test is negated, it also rejects NaN, since every comparison with
            // NaN is false.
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
            // The cap is 15 days of 24 hours, which is 360 hours.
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
            // Worked days are checked only against the month's length, not against mission or
            // holiday days.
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

    /// <summary>
    /// Only a WorkPeriodStat whose counters all match returns true; null gives false.
    /// </summary>
    public override bool Equals(object obj) { return obj is WorkPeriodStat stat && this == stat; }

    public static bool operator ==(WorkPeriodStat left, WorkPeriodStat right)
    {
        // Two nulls compare equal. When exactly one side is null the XOR is true, so the && chain
        // stops before any member is read. Otherwise all eleven counters must match.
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

    /// <summary>
    /// Uses two of the counters that == compares, so equal objects always share a hash.
    /// </summary>
    public override int GetHashCode() { return PlaneWorkHoursInMonth.GetHashCode() ^ WorkHoursInMonth.GetHashCode(); }
}
