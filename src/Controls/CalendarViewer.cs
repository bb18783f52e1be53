/*
 * Shows one calendar in a modal tool window, with the standard week on one tab and exception dates
 * on another. ShowDialog builds CalendarData and either fills the day lists at once or waits for
 * its initialization events. Both fills go through Invoke so they run on the form's thread.
 * Selecting a single day lists its time ranges and writes its work status and labour time to the
 * status strip. ResetStatus clears those whenever the selection or the tab changes.
 */
using System;
using System.Windows.Forms;
using MiriDor.Calendar.Types;

namespace MiriDor.Calendar.Controls
{
    public partial class CalendarViewer : Form
    {
        #region Properties ----------------------------------------
        public CalendarData CalendarData { get; set; } = null!;
        #endregion

        #region Constructors --------------------------------------
        public CalendarViewer() : base() => InitializeComponent();
        #endregion

        #region Initialized  --------------------------------------
        public void ShowDialog(int id, string name, string calendarData)
        {
            // The lists are emptied and the handle created before the data can arrive, because the
            // fills below go through Invoke and add to these lists.
            Clear();
            // The exceptions tab stays hidden until FillExceptions finds at least one exception
            // day.
            tabControl1.TabPages.Remove(tabPageExceptions);
            _ = Handle;
            CalendarData = new(id, name, calendarData);
            lblID.Text = id.ToString();

            // If the week data is already initialized it is shown now; otherwise FillWeeksDay runs
            // when this CalendarData raises its event.
            if (CalendarData.IsIniWeek) FillWeeksDay();
            else CalendarData.InitializedWeekDays += Calendar_InitializedWeekDays;

            if (CalendarData.IsIniExcept) FillExceptions();
            else CalendarData.InitializedExceptDays += Calendar_InitializedExceptDays;

            txtName.Text = name;

            // Blocks until the form closes, so an event-driven fill may land while the window is
            // already open.
            base.ShowDialog();
        }
        private void Calendar_InitializedExceptDays(object? sender, EventArgs e) => FillExceptions();
        private void Calendar_InitializedWeekDays(object? sender, EventArgs e) => FillWeeksDay();

        private void FillWeeksDay()
        {
            Invoke(new MethodInvoker(() =>
            {
                // DayOfWeek numbers Sunday as 0 and Monday to Saturday as 1 to 6, so this loop
                // adds Monday through Saturday and Sunday is appended after it, giving a list that
                // starts on Monday.
                for (int i = 1; i < 7; i++)
                {
                    DayOfWeek day = (DayOfWeek)i;
                    var item = lvWeek.Items.Add(day.ToString());
                    item.Tag = CalendarData!.DaysOfWeek![i];
                    // The weekday number stored in this hidden second column is read back with
                    // int.Parse when the row is selected.
                    item.SubItems.Add(i.ToString());
                    // Image 0 is the green icon for a work day and 1 the red one, in the order
                    // imageList1 holds them.
                    item.ImageIndex = CalendarData.DaysOfWeek.IsWorkDay(i) ? 0 : 1;
                }
                var itemSunday = lvWeek.Items.Add(DayOfWeek.Sunday.ToString());
                itemSunday.Tag = CalendarData!.DaysOfWeek![0];
                itemSunday.SubItems.Add("0");
                itemSunday.ImageIndex = CalendarData.DaysOfWeek.IsWorkDay(0) ? 0 : 1;
            })); ;
        }

        private void FillExceptions()
        {
            Invoke(new MethodInvoker(() =>
            {
                // The tab is added back only when there is something to show in it.
                if (CalendarData!.CountExceptionDays > 0) tabControl1.TabPages.Add(tabPageExceptions);
                foreach (int intDate in CalendarData.ExceptionDays!.Schedule.Keys)
                {
                    // Each key is a whole-day count read as an OLE Automation date; .Date drops
                    // any time part.
                    DateTime date = DateTime.FromOADate(intDate).Date;
                    ScheduleDate days = CalendarData.ExceptionDays[intDate];
                    var item = lvExcept.Items.Add(date.ToShortDateString());
                    item.ImageIndex = days.IsWorkDay ? 0 : 1;
                    item.Tag = days;
                }
            })); ;
        }
        #endregion

