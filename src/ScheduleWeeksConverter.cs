/*
 * Lets a property grid show a week schedule as an expandable group with a fixed placeholder text
 * and its child properties in a set order. GetProperties reads each property's
 * PropertyOrderAttribute, sorts the names by it and returns the collection in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MiriDor.Info;

namespace MiriDor.Calendar {

	public class ScheduleWeeksConverter : ExpandableObjectConverter {

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes) {
            var properties = TypeDescriptor.GetProperties(value, attributes);
            var orders = new List<PropertyOrderPair>();
			foreach(PropertyDescriptor property in properties) {
                var a = property.Attributes[typeof(PropertyOrderAttribute)];
				if(a != null) {
                    var po = (PropertyOrderAttribute)a;
					orders.Add(new PropertyOrderPair(property.Name, po.Order));
				} else {
					// A property without the attribute gets order 0, so it sorts among those
					// marked 0.
					orders.Add(new PropertyOrderPair(property.Name, 0));
				}
			}
			// The order comes from PropertyOrderPair's own comparison; the names are taken in that
			// sorted order.
			orders.Sort();

            var names = new List<string>();
			foreach(var item in orders) {
				names.Add(item.Name);
			}
			// Sort with a name array returns the properties arranged in the order of those names.
			return properties.Sort(names.ToArray());
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if(destinationType == typeof(string))
				return "<Расписание недели...>";
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return true;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}
}
