/*
 * Tests CalendarData, which reads a calendar string and raises Initialized only after its
 * constructor has returned. The tests build instances from the two strings below and check labour
 * hours per day, how a start time is moved into working time, the end dates of tasks that run
 * across days, months and years, and reloading. Parse attaches its handlers after construction and
 * waits on a reset event, so no test reads the data before it is loaded. The viewer test reads the
 * dialog's controls from a WinForms timer, because ShowDialog blocks until that handler closes the
 * dialog.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MiriDor.Calendar.Controls;
using MiriDor.Calendar.Types;
using Xunit;

namespace MiriDor.Calendar.Tests;

public class CalendarDataTests
{
    // Monday to Friday 09:00-13:00 and 14:00-18:00, Saturday and Sunday off; 2 December 2026
    // (OLE 46358) is a short day 10:00-14:00 and 3 December 2026 (46359) a day off.
    internal const string Calendar =
        "Calendar()(\x7F\x7F    (DaysOfWeek()(\x7F\x7F    (0||1()" +
        "\x7F    (0||2((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||3((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||4((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||5((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||6((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||7()))\x7F\x7F  (1||VIEW()" +
        "Exceptions()(\x7F\x7F    (0||1(d|46358((0||1(s|10:00|f|14:00))" +
        "\x7F    (1||2(d|46359())))";

    // Sunday off, Monday to Thursday 08:00-12:00 and 13:00-17:00, Friday 09:00-13:00 and
    // 14:00-18:00, Saturday 10:00-14:00.
    private const string Shifts =
        "Calendar()(\x7F\x7F    (DaysOfWeek()(\x7F\x7F    (0||1()" +
        "\x7F    (0||2((0||1(s|08:00|f|12:00)(1||2(s|13:00|f|17:00))" +
        "\x7F    (0||3((0||1(s|08:00|f|12:00)(1||2(s|13:00|f|17:00))" +
        "\x7F    (0||4((0||1(s|08:00|f|12:00)(1||2(s|13:00|f|17:00))" +
        "\x7F    (0||5((0||1(s|08:00|f|12:00)(1||2(s|13:00|f|17:00))" +
        "\x7F    (0||6((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||7((0||1(s|10:00|f|14:00))))\x7F\x7F  (1||VIEW()";

    /// <summary>
    /// Blocks for up to five seconds until Initialized fires. It then requires that the week-days
    /// and exception-days events each fired exactly once, so a string with no Exceptions section
    /// must still raise InitializedExceptDays once.
    /// </summary>
    internal static CalendarData Parse(string text)
    {
        using var done = new ManualResetEventSlim();
        int week = 0, except = 0;
        var data = new CalendarData(7, "Пятидневка", text);
        data.InitializedWeekDays += (s, e) => week++;
        data.InitializedExceptDays += (s, e) => except++;
        data.Initialized += (s, e) => done.Set();
        Assert.True(done.Wait(5000));
        Assert.Equal((1, 1), (week, except));
        return data;
    }

    [Fact]
    public void ParsesWeekAndExceptionDays()
    {
        CalendarData data = Parse(Calendar);
        Assert.True(data.IsInitialize);
        // Monday has 09:00-13:00 and 14:00-18:00, so 4 + 4 = 8 hours; Friday has the same two
        // ranges.
        Assert.Equal(8m, data.DaysOfWeek.GetLaborTime((int)DayOfWeek.Monday));
        Assert.Equal(2, data.DaysOfWeek.CountScheduleRange((int)DayOfWeek.Friday));
        Assert.False(data.DaysOfWeek.IsWorkDay(DayOfWeek.Sunday));
        Assert.Equal(2, data.CountExceptionDays);
        // The short day of 2 December runs 10:00-14:00, which gives 4 hours instead of 8.
        Assert.Equal(4m, data.GetScheduleDay(new DateTime(2026, 12, 2)).GetLaborTime);
        // GetScheduleDay also accepts the OLE day number; 46359 is the exception day off.
        Assert.False(data.GetScheduleDay(46359).IsWorkDay);
        // Friday 4 December has no exception, so it takes the week's Friday: 8 hours.
        Assert.Equal(8m, data.GetScheduleDay(new DateTime(2026, 12, 4)).GetLaborTime);
    }

    [Fact]
    public void StringWithoutExceptionsGivesOnlyTheWeek()
    {
        // Cuts the string just before the Exceptions section, which leaves only the week.
        CalendarData data = Parse(Calendar.Substring(0, Calendar.IndexOf("Exceptions")));
        Assert.Equal(0, data.CountExceptionDays);
        // Five working days of 8 hours each give 40.
        Assert.Equal(40m, data.DaysOfWeek.TotalLaborTime());
    }

    [Fact]
    public void StartMovesIntoWorkingTime()
    {
        CalendarData data = Parse(Calendar);
        // 5 December 2026 is a Saturday and the weekend is off, so the start moves to Monday 7
        // December at 09:00.
        Assert.Equal(new DateTime(2026, 12, 7, 9, 0, 0), data.TargetStartDate(new DateTime(2026, 12, 5, 6, 0, 0)));
        // Thursday 3 December is the exception day off, so the start moves to Friday at 09:00, the
        // first range of that day.
        Assert.Equal(new DateTime(2026, 12, 4, 9, 0, 0), data.TargetStartDate(new DateTime(2026, 12, 3, 8, 0, 0)));
        // On the short day the first range begins at 10:00, not at the week's 09:00.
        Assert.Equal(new DateTime(2026, 12, 2, 10, 0, 0), data.TargetStartDate(new DateTime(2026, 12, 2, 7, 0, 0)));
        // A time that already lies inside a working range is returned unchanged.
        Assert.Equal(new DateTime(2026, 12, 7, 11, 0, 0), data.TargetStartDate(new DateTime(2026, 12, 7, 11, 0, 0)));
    }

    [Fact]
    public void TargetDatesCountWorkingHoursAcrossDays()
    {
        CalendarData data = Parse(Calendar);
        var start = new DateTime(2026, 12, 5, 6, 0, 0);
        ScheduleTaskRange task = data.TargetDates(4m, start);
        // The start is moved to Monday 09:00 first, then 4 hours fill the 09:00-13:00 range
        // exactly.
        Assert.Equal(new DateTime(2026, 12, 7, 9, 0, 0), task.Start);
        Assert.Equal(new DateTime(2026, 12, 7, 13, 0, 0), task.End);
        // For 8 hours the 13:00-14:00 break is skipped: 4 hours in the morning plus 4 from 14:00
        // to 18:00.
        Assert.Equal(new DateTime(2026, 12, 7, 18, 0, 0), data.TargetDates(8m, start).End);
        // For 12 hours, Monday gives 8, and the other 4 fill Tuesday 8 December from 09:00 to
        // 13:00.
        Assert.Equal(new DateTime(2026, 12, 8, 13, 0, 0), data.TargetDates(12m, start).End);
        // Starting at Monday 12:00 gives 1 hour to 13:00; after the break, 2 more hours end at
        // 16:00.
        Assert.Equal(new DateTime(2026, 12, 7, 16, 0, 0), data.TargetDates(3m, new DateTime(2026, 12, 7, 12, 0, 0)).End);
        // A zero duration ends where the moved start lies, Monday 09:00.
        Assert.Equal(task.Start, data.TargetDates(0m, start).End);
        // A duration longer than the rest of the year is carried into the next years.
        // 32 hours are left in 2026 and 2088 in 2027, so 80 hours fall in January 2028.
        ScheduleTaskRange longTask = Parse(Calendar).TargetDates(2200m, new DateTime(2026, 12, 28, 9, 0, 0));
        // The 80 hours are counted from 1 January 2028, a Saturday, as ten 8-hour weekdays, 3-7
        // and 10-14 January. The task therefore ends on Friday 14 January at 18:00. The 2088 hours
        // of 2027 are its 261 weekdays times 8.
        Assert.Equal(new DateTime(2028, 1, 14, 18, 0, 0), longTask.End);
    }

    [Fact]
    public void DayWalkCountsTheHoursLeftInEachRange()
    {
        CalendarData data = Parse(Shifts);
        // 9 March 2026 is a Monday, which runs 08:00-12:00 and 13:00-17:00 in Shifts.
        ScheduleDay monday = data.GetScheduleDay(new DateTime(2026, 3, 9));
        // The argument is an hour of the day. From 14:00 only 14:00-17:00 is left, 3 hours; at
        // 20:00 every range has ended, so 0.
        Assert.Equal((3m, 0m), (monday.GetRemainerLaborTime(14m), monday.GetRemainerLaborTime(20m)));
        // Monday from 14:00 gives 3 hours, and the other 3 fill Tuesday from 08:00 to 11:00.
        Assert.Equal(new DateTime(2026, 3, 10, 11, 0, 0), data.TargetDates(6m, new DateTime(2026, 3, 9, 14, 0, 0)).End);
        // Saturday 7 March 10:00-14:00 gives 4 hours and Sunday is off. Monday's 8 hours then
        // finish at 17:00, for 12 in all.
        Assert.Equal(new DateTime(2026, 3, 9, 17, 0, 0), data.TargetDates(12m, new DateTime(2026, 3, 7, 10, 0, 0)).End);
        // Friday from 16:00 gives 2 hours, Saturday 4 and Monday 8, which makes 14. Tuesday's
        // 08:00-12:00 and 13:00-15:00 add the last 6.
        Assert.Equal(new DateTime(2026, 3, 10, 15, 0, 0), data.TargetDates(20m, new DateTime(2026, 3, 6, 16, 0, 0)).End);
        // Sunday is off, so the start moves to Monday's first range at 08:00.
        Assert.Equal(new DateTime(2026, 3, 9, 8, 0, 0), data.TargetStartDate(new DateTime(2026, 3, 8, 12, 0, 0)));
        // 18:30 is past Monday's last range, which ends at 17:00, so the start moves to Tuesday at
        // 08:00.
        Assert.Equal(new DateTime(2026, 3, 10, 8, 0, 0), data.TargetStartDate(new DateTime(2026, 3, 9, 18, 30, 0)));
        // 12:30 falls in the break between the two ranges, so the start moves forward to 13:00.
        Assert.Equal(new DateTime(2026, 3, 9, 13, 0, 0), data.TargetStartDate(new DateTime(2026, 3, 9, 12, 30, 0)));
        // Seconds under half a minute are dropped: 10:15:29.9 gives 10:15:00.
        Assert.Equal(new DateTime(2026, 3, 9, 10, 15, 0), ScheduleTaskRange.Round(new DateTime(2026, 3, 9, 10, 15, 29, 900)));
    }

    [Fact]
    public void MonthAndYearShortcutsCountFromTheTaskStart()
    {
        CalendarData data = Parse(Shifts);
        // Tuesday 31 March from 11:00 gives 1 + 4 = 5 hours. Wednesday 1 April adds 4 in the
        // morning and the last hour ends at 14:00, in the next month.
        Assert.Equal(new DateTime(2026, 4, 1, 14, 0, 0), data.TargetDates(10m, new DateTime(2026, 3, 31, 11, 0, 0)).End);
        // Monday and Tuesday give 8 hours each, and Wednesday 08:00-12:00 adds the last 4.
        Assert.Equal(new DateTime(2026, 3, 4, 12, 0, 0), data.TargetDates(20m, new DateTime(2026, 3, 2, 8, 0, 0)).End);
        // Thursday 31 December from 11:00 gives 5 hours. Friday 1 January 2027 runs 09:00-13:00
        // and then 14:00-15:00 for the remaining 5, in the next year.
        Assert.Equal(new DateTime(2027, 1, 1, 15, 0, 0), data.TargetDates(10m, new DateTime(2026, 12, 31, 11, 0, 0)).End);
        // Monday 28 December and Tuesday give 16 hours, and Wednesday 30 December 08:00-12:00 adds
        // 4, so the task ends inside the same year.
        Assert.Equal(new DateTime(2026, 12, 30, 12, 0, 0), data.TargetDates(20m, new DateTime(2026, 12, 28, 8, 0, 0)).End);
    }

    [Fact]
    public void LoadingRaisesInitializedOnceAndStartsAfresh()
    {
        // Appends an Exceptions section of twelve entries, each built from its index and a
        // consecutive day number starting at 46388.
        string twelve = Shifts + "Exceptions()(\x7F\x7F    "
            + string.Join("\x7F    ", Enumerable.Range(0, 12).Select(i => $"({i}||{i + 1}(d|{46388 + i}())")) + "))";
        int initialized = 0;
        var data = new CalendarData(1, "Смены", twelve);
        data.Initialized += (s, e) => initialized++;
        // The handler is attached after the constructor, so the test sleeps and counts how often
        // Initialized fires instead of waiting on an event.
        Thread.Sleep(1000);
        Assert.Equal(1, initialized);
        Assert.Equal(12, data.CountExceptionDays);
        // Assigning a new string reloads the calendar and raises Initialized a second time.
        data.CalendarDataString = Shifts;
        Thread.Sleep(1000);
        Assert.Equal(2, initialized);
        Assert.Equal(8m, data.DaysOfWeek.GetLaborTime((int)DayOfWeek.Monday));
        // None of the twelve earlier exception days remain after the reload.
        Assert.Equal(0, data.CountExceptionDays);
    }

    [Fact]
    public void ViewerShowsTheWeekAndTheExceptionDays()
    {
        using var viewer = new CalendarViewer();
        int[] images = null;
        int exceptions = 0, tabs = 0, ranges = 0;
        string status = null, time = null;
        // ShowDialog blocks, so the checks are run from a timer started once the dialog is shown;
        // that timer stops itself and closes the dialog.
        viewer.Shown += (s, e) =>
        {
            var timer = new System.Windows.Forms.Timer { Interval = 700 };
            timer.Tick += (s2, e2) =>
            {
                timer.Stop();
                ListView week = Find<ListView>(viewer, "lvWeek");
                images = week.Items.Cast<ListViewItem>().Select(i => i.ImageIndex).ToArray();
                exceptions = Find<ListView>(viewer, "lvExcept").Items.Count;
                tabs = Find<TabControl>(viewer, "tabControl1").TabPages.Count;
                // Selecting the first week row fills lvWeekSched with that day's two ranges.
                week.Items[0].Selected = true;
                ranges = Find<ListView>(viewer, "lvWeekSched").Items.Count;
                ToolStripItemCollection bar = Find<StatusStrip>(viewer, "statusStrip1").Items;
                (status, time) = (bar["lblStatus"].Text, bar["lblTime"].Text);
                viewer.Close();
            };
            timer.Start();
        };
        viewer.ShowDialog(3, "Пятидневка", Calendar);
        // Rows run Monday to Sunday: the five working days carry image 0, and Saturday and Sunday
        // carry image 1.
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 1 }, images);
        Assert.Equal(2, exceptions);
        Assert.Equal(2, tabs);
        Assert.Equal(2, ranges);
        // The status bar describes the selected Monday: a working day of 8 hours.
        Assert.Equal(("Рабочий", "08 ч 00 мин"), (status, time));
        Assert.Equal(2, Find<ListView>(viewer, "lvWeek").SmallImageList.Images.Count);
    }

    /// <summary>
    /// Searches all nested child controls by name; Single throws unless exactly one control
    /// matches.
    /// </summary>
    internal static T Find<T>(Control parent, string name) where T : Control
        => (T)parent.Controls.Find(name, true).Single();
}
