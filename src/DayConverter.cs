/*
 * Converts DateDay values for the designer: from text, to text, and to an InstanceDescriptor so
 * code serialization can rebuild a day through its three-argument constructor. Parsing text is
 * left to DateDay.TryParse. Text it rejects, and any input that is not a string, falls through to
 * the base converter.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace MiriDor.Calendar
{
    public class DayConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text && DateDay.TryParse(text, out DateDay day))
            {
                return day;
            }
            // Reaching here with a string means DateDay.TryParse rejected it, and the base
            // TypeConverter throws NotSupportedException for it.
            return base.ConvertFrom(context, culture, value);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateDay dateDay)
            {
                // The "day.month.description" form that ConvertFrom reads back.
                return $"{dateDay.Code}.{dateDay.Description}";
            }
            if (destinationType == typeof(InstanceDescriptor))
            {
                // The descriptor calls the constructor taking day, month and description.
                ConstructorInfo ctor = typeof(DateDay).GetConstructor(new Type[]{typeof(int), typeof(int), typeof(string)});
                // The cast assumes value is a DateDay. Its Month is an enum, so it is passed as
                // int to match the (int, int, string) constructor found above.
                DateDay day = (DateDay)value;
                return new InstanceDescriptor(ctor, new object[]{day.Day, (int)day.Month, day.Description});
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
