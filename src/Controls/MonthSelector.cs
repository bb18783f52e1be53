/*
 * Shows a borderless, topmost popup that holds a year-and-month picker for a MonthNavigator. The
 * picker starts at the navigator's month. Choosing a value writes a new MonthDate back to the
 * navigator and closes the popup. Losing focus closes the popup without writing anything. The
 * popup is positioned and sized only after it is shown, using the navigator's Position setting and
 * the picker's size.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace MiriDor.Calendar.Controls
{
    /// <summary>Всплывающее окно выбора месяца</summary>
    [Description("Селектор месяца")]
    [DesignTimeVisible(false)]
    public class MonthSelector : Form
    {
        internal MonthNavigator parentControl;
        private readonly PickerYearMonth picker;

        /// <summary>Создает экземпляр окна выбора месяца</summary>
        public MonthSelector(MonthNavigator parentControl)
        {
            this.parentControl = parentControl;
            picker = new PickerYearMonth();

            SuspendLayout();
            //
            // picker
            //
            picker.Name = "picker";
            picker.Location = new Point(0);
            picker.Location = new Point(0, 0);
            picker.Name = "picker";
            // The navigator's Value getter never returns null, so DateTime.Now is used only when
            // FirstDayMonth() gives null.
            picker.Value = this.parentControl.Value?.FirstDayMonth() ?? DateTime.Now;
            picker.ValueChanged += new System.EventHandler(Picker_ValueChanged);
            picker.LostFocus += new EventHandler(Picker_LostFocus);

            this.Controls.Add(picker);
            
            FormBorderStyle = FormBorderStyle.None;
            BackColor = SystemColors.Control;
            Name = "MonthSelector";
            ShowInTaskbar = false;
            // The transparency key matches BackColor, so the form's own background is not drawn
            // and only the picker shows.
            TransparencyKey = SystemColors.Control;
            StartPosition = FormStartPosition.Manual;
            this.TopMost = true;

            ResumeLayout(false);

            BringToFront();
        }

        private void Picker_LostFocus(object sender, EventArgs e)
        {
            // The popup closes as soon as the picker loses focus, so clicking anywhere else
            // dismisses it without changing the value. Closing takes the focus from the picker
            // again (Mono raises LostFocus while the window is destroyed), so the handler is
            // detached first.
            picker.LostFocus -= Picker_LostFocus;
            Close();
        }

        private void Picker_ValueChanged(object sender, EventArgs e)
        {
            // Setting Value raises the navigator's ValueChanged. Close() then raises FormClosed,
            // which the navigator turns into SelectorClose.
            this.parentControl.Value = new MonthDate(picker.Value);
            this.Close();
        }

        /// <summary>Покажи экземпляр</summary>
        public static MonthSelector Show(MonthNavigator parentControl)
        {
            // The variable is typed MonthSelector, so instance.Show() calls the new Show below and
            // the popup gets positioned.
            var instance = new MonthSelector(parentControl);
            instance.BringToFront();
            instance.Show();
            return instance;
        }

        /// <summary>Показать окна с видимостью на рабочем столе</summary>
        public new void Show()
        {
            base.Show();
            // SetPosition reads picker.Width and sizes the form from the picker's bounds.
            SetPosition();
        }

        private void SetPosition()
        {
            Point p;
            switch (parentControl.Position)
            {
                case MonthSelectorPosition.UpRight:
                    p = parentControl.PointToScreen(new Point(parentControl.Width, 0));
                    break;
                case MonthSelectorPosition.UpLeft:
                    p = parentControl.PointToScreen(new Point(0 - picker.Width, 0));
                    break;
                case MonthSelectorPosition.DownLeft:
                    p = parentControl.PointToScreen(new Point(0, parentControl.Height));
                    break;
                default:
                    // DownRight, and any unmatched value, puts the popup below the navigator with
                    // right edges aligned. For example, with navigator width 140 and picker width
                    // 200, x = -60, so the popup sticks out 60 pixels to the left.
                    p = parentControl.PointToScreen(new Point(parentControl.Width - picker.Width, parentControl.Height));
                    break;
            }
            Location = p;
            Size = picker.Bounds.Size;
        }
    }
}
