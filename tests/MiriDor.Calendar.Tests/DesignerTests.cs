/*
 * Checks the design-time side of the calendar types. This covers their type converters and the
 * order of their property-grid rows, string and InstanceDescriptor conversions, binary
 * serialization round trips, the drop-down and dialog UI type editors, and resetting week days.
 * EditorService answers every service request with itself and hands each drop-down control or
 * dialog to a delegate. That lets the editors run without a property grid, while the delegate
 * changes the edited value the way a user would.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MiriDor.Calendar.Controls;
using MiriDor.Calendar.Types;
using Xunit;

namespace MiriDor.Calendar.Tests;

public class DesignerTests
{
    [Fact]
    public void WeekRowsFollowPropertyOrder()
    {
        var week = new ScheduleWeeks();
        var names = TypeDescriptor.GetConverter(week).GetProperties(week).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
        // The week's rows come back Monday first, in the order the properties declare, with their
        // names as they stand.
        Assert.Equal(new[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Satuday", "Sunday" }, names);
        // The week is shown as one fixed label, not as a list of its day values.
        Assert.Equal("<Расписание недели...>", TypeDescriptor.GetConverter(week).ConvertToString(week));
        var day = week.Monday;
        var dayRows = TypeDescriptor.GetConverter(day).GetProperties(day).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
        Assert.Equal(new[] { "StartWork", "EndWork", "StopOver", "LabourTime", "TotalHours", "IsCorrect", "IsDefine" }, dayRows);
    }

    [Fact]
    public void ScheduleTextIsReadBack()
    {
        var timeConverter = TypeDescriptor.GetConverter(typeof(ScheduleTime));
        Assert.True(timeConverter.CanConvertFrom(typeof(string)));
        Assert.Equal(new TimeSpan(10, 0, 0), ((ScheduleTime)timeConverter.ConvertFromString("10:00")).Time);
        var dayConverter = TypeDescriptor.GetConverter(typeof(ScheduleDayOptions));
        // The three parts are start hour, end hour and break: 17 - 8 - 1 = 8 hours.
        var day = (ScheduleDayOptions)dayConverter.ConvertFrom("8:17:1");
        Assert.Equal(8, day.TotalHours);
        // A start later than the end is refused, and so is a string with only two parts.
        Assert.Throws<ArgumentException>(() => dayConverter.ConvertFrom("17:8:0"));
        Assert.Throws<ArgumentException>(() => dayConverter.ConvertFrom("8:17"));
    }

    [Fact]
    public void DayCollectionAndMonthRoundTrip()
    {
        var converter = TypeDescriptor.GetConverter(typeof(DayCollections));
        Assert.IsType<DayCollectionConverter>(converter);
        var days = new DayCollections(true);
        // Each holiday is written as day.month.description, and the entries are separated by
        // semicolons.
        string text = converter.ConvertToString(days);
        Assert.StartsWith("1.1.Новый год;2.1.Новый год;", text);
        var back = (DayCollections)converter.ConvertFromString(text);
        // The codes and descriptions read back must match in the same order.
        Assert.Equal(days.Select(d => d.Code + d.Description), back.Select(d => d.Code + d.Description));

        var monthConverter = TypeDescriptor.GetConverter(typeof(MonthDate));
        Assert.IsType<MonthConverter>(monthConverter);
        var month = new MonthDate(2026, 12);
        Assert.Equal(month, monthConverter.ConvertFromString(monthConverter.ConvertToString(month)));
    }

    [Fact]
    public void DayDescriptorCreatesAnEqualDay()
    {
        var day = new DateDay(9, 5, "День победы");
        var converter = TypeDescriptor.GetConverter(day);
        Assert.True(converter.CanConvertTo(typeof(InstanceDescriptor)));
        // The InstanceDescriptor names how to build the day, and Invoke builds an equal copy from
        // it.
        var descriptor = (InstanceDescriptor)converter.ConvertTo(day, typeof(InstanceDescriptor));
        var copy = (DateDay)descriptor.Invoke();
        Assert.Equal((9, Months.May, "День победы"), (copy.Day, copy.Month, copy.Description));
        // The text form day.month.description parses back to an equal DateDay.
        Assert.Equal(day, converter.ConvertFromString("9.5.День победы"));
    }

    [Fact]
    public void ValueTypesSurviveBinarySerialization()
    {
        // Monday runs 10 to 19 with a 1-hour break, so 8 hours.
        var week = new ScheduleWeeks { Monday = new ScheduleDayOptions(10, 19, 1) };
        var weekCopy = RoundTrip(week);
        Assert.Equal(8, weekCopy.Monday.TotalHours);
        Assert.Equal(7, weekCopy[5].TotalHours);
        Assert.False(weekCopy.Sunday.IsDefine);
        // 9 to 18 minus a 0.75-hour break gives 8.25 hours.
        Assert.Equal(8.25, RoundTrip(new ScheduleDayOptions(9, 18, .75)).TotalHours);
        var day = RoundTrip(new DateDay(23, 2, "День защитника"));
        Assert.Equal(("23.2", "День защитника"), (day.Code, day.Description));
        var holidays = RoundTrip(new DayCollections(true));
        // The default holiday list has 14 days and is keyed by code, such as 9.5.
        Assert.Equal(14, holidays.Count);
        Assert.True(holidays.ContainsKey("9.5"));
    }

    /// <summary>
    /// Writes the value with BinaryFormatter and reads it back as a new object from the start of
    /// the stream.
    /// </summary>
    private static T RoundTrip<T>(T value)
    {
        var formatter = new BinaryFormatter();
        using var stream = new MemoryStream();
        formatter.Serialize(stream, value);
        stream.Position = 0;
        return (T)formatter.Deserialize(stream);
    }

    [Theory]
    [InlineData(Keys.Escape, 9)]
    [InlineData(Keys.Enter, 10)]
    public void TimeEditorClosesOnKeysAndEscapeRestores(Keys key, int hours)
    {
        // The delegate receives the TimeField that the editor drops down and raises its hour from
        // 9 to 10. It then sends the key to the field's inner TextBox.
        var service = new EditorService(control =>
        {
            var field = (TimeField)control;
            field.UpButton();
            // The key goes in as a pressed key does: through the field's edit box.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(field.Controls.OfType<TextBox>().Single(), new object[] { new KeyEventArgs(key) });
        });
        var result = (ScheduleTime)new ScheduleTimeEditor().EditValue(null, service, new ScheduleTime(9, 0, 0));
        // Escape gives back the original 9, while Enter keeps the edited 10; both keys close the
        // drop-down once.
        Assert.Equal(hours, result.Hours);
        Assert.Equal(1, service.Closed);
    }

    [Fact]
    public void EditorsAreAttachedAndGiveWhatThePropertyTakes()
    {
        PropertyDescriptor start = TypeDescriptor.GetProperties(typeof(ScheduleDayOptions))["StartWork"];
        Assert.IsType<ScheduleTimeEditor>(start.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
        PropertyDescriptor month = TypeDescriptor.GetProperties(typeof(DateDay))["Month"];
        Assert.IsType<MonthEditor>(month.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
        // The Months converter writes the English month name.
        Assert.Equal("May", month.Converter.ConvertToString(Months.May));
        // Since the drop-down delegate does nothing, the MonthEditor returns the value it was
        // given.
        Assert.Equal(Months.March, new MonthEditor().EditValue(null, new EditorService(c => { }), Months.March));

        var dayConverter = TypeDescriptor.GetConverter(typeof(DateDay));
        Assert.True(dayConverter.CanConvertFrom(typeof(string)));
        string text = dayConverter.ConvertToString(new DateDay(9, 5, "День победы"));
        Assert.Equal("День победы", ((DateDay)dayConverter.ConvertFromString(text)).Description);
        var timeConverter = TypeDescriptor.GetConverter(typeof(ScheduleTime));
        // A bad minute, hour 25 and a missing colon all give NotSupportedException, where a bad
        // ScheduleDayOptions string gave ArgumentException.
        Assert.Throws<NotSupportedException>(() => timeConverter.ConvertFromString("17:xx"));
        Assert.Throws<NotSupportedException>(() => timeConverter.ConvertFromString("25:00"));
        Assert.Throws<NotSupportedException>(() => timeConverter.ConvertFromString("1700"));

        // 29 February is a day of the list whatever the year.
        var dayEditor = (DayEditorNumeric)TypeDescriptor.GetProperties(typeof(DateDay))["Day"].GetEditor(typeof(System.Drawing.Design.UITypeEditor));
        // The context carries the DateDay 29.2 that is being edited, and the editor gives back 29
        // unchanged.
        Assert.Equal(29, dayEditor.EditValue(new Context(new DateDay(29, 2)), new EditorService(c => { }), 29));
    }

    /// <summary>
    /// Provides only the edited instance; every other member returns null, true or nothing.
    /// </summary>
    private sealed class Context(object instance) : ITypeDescriptorContext
    {
        public object Instance => instance;
        public IContainer Container => null;
        public PropertyDescriptor PropertyDescriptor => null;
        public bool OnComponentChanging() => true;
        public void OnComponentChanged() { }
        public object GetService(Type serviceType) => null;
    }

    [Fact]
    public void ResetRestoresTheDefaultDay()
    {
        var week = new ScheduleWeeks { Monday = new ScheduleDayOptions(10, 19, 1), Friday = new ScheduleDayOptions() };
        PropertyDescriptorCollection days = TypeDescriptor.GetProperties(week);
        Assert.True(days["Monday"].CanResetValue(week));
        days["Monday"].ResetValue(week);
        days["Friday"].ResetValue(week);
        // A reset Monday takes the default of 8.25 hours and a reset Friday 7, even though Friday
        // was set to an empty day first.
        Assert.Equal((8.25, 7.0), (week.Monday.TotalHours, week.Friday.TotalHours));
        // A sub-row edit after Reset leaves the default as it was.
        week.Monday.StartWork.Hours = 11;
        days["Monday"].ResetValue(week);
        // Monday's default start hour is 9, so a reset after the edit to 11 brings back 9.
        Assert.Equal(9, week.Monday.StartWork.Hours);
        // A fresh week's Monday equals the default, so it is not serialized.
        Assert.False(days["Monday"].ShouldSerializeValue(new ScheduleWeeks()));
    }

    [Fact]
    public void HolidayDialogEditsCopiesUntilOk()
    {
        var holidays = new DayCollections(true);
        // The dialog delegate moves the 7.1 entry to day 8 and then answers Cancel.
        var service = new EditorService(c => { }, dialog =>
        {
            ((CollectionDayEditor)dialog).EditValue.First(d => d.Code == "7.1").Day = 8;
            return DialogResult.Cancel;
        });
        // Cancel gives back the same collection unchanged, because the dialog edited copies of its
        // days.
        Assert.Same(holidays, new DaysEditor().EditValue(null, service, holidays));
        Assert.True(holidays.ContainsKey("7.1"));
        Assert.False(holidays.ContainsKey("8.1"));
    }

    private sealed class EditorService(Action<Control> edit, Func<Form, DialogResult> show = null) : IWindowsFormsEditorService, IServiceProvider
    {
        /// <summary>
        /// Counts CloseDropDown calls, so tests can check that an editor closed its drop-down
        /// exactly once.
        /// </summary>
        public int Closed;
        public object GetService(Type serviceType) => this;
        public void CloseDropDown() => Closed++;
        public void DropDownControl(Control control) => edit(control);
        /// <summary>
        /// With no dialog delegate, every dialog is answered with Cancel.
        /// </summary>
        public DialogResult ShowDialog(Form dialog) => show?.Invoke(dialog) ?? DialogResult.Cancel;
    }
}
