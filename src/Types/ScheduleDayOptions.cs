/*
 * Stores one day's working pattern as three times: start, end and break length. Its work time is
 * derived from them on each read. The attributes let a property grid edit it: each time has its
 * own converter and editor, and RefreshProperties.All makes the grid re-read every row after an
 * edit, so the derived rows LabourTime, TotalHours and IsCorrect stay current. TryParse reads text
 * of the form start:end:stop in hours and accepts only values that pass IsCorrect; ToString writes
 * the same form. Serialization keeps just the three times.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using MiriDor.Info;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;

namespace MiriDor.Calendar.Types;

/// <summary>
///     Структура, содержащая информацию о расписании на день
/// </summary>
[Serializable]
[TypeConverter(typeof(ScheduleDayConverter))]
[Category("Data")]
[RefreshProperties(RefreshProperties.All)]
public struct ScheduleDayOptions : IEquatable<ScheduleDayOptions>, ISerializable
{
    /// <summary>
    /// With end and over, this is the struct's only state, so serialization, equality and work time
    /// all depend on these three fields.
    /// </summary>
    private ScheduleTime start;
    private ScheduleTime end;
    /// <summary>
    /// Break length, subtracted from the span between start and end.
    /// </summary>
    private ScheduleTime over;

    /// <summary>
    /// A zero schedule: start, end and break at 00:00, so no work time.
    /// </summary>
    public ScheduleDayOptions() : this(0d, 0d, 0d) { }

    /// <summary>
    /// Expects exactly start, end and break, in that order and in hours; an array of any other
    /// length throws.
    /// </summary>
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
    /// The names written here must match those read by the deserialization constructor above.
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

    /// <summary>
    /// True when start is before end and the break fits between them, or when all three are zero,
    /// the empty schedule; &amp;&amp; binds tighter than ||. For 8, 17 and 1, the span of 9 minus 1
    /// leaves 8, so the result is true; for 17, 8 and 0, start is not before end, so it is false.
    /// </summary>
    [PropertyOrder(60)]
    [RefreshProperties(RefreshProperties.All)]
    public readonly bool IsCorrect
    {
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
            // The result of AddTime is assigned back to the field; because this is a struct,
            // calling the method on a copy changes only that copy.
            case ScheduleParam.StartWork: start = start.AddTime(time); break;
            case ScheduleParam.EndWork: end = end.AddTime(time); break;
            case ScheduleParam.StopOver: over = over.AddTime(time); break;
            default: return;
        }
    }

    /// <summary>
    /// Works on plain hours and rounds to two places: 8.5, 17.25 and 1 give 7.75.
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

    /// <summary>
    /// Compares the hash codes of the two ToString texts, so times that match to two decimal places
    /// count as equal here, while == below compares the three ScheduleTime values directly.
    /// </summary>
    public readonly bool Equals(ScheduleDayOptions other)
    {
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

    public override readonly int GetHashCode() { return ToString().GetHashCode(); }

    /// <summary>
    /// Writes hours with two decimals in the current culture, for example 8.00:17.00:1.00; a
    /// culture with a comma separator writes 8,00 instead.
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
        scheduleDay = new ScheduleDayOptions();
        bool ok = double.TryParse(str, out double result);

        if (ok)
        {
            // A lone number parses only when it is zero, giving the zero schedule. Any other
            // single number has no colons and fails the length check below.
            if (result == 0)
            {
                scheduleDay = new ScheduleDayOptions();
                return true;
            }
        }

        // The split yields at most three parts: in 8:17:1:5 the third part is 1:5, which does not
        // parse as a number.
        string[] range = str.Split(":".ToCharArray(), 3);
        if (range.Length < 3) return false;

        return double.TryParse(range[0], out double start)
            && double.TryParse(range[1], out double end)
            && double.TryParse(range[2], out double stop)
            && TryParse(start, end, stop, out scheduleDay);
    }

    /// <summary>
    /// Builds the candidate and keeps it only if IsCorrect holds; on failure the out value is the
    /// zero schedule.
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
