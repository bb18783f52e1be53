/*
 * Shows one month of a work schedule as day buttons and keeps the schedule in a DataSet with one
 * DataTable per year, named "tblYear_" plus the year and keyed by each date's ToShortDateString
 * text. Navigation from the arrow buttons, the month picker and the arrow keys ends in SetPeriod.
 * SetPeriod raises a cancellable event, clears the selection, loads or builds the year's table,
 * refills the day panel, moves WorkPeriod and recounts the month. Edits to selected days write
 * both the day button and its table row, then recount and clear the selection. Many UI updates go
 * through Invoke, which needs the control's window handle to exist.
 */
using MiriDor.Info;
using MiriDor.Calendar.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Globalization;

namespace MiriDor.Calendar.Controls
{
    /// <summary>
    /// The whole layout is fixed at 227 by 292 pixels. Day, weekday and month panels and the hour
    /// panel are created with a reference to this control and call back into its internal methods,
    /// such as SelectButtonDay, ButtonMonth_Click and the Set/Clear/Reset methods.
    /// </summary>
    public class WorkCalendar : ContainerControl
    {
        #region События календаря
        /// <summary>
        /// Backing delegates for the public events below. Each On... method invokes its delegate
        /// with the null-conditional operator, so raising an event with no subscribers does
        /// nothing.
        /// </summary>
        private SelectionDayChangedEventHandler onSelectionDayChange;
        private EventHandler<WorkPeriodCancelEventArgs> onBeforeWorkPeriodChanged;
        private EventHandler<WorkPeriodEventArgs> onWorkPeriodChanged;
        private EventHandler<WorkPeriodEventArgs> onMissionCollectionsChanged;
        private EventHandler<WorkPeriodEventArgs> onHighDaysCollectionsChanged;
        private EventHandler<WorkPeriodEventArgs> onHolidaysCollectionsChanged;
        private EventHandler onDropDown;
        private EventHandler onDropDownClosed;
        private EventHandler onScheduleChanged;
        private EventHandler onButtonDayClick;

        protected virtual void OnSelectionDayChange(SelectionDayChangedEventArgs e) => onSelectionDayChange?.Invoke(this, e);
        public event SelectionDayChangedEventHandler SelectionDayChange
        {
            add { onSelectionDayChange += value; }
            remove { onSelectionDayChange -= value; }
        }

        protected virtual void OnBeforeWorkPeriodChanged(WorkPeriodCancelEventArgs e) => onBeforeWorkPeriodChanged?.Invoke(this, e);
        public event EventHandler<WorkPeriodCancelEventArgs> BeforeWorkPeriodChanged
        {
            add { onBeforeWorkPeriodChanged += value; }
            remove { onBeforeWorkPeriodChanged -= value; }
        }

        protected virtual void OnWorkPeriodChanged(WorkPeriodEventArgs e) => onWorkPeriodChanged?.Invoke(this, e);
        public event EventHandler<WorkPeriodEventArgs> WorkPeriodChanged
        {
            add { onWorkPeriodChanged += value; }
            remove { onWorkPeriodChanged -= value; }
        }

        protected virtual void OnMissionCollectionsChanged(WorkPeriodEventArgs e) => onMissionCollectionsChanged?.Invoke(this, e);
        public event EventHandler<WorkPeriodEventArgs> MissionCollectionsChanged
        {
            add { onMissionCollectionsChanged += value; }
            remove { onMissionCollectionsChanged -= value; }
        }

        protected virtual void OnHighDaysCollectionsChanged(WorkPeriodEventArgs e) => onHighDaysCollectionsChanged?.Invoke(this, e);
        public event EventHandler<WorkPeriodEventArgs> HighDaysCollectionsChanged
        {
            add { onHighDaysCollectionsChanged += value; }
            remove { onHighDaysCollectionsChanged -= value; }
        }

        protected virtual void OnHolidaysCollectionsChanged(WorkPeriodEventArgs e) => onHolidaysCollectionsChanged?.Invoke(this, e);
        public event EventHandler<WorkPeriodEventArgs> HolidaysCollectionsChanged
        {
            add { onHolidaysCollectionsChanged += value; }
            remove { onHolidaysCollectionsChanged -= value; }
        }

        internal virtual void OnDropDown(EventArgs e) => onDropDown?.Invoke(this, e);
        public event EventHandler DropDown
        {
            add { onDropDown += value; }
            remove { onDropDown -= value; }
        }

        protected virtual void OnDropDownClosed(EventArgs e) => onDropDownClosed?.Invoke(this, e);
        public event EventHandler DropDownClosed
        {
            add { onDropDownClosed += value; }
            remove { onDropDownClosed -= value; }
        }

        protected virtual void OnScheduleChanged(EventArgs e) => onScheduleChanged?.Invoke(this, e);
        public event EventHandler ScheduleChanged
        {
            add { onScheduleChanged += value; }
            remove { onScheduleChanged -= value; }
        }

        /// <summary>
        /// Unlike the other events, ButtonDayClick passes the clicked day button as the sender, not
        /// the calendar.
        /// </summary>
        protected internal virtual void OnButtonDayClick(ButtonDay btn, EventArgs e) => onButtonDayClick?.Invoke(btn, e);
        public event EventHandler ButtonDayClick
        {
            add { onButtonDayClick += value; }
            remove { onButtonDayClick -= value; }
        }
        #endregion

        #region Поля календаря
        /// <summary>
        /// Set true when ShowPanelCustom opens the hour panel. CloseDropDown sets it false only if
        /// the panel was visible at that moment.
        /// </summary>
        internal bool DropDownShow;
        [NonSerialized]
        internal DataTable yearCalendar;
        [NonSerialized]
        private DateCollections workHoliday;
        [NonSerialized]
        private DateCollections missionDays;
        [NonSerialized]
        private System.Data.DataSet dataSource;
        private ScheduleWeeks defaultScheduleWeek;
        private DayCollections highDays;
        [NonSerialized]
        private Button ButtonPeriod;
        [NonSerialized]
        private Button ButtonBack;
        [NonSerialized]
        private Button ButtonNext;
        [NonSerialized]
        private Label lblPlane;
        [NonSerialized]
        private Label Plane_IGRV;
        [NonSerialized]
        private Label lblActual;
        [NonSerialized]
        private Label Actual_IGRV;
        [NonSerialized]
        private Label lblWorkTime;
        [NonSerialized]
        private Label WorkTime;
        [NonSerialized]
        private PanelMonths PanelMonth;
        [NonSerialized]
        private PanelWeekDays PanelWeekDay;
        [NonSerialized]
        private PanelDays PanelDay;
        [NonSerialized]
        internal PanelCustom panelCustom;
        [NonSerialized]
        private TableLayoutPanel PanelMenu;
        [NonSerialized]
        private ToolTip MeToolTip;
        private ContextMenuStrip menuPeriod;
        private ToolStripMenuItem menuItemResetAll;
        private System.ComponentModel.Container components;
        #endregion

        #region Перевести контрол и его календарь на новый год и месяц
        /// <summary>
        /// Показ панели выбора года и месяца
        /// </summary>
        private bool PeriodMonth = true;  // показата панель месяца
                                         #endregion

        /// <summary>
        /// Выделенные дни календаря, по порядку дат
        /// </summary>
        public SortedDictionary<string, ButtonDay> selectedDays = new SortedDictionary<string, ButtonDay>(Comparer<string>.Create((x, y) => DateTime.Parse(x).CompareTo(DateTime.Parse(y))));

        #region Создание календаря
        /// <summary>
        /// Initialize runs first so the panels and labels exist before WorkPeriod and the
        /// collections are wired. WorkPeriod can be assigned here only because it is a get-only
        /// auto property.
        /// </summary>
        public WorkCalendar()
        {
            Initialize();
            defaultScheduleWeek = new ScheduleWeeks();
            WorkPeriod = new WorkPeriod();
            WorkPeriod.PeriodChanged += PeriodChanged;
            WorkPeriod.StatisticChanged += StatisticChanged;
            missionDays = new DateCollections();
            missionDays.CollectionChange += MissionDays_CollectionChange;
            workHoliday = new DateCollections();
            workHoliday.CollectionChange += WorkHoliday_CollectionChange;
            highDays = new DayCollections(true);
            highDays.CollectionChange += HighDays_CollectionChange;
        }

        /// <summary>
        /// Collection change handlers only forward to the control's own events, each wrapping the
        /// current WorkPeriod.
        /// </summary>
        private void HighDays_CollectionChange(object sender, EventArgs e) => OnHighDaysCollectionsChanged(new WorkPeriodEventArgs(WorkPeriod));

