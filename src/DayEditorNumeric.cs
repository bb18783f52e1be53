/*
 * Drop-down property editor for the day number of a DateDay. It lists the days of the edited
 * instance's month in a ListBox, opens it through the editor service, and returns the chosen day
 * as an int. Picking an entry or pressing Escape closes the drop-down, after which the selection
 * is read and the list is disposed.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace MiriDor.Calendar
{
    public class DayEditorNumeric : UITypeEditor
    {
        private IWindowsFormsEditorService service;
        private ListBox control;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return base.GetEditStyle(context);
            }
            return UITypeEditorEditStyle.DropDown;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // The month comes from the grid's instance, not from value. Value holds only the
            // current day number.
            DateDay day = (DateDay)context.Instance;
            if (day.Day == 0 || day.Month == 0)
            {
                day = new DateDay();
            }
            // The count uses DateDay's leap year, so February lists 29 days.
            int dayInMonth = DateTime.DaysInMonth(DateDay.LeapYear, (int)day.Month);
            control = new ListBox
            {
                Location = new Point(0, 0)
            };
            for (int i = 1; i <= dayInMonth; i++)
            {
                control.Items.Add(i);
            }
            control.SelectedIndexChanged += Control_SelectedIndexChanged;
            control.KeyDown += Control_KeyDown;
            control.Size = new Size(control.Width, control.PreferredHeight - 3);
            // Value is the current 1-based day, so 15 preselects index 14, and 0 leaves the list
            // with no selection.
            if ((int)value > 0)
            {
                control.SelectedIndex = (int)value - 1;
            }
            control.BringToFront();
            service.DropDownControl(control);
            int getValue = 0;
            // With nothing selected, for example after Escape on an unselected list, the editor
            // returns 0 rather than the incoming value.
            if (control.SelectedIndex >= 0)
            {
                getValue = control.SelectedIndex + 1;
            }
            control.Dispose();
            control = null;
            return getValue;
        }
        /// <summary>
        /// Escape closes the drop-down without touching the selection, so a preselected day is
        /// still returned.
        /// </summary>
        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (service != null)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    service.CloseDropDown();
                }
            }
        }
        private void Control_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (service != null)
            {
                service.CloseDropDown();
            }
        }
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }

}
