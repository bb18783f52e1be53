/*
 * Drives the WorkCalendar control as a user would and checks the results. Each test shows December
 * 2026 on a live form, clicks day and panel buttons, sends command keys and swaps data sets. It
 * then checks the day buttons, the rows of the year table, the hour labels and the events raised.
 * Helpers find the day grid, its buttons and table rows, reach the protected mouse and key
 * handlers, and pump the message loop while waiting for a month change. xUnit builds a new
 * instance per test, so each test gets a fresh calendar, and Show has to run before the grid is
 * clicked.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MiriDor.Calendar.Controls;
using MiriDor.Calendar.Types;
using Xunit;

namespace MiriDor.Calendar.Tests;

public class WorkCalendarTests
{
    /// <summary>
    /// Reaches the protected ProcessCmdKey; Key passes an empty message and returns whether the
    /// calendar handled the key.
    /// </summary>
    private sealed class Calendar : WorkCalendar
    {
        public bool Key(Keys key)
        {
            var message = new Message();
            return ProcessCmdKey(ref message, key);
        }
    }

    private readonly Calendar calendar = new();

    /// <summary>
    /// Single throws unless the calendar has exactly one PanelDays child.
    /// </summary>
    private PanelDays Days => calendar.Controls.OfType<PanelDays>().Single();

    /// <summary>
    /// Day numbers always refer to December 2026, whichever month is shown.
    /// </summary>
    private ButtonDay Day(int day) => Days.Button(new DateTime(2026, 12, day));

    private T Find<T>(Control parent, string name) where T : Control => CalendarDataTests.Find<T>(parent, name);

    /// <summary>
    /// Rows are found by primary key, the date's short-date text in the current culture.
    /// </summary>
    private DataRow Row(int day) => calendar.DataSource.Tables["tblYear_2026"].Rows.Find(new DateTime(2026, 12, day).ToShortDateString());

    /// <summary>
    /// Polls for up to 5 seconds, pumping window messages so queued work on the form's thread can
    /// run, then asserts, so a timeout fails rather than hangs.
    /// </summary>
    private static void Until(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < 5000)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    private void RightClick(ButtonDay day)
    {
        // OnMouseUp is protected, so it is invoked by reflection with a right-button event;
        // DoEvents then lets the drop-down panel appear.
        typeof(ButtonDay).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(day, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
        Application.DoEvents();
    }

    private void PanelButton(string name) => Find<Button>(calendar.panelCustom, name).PerformClick();

    /// <summary>
    /// The host exists before the period is set, and SetPeriod must report success.
    /// </summary>
    private Host Show()
    {
        var host = new Host(calendar);
        Assert.True(calendar.SetPeriod(2026, 12));
        return host;
    }

    [Fact]
    public void GridShowsTheMonthAndMovesBetweenMonths()
    {
        int changed = 0;
        calendar.WorkPeriodChanged += (s, e) => changed++;
        using var host = Show();
        Assert.Equal(1, changed);
        // 42 buttons: six weeks of seven days.
        Assert.Equal(42, Days.Values.Length);
        ButtonDay first = Days.ButtonOf(1);
        // December 2026 starts on a Tuesday, so the first cell is Monday 30 November, locked as
        // another month's day.
        Assert.Equal((new DateTime(2026, 11, 30), true), (first.Date, first.Locked));
        Assert.Equal((DayType.WorkDay, "1"), (Day(1).TypeDay, Day(1).Text));
        Assert.Equal(DayType.NoWorkDay, Day(5).TypeDay);
        Assert.True(Day(31).PreHoliday);
        ButtonDay newYear = Days.Button(new DateTime(2027, 1, 1));
        Assert.True(newYear.HighDay && newYear.Locked);
        Assert.Equal("Новый год", newYear.HighName);
        // ButtonOf counts cells from 1 to 42 and gives null outside them.
        Assert.NotNull(Days.ButtonOf(42));
        Assert.Null(Days.ButtonOf(43));
        Assert.Null(Days.ButtonOf(0));

        // The buttons move the month on the form's own thread.
        int uiThread = Thread.CurrentThread.ManagedThreadId;
        bool offThread = false;
        calendar.BeforeWorkPeriodChanged += (s, e) => offThread |= Thread.CurrentThread.ManagedThreadId != uiThread;
        Find<Button>(calendar, "ButtonNext").PerformClick();
        // The move to January is awaited with Until rather than read at once.
        Until(() => calendar.TargetMonth() == 1);
        Assert.False(offThread);
        Assert.Equal(2027, calendar.TargetYear());
        Assert.Equal(DayType.NoWorkDay, Days.Button(new DateTime(2027, 1, 4)).TypeDay);
        // A holiday is nobody's pre-holiday: the walk goes on to the working day before the run.
        Assert.Equal(new[] { 31 }, Days.Values.Where(b => b.PreHoliday).Select(b => b.Date.Day).ToArray());
        Assert.Equal(calendar.PeriodAsString(), Find<Button>(calendar, "Period").Text);

        // Period swaps the day grid for the month picker; picking March swaps them back.
        Find<Button>(calendar, "Period").PerformClick();
        Assert.True(calendar.Controls.OfType<PanelMonths>().Single().Visible);
        Find<Button>(calendar, "Month3").PerformClick();
        Until(() => calendar.TargetMonth() == 3);
        Assert.False(calendar.Controls.OfType<PanelMonths>().Single().Visible);
        Assert.True(Days.Visible);

        // A calendar that shows no month yet takes the month picked.
        var fresh = new WorkCalendar();
        using var freshHost = new Host(fresh);
        Find<Button>(fresh, "Period").PerformClick();
        Find<Button>(fresh, "Month3").PerformClick();
        Until(() => fresh.TargetMonth() == 3);
        // With no month shown, the picked month comes with the current year.
        Assert.Equal(DateTime.Now.Year, fresh.TargetYear());
    }

    [Fact]
    public void CancelledPeriodChangeKeepsTheMonth()
    {
        using var host = Show();
        // Any change to February is cancelled, so SetPeriod returns false and December stays.
        calendar.BeforeWorkPeriodChanged += (s, e) => e.Cancel = e.Period.Month == 2;
        Assert.False(calendar.SetPeriod(2027, 2));
        Assert.Equal(12, calendar.TargetMonth());
        // SetMonth(13) is ignored without an exception.
        calendar.SetMonth(13);
        Assert.Equal(12, calendar.TargetMonth());
        calendar.SetMonth(11);
        Assert.Equal(11, calendar.TargetMonth());
    }

    [Fact]
    public void ClicksSelectDaysAndShowTheirHours()
    {
        using var host = Show();
        SelectionDayChangedEventArgs last = null;
        calendar.SelectionDayChange += (s, e) => last = e;
        Label hours = Find<Label>(calendar, "WorkTime");

        Day(4).PerformClick();
        Assert.Equal(new[] { Day(4).DateKey }, calendar.selectedDays.Keys.ToArray());
        // DayOfWeek counts from Monday as 0, so Friday the 4th gives 4.
        Assert.Equal((1, 4, 12), (last.Count, last.FirstSelectedDay, last.Month));
        Assert.Equal((4, System.Globalization.DateTimeFormatInfo.CurrentInfo.GetDayName(DayOfWeek.Friday)), (last.DayOfWeek, last.NameDay));
        // The label shows planned and actual hours of the day: Friday's 7 for both.
        Assert.Equal($"{7:0.00}/{7:0.00}", hours.Text);

        // Right moves the selection a day and reports the key as handled; Down moves it a week, to
        // the 12th.
        Assert.True(calendar.Key(Keys.Right));
        Assert.Equal(new[] { Day(5).DateKey }, calendar.selectedDays.Keys.ToArray());
        calendar.Key(Keys.Down);
        Assert.Equal(new[] { Day(12).DateKey }, calendar.selectedDays.Keys.ToArray());

        Find<Button>(calendar, "ButtonWeekDay3").PerformClick();
        // The third weekday button selects every Wednesday of December.
        Assert.Equal(new[] { 2, 9, 16, 23, 30 }, calendar.selectedDays.Values.Select(b => b.Date.Day).OrderBy(d => d).ToArray());
        // Five days are selected, yet the label shows 8.25, one Wednesday's hours, not 41.25.
        Assert.Equal($"{8.25:0.00}/{8.25:0.00}", hours.Text);

        // A day of the next month moves the calendar there and selects it.
        Days.Button(new DateTime(2027, 1, 8)).PerformClick();
        Assert.Equal(1, calendar.TargetMonth());
        Assert.Equal(new[] { new DateTime(2027, 1, 8).ToShortDateString() }, calendar.selectedDays.Keys.ToArray());
        Assert.Equal((1, 8, 1), (last.Count, last.FirstSelectedDay, last.Month));

        // The first selected day goes by date, not by the text of the keys.
        calendar.SetPeriod(2026, 3);
        Find<Button>(calendar, "ButtonWeekDay1").PerformClick();
        // March 2026 starts on a Sunday, so its Mondays are the 2nd to the 30th: five days, the
        // first the 2nd, DayOfWeek 0.
        Assert.Equal((5, 2, 0), (last.Count, last.FirstSelectedDay, last.DayOfWeek));
    }

    [Fact]
    public void ArrowKeysCrossTheMonthEdge()
    {
        using var host = Show();
        SelectionDayChangedEventArgs last = null;
        calendar.SelectionDayChange += (s, e) => last = e;
        Day(31).PerformClick();
        // Right from Thursday the 31st selects 1 January and shows January.
        calendar.Key(Keys.Right);
        Assert.Equal((2027, 1), (calendar.TargetYear(), calendar.TargetMonth()));
        Assert.Equal(new[] { new DateTime(2027, 1, 1).ToShortDateString() }, calendar.selectedDays.Keys.ToArray());
        Assert.Equal((1, 1), (last.FirstSelectedDay, last.Month));
        // That Friday plans 7 hours and, as a holiday, has 0 actual.
        Assert.Equal($"{7:0.00}/{0:0.00}", Find<Label>(calendar, "WorkTime").Text);
        // Up goes back seven days, to 25 December, and shows December again.
        calendar.Key(Keys.Up);
        Assert.Equal((2026, 12), (calendar.TargetYear(), calendar.TargetMonth()));
        Assert.Equal(new[] { Day(25).DateKey }, calendar.selectedDays.Keys.ToArray());
        calendar.SetPeriod(2026, 11);
        Days.Button(new DateTime(2026, 11, 26)).PerformClick();
        // Down from 26 November lands on 3 December.
        calendar.Key(Keys.Down);
        Assert.Equal(12, calendar.TargetMonth());
        Assert.Equal(new[] { Day(3).DateKey }, calendar.selectedDays.Keys.ToArray());
    }

    [Fact]
    public void PanelButtonsEditTheSelectedDays()
    {
        using var host = Show();
        int missions = 0, highDays = 0, schedules = 0;
        calendar.MissionCollectionsChanged += (s, e) => missions++;
        calendar.HighDaysCollectionsChanged += (s, e) => highDays++;
        calendar.ScheduleChanged += (s, e) => schedules++;
        Label plan = Find<Label>(calendar, "Plane_IGRV"), actual = Find<Label>(calendar, "Actual_IGRV");

        Day(22).PerformClick();
        RightClick(Day(22));
        Assert.True(calendar.panelCustom.Visible);
        Find<TimeField>(calendar.panelCustom, "f_Start").Value = new ScheduleTime(10, 0, 0);
        Find<TimeField>(calendar.panelCustom, "f_End").Value = new ScheduleTime(19, 0, 0);
        Find<TimeField>(calendar.panelCustom, "f_Stop").Value = new ScheduleTime(1, 0, 0);
        PanelButton("ButtonSetLabourTime");
        Assert.False(calendar.panelCustom.Visible);
        // The row stores start, end and break as hours and type code 1 for a working day.
        Assert.Equal((10d, 19d, 1d, 1), ((double)Row(22)["StartWork"], (double)Row(22)["EndWork"], (double)Row(22)["StopOver"], (int)Row(22)["DayType"]));
        Assert.Equal(8, Day(22).Schedule.TotalHours);
        // The plan drops the day's default 8.25 and adds the new 8: 184.75 - 8.25 + 8 = 184.5 over
        // 23 days.
        Assert.Equal($"23/{184.5}", plan.Text);
        // The day has one tooltip, with its current text.
        string Tip(Type type, object owner, string field) => ((ToolTip)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner)).GetToolTip(Day(22));
        Assert.Equal(("08:00", ""), (Tip(typeof(PanelDays), Days, "buttonsToolTip"), Tip(typeof(WorkCalendar), calendar, "MeToolTip")));

        // A typed schedule that ends before it starts is refused.
        Day(21).PerformClick();
        RightClick(Day(21));
        Find<TimeField>(calendar.panelCustom, "f_Start").Value = new ScheduleTime(18, 0, 0);
        Find<TimeField>(calendar.panelCustom, "f_End").Value = new ScheduleTime(9, 0, 0);
        PanelButton("ButtonSetLabourTime");
        // The panel stays open and the row keeps its default start of 9.
        Assert.True(calendar.panelCustom.Visible);
        Assert.Equal(9d, (double)Row(21)["StartWork"]);
        calendar.CloseDropDown();

        Day(23).PerformClick();
        RightClick(Day(23));
        PanelButton("ButtonSetMission");
        Assert.Contains(new DateTime(2026, 12, 23), calendar.MissionDays);
        // A mission day is stored as type code 2 and raises MissionCollectionsChanged once.
        Assert.Equal((DayType.MissionDay, 2), (Day(23).TypeDay, (int)Row(23)["DayType"]));
        Assert.Equal(1, missions);

        Day(24).PerformClick();
        RightClick(Day(24));
        PanelButton("ButtonSetHollidays");
        Assert.Contains(new DateTime(2026, 12, 24), calendar.WorkHoliday);
        Assert.Equal((DayType.Holiday, 3), (Day(24).TypeDay, (int)Row(24)["DayType"]));
        // Actual figures lose the mission day and the holiday: 23 - 2 = 21 days and 184.5 - 8.25 -
        // 8.25 = 168 hours.
        Assert.Equal("21/168", actual.Text);

        Day(25).PerformClick();
        RightClick(Day(25));
        PanelButton("ButtonHighDay");
        // With the description box empty nothing is added and the panel stays open.
        PanelButton("buttonSetHignDay");
        Assert.False(calendar.HighDays.ContainsKey("25.12"));
        Assert.True(calendar.panelCustom.Visible);
        Find<TextBox>(calendar.panelCustom, "txtHignDay").Text = "Рождество";
        PanelButton("buttonSetHignDay");
        Assert.Equal("Рождество", calendar.HighDays["25.12"].Description);
        Assert.True(Day(25).HighDay);
        // The new high day is no working day, and its row's end time is 0.
        Assert.Equal((DayType.NoWorkDay, 0d), (Day(25).TypeDay, (double)Row(25)["EndWork"]));
        Assert.Equal(1, highDays);

        Day(28).PerformClick();
        RightClick(Day(28));
        PanelButton("ButtonClearLabourTime");
        Assert.Equal((DayType.NoWorkDay, 0), (Day(28).TypeDay, (int)Row(28)["DayType"]));

        Day(23).PerformClick();
        RightClick(Day(23));
        PanelButton("ButtonReset");
        Assert.DoesNotContain(new DateTime(2026, 12, 23), calendar.MissionDays);
        // Reset removes the mission and restores Wednesday's default schedule, starting at 9.
        Assert.Equal((DayType.WorkDay, 9d), (Day(23).TypeDay, (double)Row(23)["StartWork"]));
        Assert.True(schedules > 0);
    }

    [Fact]
    public void KeysAndResetAllRestoreTheDefaultWeek()
    {
        using var host = Show();
        Day(7).PerformClick();
        // Delete stores type 0 for the day and empties the selection; Escape then restores
        // Monday's 8.25 hours.
        calendar.Key(Keys.Delete);
        Assert.Equal((DayType.NoWorkDay, 0), (Day(7).TypeDay, (int)Row(7)["DayType"]));
        Assert.Empty(calendar.selectedDays);
        Day(7).PerformClick();
        calendar.Key(Keys.Escape);
        Assert.Equal((DayType.WorkDay, 8.25), (Day(7).TypeDay, Day(7).Schedule.TotalHours));

        Day(8).PerformClick();
        calendar.Key(Keys.Delete);
        calendar.SetMissions(new() { new DateTime(2026, 12, 9) });
        calendar.SetWorkHollidays(new() { new DateTime(2026, 12, 10) });
        // The Period button's reset-all menu item returns the cleared day, the missions and the
        // holidays to the default week.
        Find<Button>(calendar, "Period").ContextMenuStrip.Items["menuItemResetAll"].PerformClick();
        Assert.Equal((DayType.WorkDay, 1), (Day(8).TypeDay, (int)Row(8)["DayType"]));
        Assert.Equal((DayType.WorkDay, DayType.WorkDay), (Day(9).TypeDay, Day(10).TypeDay));
        Assert.Empty(calendar.MissionDays);
        Assert.Empty(calendar.WorkHoliday);
        Assert.Equal($"23/{184.75}", Find<Label>(calendar, "Plane_IGRV").Text);
        Assert.Equal($"23/{184.75}", Find<Label>(calendar, "Actual_IGRV").Text);

        // Escape on a holiday keeps it a holiday with no hours.
        calendar.SetPeriod(2027, 1);
        string plan = Find<Label>(calendar, "Plane_IGRV").Text;
        Days.Button(new DateTime(2027, 1, 7)).PerformClick();
        calendar.Key(Keys.Escape);
        // 7 January is a default holiday, so Escape leaves it high and not working and the plan
        // unchanged.
        Assert.Equal((DayType.NoWorkDay, true), (Days.Button(new DateTime(2027, 1, 7)).TypeDay, Days.Button(new DateTime(2027, 1, 7)).HighDay));
        Assert.Equal(plan, Find<Label>(calendar, "Plane_IGRV").Text);
    }

    [Fact]
    public void EventsFollowCollectionsGivenToTheSetters()
    {
        using var host = Show();
        int missions = 0, highDays = 0;
        calendar.MissionCollectionsChanged += (s, e) => missions++;
        calendar.HighDaysCollectionsChanged += (s, e) => highDays++;
        var newMissions = new DateCollections();
        var newHighDays = new DayCollections();
        calendar.MissionDays = newMissions;
        calendar.HighDays = newHighDays;
        // Counters are zeroed after the assignments, so only the two adds below count, one event
        // each.
        missions = highDays = 0;
        newMissions.Add(new DateTime(2026, 12, 9));
        newHighDays.Add("9.12.Новый");
        Assert.Equal((1, 1), (missions, highDays));
    }

    [Fact]
    public void MonthFiguresCountPlanActualAndMissionPeriods()
    {
        using var host = Show();
        WorkPeriodStat stat = calendar.GetTotalWorkTimeInMonth(new MonthDate(2026, 12));
        // December has 23 working days, 19 at 8.25 hours and 4 Fridays at 7: 156.75 + 28 = 184.75.
        // Nothing is changed yet, so plan equals actual and there is one period.
        Assert.Equal((23, 184.75, 23, 184.75), (stat.PlaneWorkDayInMonth, stat.PlaneWorkHoursInMonth, stat.WorkDayInMonth, stat.WorkHoursInMonth));
        // By the 15th: 11 working days, 9 at 8.25 plus Fridays 4 and 11 at 7: 74.25 + 14 = 88.25.
        Assert.Equal((11, 88.25), (stat.WorkDayTo15, stat.WorkHoursTo15));
        Assert.Equal(new[] { 184.75 }, stat.WorkTimePeriods);

        Day(9).PerformClick();
        calendar.SetMissions(new() { new DateTime(2026, 12, 9), new DateTime(2026, 12, 10) });
        calendar.SetWorkHollidays(new() { new DateTime(2026, 12, 28) });
        stat = calendar.GetTotalWorkTimeInMonth(2026, 12);
        Assert.Equal((2, 2, 1), (stat.MissionDayInMonth, stat.MissionDayTo15, stat.HolidaysInMonth));
        // Missions on the 9th and 10th and a holiday on the 28th, all 8.25-hour days, leave 20
        // days and 184.75 - 24.75 = 160 hours; the plan keeps 184.75.
        Assert.Equal((20, 160d), (stat.WorkDayInMonth, stat.WorkHoursInMonth));
        Assert.Equal(184.75, stat.PlaneWorkHoursInMonth);
        Assert.Equal((11, 88.25), (stat.PlaneWorkDayTo15, stat.PlaneWorkHoursTo15));
        // Missions split the hours into periods: 48.25 before the 9th and 111.75 after the 10th,
        // 160 in all.
        Assert.Equal(new[] { 48.25, 111.75 }, stat.WorkTimePeriods);

        // A calendar given the saved data set reads the same days and figures.
        DataSet saved = calendar.DataSource.Copy();
        var copy = new WorkCalendar();
        using var copyHost = new Host(copy);
        copy.DataSource = saved;
        copy.SetPeriod(2026, 12);
        Assert.Contains(new DateTime(2026, 12, 10), copy.MissionDays);
        Assert.Equal(160d, copy.GetTotalWorkTimeInMonth(2026, 12).WorkHoursInMonth);
        Assert.Equal(DayType.Holiday, copy.Controls.OfType<PanelDays>().Single().Button(new DateTime(2026, 12, 28)).TypeDay);

        // A new set given to a calendar that shows a month replaces its year.
        calendar.DataSource = new DataSet();
        // The empty set brings back the default week's figures and day 9 as a working day.
        Assert.Equal((23, 184.75), (calendar.WorkPeriod.Statistic.WorkDayInMonth, calendar.WorkPeriod.Statistic.WorkHoursInMonth));
        Assert.Equal(DayType.WorkDay, Day(9).TypeDay);
    }
}
