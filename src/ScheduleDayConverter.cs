/*
 * Property-grid converter for ScheduleDayOptions. It orders the expandable sub-properties by
 * PropertyOrderAttribute and shows the collapsed value as a fixed placeholder. It builds a new
 * value from text of three colon-separated times (start, end and break), each read by
 * ScheduleTime.TryParse. Text that splits into the wrong number of parts, a part that fails to
 * parse, or an options object whose IsCorrect is false raises ArgumentException.
 */
using MiriDor.Calendar.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace MiriDor.Calendar
{
    [Serializable]
    public class ScheduleDayConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(value, attributes);
            List<MiriDor.Info.PropertyOrderPair> itemsFields = [];
            foreach (PropertyDescriptor item in collection)
            {
                // Every property gets an order value, and those without PropertyOrderAttribute get
                // 0.
                Attribute pa = item.Attributes[typeof(MiriDor.Info.PropertyOrderAttribute)];
                if (pa != null)
                {
                    MiriDor.Info.PropertyOrderAttribute poa = (MiriDor.Info.PropertyOrderAttribute)pa;
                    itemsFields.Add(new MiriDor.Info.PropertyOrderPair(item.Name, poa.Order));
                }
                else
                {
                    itemsFields.Add(new MiriDor.Info.PropertyOrderPair(item.Name, 0));
                }
            }
            // Sorting uses PropertyOrderPair's own comparison. The sorted names are then passed to
            // collection.Sort, which returns the properties in that name order.
            itemsFields.Sort();
            List<string> FieldsItems = [];
            foreach (MiriDor.Info.PropertyOrderPair pair in itemsFields)
            {
                FieldsItems.Add(pair.Name);
            }
            return collection.Sort(FieldsItems.ToArray());
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                // The expected text looks like "8.0:17.0:1.0", which splits on colons into exactly
                // three parts. A time written with a colon inside it adds extra parts and is
                // refused.
                string[] items = s.Split(":".ToCharArray());
                if (items.Length != 3)
                {
                    throw new ArgumentException(@"Расписание должен быть в формате {Start:End:Stop} Пример //8.0:17.0:1.0");
                }
                if (!ScheduleTime.TryParse(items[0], out ScheduleTime Start))
                {
                    throw new ArgumentException("Начало работы должен быть в числовом формате в диапазоне от 0 до 23");
                }
                if (!ScheduleTime.TryParse(items[1], out ScheduleTime End))
                {
                    throw new ArgumentException("Окончание работы должен быть в числовом формате в диапазоне от 0 до 23");
                }
                if (!ScheduleTime.TryParse(items[2], out ScheduleTime Stop))
                {
                    throw new ArgumentException("Перерыв работы должен быть в числовом формате в диапазоне от 0 до 23");
                }
                // Each part has only been checked on its own so far. IsCorrect is the one check on
                // how the three times fit together.
                ScheduleDayOptions optionsDay = new ScheduleDayOptions(Start, End, Stop);
                if (!optionsDay.IsCorrect)
                {
                    throw new ArgumentException("Расписание не коррректно");
                }
                return optionsDay;
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Every value, null included, shows as the same placeholder text. The times
                // themselves are seen only by expanding the row.
                return "<Ежедневное расписание...>";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        /// True makes the grid offer an expand button whose child rows come from GetProperties
        /// above.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

}