        private void MissionDays_CollectionChange(object sender, EventArgs e) => OnMissionCollectionsChanged(new WorkPeriodEventArgs(WorkPeriod));

        private void WorkHoliday_CollectionChange(object sender, EventArgs e) => OnHolidaysCollectionsChanged(new WorkPeriodEventArgs(WorkPeriod));

        /// <summary>
        /// components owns the tooltip and the period context menu created in Initialize. The hour
        /// panel is disposed separately, and base.Dispose runs in finally even if one of these
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
                panelCustom.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Создает и размещает элементы календаря
        /// </summary>
        private void Initialize()
        {
            // Passing components to the ToolTip and ContextMenuStrip constructors registers them
            // for disposal in Dispose.
            components = new System.ComponentModel.Container();
            PanelMenu = new TableLayoutPanel();
            panelCustom = new PanelCustom(this);
            PanelMonth = new PanelMonths(this);
            PanelDay = new PanelDays(this);
            PanelWeekDay = new PanelWeekDays(this);
            lblWorkTime = new Label();
            WorkTime = new Label();
            lblPlane = new Label();
            Plane_IGRV = new Label();
            lblActual = new Label();
            Actual_IGRV = new Label();
            MeToolTip = new ToolTip(components);
            ButtonPeriod = new Button();
            ButtonBack = new Button();
            ButtonNext = new Button();
            menuPeriod = new ContextMenuStrip(components);
            menuItemResetAll = new ToolStripMenuItem();
            // Layout stays suspended while properties are set, and the matching ResumeLayout calls
            // at the end apply it once.
            menuPeriod.SuspendLayout();
            SuspendLayout();
            // lblPlane
            lblPlane.AutoSize = false;
            lblPlane.Dock = DockStyle.Fill;
            lblPlane.Text = "План ИГРВ:";
            lblPlane.Margin = new Padding(0);
            lblPlane.Padding = new Padding(0);
            lblPlane.Location = new Point(0, 0);
            lblPlane.Name = "lblPlane";
            lblPlane.Size = new Size(60, 13);
            lblPlane.TabIndex = 4;
            lblPlane.TextAlign = ContentAlignment.MiddleCenter;
            // Plane_IGRV
            Plane_IGRV.AutoSize = false;
            Plane_IGRV.Dock = DockStyle.Fill;
            Plane_IGRV.Margin = new Padding(0);
            Plane_IGRV.Padding = new Padding(0);
            Plane_IGRV.BorderStyle = BorderStyle.Fixed3D;
            Plane_IGRV.Location = new Point(0, 0);
            Plane_IGRV.Name = "Plane_IGRV";
            Plane_IGRV.Size = new Size(60, 15);
            Plane_IGRV.TabIndex = 7;
            Plane_IGRV.Text = "...";
            Plane_IGRV.TextAlign = ContentAlignment.MiddleCenter;
            // lblActual
            lblActual.AutoSize = true;
            lblActual.Dock = DockStyle.Fill;
            lblActual.Margin = new Padding(0);
            lblActual.Padding = new Padding(0);
            lblActual.Location = new Point(0, 0);
            lblActual.Name = "lblActual";
            lblActual.Size = new Size(60, 13);
            lblActual.TabIndex = 6;
            lblActual.TextAlign = ContentAlignment.MiddleCenter;
            lblActual.Text = "Факт ИГРВ:";
            // Actual_IGRV
            Actual_IGRV.AutoSize = false;
            Actual_IGRV.Dock = DockStyle.Fill;
            Actual_IGRV.BorderStyle = BorderStyle.Fixed3D;
            Actual_IGRV.Location = new Point(0, 0);
            Actual_IGRV.Name = "Actual_IGRV";
            Actual_IGRV.Size = new Size(60, 15);
            Actual_IGRV.TabIndex = 5;
            Actual_IGRV.Text = "...";
            Actual_IGRV.Margin = new Padding(0);
            Actual_IGRV.Padding = new Padding(0);
            Actual_IGRV.TextAlign = ContentAlignment.MiddleCenter;
            // lblWorkTime
            lblWorkTime.Dock = DockStyle.Fill;
            lblWorkTime.Margin = new Padding(0);
            lblWorkTime.Padding = new Padding(0);
            lblWorkTime.AutoSize = true;
            lblWorkTime.Location = new Point(0, 0);
            lblWorkTime.Name = "lblWorkTime";
            lblWorkTime.Size = new Size(12, 13);
            lblWorkTime.TabIndex = 6;
            lblWorkTime.TextAlign = ContentAlignment.MiddleCenter;
            lblWorkTime.Text = "Раб.вр.";
            // WorkTime
            WorkTime.AutoSize = false;
            WorkTime.Dock = DockStyle.Fill;
            WorkTime.Margin = new Padding(0);
            WorkTime.Padding = new Padding(0);
            WorkTime.BorderStyle = BorderStyle.Fixed3D;
            WorkTime.Location = new Point(0, 0);
            WorkTime.Name = "WorkTime";
            WorkTime.Size = new Size(60, 15);
            WorkTime.TabIndex = 5;
            WorkTime.Text = "...";
            WorkTime.TextAlign = ContentAlignment.MiddleCenter;
            // PanelMenu
            PanelMenu.Margin = new Padding(0);
            PanelMenu.Location = new Point(0, 250);
            PanelMenu.Size = new Size(226, 40);
            PanelMenu.BringToFront();
            PanelMenu.Visible = true;
            PanelMenu.ColumnCount = 3;
            // A grid of three equal columns and two rows: captions go in the top row and values in
            // the bottom row, as placed by the Controls.Add calls below.
            PanelMenu.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
            PanelMenu.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
            PanelMenu.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
            PanelMenu.Name = "PanelMenu";
            PanelMenu.RowCount = 2;
            PanelMenu.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            PanelMenu.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            // ButtonPeriod
            ButtonPeriod.Location = new Point(55, 3);
            ButtonPeriod.Margin = new Padding(0);
            ButtonPeriod.Name = "Period";
            ButtonPeriod.Size = new Size(115, 25);
            ButtonPeriod.TabIndex = 36;
            ButtonPeriod.UseVisualStyleBackColor = true;
            ButtonPeriod.Text = "Период";
            ButtonPeriod.Click += ButtonPeriod_Click;
            // A right-click on the period button offers "reset all", which runs ResetAll for the
            // shown year.
            ButtonPeriod.ContextMenuStrip = menuPeriod;
            // ButtonBack
            ButtonBack.Location = new Point(1, 3);
            ButtonBack.Margin = new Padding(0);
            ButtonBack.Name = "ButtonBack";
            ButtonBack.Size = new Size(54, 25);
            ButtonBack.TabIndex = 37;
            ButtonBack.Text = "<";
            ButtonBack.UseVisualStyleBackColor = true;
            ButtonBack.Click += ButtonBack_Click;
            // ButtonNext
            ButtonNext.Location = new Point(170, 3);
            ButtonNext.Margin = new Padding(0);
            ButtonNext.Name = "ButtonNext";
            ButtonNext.Size = new Size(55, 25);
            ButtonNext.TabIndex = 38;
            ButtonNext.Text = ">";
            ButtonNext.UseVisualStyleBackColor = true;
            ButtonNext.Click += ButtonNext_Click;
            // MeToolTip
            MeToolTip.SetToolTip(Actual_IGRV, "Фактическое количество рабочих дней/рабочих часов в месяце");
            MeToolTip.SetToolTip(Plane_IGRV, "Плановое количество рабочих дней/рабочих часов в месяце");
            MeToolTip.SetToolTip(WorkTime, "Количество рабочих часов на дату план/факт");
            MeToolTip.UseAnimation = true;
            MeToolTip.UseFading = true;
            // menuItemResetAll
            menuItemResetAll.Name = "menuItemResetAll";
            menuItemResetAll.Size = new Size(152, 22);
            menuItemResetAll.Text = "Сбросить все";
            menuItemResetAll.Click += MenuItemResetAll_Click;
            // menuPeriod
            menuPeriod.Items.AddRange(new ToolStripItem[] { menuItemResetAll });
            menuPeriod.Name = "menuPeriod";
            menuPeriod.Size = new Size(153, 48);
            PanelMenu.Controls.Add(lblPlane, 0, 0);
            PanelMenu.Controls.Add(Plane_IGRV, 0, 1);
            PanelMenu.Controls.Add(lblActual, 1, 0);
            PanelMenu.Controls.Add(Actual_IGRV, 1, 1);
            PanelMenu.Controls.Add(lblWorkTime, 2, 0);
            PanelMenu.Controls.Add(WorkTime, 2, 1);
            // The day, weekday and month panels all stay in Controls. ButtonPeriod_Click and
            // ButtonMonth_Click switch between them only by changing Visible.
            Controls.Add(PanelDay);
            Controls.Add(PanelMonth);
            Controls.Add(PanelWeekDay);
            Controls.Add(PanelMenu);
            Controls.Add(ButtonNext);
            Controls.Add(ButtonBack);
            Controls.Add(ButtonPeriod);
            ClientSize = new Size(227, 292);
            Size = new Size(227, 292);
            menuPeriod.ResumeLayout(false);
            ResumeLayout(false);
            // Double buffering and full repaint on resize limit flicker when many day buttons
            // redraw at once.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }
        #endregion


        #region   Работает с выбором года и месяца для перемещения календаря на нужное время
        /// <summary>
        /// Нажатие на кнопке месяца
        /// Устанавливает отображать Год и месяц
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void ButtonMonth_Click(object sender, EventArgs e)
        {
            // Called when a month is picked in the month panel. The day view is shown again before
            // the period changes.
            PeriodMonth = true;
            PanelDay.Visible     = true;
            PanelWeekDay.Visible = true;
            PanelMonth.Visible = false;
            PanelMenu.Visible = true;

            // The year comes from ButtonPeriod.Tag, which ButtonPeriod_Click and the year-mode
            // branch of FillPeriod set. The month comes from the clicked button's Tag. Both must
            // hold boxed ints, or the casts throw.
            int year = (int)ButtonPeriod.Tag;
            int month = (int)((Button)sender).Tag;
            this.Focus();
            // Refresh is the override below, so it rebuilds the collections and redraws the
            // still-current month before SetPeriod moves away from it.
            Refresh();
            // SetPeriod runs on the form's thread, so its events reach handlers there.
            SetPeriod(year, month);
        }


        #endregion
        #region Работает с выделением дней в календаре
        /// <summary>
        /// Нажатие на кнопка дня в календаре
        /// </summary>
        /// <param name="sender"></param>
        internal void SelectButtonDay(object sender)
        {
            // Nothing happens when Period() yields null.
            if (Period() == null) return;
            ButtonDay button = (ButtonDay)sender;
            // A locked button is handled by moving the calendar to its date's month and then
            // selecting only that day in the refilled panel. If BeforeWorkPeriodChanged cancels
            // the move, the method ends without changing the selection or raising
            // SelectionDayChange.
            if (button.Locked)
            {
                DateTime date = button.Date;
                if (SetPeriod(date.Year, date.Month))
                {
                    foreach (ButtonDay control in PanelDay.Controls) control.Invalidate();
                    ButtonDay b = PanelDay.Button(date);
                    selectedDays.Add(date.ToShortDateString(), b);
                    GetWorkTime(date.ToShortDateString());
                    b.Select();
                    SetSelection();
                    return;
                }
            }
            else
            {
                // The comparison is exact, so Ctrl+Shift matches neither modifier branch and is
                // treated as a plain click that replaces the selection.
                if (Control.ModifierKeys == Keys.Control)
                {
                    if (selectedDays.ContainsKey(button.DateKey))
                        selectedDays.Remove(button.DateKey);
                    else
                        selectedDays.Add(button.DateKey, button);

                    // Ctrl toggles one day in or out. SetSelectedLabourTime then shows one shared
                    // "default/actual" text or ".../..." when the selected days differ.
                    SetSelectedLabourTime();
                    button.Invalidate();
                }
                else if (Control.ModifierKeys == Keys.Shift)
                {
                    // With nothing selected, Shift acts like a plain click on the one day, without
                    // repainting the other buttons.
                    if (selectedDays.Count == 0)
                    {
                        if (!selectedDays.ContainsKey(button.DateKey))
                            selectedDays.Add(button.DateKey, button);
                        button.Invalidate();
                        GetWorkTime(button.DateKey);
                    }
                    else
                    {
                        // The range starts from the latest selected day, not the last day clicked.
                        // The loop steps one day at a time
                        // toward the clicked date and adds each day that is missing; a click on
                        // that day itself adds nothing. Every date it passes must have a button in
                        // the panel.
                        DateTime Date = selectedDays.Values.Last().Date;
                        // Example: with the 3rd and 10th selected, a Shift-click on the 13th
                        // starts at the 10th and adds the 11th, 12th and 13th. The gap between the
                        // 3rd and the 10th stays unselected.
                        int interval = 1;
                        if (Date > button.Date) interval = -1;
                        while (Date != button.Date)
                        {
                            Date = Date.AddDays(interval);
                            if (!selectedDays.ContainsKey(Date.ToShortDateString()))
                            {
                                ButtonDay b = PanelDay.Button(Date);
                                selectedDays.Add(b.DateKey, b);
                            }
                        }
                        SetSelectedLabourTime();
                        foreach (ButtonDay control in PanelDay.Controls) control.Invalidate();
                    }
                }
                else
                {

                    // A plain click drops the whole selection and keeps only this day. Every
                    // button is repainted, so the old highlights disappear.
                    selectedDays.Clear();
                    selectedDays.Add(button.DateKey, button);
                    GetWorkTime(button.DateKey);
                    foreach (ButtonDay control in PanelDay.Controls) control.Invalidate();
                }
                // The change is reported for every unlocked branch, including a Ctrl-click that
                // emptied the selection.
                SetSelection();
            }
        }
        /// <summary>
        /// устанавливает данные о выделении
        /// </summary>
        private void SetSelection()
        {
            // The first day is the earliest selected date. Month and Year come from WorkPeriod, not
            // from that day. DayOfWeek counts from 0 for Monday.
            SelectionDayChangedEventArgs e = new SelectionDayChangedEventArgs { Count = selectedDays.Count };
            // For an empty selection the numbers are -1 sentinels and Selections is null.
            // DayOfWeek and NameDay keep their default values.
            if (e.Count == 0)
            {
                e.SelectionNotEmpty = false;
                e.FirstSelectedDay = -1;
                e.Month = -1;
                e.Year = -1;
                e.Selections = null;
            }
            else
            {
                DateTime date = selectedDays.Values.First().Date;
                e.SelectionNotEmpty = true;
                e.FirstSelectedDay = date.Day;
                e.Month = WorkPeriod.Month;
                e.Year = WorkPeriod.Year;
                // NameDay adds the 1 back, so WeekdayName receives the same numbering that Weekday
                // returned.
                e.DayOfWeek = DateAndTime.Weekday(date) - 1;
                e.NameDay = DateAndTime.WeekdayName(e.DayOfWeek + 1);
            };
            OnSelectionDayChange(e);
        }

        /// <summary>
        /// сбрасывает выделенные дни
        /// </summary>
        private void ClearSelection()
        {
            // The count is read before clearing, so SelectionDayChange is raised only when
            // something was actually deselected.
            int count = selectedDays.Count;
            // The days that lose the selection are repainted, on the UI thread.
            ButtonDay[] cleared = [.. selectedDays.Values];
            selectedDays.Clear();
            Invoke(new MethodInvoker(() => Array.ForEach(cleared, b => b.Invalidate())));
            // The hour label is reset even when the selection was already empty.
            LabourTimeText = ".../...";
            if(count > 0)
            {
                SelectionDayChangedEventArgs e = new SelectionDayChangedEventArgs { Count = 0, SelectionNotEmpty = false, FirstSelectedDay = -1, Month = -1, Year = -1, Selections = null };
                OnSelectionDayChange(e);
            }
        }
        #endregion

        #region  Работа с множеством выбора дней и периода
        /// <summary>
        /// Возвращает информацию о установленном периода. если не был установлен - значения нуля
        /// </summary>
        /// <returns></returns>
        public MiriDor.Calendar.Types.MonthDate Period() { return this.WorkPeriod.Period; }
        /// <summary>
        /// название месяца текущего
        /// </summary>
        /// <returns></returns>
        public string TargetMonthName() { return WorkPeriod.Period.ToString(); }
        /// <summary>
        /// название месяца следующего
        /// </summary>
        /// <returns></returns>
        public string NextMonthName() => Period().Next().ToString();
        /// <summary>
        /// Рабочий месяц
        /// </summary>
        public int TargetMonth() { return this.WorkPeriod.Month; }

        /// <summary>
        /// Рабочий год
        /// </summary>
        public int TargetYear() { return this.WorkPeriod.Year; }
      
        /// <summary>
        /// сбрасывает текщий календрь к значениям по умолчанию.
        /// </summary>
        [Description("Function reset current calendar to default Scheduler")]
        public void ResetAll()
        {
            // The reset is skipped while the year is below 1799, which includes an unset period of
            // year 0.
            int year = this.WorkPeriod.Year;
            if (year < 1799) return;
            
            // The table is removed before the rebuilt one is added, because a DataSet holds at
            // most one table per name and Tables.Add throws on a duplicate. All edits stored in
            // that year's table are lost, and the rows are rebuilt from DefaultScheduleWeek and
            // HighDays.
            string yearname = "tblYear_" + year;
            if (this.dataSource.Tables.Contains(yearname))
            {
            this.dataSource.Tables.Remove(yearname);
            };
            // GetNewCalendar also assigns yearCalendar itself. The assignment here only makes that
            // explicit before the table is added.
            this.yearCalendar = GetNewCalendar(year);
            this.dataSource.Tables.Add(yearCalendar);
            // The mission and vacation days are read again, so those of the rebuilt year are gone.
            FillCollections();
            // Panel filling and recounting run on the UI thread, after the data work is done on
            // the calling thread.
            Invoke(new MethodInvoker(() => 
            {
                PanelDay.FillPanel(year, WorkPeriod.Month);
                WorkTimeInMonth();
            })); 
        }

        /// <summary>
        ///  Набор таблиц календарей по годам
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Data.DataSet DataSource
        {
            // Reading the property never returns null: an empty "CalendarCollection" set is
            // created on first access.
            get
            {
                if (dataSource == null)
                    CreateCalendarCollection();
                return dataSource;
            }
            set
            {
                // Setting null or the same instance is ignored. A new set takes the shown year's table
                // from it and triggers Refresh, which rebuilds the mission and holiday collections
                // from every table in it.
                if (value != null && value != dataSource)
                {
                    // GetCalendar adds a new table to the supplied set when it has none for the
                    // shown year, so the caller's DataSet is changed.
                    dataSource = value;
                    GetCalendar(WorkPeriod.Year);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Коллекция рабочих дней отработанных по маршрутному листу.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateCollections MissionDays {
            // Null is ignored. Assigning raises MissionCollectionsChanged at once with the current
            // WorkPeriod. The DayType values in the table rows are not touched by this setter.
            get { return missionDays; }
            set {
                if(value != null)
                {
                    // The collection event follows the new collection.
                    missionDays.CollectionChange -= MissionDays_CollectionChange;
                    missionDays = value;
                    missionDays.CollectionChange += MissionDays_CollectionChange;
                    OnMissionCollectionsChanged(new WorkPeriodEventArgs(this.WorkPeriod));
                }
            } }
        /// <summary>
        /// Коллекция рабочих дней, установленных как выходные
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal DateCollections WorkHoliday
        {
            // Works like MissionDays, but raises HolidaysCollectionsChanged.
            get { return workHoliday; }
            set
            {
                if (value != null)
                {
                    workHoliday.CollectionChange -= WorkHoliday_CollectionChange;
                    workHoliday = value;
                    workHoliday.CollectionChange += WorkHoliday_CollectionChange;
                    OnHolidaysCollectionsChanged(new WorkPeriodEventArgs(this.WorkPeriod));
                }
            }
        }

        /// <summary>
        /// обладает свойствами данного класса
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkPeriod WorkPeriod { get; }

        /// <summary>
        /// Хранит данные по недельному графику работ. Календарь по умолчанию.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Data")]
        [Description("Рабочий календарь по умолчанию")]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public ScheduleWeeks DefaultScheduleWeek
        {
            // The getter recreates an empty schedule if the field was cleared. Year tables read
            // the default schedule only when GetNewCalendar builds them, so existing tables keep
            // their old hours until ResetAll rebuilds them.
            get
            {
                if (defaultScheduleWeek == null) defaultScheduleWeek = new ScheduleWeeks();
                return defaultScheduleWeek;
            }
            set
            {
                // Null keeps the previous schedule, but the day panel is still told the default
                // schedule changed.
                if (value != null)
                    defaultScheduleWeek = value;
                PanelDay.ChangeDefaultSchedule();
            }
        }

        /// <summary>
        /// Unlike MissionDays and WorkHoliday, swapping this collection moves the change
        /// subscription but raises no event by itself. HighDays is read by GetNewCalendar,
        /// ResetLabourTime and the SetHighDay methods.
        /// </summary>
        [Category("Data")]
        [Description("Празничный календарь")]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DayCollections HighDays
        {
            get { return highDays; }
            set
            {
                if (value != null)
                {
                    highDays.CollectionChange -= HighDays_CollectionChange;
                    highDays = value;
                    highDays.CollectionChange += HighDays_CollectionChange;
                }
            }
        }
        /// <summary>
        ///  Заполняет по новой календарь
        /// </summary>
        public override void Refresh()
        {
            // Used after a data source change, after a month pick, in SelectDayOfWeek and in
            // PressArrow. WorkPeriod is set again to the same year and month inside the UI-thread
            // block, and the month is recounted before the base class repaints.
            FillCollections();
            Invoke(new MethodInvoker(() => 
            {
                PanelDay.FillPanel(this.WorkPeriod.Year, WorkPeriod.Month);
                WorkPeriod.SetPeriod(WorkPeriod.Year, WorkPeriod.Month);
                WorkTimeInMonth();
            }));
            base.Refresh();
        }

        /// <summary>
        ///  Заполняет коллекции, после того как будет подключен источник данных
        /// </summary>
        private void FillCollections()
        {
            // Both sets are emptied first, so dates whose rows no longer have that type are not
            // carried over.
            missionDays.Clear();
            workHoliday.Clear();
            // Every table in the set is read, so these collections hold dates from all loaded
            // years, not only the current one. DataSource creates the set when none is there yet.
            foreach(DataTable dt in DataSource.Tables)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // DateLine holds text written by ToShortDateString, and DateTime.Parse reads
                    // it back with the current culture. DayType is stored as Int32 and unboxes
                    // straight into the enum. Rows of any other type are not collected.
                    DateTime  date = DateTime.Parse((string)row["DateLine"]);
                    DayType daytype = (DayType)row["DayType"];
                    switch (daytype)
                    {
                        case DayType.MissionDay:
                            missionDays.Add(date);
                            break;
                        case DayType.Holiday:
                            workHoliday.Add(date);
                            break;
                    }
                }
            }
        }
        private void MenuItemResetAll_Click(object sender, EventArgs e) => ResetAll();

        #endregion

        #region начальная установка календаря
        /// <summary>
        /// Устанавливает год и месяц. Необходимо выызвать после создания календаря
        /// </summary>
        /// <param name="date"></param>
        public bool SetPeriod(DateTime date) { return SetPeriod(date.Year, date.Month); }

        /// <summary>
        /// устанавливает календарь на заданный период
        /// </summary>
        /// <param name="year">год</param>
        /// <param name="month">медяц</param>
        public bool SetPeriod(int year, int month)
        {
            // The requested period is offered to BeforeWorkPeriodChanged handlers first. A handler
            // that sets Cancel leaves WorkPeriod as it was, the period button text is restored to
            // the current period, and the method returns false.
            WorkPeriodCancelEventArgs e = new WorkPeriodCancelEventArgs(new WorkPeriod (year, month));
            OnBeforeWorkPeriodChanged(e);
            if (e.Cancel)
            {
                Invoke(new MethodInvoker(() => {ButtonPeriod.Text = WorkPeriod.Period.ToString(); }));
                return false;
            }

            // Asking for the period already shown does nothing and still returns true.
            if (year != WorkPeriod.Year || month != WorkPeriod.Month)
            {
                // The order matters here. The selection is cleared while the old buttons still
                // exist, and GetCalendar sets yearCalendar before FillPanel and WorkTimeInMonth
                // read it. WorkPeriod is updated before WorkTimeInMonth, because that method takes
                // the year and month from WorkPeriod.
                ClearSelection();
                GetCalendar(year);
                PeriodString = string.Format("{0} {1}", DateAndTime.MonthName(month), year.ToString());
                Invoke(new MethodInvoker(() => 
                {
                    PanelDay.FillPanel(year, month); 
                    WorkPeriod.SetPeriod(year, month);
                    WorkTimeInMonth();
                    ButtonPeriod.Text = WorkPeriod.Period.ToString();
                }));
            };
            return true;
        }

        /// <summary>
        /// Установка только года
        /// </summary>
        /// <param name="year"></param>
        public void SetYear(int year)
        {
            // Years below 1900 are ignored. The current month is kept.
            if (year < 1900) return;
            SetPeriod(year, WorkPeriod.Month);
        }
        /// <summary>
        /// установка только месяца
        /// </summary>
        /// <param name="month"></param>
        public void SetMonth(int month)
        {
            // Only a month that passes Between(1, 12) is applied. The current year is kept.
            if (month.Between(1, 12))
                SetPeriod(WorkPeriod.Year, month);   
        }

        /// <summary>
        /// Закрытие приложения срабатывает при закрытии приложения
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The hour panel is closed when the control's handle goes away.
            panelCustom?.Close();
            base.OnHandleDestroyed(e);
        }
        protected internal void CloseDropDown()
        {
            // DropDownClosed is raised on every call, even when the panel was already hidden.
            if (panelCustom.Visible) DropDownShow = false;
            panelCustom.Hide();
            OnDropDownClosed(new EventArgs());
        }


        /// <summary>
        /// Определяет наличие календаря на определенный год и возвращает его, если календарь
        /// не найден - производит поиск в источнике данных. Если он отсутствует по-умолчанию, то
        /// создает новый календарь на триданный период
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        private bool GetCalendar(int year)
        {
            // A year of 0 or less changes nothing and returns false. Otherwise the year's table is
            // reused from the set or built and added. The weekday panel is enabled, and FillPeriod
            // reads that flag to decide whether a period is loaded.
            if (year > 0)
            {
                string calendarName = "tblYear_" + year;
                if (dataSource == null) CreateCalendarCollection();
                if (!dataSource.Tables.Contains(calendarName))
                {
                    yearCalendar = GetNewCalendar(year);
                    dataSource.Tables.Add(yearCalendar);
                }
                else
                {
                    yearCalendar = dataSource.Tables[calendarName];
                }
                Invoke(new MethodInvoker (() => PanelWeekDay.Enabled = true));
                return true;
            }
            return false;
        }


        /// <summary>
        /// Создает набор таблиц календарей
        /// </summary>
        private void CreateCalendarCollection() { this.dataSource = new System.Data.DataSet("CalendarCollection"); }

        /// <summary>
        ///  Создает пустой графи работ
        /// </summary>
        /// <param name="year">Год календаря</param>
        /// <returns>таблица с именем tblYear_X, которая содержажит прототип рабочих дней.</returns>
        private DataTable GetNewCalendar(int year)
        {
            // Builds a full-year table. DateLine, the date text, is the unique primary key, so
            // Rows.Find takes the same ToShortDateString text. Times are stored as hour doubles
            // from TotalHours, so 8:30 is stored as 8.5.
            yearCalendar = new DataTable("tblYear_" + year); // создает календари
            DataColumn dateLine = yearCalendar.Columns.Add("DateLine", typeof(string));
            dateLine.Unique = true;
            dateLine.AllowDBNull = false;
            DataColumn startWork = yearCalendar.Columns.Add("StartWork", typeof(double));
            startWork.DefaultValue = 0;
            startWork.AllowDBNull = false;
            DataColumn endWork = yearCalendar.Columns.Add("EndWork", typeof(double));
            endWork.DefaultValue = 0;
            endWork.AllowDBNull = false;
            DataColumn stopOver = yearCalendar.Columns.Add("StopOver", typeof(double));
            stopOver.DefaultValue = 0;
            stopOver.AllowDBNull = false;
            DataColumn labourTime = yearCalendar.Columns.Add("LabourTime", typeof(double));
            labourTime.DefaultValue = 0;
            labourTime.AllowDBNull = false;
            DataColumn labourTimeMod = yearCalendar.Columns.Add("DefaultLabourTime", typeof(double));
            labourTimeMod.DefaultValue = 0;
            labourTimeMod.AllowDBNull = false;
            DataColumn dayType = yearCalendar.Columns.Add("DayType", typeof(Int32));
            dayType.DefaultValue = 0;
            dayType.AllowDBNull = false;
            DataColumn HighDay = yearCalendar.Columns.Add("HighDay", typeof(bool));
            HighDay.DefaultValue = false;
            DataColumn[] dataColumn4 = new DataColumn[] { yearCalendar.Columns["DateLine"] };
            dataColumn4[0].Unique = true;
            yearCalendar.PrimaryKey = dataColumn4;
            // One row is added per day starting on 1 January, as many rows as GetDayYear returns
            // for the year.
            int DaysInYear = DateAndTime.GetDayYear(year);
            DateTime tmpDate = new DateTime(year, 1, 1);
            for (int i = 1; i <= DaysInYear; i++)
            {
                DataRow dr = yearCalendar.NewRow();
                dr["DateLine"] = tmpDate.ToShortDateString();
                ScheduleDayOptions sched = new ScheduleDayOptions();
                // A high day keeps the zero schedule, so it falls to DayType 0 with zero hours.
                if (HighDays.Contains(new DateDay(tmpDate)))
                {
                    dr["HighDay"] = true;
                    dr["DayType"] = 0;
                }
                else
                {
                    // The weekday number from DateAndTime.Weekday indexes the default week
                    // schedule.
                    sched = DefaultScheduleWeek[DateAndTime.Weekday(tmpDate)];
                }


                // A defined schedule fills the time columns, sets LabourTime and DefaultLabourTime
                // to the same total and marks DayType 1. An undefined one marks DayType 0 and
                // leaves the times at their default 0.
                if (sched.IsDefine)
                {
                    dr["StartWork"] = sched.StartWork.TotalHours;
                    dr["EndWork"] = sched.EndWork.TotalHours;
                    dr["StopOver"] = sched.StopOver.TotalHours;
                    dr["LabourTime"] = dr["DefaultLabourTime"] = sched.TotalHours;
                    dr["DayType"] = 1;
                }
                else
                {
                    dr["DayType"] = 0;
                }
                yearCalendar.Rows.Add(dr);
                tmpDate = tmpDate.AddDays(1d);
            }

            // AcceptChanges marks the generated rows as unchanged, so later edits are the only
            // rows reported as modified.
            yearCalendar.AcceptChanges();


            return yearCalendar;
        }


        /// <summary>
        /// Every WorkPeriod property change is reported as WorkPeriodChanged with the current
        /// period.
        /// </summary>
        private void PeriodChanged(object sender, PropertyChangedEventArgs e)
        {
            OnWorkPeriodChanged(new WorkPeriodEventArgs(WorkPeriod));
        }
        #endregion

        #region Работа с производственным календарем для периода
        /// <summary>
        /// событие получения результатов статистики рабочего времени
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e"></param>
        private void StatisticChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new statistic updates the plan/actual labels first, and ScheduleChanged is raised
            // after that.
            SetTotalWork();
            OnScheduleChanged(new EventArgs());
        }
        
