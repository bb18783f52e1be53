/*
 * Lets the designer and property grid edit a DayCollections as one line of text. Strings are
 * parsed through DayCollections.Parse, and a collection is written back as its items joined by
 * semicolons.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace MiriDor.Calendar
{
    /// <summary>
    /// DayCollections to and from the text that DayCollections.Parse reads: "day.month.description"
    /// items joined by ';'.
    /// </summary>
    public class DayCollectionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                // Errors thrown by Parse are not caught here and reach the caller.
                return DayCollections.Parse(s);
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DayCollections days)
            {
                // Each item becomes Code, a dot, then Description; an empty collection gives an
                // empty string.
                return string.Join(";", days.Select(day => $"{day.Code}.{day.Description}"));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
