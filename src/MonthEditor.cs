/*
 * Designer support for a Months property. MonthEditor shows a drop-down ComboBox of the twelve
 * month names that DateAndTime.Month gives for the current culture, and returns the picked entry
 * as a Months value. MonthEnumConverter shows enum members by their DescriptionAttribute text and
 * maps such text back to the member. Choosing an entry in the drop-down closes it through the
 * editor service.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MiriDor.Calendar.Types;

namespace MiriDor.Calendar
{
    public class MonthEditor : UITypeEditor
    {
        private IWindowsFormsEditorService iWFES;
        private ComboBox Selector;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null)
                return base.GetEditStyle(context);

            return UITypeEditorEditStyle.DropDown;
        }
        /// <summary>
        /// Index i-1 holds month i, so the list position plus one is the month number that
        /// EditValue returns.
        /// </summary>
        private static String[] GetItems()
        {
            String[] items = new String[12];

            for (int i = 1; i <= 12; i++)
            {
                items[i - 1] = DateAndTime.Month(i);
            }
            return items;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            iWFES = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            Selector = new ComboBox
            {
                Location = new Point(0, 0),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Tag = 0
            };
            Selector.Items.AddRange(GetItems());
            // Value must be a boxed month number from 1 to 12, and month 3 selects index 2. The
            // change handler is attached only after this line, so preselecting does not close the
            // drop-down before it opens.
            Selector.SelectedIndex = (int)value - 1;
            Selector.Size = Selector.PreferredSize;
            Selector.Invalidate();
            Selector.BringToFront();
            Selector.SelectedIndexChanged += Selector_SelectedIndexChanged;
            iWFES.DropDownControl(Selector);
            // The month shown, as the Months value that the property takes.
            Months getValue = (Months)(Selector.SelectedIndex + 1);
            Selector.Dispose();
            Selector = null;
            return getValue;
        }
        private void Selector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (iWFES != null)
            {
                iWFES.CloseDropDown();
            }
        }
    }
    public class MonthEnumConverter : EnumConverter
    {
        private readonly Type TType;
        public MonthEnumConverter(Type type) : base(type)
        {
            TType = type;
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The value's member name is used to find its field and read its DescriptionAttribute.
            // Members without one are shown by their plain name.
            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(TType.GetField(Enum.GetName(TType, value)), typeof(DescriptionAttribute));
            if (attribute != null)
            {
                return attribute.Description;
            }
            return value.ToString();
        }
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            foreach (var field in TType.GetFields())
            {
                DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                // Text is matched against each field's description by an ordinal, case-sensitive
                // comparison. Text that matches none is parsed as a member name, and Enum.Parse
                // throws if it is not one.
                if (attribute != null && value.ToString() == attribute.Description)
                {
                    return Enum.Parse(TType, field.Name);
                }
            }
            return Enum.Parse(TType, (string)value);
        }
    }
}