        /// <summary>
        /// заполняет числа рабочего времени
        /// </summary>
        private void SetTotalWork()
        {
           
            // Each label reads "days/hours". For example, 21 planned days of 8 hours show as
            // "21/168".
            string plane_IGRV  = $"{WorkPeriod.Statistic.PlaneWorkDayInMonth}/{WorkPeriod.Statistic.PlaneWorkHoursInMonth}";
            string actual_IGRV = $"{WorkPeriod.Statistic.WorkDayInMonth}/{WorkPeriod.Statistic.WorkHoursInMonth}";
            Invoke(new MethodInvoker(() => 
            {
                this.Actual_IGRV.Text  = actual_IGRV;
                this.Plane_IGRV.Text = plane_IGRV;
            }));
        }

        /// <summary>
        /// расчет рабочего времени в месяце заданном в базовом календаре
        /// </summary>
        internal void WorkTimeInMonth()
        {
            // Nothing is counted until a year table is loaded. The resulting statistic is assigned
            // to WorkPeriod on the UI thread.
            if(yearCalendar == null)return;
            int year = TargetYear();
            int month = TargetMonth();
            WorkPeriodStat statistic = GetTotalWorkTimeInMonth(year, month);
            if (statistic == null) return;

            Invoke(new MethodInvoker(() => this.WorkPeriod.Statistic = statistic ));
        }
        /// <summary>
        /// рассчитывает общее рабочее время в месяце, занятого в выделенной области.
        /// </summary>
        /// <returns>возвращает информацию о рабочем времени промежутка,сгруппированную по типу дней.
        /// Промежуток - кол-во рабочих часов между выходными днями</returns>
        public WorkPeriodStat GetTotalWorkTimeInMonth(MonthDate range) { return this.GetTotalWorkTimeInMonth(range.Year, range.Month); }

