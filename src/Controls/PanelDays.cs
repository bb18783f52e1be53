/*
 * A month grid of 42 ButtonDay controls in six rows of seven, each paired in buttonCollections
 * with an id from 1 to 42 and a date. The constructor builds the buttons disabled, with default
 * weekly schedules. FillPanel(year, month) then gives them consecutive dates starting on or before
 * the 1st, loads each day's schedule and type from the owner's tables, marks holidays and the
 * working days before them, and sets tooltips. Lookups by id or date search the pair list, so each
 * pair's Date must match its button's. A timer repaints the panel once a tooltip's display time
 * has passed.
 */
using MiriDor.Calendar.Types;
using MiriDor.Info;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace MiriDor.Calendar.Controls
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class PanelDays : Panel, IEnumerable<ButtonDayKeyValuePair>
    {
        [NonSerialized()]
        private ToolTip buttonsToolTip;
        /// <summary>
        /// Fires once after a tooltip's auto-pop delay to repaint the panel.
        /// </summary>
        private Timer popTime;
        private readonly WorkCalendar owner;
        /// <summary>
        /// Owns the tooltip and the timer, so disposing it disposes both.
        /// </summary>
        private Container components;

        /// <summary>
        /// Pairs are stored in creation order at index id − 1; ButtonOf depends on that order.
        /// </summary>
        internal List<ButtonDayKeyValuePair> buttonCollections = new List<ButtonDayKeyValuePair>();

        public PanelDays(WorkCalendar owner)
        {
            this.owner = owner;
            Initialize();
        }

        /// <summary>
        /// Disposes the tooltip and the timer through the components container.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void Initialize()
        {
            components = new Container();
            buttonsToolTip = new ToolTip(components);
            buttonsToolTip.Popup += new PopupEventHandler(ButtonsToolTip_Popup);
            popTime = new Timer(components);
            popTime.Tick += new EventHandler(PopTime_Tick);
            int id = 1;
            int x;
            int y = 1;
            // Rows 0–5 and columns 1–7 give 42 buttons at 32-pixel steps. The column also serves
            // as the index into DefaultScheduleWeek, so entries 1 to 7 are read.
            for (int row = 0; row <= 5; row++)
            {
                x = 1;
                for (int column = 1; column <= 7; column++)
                {
                    var day = new ButtonDay(owner)
                    {
                        Id = id,
                        Location = new Point(x, y),
                        Margin = new Padding(0),
                        Name = string.Format("ButtonDay{0}", id),
                        Size = new Size(32, 32),
                        TabIndex = id + 1,
                        TabStop = false,
                        Locked = false,
                        Enabled = false,
                        DefaultScheduleDay = owner.DefaultScheduleWeek[column]
                    };
                    day.Schedule = day.DefaultScheduleDay;
                    // A day whose default work time is defined starts as a working day; otherwise
                    // it starts as a day off.
                    day.TypeDay = day.Schedule.WorkTime.IsDefine() ? DayType.WorkDay : DayType.NoWorkDay;
                    // The pair takes the button's date as it is now; FillPanel later sets both
                    // dates together.
                    Add(new ButtonDayKeyValuePair(id, day.Date, day));
                    Controls.Add(day);
                    id += 1;
                    x += 32;
                }

                y += 32;
            }
            Margin = new Padding(0);
            Location = new Point(0, 60);
            Size = new Size(227, 192);
            Visible = true;
        }

        private void PopTime_Tick(object sender, EventArgs e)
        {
            Refresh();
            popTime.Stop();
        }

        private void ButtonsToolTip_Popup(object sender, PopupEventArgs e)
        {
            ToolTip prop = (ToolTip)sender;
            // A popup that arrives while the timer is running repaints at once and restarts the
            // count.
            if (popTime.Enabled)
            {
                popTime.Stop();
                Refresh();
            }
            // For example, an AutoPopDelay of 5000 ms gives a 5025 ms interval, so the repaint
            // comes just after the tooltip hides itself.
            popTime.Interval = prop.AutoPopDelay + 25;
            popTime.Start();
        }

        /// <summary>
        /// Returns a new array on each call, so changing the array does not change the collection.
        /// </summary>
        public ButtonDay[] Values
        {
            get
            {
                List<ButtonDay> LDays = [];
                foreach (ButtonDayKeyValuePair var in buttonCollections)
                    LDays.Add(var.Value);
                var ReturnValue = LDays.ToArray();
                return ReturnValue;
            }
        }

        public ButtonDay ButtonOf(int id)
        {
            // Ids are 1-based, so id 1 reads entry 0. An index outside the list's range gives
            // null.
            int index = id - 1;
            if (!index.Between(0, buttonCollections.Count - 1))
                return null;
            return buttonCollections[index].Value;
        }

        public ButtonDay Button(string dateDay)
        {
            // The string is parsed with the current culture's rules, and text that does not parse
            // gives null.
            if (DateTime.TryParse(dateDay, out DateTime xValue))
            {
                return Button(xValue);
            }
            return null;
        }

        public ButtonDay Button(DateTime date)
        {
            // Dates are compared exactly, time of day included, so a date with a time part finds
            // no button.
            var day = buttonCollections.Find(d => d.Date == date);

            if (day is null)
                return null;
            return day.Value;
        }

        public bool TryGetButton(string dataDay, out ButtonDay button)
        {
            button = Button(dataDay);
            return button is not null;
        }

        public bool TryGetButton(DateTime date, out ButtonDay button)
        {
            button = Button(date);
            return button is not null;
        }

        public void Clear()
        {
            // Only the pairs are removed; the buttons stay in Controls.
            buttonCollections.Clear();
        }

        public void Add(ButtonDayKeyValuePair item)
        {
            buttonCollections.Add(item);
        }

        public void ChangeDefaultSchedule()
        {
            foreach (var item in buttonCollections)
            {
                // Re-reads each button's default schedule from the owner's week table, using the
                // date's Weekday value as the index.
                int weekDay = DateAndTime.Weekday(item.Date);
                item.Value.DefaultScheduleDay = owner.DefaultScheduleWeek[weekDay];
            }
        }

        public IEnumerator<ButtonDayKeyValuePair> GetEnumerator() => buttonCollections.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        protected override void OnGotFocus(EventArgs e)
        {
            // If the shown grid contains today's date, that button is drawn in standard flat style
            // with the active-caption gradient colour.
            ButtonDay itemToday = Button(DateTime.Now.Date);
            if (itemToday is not null)
            {
                itemToday.FlatStyle = FlatStyle.Standard;
                itemToday.BackColor = SystemColors.GradientActiveCaption;
            }
            base.OnGotFocus(e);
        }

        internal void FillPanel(int year, int month)
        {
            // A zero year or month only clears the button texts; dates, schedules and types stay
            // as they were.
            if (year == 0 | month == 0)
            {
                foreach (ButtonDayKeyValuePair button in buttonCollections)
                    button.Value.ResetText();
                Invalidate();
                return;
            }
            int days = DateTime.DaysInMonth(year, month);
            DateTime Date = new(year, month, 1);
            DateTime eDate = new(year, month, DateTime.DaysInMonth(year, month));
            // A weekday of 0 is treated as 7, which starts the grid six days before the 1st. Left
            // as 0, the grid would start the day after the 1st and skip it. With a weekday of 3,
            // the grid starts two days before the 1st.
            int WeekDay = DateAndTime.Weekday(Date, FirstDayOfWeek.Monday);
            if (WeekDay == 0)
                WeekDay = 7;
            var dt = Date.AddDays(-WeekDay + 1);
            foreach (ButtonDayKeyValuePair button in buttonCollections)
            {
                ButtonDay day = button.Value;
                // Every per-month flag is reset before reuse, because the same 42 buttons serve
                // every month.
                day.PreHoliday = false;
                day.HighDay = false;
                day.HighName = string.Empty;
                day.Enabled = true;
                day.Tag = null;
                day.Date = button.Date = dt;
                // Days from the previous and next months are locked but still enabled.
                day.Locked = dt < Date | dt > eDate;
                // Stored rows are keyed by the short date string of the current culture. A date
                // with no row falls back to the default schedule.
                DataRow row = owner.yearCalendar.Rows.Find(dt.ToShortDateString());
                if (row is null)
                {
                    day.SetDefaultSchedule();
                }
                else
                {
                    day.Schedule = new ScheduleDayOptions((double)row["StartWork"], (double)row["EndWork"], (double)row["StopOver"]);
                }
                // A mission day takes precedence over a holiday, and a holiday over the
                // labour-time test for a working day.
                day.TypeDay = owner.MissionDays.Contains(dt) ? DayType.MissionDay : owner.WorkHoliday.Contains(dt) ? DayType.Holiday : day.LabourTime.IsDefine() ? DayType.WorkDay : DayType.NoWorkDay;
                string descript = string.Empty;
                // The presence test uses DateDayCode(dt) but the lookup uses day.DayKey, so both
                // must give the same key for this date.
                if (owner.HighDays.ContainsKey(DateDay.DateDayCode(dt)))
                {
                    day.HighDay = true;
                    // A high day takes its default schedule here, after its type was already set
                    // from the stored schedule.
                    day.SetDefaultSchedule();
                    string dayKey = day.DayKey;
                    DateDay hDay = owner.HighDays[dayKey];
                    if (hDay is not null)
                    {
                        descript = hDay.Description;
                        day.HighName = hDay.Description;
                        // Walks back day by day, over days off and holidays, to the nearest earlier
                        // working day and marks it pre-holiday. The walk stops when it leaves the
                        // grid, because Button returns null.
                        DateTime pDate = day.Date.AddDays(-1);
                        ButtonDay preDay = Button(pDate);
                        while (preDay is not null)
                        {
                            if (preDay.DefaultLabourTime.TotalHours > 0 && !owner.HighDays.ContainsKey(DateDay.DateDayCode(pDate)))
                            {
                                preDay.PreHoliday = true;
                                // Buttons earlier in the grid have already been processed, so this
                                // mark and tooltip are not reset later in the loop.
                                Invoke(() => SetToolTip(preDay, preDay.Schedule.TotalHours.ToString("0.00")));
                                break;
                            }
                            else
                            {
                                pDate = pDate.AddDays(-1);
                                preDay = Button(pDate);
                            }
                        }
                    }
                }
                else
                {
                    day.HighDay = false;
                    // The tooltip shows the day's total hours; 8 hours, for example, gives "8.00".
                    descript = day.Schedule.TotalHours.ToString("0.00");
                }
                SetToolTip(day, descript);
                dt = dt.AddDays(1);
            }
            Invalidate();
        }

        internal void SetToolTip(Button Button, string Tip)
        {
            // Invoke runs the update on the thread that owns the panel's handle, so the handle
            // must already exist.
            Invoke(() =>
                           {
                               buttonsToolTip.SetToolTip(Button, string.Empty);
                               buttonsToolTip.SetToolTip(Button, Tip);
                           });
        }
    }
}
