/*
 * Converts ScheduleTime values to and from text of the form hours:minutes or
 * hours:minutes:seconds. Parsing checks each part as an integer in range and throws
 * NotSupportedException otherwise, while an empty string gives null. Writing text defers to
 * ScheduleTime.ToString.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Windows.Forms;

namespace MiriDor.Calendar
{
    [Serializable]
    public class ScheduleTimeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return null;
                }
                // "8:30" gives two parts and "8:30:15" gives three. Anything else, such as "8" or
                // "8:30:15:0", is refused.
                string[] items = text.Split(char.Parse(":"));
                if (items.Length < 2 || items.Length > 3)
                {
                    throw new NotSupportedException($"ошибка здесь 3 {text}");
                }
                // Seconds stay 0 when the text has only two parts.
                var seconds = 0;
                // A part that is not a number or out of range is refused.
                if (!int.TryParse(items[0], out int hours) || hours < 0 || hours > 23)
                {
                    throw new NotSupportedException($"ошибка здесь 4 {text}");
                }
                if (!int.TryParse(items[1], out int minutes) || minutes < 0 || minutes > 59)
                {
                    throw new NotSupportedException($"ошибка здесь 5 {text}");
                }
                // Seconds are shown only when they were written. "8:30" yields 8, 30 and 0 with
                // ShowSeconds false, while "8:30:00" sets ShowSeconds true even though the seconds
                // are zero.
                bool showSeconds = false;
                if (items.Length > 2)
                {
                    showSeconds = true;

                    if (!int.TryParse(items[2], out seconds) || seconds < 0 || seconds > 59)
                    {
                        throw new NotSupportedException($"ошибка здесь 6 {text}");
                    }
                }
                return new ScheduleTime() { Hours = hours, Minutes = minutes ,Seconds = seconds,ShowSeconds = showSeconds};
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType.Equals(typeof(string)))
            {
                try
                {
                    // A null value converts to null rather than to an empty string. A failure
                    // inside ToString is rethrown as NotSupportedException carrying its message.
                    return value != default ? value.ToString() : default;
                }
                catch (Exception ex)
                {
                    throw new NotSupportedException($"Преобразование //{value}// невозможно\n{ex.Message}");
                }
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }


}