        /// <summary>
        /// рассчитывает общее рабочее время в определенном месяце и году - фактически
        /// </summary>
        ///<returns>возвращает информацию о рабочем времени промежутка,сгруппированную по типу дней.
        /// Промежуток - кол-во рабочих часов между выходными днями</returns>
        public WorkPeriodStat GetTotalWorkTimeInMonth(int year, int month)
        {
            // Rows come from yearCalendar, the table of the shown year, and a date it has no row
            // for is skipped. Hours are recomputed from StartWork, EndWork and StopOver, not read
            // from the LabourTime column.
            DateTime tmpDate = new DateTime(year, month, 1);
            int count = DateTime.DaysInMonth(year, month);
            List<double> workTimePeriods = new List<double>();
            double labourTime_period = 0;
            bool WorkPeriodSet = true;
            WorkPeriodStat wp = new WorkPeriodStat(WorkPeriod);

            for (int i = 1; i <= count; i++, tmpDate = tmpDate.AddDays(1.0d))
            {
                DataRow row = yearCalendar.Rows.Find(tmpDate.ToShortDateString());
                if (row == null) continue;
                double tmpStartWork = (double)row["StartWork"];
                double tmpEndWork = (double)row["EndWork"];
                double tmpStopOwer = (double)row["StopOver"];
                double tmpLabourTime = ScheduleDayOptions.GetLabourTime(tmpStartWork, tmpEndWork, tmpStopOwer);
                DayType dayType = (DayType)Convert.ToInt32(row["DayType"]);
                // A WorkDay with zero hours counts as NoWorkDay. Any day with hours counts toward
                // the plan whatever its type, including mission days and holidays.
                if (tmpLabourTime == 0.0d && dayType == DayType.WorkDay)

                    dayType = DayType.NoWorkDay;
                else if (tmpLabourTime > 0.0d)
                {
                    wp.PlaneWorkDayInMonth++;
                    wp.PlaneWorkHoursInMonth += tmpLabourTime;
                    if (i <= 15)
                    {
                        wp.PlaneWorkDayTo15++;
                        wp.PlaneWorkHoursTo15 += tmpLabourTime;
                    }
                };
                // Only mission days split the running sum into workTimePeriods. Holidays and
                // non-work days leave it open. A run is closed only if a work day came after the
                // previous split. Since the flag starts true, a mission day on the 1st adds a 0
                // entry.
                switch (dayType)
                {
                    case DayType.MissionDay:
                        if (i <= 15) wp.MissionDayTo15++;
                        wp.MissionDayInMonth++;
                        if (!WorkPeriodSet)
                            continue;
                        workTimePeriods.Add(labourTime_period);
                        WorkPeriodSet = false;
                        labourTime_period = 0.0d;
                        continue;
                    case DayType.Holiday:
                        // Holidays count in HolidaysInMonth only when the row is not flagged
                        // HighDay.
                        if ((bool)row["HighDay"]) continue;
                        wp.HolidaysInMonth++;
                        continue;
                    case DayType.WorkDay: break;
                    default: continue;
                }

                labourTime_period += tmpLabourTime;
                WorkPeriodSet = true;
                wp.WorkDayInMonth++;
                wp.WorkHoursInMonth += tmpLabourTime;
                // Days 1 to 15 also add to the actual "To15" counters; the plan's are counted above,
                // as the month plan is.
                if (i <= 15)
                {
                    wp.WorkDayTo15++;
                    wp.WorkHoursTo15 += tmpLabourTime;
                }
            }
            // Example: workdays of 8 hours on the 1st to 3rd, missions on the 4th and 5th, and
            // workdays on the 6th and 7th. The 4th closes 24, the 5th adds nothing, and 16 is
            // appended here, giving [24, 16].
            if (labourTime_period != 0d)
                workTimePeriods.Add(labourTime_period);
            wp.workTimePeriods = workTimePeriods.ToArray();
            return wp;
        }

