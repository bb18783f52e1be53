/*
 * Exercises the calendar's value types by building them directly, calling their parsing,
 * arithmetic, comparison and event members, and asserting the results. The types covered are times
 * of day and time ranges, day and week schedules, day-of-year holidays and their sorted sets,
 * year-and-month values, work periods with their statistics, and the weekday and month-name
 * helpers. The expected numbers in the asserts are the contract a change must keep. Two
 * date-helper classes share the name DateAndTime, so aliases let one test hold both to the same
 * expectations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using MiriDor.Calendar;
using MiriDor.Calendar.Types;
using Xunit;
using CalendarDateAndTime = MiriDor.Calendar.DateAndTime;
using TypesDateAndTime = MiriDor.Calendar.Types.DateAndTime;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriDor.Calendar.Tests;

/// <summary>
/// Covers the time-of-day value: clock and decimal-hour parsing, arithmetic that wraps around
/// midnight, range checks, equality and time ranges.
/// </summary>
public class ScheduleTimeTests
{
    [Fact]
    public void ParsesArithmeticAndComparison()
    {
        var time = ScheduleTime.Parse("09:18:20");
        Assert.Equal(new TimeSpan(9, 18, 20), time.Time);
        // A decimal number of hours, written with the current culture's separator, is accepted
        // too: 0.75 hours is 45 minutes.
        Assert.Equal(new TimeSpan(0, 45, 0), ScheduleTime.Parse((0.75).ToString(CultureInfo.CurrentCulture)).Time);
        Assert.True(ScheduleTime.Parse("08:00") < ScheduleTime.Parse("09:00"));
        Assert.True(ScheduleTime.Parse("08:00") == new ScheduleTime(8, 0, 0));
        // Subtraction gives the absolute difference; neither operator changes its operands.
        var left = new ScheduleTime(9, 0, 0);
        // 9:00 minus 18:00 gives 9 hours, not a negative span.
        Assert.Equal(new TimeSpan(9, 0, 0), (left - new ScheduleTime(18, 0, 0)).Time);
        Assert.Equal(new TimeSpan(10, 0, 0), (left + new ScheduleTime(1, 0, 0)).Time);
        Assert.Equal(new TimeSpan(9, 0, 0), left.Time);
        // AddTime with a TimeSpan wraps into one day: 23:00 plus 2 hours is 01:00, and 01:00 minus
        // 2 hours is 23:00.
        Assert.Equal(new TimeSpan(1, 0, 0), new ScheduleTime(23, 0, 0).AddTime(new TimeSpan(2, 0, 0)).Time);
        Assert.Equal(new TimeSpan(23, 0, 0), new ScheduleTime(1, 0, 0).AddTime(new TimeSpan(-2, 0, 0)).Time);
        Assert.Equal(new TimeSpan(23, 0, 0), new ScheduleTime(1, 0, 0).AddTime(-2, 0, 0).Time);
        // TotalHours is rounded to two places: 20 minutes is 0.333 hours, expected as 0.33.
        Assert.Equal(0.33, new ScheduleTime(0, 20, 0).TotalHours);
        Assert.Equal(-1, ScheduleTimeComparer.Compare(new ScheduleTime(1, 0, 0), new ScheduleTime(2, 0, 0)));
    }

    /// <summary>
    /// Parse throws NotSupportedException for an hour of 24 or a minute of 60, while TryParse
    /// answers such input, and non-digits, with false.
    /// </summary>
    [Fact]
    public void ParseAndTryParseRefuseOutOfRangeParts()
    {
        Assert.Throws<NotSupportedException>(() => ScheduleTime.Parse("24:00"));
        Assert.Throws<NotSupportedException>(() => ScheduleTime.Parse("10:60:00"));
        Assert.False(ScheduleTime.TryParse("12:75", out _));
        Assert.False(ScheduleTime.TryParse("ab:10", out _));
        Assert.True(ScheduleTime.TryParse("23:59:59", out var last));
        Assert.Equal(new TimeSpan(23, 59, 59), last.Time);
        Assert.True(ScheduleTime.IsTime("07:30"));
    }

    /// <summary>
    /// The unit-letter overload changes the value it is called on, carrying into the next unit and
    /// wrapping past midnight both ways.
    /// </summary>
    [Fact]
    public void AddTimeAddsTheWholeNumberAndWraps()
    {
        var time = new ScheduleTime(10, 50, 0);
        // 10:50 plus 20 minutes carries into the hour: 11:10.
        time.AddTime("m", 20);
        Assert.Equal(new TimeSpan(11, 10, 0), time.Time);
        var evening = new ScheduleTime(22, 0, 0);
        evening.AddTime("h", 5);
        Assert.Equal(new TimeSpan(3, 0, 0), evening.Time);
        var seconds = new ScheduleTime(0, 0, 30);
        // 00:00:30 plus 90 seconds is 120 seconds, so 00:02:00.
        seconds.AddTime("s", 90);
        Assert.Equal(new TimeSpan(0, 2, 0), seconds.Time);
        var midnight = new ScheduleTime(0, 0, 0);
        // A negative amount wraps backwards: one second before midnight is 23:59:59.
        midnight.AddTime("s", -1);
        Assert.Equal(new TimeSpan(23, 59, 59), midnight.Time);
        var late = new ScheduleTime(23, 0, 0);
        late.AddTime("h", 1);
        Assert.Equal(0, late.Hours);
        // The Hours setter throws on 24 instead of wrapping as the adding methods do.
        Assert.Throws<ArgumentException>(() => late.Hours = 24);
    }

    /// <summary>
    /// Equality and hashing ignore ShowSeconds, so a value with seconds hidden still matches in a
    /// HashSet and through the comparer's hash.
    /// </summary>
    [Fact]
    public void EqualTimesAreEqualAndHashAlike()
    {
        var shown = new ScheduleTime(9, 0, 0);
        var hidden = new ScheduleTime(9, 0, 0) { ShowSeconds = false };
        Assert.True(shown.Equals((object)hidden));
        Assert.Contains(hidden, new System.Collections.Generic.HashSet<ScheduleTime> { shown });
        Assert.Equal(new ScheduleTimeComparer().GetHashCode(shown), new ScheduleTimeComparer().GetHashCode(hidden));
        int changes = 0;
        shown.PropertyChanged += (s, e) => changes++;
        shown.Reset(TimePart.Hours);
        Assert.Equal(1, changes);
    }

    /// <summary>
    /// A range leaves its times unchanged, measures its length in decimal hours, and refuses an end
    /// before the start.
    /// </summary>
    [Fact]
    public void TimeRangeRefusesAnEndBeforeItsStart()
    {
        var start = new ScheduleTime(8, 0, 30);
        new ScheduleTimeRange(start, new ScheduleTime(9, 0, 0));
        // Building the range keeps the start's 30 seconds.
        Assert.Equal(new TimeSpan(8, 0, 30), start.Time);
        var range = new ScheduleTimeRange(new ScheduleTime(9, 0, 0), new ScheduleTime(17, 30, 0));
        // 09:00 to 17:30 is 8.5 hours, returned as a decimal.
        Assert.Equal(8.5m, range.LaborTime);
        // Assert.Throws matches the exact type, so this expects System.Exception itself for the
        // range 22:00 to 06:00.
        Assert.Throws<Exception>(() => new ScheduleTimeRange(new ScheduleTime(22, 0, 0), new ScheduleTime(6, 0, 0)));
    }

    [Fact]
    public void DurationIsWrittenInDaysHoursAndMinutes()
    {
        // 26.5 hours is 1 day, 2 hours and 30 minutes, with hours and minutes padded to two
        // digits.
        Assert.Equal("1д 02ч 30м", Metods.GetStringDuration(26.5));
    }
}

/// <summary>
/// Covers one day's schedule of start, end and break, kept in hours.
/// </summary>
public class ScheduleDayOptionsTests
{
    [Fact]
    public void ComputesWorkTimeAndValidity()
    {
        // 18 - 9 - 0.75 gives 8.25 working hours.
        var day = new ScheduleDayOptions(9, 18, .75);
        Assert.Equal(8.25, day.TotalHours);
        Assert.True(day.IsDefine);
        Assert.True(day.IsCorrect);
        // A 10-hour break inside a 9-hour span, or an end before the start, makes the day
        // incorrect.
        Assert.False(new ScheduleDayOptions(8, 17, 10).IsCorrect);
        Assert.False(new ScheduleDayOptions(17, 8, 0).IsCorrect);
        // A new start recomputes the total: 18 - 10 - 0.75 = 7.25.
        day.StartWork = new ScheduleTime(10, 0, 0);
        Assert.Equal(7.25, day.TotalHours);
        // A time changed in place, as a sub-row of the property grid does, counts too.
        day.StartWork.Hours = 11;
        // With the start changed in place to 11 the total is 6.25 hours, shown as the text
        // 06:15:00.
        Assert.Equal((6.25, "06:15:00"), (day.TotalHours, day.LabourTime));
        // The static helper works on plain numbers: 17.5 - 8 - 0.75 = 8.75.
        Assert.Equal(8.75, ScheduleDayOptions.GetLabourTime(8, 17.5, 0.75));
    }

    [Fact]
    public void AddTimeAndCopiesKeepTheirOwnWorkTime()
    {
        var day = new ScheduleDayOptions(8, 17, 1);
        // One hour added to the start of an 8 to 17 day with a 1-hour break leaves 17 - 9 - 1 = 7
        // hours.
        day.AddTime(ScheduleParam.StartWork, 1, 0, 0);
        Assert.Equal((new TimeSpan(9, 0, 0), 7.0), (day.StartWork.Time, day.TotalHours));
        var copy = day;
        copy.StartWork = new ScheduleTime(10, 0, 0);
        // Only the copy's start moved to 10, so the original keeps 7 hours and the copy has 6.
        Assert.Equal((7.0, 6.0), (day.TotalHours, copy.TotalHours));
    }

    /// <summary>
    /// A schedule built with no arguments holds zero times, counts as undefined yet correct, and
    /// equals one built from three zeros.
    /// </summary>
    [Fact]
    public void ParameterlessScheduleIsZero()
    {
        var zero = new ScheduleDayOptions();
        Assert.False(zero.IsDefine);
        Assert.True(zero.IsCorrect);
        Assert.Equal(0, zero.TotalHours);
        Assert.Equal(new TimeSpan(), zero.StartWork.Time);
        Assert.True(zero == new ScheduleDayOptions(0, 0, 0));
    }

    /// <summary>
    /// TryParse reads three colon-separated numbers as start, end and break, and the single text 0
    /// as an empty day.
    /// </summary>
    [Fact]
    public void TryParseReadsStartEndAndBreak()
    {
        // The numbers use the current culture's decimal separator so they match what TryParse
        // reads.
        string text = string.Join(":", 8.0.ToString("0.0"), 17.0.ToString("0.0"), 1.0.ToString("0.0"));
        Assert.True(ScheduleDayOptions.TryParse(text, out var day));
        Assert.Equal(8, day.TotalHours);
        Assert.True(ScheduleDayOptions.TryParse("0", out var zero));
        Assert.False(zero.IsDefine);
        // Two parts are refused, and so is a 10-hour break inside a 9-hour span.
        Assert.False(ScheduleDayOptions.TryParse("8:17", out _));
        Assert.False(ScheduleDayOptions.TryParse("8:17:10", out _));
        Assert.True(new ScheduleDayOptions(8, 17, 1).Equals(day));
    }
}

public class ScheduleWeeksTests
{
    [Fact]
    public void DefaultWeekIsIndexedFromMonday()
    {
        // The default week is indexed 1 to 7 from Monday: Monday to Thursday 8.25 hours, Friday 7,
        // the weekend undefined.
        var week = new ScheduleWeeks();
        Assert.Equal(8.25, week[1].TotalHours);
        Assert.Equal(7, week[5].TotalHours);
        Assert.False(week[6].IsDefine);
        Assert.False(week[7].IsDefine);
        Assert.Equal(week.Monday, week[1]);
        // LabourTime gives the day's hours as a time: 8.25 hours is 08:15.
        Assert.Equal(new TimeSpan(8, 15, 0), week.LabourTime(1).Time);
        // An index past 7 gives a zero time from LabourTime, whereas the indexer throws for index
        // 0.
        Assert.Equal(new TimeSpan(), week.LabourTime(8).Time);
        Assert.Throws<ArgumentException>(() => week[0]);
    }

    /// <summary>
    /// The text form lists seven days starting with Sunday, so its sixth item is Friday.
    /// </summary>
    [Fact]
    public void ParseReadsSevenDaysFromSunday()
    {
        // Each working day is start 9, end 18, break 1: 8 hours.
        string work = string.Join(":", 9.ToString("0.00"), 18.ToString("0.00"), 1.ToString("0.00"));
        string text = string.Join(",", "0", work, work, work, work, work, "0");
        var week = ScheduleWeeks.Parse(text);
        Assert.Equal(8, week.Friday.TotalHours);
        // ToString and Parse round-trip the default week, keeping Friday's 7 hours.
        Assert.Equal(7, ScheduleWeeks.Parse(new ScheduleWeeks().ToString()).Friday.TotalHours);
        Assert.False(week.Sunday.IsDefine);
        ScheduleWeeks parsed = null;
        // Two days make TryParse return false and leave the ref argument null.
        Assert.False(ScheduleWeeks.TryParse("0,0", ref parsed));
        Assert.Null(parsed);
        Assert.Throws<ArgumentException>(() => ScheduleWeeks.Parse("0,0,0,0,0,0"));
        Assert.Throws<ArgumentException>(() => new ScheduleWeeks(new ScheduleDayOptions[6]));
    }
}

/// <summary>
/// Covers days built from time ranges, a week of such days, dated exception days and minute
/// rounding of task times.
/// </summary>
public class ScheduleDayTests
{
    [Fact]
    public void SumsRangesAndTheRemainderFromATime()
    {
        var day = new ScheduleDay(DayOfWeek.Monday);
        day.AddScheduleRange(new ScheduleTimeRange(new ScheduleTime(8, 0, 0), new ScheduleTime(12, 0, 0)));
        day.AddScheduleRange(new ScheduleTimeRange(new ScheduleTime(13, 0, 0), new ScheduleTime(17, 0, 0)));
        // Ranges 8 to 12 and 13 to 17 give 8 working hours and 24 - 8 = 16 without work.
        Assert.Equal(8m, day.GetLaborTime);
        Assert.Equal(16m, day.GetNoLaborTime);
        // From 10:00 the day still holds 2 hours until 12 and 4 from 13 to 17, so 6; from 7:00
        // both ranges lie ahead, so 8.
        Assert.Equal(6m, day.GetRemainerLaborTime(10m));
        Assert.Equal(8m, day.GetRemainerLaborTime(7m));
        // Only indexes 0 and 1 hold ranges; index 2 gives null instead of throwing.
        Assert.Null(day[2]);
        Assert.Equal(0m, new ScheduleDay(0).GetRemainerLaborTime(10m));

        var week = new ScheduleWeek();
        // The week takes the 8 to 12 range on day index 1, which IsWorkDay reports as Monday.
        week.AddScheduleRange(1, day[0]);
        Assert.True(week.IsWorkDay(DayOfWeek.Monday));
        Assert.Equal(4m, week.TotalLaborTime());
        // A week's 7 × 24 = 168 hours minus the 4 worked leaves 164.
        Assert.Equal(164m, week.TotalNoLaborTime());
    }

    /// <summary>
    /// A second schedule for a date already held is dropped, so lookups return the first.
    /// </summary>
    [Fact]
    public void ExceptionDaysKeepTheFirstScheduleOfADate()
    {
        var date = new DateTime(2026, 12, 2);
        var first = new ScheduleDate(date);
        first.AddScheduleRange(new ScheduleTimeRange(new ScheduleTime(10, 0, 0), new ScheduleTime(14, 0, 0)));
        var days = new ScheduleExceptionDays();
        days.Add(first);
        days.AddScheduleDate(new ScheduleDate(date));
        Assert.Same(first, days[date]);
        // Labor time is looked up by the date's OLE Automation number; the 10 to 14 range gives 4
        // hours.
        Assert.Equal(4m, days.GetLaborTime(first.DateOA));
        // A date not held gives null from GetScheduleDate but KeyNotFoundException from the
        // indexer.
        Assert.Null(days.GetScheduleDate(date.AddDays(1)));
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => days[date.AddDays(1)]);
    }

    [Fact]
    public void TaskRangeRoundsToTheMinute()
    {
        // 30 seconds or more rounds up to the next minute; 29 rounds down.
        Assert.Equal(new DateTime(2026, 1, 1, 10, 16, 0), ScheduleTaskRange.Round(new DateTime(2026, 1, 1, 10, 15, 30)));
        Assert.Equal(new DateTime(2026, 1, 1, 10, 15, 0), ScheduleTaskRange.Round(new DateTime(2026, 1, 1, 10, 15, 29)));
    }
}

/// <summary>
/// Covers a yearless day of the year: its day.month.description text, code, ordering, range checks
/// and change events.
/// </summary>
public class DateDayTests
{
    [Fact]
    public void ParsesComparesAndCodes()
    {
        // Dots separate day, month and an optional description; the code keeps only day.month.
        Assert.True(DateDay.TryParse("8.3.Женский день", out var day));
        Assert.Equal(8, day.Day);
        Assert.Equal(Months.March, day.Month);
        Assert.Equal("8.3", day.Code);
        Assert.Equal("Женский день", day.Description);
        Assert.Equal(day, new DateDay(8, 3));
        // Ordering goes by month first: 5 January precedes 3 February.
        Assert.True(new DateDay(5, 1).CompareTo(new DateDay(3, 2)) < 0);
        Assert.Equal("14.12", DateDay.DateDayCode(new DateTime(2026, 12, 14)));
        Assert.Equal($"1 {TypesDateAndTime.Month(1)} Новый год", new DateDay("1.1.Новый год").ToString());
        // A day has no year, so 29 February is a day.
        Assert.Equal("29.2", new DateDay(29, 2).Code);
        Assert.True(DateDay.TryParse("29.2", out _));
        Assert.Equal(29, DateDay.Parse("29.2").Day);
        // Raising 28 February to 29 is accepted, since no year limits February.
        var february = new DateDay(28, 2) { Day = 29 };
        Assert.Equal(29, february.Day);
    }

    /// <summary>
    /// Months outside 1 to 12, days past the month's length and text without a month are refused by
    /// TryParse, the constructor and Parse.
    /// </summary>
    [Fact]
    public void RefusesDaysAndMonthsOutOfRange()
    {
        Assert.False(DateDay.TryParse("1.13", out _));
        Assert.False(DateDay.TryParse("32.1", out _));
        Assert.False(DateDay.TryParse("x.1", out _));
        Assert.Throws<ArgumentException>(() => new DateDay(1, 13));
        Assert.Throws<ArgumentException>(() => new DateDay(31, 4));
        Assert.Throws<ArgumentException>(() => DateDay.Parse("1"));
        // Moving 31 January to April would give 31 April, so the setter keeps January without
        // throwing.
        var day = new DateDay(31, 1);
        day.Month = Months.April;
        Assert.Equal(Months.January, day.Month);
    }

    [Fact]
    public void OrderNullsAndDescriptionsWithDots()
    {
        Assert.True(new DateDay(5, 1) < new DateDay(3, 2));
        Assert.True(new DateDay(3, 2) > new DateDay(5, 1));
        Assert.False(new DateDay(3, 2) < new DateDay(3, 2));
        Assert.False(DateDay.TryParse("5.0", out _));
        // Only the first two dots split fields, so the dot inside the description survives.
        Assert.True(DateDay.TryParse("24.5.Св. Кирил и Методий", out var day));
        Assert.Equal("Св. Кирил и Методий", day.Description);
        DateDay none = null;
        // The equality operators accept a null operand.
        Assert.True(none == null);
        Assert.False(none != null);
    }

    /// <summary>
    /// Setting Cancel in Validating stops the change: the day stays 11 and ValueChanged keeps the
    /// one count from the earlier change.
    /// </summary>
    [Fact]
    public void ValidatingCanCancelAChange()
    {
        var day = new DateDay(10, 5);
        int changes = 0;
        day.ValueChanged += (s, e) => changes++;
        day.Day = 11;
        day.Validating += (s, e) => e.Cancel = true;
        day.Day = 12;
        Assert.Equal(11, day.Day);
        Assert.Equal(1, changes);
    }
}

/// <summary>
/// Covers the sorted set of holidays keyed by day.month code, its text form, and the sorted date
/// set.
/// </summary>
public class DayCollectionsTests
{
    [Fact]
    public void DefaultHolidaysAreFoundByCodeAndDate()
    {
        // Passing true fills the set with 14 default holidays.
        var days = new DayCollections(true);
        Assert.Equal(14, days.Count);
        Assert.True(days.ContainsKey("7.1"));
        Assert.False(days.ContainsKey("14.12"));
        Assert.Equal("День победы", days["9.5"].Description);
        // A code not held gives null from the indexer.
        Assert.Null(days["10.5"]);
        // Contains matches a date by day and month, so any year counts.
        Assert.True(days.Contains(new DateTime(2027, 1, 1)));
        Assert.False(days.Contains(new DateTime(2027, 1, 8)));
    }

    [Fact]
    public void AddAndRemoveKeepOrderAndRaiseEvents()
    {
        var days = new DayCollections();
        int changes = 0;
        days.CollectionChange += (s, e) => changes++;
        Assert.True(days.Add("9.5.Победа"));
        Assert.True(days.Add(new DateTime(2026, 1, 1)));
        // A second day coded 1.1 is refused despite its other description.
        Assert.False(days.Add("1.1.Другое"));
        Assert.Equal(new[] { "1.1", "9.5" }, days.Select(d => d.Code).ToArray());
        Assert.True(days.Remove(new DateTime(2026, 5, 9)));
        Assert.False(days.Remove(new DateTime(2026, 5, 9)));
        // Three events: two successful adds and one successful remove; the refused add and the
        // repeated remove raise none.
        Assert.Equal(3, changes);
        // A day of the set cannot be changed into another day the set holds.
        days.Add("2.1");
        Assert.Throws<Exception>(() => days.ElementAt(0).Day = 2);
        // A day the set does not hold is taken.
        days.Add("15.7.x");
        var countsSeen = new List<int>();
        days.CollectionChange += (s, e) => countsSeen.Add(days.Count);
        days["15.7"].Day = 20;
        Assert.Equal(new[] { "1.1", "2.1", "20.7" }, days.Select(d => d.Code).ToArray());
        // Moving 15.7 to 20.7 raises one event, and the set already holds all 3 days when it
        // fires.
        Assert.Equal(new[] { 3 }, countsSeen);
    }

    [Fact]
    public void ParseReadsItemsSeparatedBySemicolons()
    {
        // Semicolon-separated items come out sorted whatever their input order.
        var days = DayCollections.Parse("2.1.B;1.1.A");
        Assert.Equal(new[] { "1.1", "2.1" }, days.Select(d => d.Code).ToArray());
        Assert.Empty(DayCollections.Parse(""));
    }

    /// <summary>
    /// The date set stays sorted, ignores a duplicate without raising ItemAdded, and removes by
    /// index with a bool result.
    /// </summary>
    [Fact]
    public void DateCollectionsStaySorted()
    {
        var dates = new DateCollections();
        int added = 0;
        dates.ItemAdded += (s, e) => added++;
        dates.Add(new DateTime(2026, 3, 1));
        dates.Add(new DateTime(2026, 1, 1));
        dates.Add(new DateTime(2026, 1, 1));
        Assert.Equal(2, added);
        Assert.Equal(new DateTime(2026, 1, 1), dates.Item(0));
        Assert.Equal(1, dates.IndexOf(new DateTime(2026, 3, 1)));
        Assert.True(dates.RemoveAt(0));
        Assert.Single(dates);
    }
}

public class MonthDateTests
{
    [Fact]
    public void StepsParsesAndCompares()
    {
        var month = new MonthDate(2026, 11);
        // November plus 14 months is 11 + 14 = 25, so January of 2028; minus 5 gives August 2027.
        month.AddMonth(14);
        Assert.Equal((2028, 1), (month.Year, month.Month));
        month.AddMonth(-5);
        Assert.Equal((2027, 8), (month.Year, month.Month));
        // Minus 20 months crosses two year boundaries, to December 2025.
        month.AddMonth(-20);
        Assert.Equal((2025, 12), (month.Year, month.Month));
        Assert.Equal(new MonthDate(2026, 1), new MonthDate(2025, 12).Next());
        Assert.Equal(new MonthDate(2025, 12), new MonthDate(2026, 1).Back());
        Assert.True(new MonthDate(2025, 12) < new MonthDate(2026, 1));
        Assert.True(new MonthDate(2026, 2) >= new MonthDate(2026, 2));
        Assert.Equal(new MonthDate(2026, 12), MonthDate.Parse(new MonthDate(2026, 12).ToString()));
        // LastDayMonth follows leap years: February 2024 ends on the 29th.
        Assert.Equal(new DateTime(2024, 2, 29), new MonthDate(2024, 2).LastDayMonth());
        Assert.Equal("#2/29/2024#", new MonthDate(2024, 2).ULastDayMonth());
    }

    /// <summary>
    /// The empty value has no first day and writes as an empty string. Invalid months and years
    /// throw, and so does stepping from empty.
    /// </summary>
    [Fact]
    public void EmptyValueAndBadInput()
    {
        var empty = new MonthDate();
        Assert.True(empty.IsEmpty());
        Assert.Null(empty.FirstDayMonth());
        Assert.Equal(MonthDate.EmptyString, MonthDate.GetText(null));
        Assert.Equal(string.Empty, empty.ToString());
        Assert.True(MonthDate.Parse("").IsEmpty());
        Assert.Throws<ArgumentException>(() => MonthDate.Parse("Nomonth 2026"));
        Assert.Throws<NotSupportedException>(() => new MonthDate(2026, 1) { Month = 13 });
        Assert.Throws<NotSupportedException>(() => new MonthDate(2026, 1) { Year = 1700 });
        // ThrowsAny accepts ArgumentException or any subclass.
        Assert.ThrowsAny<ArgumentException>(() => empty.Next());
        var cleared = new MonthDate(2026, 5);
        int changes = 0;
        cleared.PropertyChanged += (s, e) => changes++;
        // Month and year both set to zero leave the value empty, and the test expects one
        // PropertyChanged for the two assignments.
        cleared.Month = 0;
        cleared.Year = 0;
        Assert.True(cleared.IsEmpty());
        Assert.Equal(1, changes);
    }
}

/// <summary>
/// Covers the work period around a year and month, and its statistic checked against the month's
/// length.
/// </summary>
public class WorkPeriodTests
{
    [Fact]
    public void PeriodAndItsChecks()
    {
        var period = new WorkPeriod(2026, 12);
        Assert.Equal(new MonthDate(2026, 12), period.Period);
        Assert.True(new WorkPeriod().Period.IsEmpty());
        // Month 13 and year 1700 throw ArgumentException, while 2010 below is accepted.
        Assert.Throws<ArgumentException>(() => new WorkPeriod(2026, 13));
        Assert.Throws<ArgumentException>(() => new WorkPeriod(1700, 1));
        int changes = 0;
        period.PeriodChanged += (s, e) => changes++;
        // Setting the period it already has raises no PeriodChanged; moving to January 2027 raises
        // one.
        period.SetPeriod(2026, 12);
        period.SetPeriod(2027, 1);
        Assert.Equal(1, changes);
        period.Year = 2028;
        period.Year = 2028;
        Assert.Equal(2, changes);
        // Clearing the month clears the year too.
        period.Month = 0;
        Assert.Equal(0, period.Year);
        var early = new WorkPeriod(2010, 5);
        Assert.Equal(new MonthDate(2010, 5), early.Period);
    }

    /// <summary>
    /// February 2026 has 28 days, and each setter throws when its figure can't fit in them or in
    /// the first 15.
    /// </summary>
    [Fact]
    public void StatisticRefusesFiguresBeyondTheMonth()
    {
        var stat = new WorkPeriodStat(new WorkPeriod(2026, 2));
        stat.MissionDayInMonth = 20;
        // 20 mission days leave room for 8 holidays: 20 + 9 = 29 is over 28.
        Assert.Throws<ArgumentException>(() => stat.HolidaysInMonth = 9);
        stat.HolidaysInMonth = 8;
        Assert.Throws<ArgumentException>(() => stat.WorkDayInMonth = 29);
        Assert.Throws<ArgumentException>(() => stat.WorkDayTo15 = 16);
        // Planned hours are capped at 24 a day: 28 × 24 for the month, 15 × 24 for the first half.
        Assert.Throws<ArgumentException>(() => stat.PlaneWorkHoursInMonth = 28 * 24 + 1);
        Assert.Throws<ArgumentException>(() => stat.PlaneWorkHoursTo15 = 15 * 24 + 1);
        stat.WorkHoursInMonth = 28 * 24;
        var same = new WorkPeriodStat(stat.owner) { MissionDayInMonth = 20, HolidaysInMonth = 8, WorkHoursInMonth = 28 * 24 };
        Assert.True(stat == same);
        Assert.True(stat.Equals(same));
    }
}

public class DateAndTimeTests
{
    [Fact]
    public void WeekdaysCountFromTheFirstDayGiven()
    {
        var sunday = new DateTime(2026, 12, 13);
        // Without a first day given, weekdays count from Monday, so Sunday is 7.
        Assert.Equal(7, CalendarDateAndTime.Weekday(sunday));
        Assert.Equal(1, CalendarDateAndTime.Weekday(sunday, FirstDayOfWeek.Sunday));
        Assert.Equal(7, TypesDateAndTime.Weekday(sunday));
        Assert.Equal(1, TypesDateAndTime.Weekday(sunday, Types.FirstDayOfWeek.Sunday));
        var format = DateTimeFormatInfo.CurrentInfo;
        int cultureFirst = (int)format.FirstDayOfWeek;
        // The expected number is (7 - first) % 7 + 1: a Monday-first culture (1) gives 6 % 7 + 1 =
        // 7, a Sunday-first one (0) gives 1.
        Assert.Equal((7 - cultureFirst) % 7 + 1, CalendarDateAndTime.Weekday(sunday, FirstDayOfWeek.System));
        Assert.Equal((7 - cultureFirst) % 7 + 1, TypesDateAndTime.Weekday(sunday, Types.FirstDayOfWeek.DefaultFirstDay));
        Assert.Equal(format.GetDayName(DayOfWeek.Monday), CalendarDateAndTime.WeekdayName(1));
        Assert.Equal(format.GetAbbreviatedDayName(DayOfWeek.Sunday), TypesDateAndTime.WeekdayName(7, true));
        Assert.Equal(format.GetDayName(DayOfWeek.Sunday), CalendarDateAndTime.WeekdayName(1, false, FirstDayOfWeek.Sunday));
    }

    [Fact]
    public void NamesAndChecks()
    {
        // Month 0 gives an empty string in the types class; month 13 throws in both.
        Assert.Equal(DateTimeFormatInfo.CurrentInfo.GetMonthName(12), CalendarDateAndTime.MonthName(12));
        Assert.Equal(string.Empty, TypesDateAndTime.MonthName(0));
        // GetMonthId maps the name back to a zero-based index: December is 11.
        Assert.Equal(11, CalendarDateAndTime.GetMonthId(CalendarDateAndTime.MonthName(12)));
        Assert.Equal(365, TypesDateAndTime.GetDayYear(2026));
        Assert.Equal(366, CalendarDateAndTime.GetDayYear(2024));
        Assert.Throws<ArgumentException>(() => CalendarDateAndTime.MonthName(13));
        Assert.Throws<ArgumentException>(() => TypesDateAndTime.Month(13));
        Assert.Throws<ArgumentException>(() => CalendarDateAndTime.Weekday(DateTime.Now, (FirstDayOfWeek)8));
        Assert.Throws<ArgumentException>(() => TypesDateAndTime.Weekday(DateTime.Now, (Types.FirstDayOfWeek)9));
        Assert.Throws<ArgumentException>(() => CalendarDateAndTime.WeekdayName(0));
    }
}
