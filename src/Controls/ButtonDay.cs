using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls
{
    /// <summary>
    /// Бутон на един ден от календара: графикът му, видът на деня, празникът и изборът му
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class ButtonDay : Button
    {
        private readonly WorkCalendar owner;
        private DateTime date;

        public ButtonDay(WorkCalendar owner)
        {
            this.owner = owner;
            UseVisualStyleBackColor = false;
        }

        /// <summary>Номер на бутона в решетката, от 1 до 42</summary>
        public int Id { get; set; }

        /// <summary>Ден от съседния месец: показва се блед, но се натиска</summary>
        public bool Locked { get; set; }

        public DateTime Date
        {
            get => date;
            set
            {
                date = value;
                Text = value.Day.ToString();
            }
        }

        /// <summary>Графикът на деня от седмицата по подразбиране</summary>
        public ScheduleDayOptions DefaultScheduleDay { get; set; }

        /// <summary>Собственият график на деня</summary>
        public ScheduleDayOptions Schedule { get; set; }

        public void SetDefaultSchedule() => Schedule = DefaultScheduleDay;

        public ScheduleTime LabourTime => Schedule.WorkTime;

        public ScheduleTime DefaultLabourTime => DefaultScheduleDay.WorkTime;

        public DayType TypeDay { get; set; }

        public bool HighDay { get; set; }

        public string HighName { get; set; } = string.Empty;

        /// <summary>Работният ден преди празник</summary>
        public bool PreHoliday { get; set; }

        /// <summary>Ключът на деня в WorkCalendar.selectedDays и в таблицата на годината</summary>
        public string DateKey => Date.ToShortDateString();

        /// <summary>Ключът на деня в HighDays</summary>
        public string DayKey => DateDay.DateDayCode(Date);

        protected override void OnClick(EventArgs e)
        {
            owner.SelectButtonDay(this);
            owner.OnButtonDayClick(this, e);
            base.OnClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Right && owner.selectedDays.Count > 0)
                owner.ShowPanelCustom(PointToScreen(Point.Empty), Schedule);
            else
                base.OnMouseUp(mevent);
        }

        /// <summary>
        /// WorkCalendar.Refresh repaints the grid through Invalidate(true), which under Mono reaches
        /// only the panel and not its buttons, so a button repaints with its panel.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent is not null)
                Parent.Invalidated += (sender, args) => Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            Rectangle rect = ClientRectangle;
            bool selected = owner.selectedDays.ContainsKey(DateKey);
            Color back = selected ? SystemColors.Highlight : TypeDay switch
            {
                DayType.NoWorkDay => Color.MistyRose,
                DayType.MissionDay => Color.LightSkyBlue,
                DayType.Holiday => Color.PaleGreen,
                _ => BackColor
            };
            Color fore = !Enabled || Locked ? SystemColors.GrayText
                : HighDay ? Color.Red
                : selected ? SystemColors.HighlightText : ForeColor;
            using (SolidBrush brush = new SolidBrush(back))
                g.FillRectangle(brush, rect);
            ControlPaint.DrawBorder(g, rect, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            TextRenderer.DrawText(g, Text, Font, rect, fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            // Празникът е отбелязан с червен ъгъл горе вдясно, предпразничният ден - с оранжев
            if (HighDay || PreHoliday)
            {
                using SolidBrush mark = new SolidBrush(HighDay ? Color.Red : Color.Orange);
                g.FillPolygon(mark, [new Point(rect.Right - 9, 0), new Point(rect.Right, 0), new Point(rect.Right, 9)]);
            }
            if (Locked || !Enabled)
            {
                using SolidBrush veil = new SolidBrush(Color.FromArgb(110, SystemColors.Control));
                g.FillRectangle(veil, rect);
            }
        }
    }
}