        /// <summary>
        /// Установка рабочего времени для выделенных дней
        /// </summary>
        /// <param name="value"></param>
        protected internal void SetLabourTime(List<DateTime> dates, ScheduleDayOptions value)
        {
            // The selection is cleared first. Each date must have both a row in yearCalendar and a
            // button in the panel. The month is recounted once and the hour panel is closed after
            // all dates are written.
            ClearSelection();
            foreach (DateTime date in dates)
                SetLabourTime(date.ToShortDateString(), value);
            WorkTimeInMonth();
            CloseDropDown();
        }
        /// <summary>
        /// Установка рабочего времени для выделенных дней
        /// </summary>
        /// <param name="DateKey">дата</param>
        /// <param name="Value">рабочие часы</param>
        private void SetLabourTime(string DateKey, ScheduleDayOptions Value)
        {

            // The day type is decided in this order. A date in MissionDays stays a mission day.
            // Otherwise defined hours make a work day and drop any high-day mark from HighDays and
            // the button. Anything else becomes NoWorkDay.
            DataRow dr = yearCalendar.Rows.Find(DateKey);
            ButtonDay b = PanelDay.Button((string)dr["DateLine"]);
            b.Schedule = Value;
            PanelDay.SetToolTip(b, Value.WorkTime.ToShortTime());
            dr["StartWork"] = Value.StartWork.TotalHours;
            dr["EndWork"] = Value.EndWork.TotalHours;
            dr["StopOver"] = Value.StopOver.TotalHours;
            if (MissionDays.Contains(b.Date))
            {
                b.TypeDay = DayType.MissionDay;
            }
            else if (b.LabourTime.IsDefine())
            {
                this.HighDays.Remove(b.Date);
                b.HighDay = false;
                b.TypeDay = DayType.WorkDay;
            }
            else
            {
                b.TypeDay = DayType.NoWorkDay;
            }

            dr["DayType"] = (int)b.TypeDay;

            b.Invalidate();
        }

