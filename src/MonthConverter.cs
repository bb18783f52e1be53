/*
 * Lets the property grid show and edit a MonthDate as text. Any string goes to MonthDate.Parse,
 * and a MonthDate comes back as its ToString text, so Parse must accept exactly the form ToString
 * writes.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.Globalization;

namespace MiriDor.Calendar
{
    /// <summary>
    /// MonthDate to its ToString() text and back through MonthDate.Parse.
    /// </summary>
    public class MonthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                // The culture argument is not passed on; Parse alone decides which format is
                // accepted.
                return MonthDate.Parse(s);
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is MonthDate month)
            {
                return month.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