        #region Events --------------------------------------------
        private void LvWeekDays_SelectedIndexChanged(object? sender, EventArgs e)
        {
            var lstSelect = lvWeek.SelectedItems;
            ResetStatus();
            lvWeekSched.Items.Clear();
            // With no selection or several selected rows, the schedule pane and status stay in
            // their reset state.
            if (lstSelect.Count == 1)
            {
                // The Tag holds the ScheduleDay stored by FillWeeksDay; its ranges are numbered
                // from 1 in the first column.
                ScheduleTimeRange[] timeRanges = ((ScheduleDay)lstSelect[0].Tag).GetSchedules();
                int weekday = int.Parse(lstSelect[0].SubItems[1].Text);
                // The weekday comes from the hidden column, so the Sunday row yields 0 and Monday
                // yields 1.
                WorkStatus = CalendarData.DaysOfWeek!.IsWorkDay(weekday);
                WorkTime = CalendarData.DaysOfWeek.GetLaborTime(weekday);
                int idx = 0;
                foreach (ScheduleTimeRange range in timeRanges)
                {
                    idx++;
                    ListViewItem item = lvWeekSched.Items.Add(idx.ToString());
                    item.SubItems.Add(range.Start.ToString());
                    item.SubItems.Add(range.End.ToString());
                }
            }
        }

        private void LvExceptDates_SelectedIndexChanged(object? sender, EventArgs e)
        {
            var lstSelect = lvExcept.SelectedItems;
            lvExceptSched.Items.Clear();
            ResetStatus();
            if (lstSelect.Count == 1)
            {
                ScheduleDate schedule = (ScheduleDate)lstSelect[0].Tag;
                int idx = 0;
                // Both setters write to the status strip labels rather than storing a value.
                WorkStatus = schedule.IsWorkDay;
                WorkTime = schedule.GetLaborTime;

                foreach (ScheduleTimeRange range in schedule)
                {
                    idx++;
                    ListViewItem item = lvExceptSched.Items.Add(idx.ToString());
                    item.SubItems.Add(range.Start.ToString());
                    item.SubItems.Add(range.End.ToString());
                }
            }
        }
        /// <summary>
        /// Clears both schedule lists and the status so they never describe a selection from the
        /// other tab.
        /// </summary>
        private void TabControl1_SelectedIndexChanged(object? sender, EventArgs e) => ResetStatus();
        #endregion

        #region Help methods --------------------------------------
        /// <summary>
        /// Очистка списков на окне
        /// </summary>
        private void Clear()
        {
            ResetStatus();
            lvExcept.Items.Clear();
            lvWeek.Items.Clear();
        }

        /// <summary>
        /// Сброс статуса выбранного элемента
        /// </summary>
        private void ResetStatus()
        {
            lblStatus.Text = "...";
            lblTime.Text = "0";
            lvExceptSched.Items.Clear();
            lvWeekSched.Items.Clear();
        }

        /// <summary>
        /// Статус рабочего времени : свойство
        /// </summary>
        /// <value>
        /// true - рабочий  день, false - не рабочий day.
        /// </value>
        private bool WorkStatus
        {
            set => lblStatus.Text = value ? "Рабочий" : "Не рабочий";
        }
        /// <summary>
        /// Отработанное время : свойство
        /// </summary>
        private decimal WorkTime
        {
            set
            {
                // Zero shows as the same "0" that ResetStatus writes.
                if (value == 0) lblTime.Text = "0";
                else
                {
                    ScheduleTime ts = new(value);
                    // Hours and minutes are padded to two digits, so 8 hours 5 minutes reads "08 ч
                    // 05 мин".
                    lblTime.Text = string.Format("{0} ч {1} мин", ts.Hours.ToString("00"), ts.Minutes.ToString("00"));
                }
            }
        }
        #endregion

        #region Close form --------------------------------------
        /// <summary>
        /// Emptying the lists on close lets the same form instance be shown again with another
        /// calendar.
        /// </summary>
        private void FormCalendar_FormClosed(object? sender, FormClosedEventArgs e) => Clear();
        #endregion
    }
}