        protected internal void RaiseEventDropDown() => OnDropDown(new EventArgs());

        /// <summary>
        /// Only the type changes, to MissionDay, in the collection, the button and the row. The
        /// hours are kept, and GetTotalWorkTimeInMonth counts them in the plan but not as actual
        /// work.
        /// </summary>
        protected internal void SetMissions(List<DateTime> dates)
        {
            ClearSelection();
            foreach (DateTime date in dates)
            {
                string sDate = date.ToShortDateString();
                DataRow dr = yearCalendar.Rows.Find(sDate);
                ButtonDay btn = PanelDay.Button(sDate);
                if (!MissionDays.Contains(date))
                    MissionDays.Add(date);
                btn.TypeDay = DayType.MissionDay;
                dr["DayType"] = (int)btn.TypeDay;
            }

            WorkTimeInMonth();
            CloseDropDown();
        }
        /// <summary>
        /// The high-day description defaults to an empty string.
        /// </summary>
        protected internal void SetHighDay(DateTime[] dates) => SetHighDay(dates,string.Empty);

        protected internal void SetHighDay (DateTime[] dates,string desc)
        {
            // A date already in HighDays keeps its stored entry, while the button shows the new
            // description. Each date is marked high before its hours are emptied through
            // SetLabourTime.
            foreach(var date in dates)
            {
                var sDate = date.ToShortDateString();
                var btn = PanelDay.Button(date);
                if (!HighDays.Contains(new DateDay(date)))
                   HighDays.Add(new DateDay(date,desc));
                btn.HighDay = true;
                btn.HighName = desc;
                btn.Invalidate();
                SetLabourTime(sDate, new ScheduleDayOptions());
            }
            SetSelectedLabourTime();
            ClearSelection();
            WorkTimeInMonth();
            CloseDropDown();
        }
        /// <summary>
        /// Each date is added to WorkHoliday if absent and marked Holiday in the button and the
        /// row, with its hours kept. The month is recounted through SetSelectedLabourTime, which
        /// calls WorkTimeInMonth.
        /// </summary>
        protected internal void SetWorkHollidays(List<DateTime> dates)
        {

            foreach (DateTime date in dates)
            {
                string sDate = date.ToShortDateString();
                DataRow dr = yearCalendar.Rows.Find(sDate);
                ButtonDay btn = PanelDay.Button(date);
              
                if (!WorkHoliday.Contains(date))
                    WorkHoliday.Add(date);
                btn.TypeDay = DayType.Holiday;
                dr["DayType"] = (int)btn.TypeDay;
            }
            SetSelectedLabourTime();
            ClearSelection();
            CloseDropDown();
        }

        /// <summary>
        /// Возобновляет значения рабочих дней к значениям по умолчанию, определенное в базовом календаре
        /// </summary>
        /// <param name="buttons"></param>
        protected internal void ClearLabourTime(SortedDictionary<string, ButtonDay> buttons)
        {
            // Called with selectedDays on the Delete key. The selection is cleared only after the
            // loop, because changing the dictionary while enumerating it would throw.
            foreach (ButtonDay b in buttons.Values)
                 SetLabourTime(b.DateKey, new ScheduleDayOptions());
            SetSelectedLabourTime();
            ClearSelection();
        }
        /// <summary>
        /// Очищает значения рабочего дня. делает нерабочий день и пустые рабочие часы
        /// </summary>
        /// <param name="dates"></param>
        protected internal void ClearLabourTime(List<DateTime> dates)
        {
            // Dates without a button in the shown panel are skipped.
            foreach (var date in dates)
                if (PanelDay.Button(date) != null)
                    SetLabourTime(date.ToShortDateString(),new ScheduleDayOptions()) ;
            SetSelectedLabourTime();
            ClearSelection();
        }

        /// <summary>
        /// Called with selectedDays on the Escape key. The current type is passed on, and Holiday
        /// takes precedence when a date is in both MissionDays and WorkHoliday. An empty dictionary
        /// does nothing, not even a selection event.
        /// </summary>
        protected internal void ResetLabourTime(SortedDictionary<string,ButtonDay> buttons)
        {
            if (buttons.Count > 0)
            {
                foreach (ButtonDay b in buttons.Values)
                {
                    DayType DayType = DayType.NoWorkDay;
                    if (MissionDays.Contains(b.Date)) DayType =  DayType.MissionDay;
                    if (WorkHoliday.Contains(b.Date)) DayType = DayType.Holiday;
                    ResetLabourTime(b.DateKey, b.DefaultScheduleDay, DayType);
                }
                SetSelectedLabourTime();
                ClearSelection();
            }
        }
        /// <summary>
        /// Производит по умолчанию заполнение в пределах рабочего дня, к значениям по умолчанию
        /// </summary>
        /// <param name="dates"></param>
        protected internal void ResetLabourTime(List<DateTime> dates) 
        {
            // The list only decides whether anything happens; the loop walks selectedDays. For a
            // high day the user confirms removal. Answering No returns at once: days already
            // processed stay reset, and the selection and the month counters are left as they are.
            if (dates.Count > 0)
            {
                foreach (var b in selectedDays.Values)
                {
                    string Sdate = DateDay.DateDayCode(b.Date);
                    DayType DayType = DayType.NoWorkDay;
                    if (MissionDays.Contains(b.Date)) DayType = DayType.MissionDay;
                    if (WorkHoliday.Contains(b.Date)) DayType = DayType.Holiday;
                    if (HighDays.ContainsKey(Sdate))
                    {
                        DateDay day = HighDays[Sdate];
                        string msg = $"Удалить назначение празничного дня\n{day.ToString()}?";
                        if(MessageBox.Show(msg,"Запрос", MessageBoxButtons.YesNo)== DialogResult.Yes)
                        {
                            b.HighDay = false;
                            HighDays.Remove(b.Date);
                        }
                        else
                        {
                            return;
                        }

                    }
                    ResetLabourTime(b.DateKey, b.DefaultScheduleDay, DayType);
                }
                SetSelectedLabourTime();
                ClearSelection();
            }
        }
        
        /// <summary>
        /// производит по умолчанию заполнение в пределах рабочего дня, к значениям по умолчанию
        /// заполняет день и в случае определениния рабочих часов - 
        /// делает его рабочим или нерабочим днем
        /// </summary>
        /// <param name="DateKey"></param>
        /// <param name="Value"></param>
        private void ResetLabourTime(string DateKey, ScheduleDayOptions Value,DayType type)
        {
            // A high day is forced to the empty schedule. A NoWorkDay with hours is promoted to
            // WorkDay, so that the MissionDays or WorkHoliday entry matching the type is removed.
            // The final type is then recomputed as 0 for a high day and 1 or 0 depending on
            // defined hours. For example, a mission day with an 8-hour default leaves MissionDays
            // and ends as type 1.
            DataRow dr = yearCalendar.Rows.Find(DateKey);
            ButtonDay b = PanelDay.Button((string)dr["DateLine"]);
            // A high day keeps the zero schedule, as in a new year's table.
            bool highDay = HighDays.Contains(b.Date);
            if (highDay) Value = new ScheduleDayOptions();
            b.Schedule = Value;
            if(Value.TotalHours >0 && type==DayType.NoWorkDay)
            {
                type = DayType.WorkDay;
            }
            b.TypeDay = type;
            PanelDay.SetToolTip(b, Value.WorkTime.ToShortTime());
            dr["StartWork"] = Value.StartWork.TotalHours;
            dr["EndWork"] = Value.EndWork.TotalHours;
            dr["StopOver"] = Value.StopOver.TotalHours;
            switch (b.TypeDay)
            {
                case DayType.MissionDay:
                    MissionDays.Remove(b.Date);
                    break;
                case DayType.Holiday:
                    WorkHoliday.Remove(b.Date);
                    break;
            }
            b.TypeDay = (DayType)(highDay? 0:  (b.LabourTime.IsDefine())?1:0);
            dr["DayType"] = (int)b.TypeDay;
            b.Invalidate();
        }
        #endregion

        #region рабочие часы календаря
        /// <summary>
        /// вычисляет рабочее время в календаре за выбранный период
        /// </summary>
        /// <param name="DateLine"></param>       

        private void GetWorkTime(string DateLine)
        {
            // Hours are counted only for rows of DayType 1, so any other type shows 0 as its
            // actual hours. The row must exist. When the panel has no button for the date, the
            // label keeps its old text.
            DataRow Row = yearCalendar.Rows.Find(DateLine);
            double LabourTime = 0;
            if (Convert.ToInt32(Row["DayType"]) == 1)
            {
                double StartWork = ((double)Row["StartWork"]);
                double EndWork = ((double)Row["EndWork"]);
                double StopOver = ((double)Row["StopOver"]);
                LabourTime = ScheduleDayOptions.GetLabourTime( StartWork,EndWork,StopOver); 
            }
            ButtonDay button = PanelDay.Button( DateLine);
            if (button != null)
            {
                LabourTimeText = string.Format("{0}/{1}", button.DefaultLabourTime.TotalHours.ToString("0.00"), LabourTime.ToString("0.00"));
            }
        }

        /// <summary>
        /// заполняет рабочие часы плановое/фактическое
        /// </summary>
        internal void SetSelectedLabourTime()
        {

            // Collects the distinct "default/actual" strings of the selected days, with
            // "0.00/0.00" for high days. Three 8-hour days show "8.00/8.00". If one of them has 7
            // hours, or nothing is selected, the label shows ".../...". The month is recounted as
            // part of the call.
            List<string> preResult = new List<string>();
            foreach (ButtonDay b in selectedDays.Values)
            {
               
                DataRow row = yearCalendar.Rows.Find(b.Date.ToShortDateString());
                double StartWork = (double)row["StartWork"];
                double EndWork = (double)row["EndWork"];
                double StopOver = (double)row["StopOver"];
                double LabourTime = ScheduleDayOptions.GetLabourTime(StartWork, EndWork, StopOver);
               
                string time = (b.HighDay) ? $"0.00/0.00" : $"{b.DefaultLabourTime.TotalHours.ToString("0.00")}/{LabourTime.ToString("0.00")}";
                if (!preResult.Contains(time)) preResult.Add(time);
            }
            WorkTimeInMonth();
            this.LabourTimeText = (preResult.Count == 1) ? preResult[0] : ".../...";
        }

        /// <summary>
        /// Показывает время работы
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal string LabourTimeText
        {
            // Write-only, and the label is always set on the UI thread.
            set => Invoke(new MethodInvoker ( () => WorkTime.Text =  value ) );
        }

        /// <summary>
        /// время периода - год месяц
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal string PeriodString
        {
            // Sets the period button text on the UI thread.
            set => Invoke(new MethodInvoker(() => ButtonPeriod.Text = value ));
        }
        #endregion 

        #region Связано с созданием модального окна для установки времени
        /// <summary>
        /// отображает панель установки часов
        /// </summary>
        /// <param name="location">координата вывода панели</param>
        internal void ShowPanelCustom(Point location, int? weekDay=null) =>  ShowPanelCustom(location, new ScheduleDayOptions(), weekDay);

        /// <summary>
        /// отображает панель установки часов с заданным графиком
        /// </summary>
        /// <param name="location">координата вывода панели</param>
        /// <param name="schedule">график, если у выделенных дней он разный</param>
        /// <param name="weekDay">день недели для графика по умолчанию</param>
        internal void ShowPanelCustom(Point location, ScheduleDayOptions schedule, int? weekDay=null)
        {
            // The panel's starting schedule is chosen in this order: the selected days' one
            // schedule if they all share it, then the given schedule if it is defined, then the
            // weekday default, then an empty schedule. Schedules are told apart with
            // group.Contains, so ScheduleDayOptions' equality decides what counts as one schedule.
            DropDownShow = true;
            List<ScheduleDayOptions> group = new List<ScheduleDayOptions>();
            List<DateTime> dates = new List<DateTime>();
            List<string> tmpHolidayGroup = new List<string>();
            ScheduleDayOptions daySchedule;
            foreach (ButtonDay b in selectedDays.Values)
            {
                DataRow row = yearCalendar.Rows.Find(b.DateKey);
                dates.Add(b.Date);
                double StartWork = (double)row["StartWork"];
                double EndWork = (double)row["EndWork"];
                double StopOver = (double)row["StopOver"];
                ScheduleDayOptions sel = new ScheduleDayOptions(StartWork, EndWork, StopOver);
                if (!group.Contains(sel)) group.Add(sel);
                if (b.HighDay)
                {
                   // High days in the selection must all carry one holiday name. A second name
                   // shows an error and the panel stays closed.
                   if (tmpHolidayGroup.Count == 0)
                      tmpHolidayGroup.Add(b.HighName);
                    else if (!tmpHolidayGroup.Contains(b.HighName))
                    {
                        MessageBox.Show("Невозможно изменить сразу несколько праздников", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                };
                 
            };
            
            daySchedule = (group.Count == 1) ? group[0]
                        :(schedule.IsDefine) ? schedule
                        :(weekDay == null) ? new ScheduleDayOptions () : DefaultScheduleWeek[(int)weekDay];
            panelCustom.Show(location, dates, daySchedule, (tmpHolidayGroup.Count == 0) ? string.Empty : tmpHolidayGroup[0]);
            OnDropDown(new EventArgs());
        }

        #endregion

        #region Выбор дней календаря по дню недели
        /// <summary>
        /// выделяет все дни выбранного дня недели
        /// </summary>
        /// <param name="idxWeekDay"></param>
        internal void SelectDayOfWeek(int idxWeekDay)
        {
            // PanelDay's controls are read as a grid in order, seven per week across 42 slots. For
            // idxWeekDay 3, i runs 3, 10, 17, 24, 31, 38 and reads Controls[2], [9] and so on up
            // to [37]. Locked buttons are skipped, and the existing selection is kept and added
            // to.
            ButtonDay b = null;
            for (int i = idxWeekDay; i <= 42; i += 7)
            {
                b = (ButtonDay)PanelDay.Controls[i - 1];
                if (!b.Locked && ! selectedDays.ContainsKey(b.DateKey))
                    selectedDays.Add(b.DateKey, b);
            };
            // Focus goes to the last button visited, even if it was locked.
            b?.Select();
            Refresh();
            SetSelection();
        }
        #endregion
        #region Работа с кнопками на форме

       
        /// <summary>
        /// присваивание события кнопке вперед
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNext_Click(object sender, EventArgs e) => FillPeriod(1);
        /// <summary>
        /// Присваивания события кнопке назад
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы</param>
        private void ButtonBack_Click(object sender, EventArgs e) => FillPeriod(-1);
        /// <summary>
        /// перемещает год, месяц
        /// </summary>
        /// <param name="Increment"></param>
        private void FillPeriod(int Increment)
        {
            // In month mode this steps WorkPeriod by one month with AddMonths, so December steps
            // forward into January of the next year. In year mode only the year shown on the
            // period button changes, and the calendar moves when a month is picked in
            // ButtonMonth_Click. When the weekday panel is still disabled, the calendar jumps to
            // today's month instead.
            ClearSelection();
            if (PanelWeekDay.Enabled)
            {
                if (PeriodMonth)
                {
                    DateTime newMonth = new DateTime(WorkPeriod.Year, WorkPeriod.Month, 1);
                    DateTime tmpMonth = newMonth.AddMonths(Increment);
                    SetPeriod(tmpMonth.Year, tmpMonth.Month);
                }
                else
                {
                    // Year mode starts from the year held in ButtonPeriod.Tag, which
                    // ButtonPeriod_Click set, and moves it by one year.
                    DateTime newMonth = new DateTime((int)ButtonPeriod.Tag, WorkPeriod.Month, 1);
                    DateTime tmpMonth = newMonth.AddYears(Increment);
                    ButtonPeriod.Text = tmpMonth.Year.ToString();
                    ButtonPeriod.Tag = tmpMonth.Year;
                }
            }
            else
            {
                int year = DateTime.Now.Year;
                int month = DateTime.Now.Month;
                SetPeriod(year, month);
            }
        }
        /// <summary>
        /// Builds the text from the current year and month, the same kind of value Period()
        /// returns.
        /// </summary>
        public string PeriodAsString() => new MonthDate (WorkPeriod.Year,WorkPeriod.Month).ToString() ;

        /// <summary>
        /// Отображает и скрывает панель выбора месяца и года для календаря
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonPeriod_Click(object sender, EventArgs e)
        {
            // A year of 0 means no period has been set yet, and today's year is used.
            int year, month;
            if (WorkPeriod.Year == 0)
            {
                 year = DateTime.Now.Year;
                month = DateTime.Now.Month;
            }
            else
            {
                year  = WorkPeriod.Year;
                month = WorkPeriod.Month;
            }
            // Switches between the day view and the month picker. In both directions the period
            // button's Tag and text become the bare year.
            PeriodMonth = !PeriodMonth;
            if (PeriodMonth)
            {
                PanelDay.Visible     = true;
                PanelWeekDay.Visible = true;
                PanelMenu.Visible    = true;
                PanelMonth.Visible = false;
            }
            else
            {
                PanelDay.Visible = false;
                PanelWeekDay.Visible = false;
                PanelMenu.Visible = false;
                PanelMonth.Visible = true;
            }
            ButtonPeriod.Tag = year;
            ButtonPeriod.Text = year.ToString();
            Invalidate();
        }
        #endregion
        #region Обработка клавиатуры нажатие кнопок
        /// <summary>
        /// обработка кнопок
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="KeyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys KeyData)
        {
            // Keys are handled only while the hour panel is hidden. Escape resets the selected
            // days to their default schedules and Delete empties their hours. Both keys still go
            // on to the base handler afterwards.
            if (!panelCustom.Visible)
                switch (KeyData)
                {
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:
                        PressArrow(KeyData);
                        return !base.ProcessCmdKey(ref msg, KeyData);
                    case Keys.Escape:
                        ResetLabourTime(selectedDays);
                        break;
                    case Keys.Delete:
                        ClearLabourTime(selectedDays);

                        break;
                }
            return base.ProcessCmdKey(ref msg, KeyData);
        }
        /// <summary>
        /// обработка нажатия стрелок клавиатуры
        /// </summary>
        protected void PressArrow(Keys keydata)
        {

            // Left and Up step from the earliest selected date, Right and Down from the latest, by
            // 1 or 7 days. The selection collapses to the single day reached. For example, with
            // the 10th to 12th selected, Right selects the 13th and Down selects the 19th. With
            // nothing selected, the keys do nothing.
            ButtonDay b = null;
            if (selectedDays.Count > 0)
            {
                ButtonDay tmp;
                DateTime tmpDate;
                // "First" and "last" are the earliest and the latest selected dates.
                string first = selectedDays.Keys.First();
                string last = selectedDays.Keys.Last();
                switch (keydata)
                {
                    case Keys.Left:
                        tmp = PanelDay.Button(first);
                        tmpDate = tmp.Date.AddDays(-1d);
                        break;
                    case Keys.Right:
                        PanelDay.TryGetButton(last, out tmp);
                        tmpDate = tmp.Date.AddDays(1);
                        break;
                    case Keys.Up:
                        PanelDay.TryGetButton(first, out tmp);
                        tmpDate = tmp.Date.AddDays(-7);
                        break;
                    default:
                        PanelDay.TryGetButton(last, out tmp);
                        tmpDate = tmp.Date.AddDays(7);
                        break;
                }
                // A day of another month is selected as a click on it selects it: the calendar
                // moves to that month first, and a cancelled move selects nothing.
                if (tmpDate.Month != WorkPeriod.Month || tmpDate.Year != WorkPeriod.Year)
                {
                    if (!SetPeriod(tmpDate)) return;
                }
                PanelDay.TryGetButton(tmpDate, out b);
                if (b != null)
                {
                    selectedDays.Clear();
                    selectedDays.Add(b.DateKey, b);
                    GetWorkTime(b.DateKey);
                    b.Select();
                    Refresh();
                    SetSelection();
                }
            }
        }


        #endregion
    }
}
