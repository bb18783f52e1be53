/*
 * A borderless pop-up form that applies one action to a set of calendar dates on the owning
 * WorkCalendar. Show(position, dates, schedule, desc) loads the three time fields and the
 * holiday-name box, stores the date list and displays the form; until then the list is null. Each
 * action button passes the stored list to one WorkCalendar method and then hides the form, so the
 * same instance is reused. Setting a holiday first opens an overlay panel that asks for a name.
 */
using MiriDor.Base;
using MiriDor.Calendar.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class PanelCustom : Form
    {
        /// <summary>
        /// The date list given to Show. Every action uses this same reference, except SetHighDay,
        /// which gets a new collection spread from it.
        /// </summary>
        List<DateTime> dates;
        private Button ButtonClearLabourTime;
        private Button ButtonHighDay;
        private Button ButtonReset;
        private Button ButtonSetMission;
        private Button ButtonSetLabourTime;
        private Button ButtonSetHollidays;
        private readonly WorkCalendar _WorkCalendar;
        private Label lblStart;
        private Label lblEnd;
        private Label lblStop;
        [NonSerialized()]
        private TimeField f_Start;
        [NonSerialized()]
        private TimeField f_Stop;
        [NonSerialized()]
        private TimeField f_End;
        private Panel panelNameHignDay;
        private Button buttonCancel;
        private Button buttonSetHignDay;
        private ExtTextBox txtHignDay;

        public PanelCustom(WorkCalendar owners)
        {
            _WorkCalendar = owners;
            InitializeComponent();
        }

        /// <summary>
        /// The three time fields share one Validating handler and one KeyDown handler. The KeyDown
        /// handler tells them apart by Name, so these Name strings must not change. The name
        /// overlay is added last and starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            ButtonSetLabourTime = new Button();
            ButtonSetMission = new Button();
            ButtonSetHollidays = new Button();
            ButtonHighDay = new Button();
            lblStart = new Label();
            lblEnd = new Label();
            lblStop = new Label();
            ButtonClearLabourTime = new Button();
            ButtonReset = new Button();
            f_Start = new TimeField();
            f_End = new TimeField();
            f_Stop = new TimeField();
            panelNameHignDay = new Panel();
            buttonCancel = new Button();
            buttonSetHignDay = new Button();
            txtHignDay = new ExtTextBox();
            ((System.ComponentModel.ISupportInitialize)f_Start).BeginInit();
            ((System.ComponentModel.ISupportInitialize)f_End).BeginInit();
            ((System.ComponentModel.ISupportInitialize)f_Stop).BeginInit();
            panelNameHignDay.SuspendLayout();
            SuspendLayout();
            ButtonSetLabourTime.Location = new Point(7, 29);
            ButtonSetLabourTime.Margin = new Padding(0);
            ButtonSetLabourTime.Name = "ButtonSetLabourTime";
            ButtonSetLabourTime.Size = new Size(110, 23);
            ButtonSetLabourTime.TabIndex = 3;
            ButtonSetLabourTime.Text = "Назначить";
            ButtonSetLabourTime.TextImageRelation = TextImageRelation.ImageBeforeText;
            ButtonSetLabourTime.UseVisualStyleBackColor = true;
            ButtonSetLabourTime.Click += new EventHandler(ButtonSetLabourTime_Click);
            ButtonSetMission.Location = new Point(118, 55);
            ButtonSetMission.Margin = new Padding(0);
            ButtonSetMission.Name = "ButtonSetMission";
            ButtonSetMission.Size = new Size(110, 23);
            ButtonSetMission.TabIndex = 3;
            ButtonSetMission.Text = "Командировка";
            ButtonSetMission.UseVisualStyleBackColor = true;
            ButtonSetMission.Click += new EventHandler(ButtonSetMission_Click);
            ButtonSetHollidays.Location = new Point(7, 55);
            ButtonSetHollidays.Margin = new Padding(0);
            ButtonSetHollidays.Name = "ButtonSetHollidays";
            ButtonSetHollidays.Size = new Size(110, 23);
            ButtonSetHollidays.TabIndex = 6;
            ButtonSetHollidays.Text = "Отпуск";
            ButtonSetHollidays.UseVisualStyleBackColor = true;
            ButtonSetHollidays.Click += new EventHandler(ButtonSetHollidays_Click);
            ButtonHighDay.Location = new Point(229, 55);
            ButtonHighDay.Margin = new Padding(0);
            ButtonHighDay.Name = "ButtonHighDay";
            ButtonHighDay.Size = new Size(110, 23);
            ButtonHighDay.TabIndex = 20;
            ButtonHighDay.Text = "Празничный";
            ButtonHighDay.UseVisualStyleBackColor = true;
            ButtonHighDay.Click += new EventHandler(ButtonHighDay_Click);
            lblStart.AutoSize = true;
            lblStart.Location = new Point(6, 9);
            lblStart.Name = "lblStart";
            lblStart.Size = new Size(44, 13);
            lblStart.TabIndex = 5;
            lblStart.Text = "Начало";
            lblEnd.AutoSize = true;
            lblEnd.Location = new Point(106, 9);
            lblEnd.Name = "lblEnd";
            lblEnd.Size = new Size(70, 13);
            lblEnd.TabIndex = 11;
            lblEnd.Text = "Завершение";
            lblStop.AutoSize = true;
            lblStop.Location = new Point(232, 9);
            lblStop.Name = "lblStop";
            lblStop.Size = new Size(53, 13);
            lblStop.TabIndex = 14;
            lblStop.Text = "Перерыв";
            ButtonClearLabourTime.Location = new Point(229, 29);
            ButtonClearLabourTime.Margin = new Padding(0);
            ButtonClearLabourTime.Name = "ButtonClearLabourTime";
            ButtonClearLabourTime.Size = new Size(110, 23);
            ButtonClearLabourTime.TabIndex = 18;
            ButtonClearLabourTime.Text = "Не рабочий";
            ButtonClearLabourTime.TextImageRelation = TextImageRelation.ImageBeforeText;
            ButtonClearLabourTime.UseVisualStyleBackColor = true;
            ButtonClearLabourTime.Click += new EventHandler(ButtonClearLabourTime_Click);
            ButtonReset.Location = new Point(118, 29);
            ButtonReset.Margin = new Padding(0);
            ButtonReset.Name = "ButtonReset";
            ButtonReset.Size = new Size(110, 23);
            ButtonReset.TabIndex = 19;
            ButtonReset.Text = "Сбросить";
            ButtonReset.TextImageRelation = TextImageRelation.ImageBeforeText;
            ButtonReset.UseVisualStyleBackColor = true;
            ButtonReset.Click += new EventHandler(ButtonReset_Click);
            f_Start.Location = new Point(51, 6);
            f_Start.Name = "f_Start";
            f_Start.ShowSeconds = false;
            f_Start.Size = new Size(52, 20);
            f_Start.TabIndex = 15;
            f_Start.TextAlign = HorizontalAlignment.Center;
            f_Start.Validating += TimeFiled_Validating;
            f_Start.KeyDown += TimeField_KeyDown;
            f_End.Location = new Point(176, 6);
            f_End.Name = "f_End";
            f_End.ShowSeconds = false;
            f_End.Size = new Size(52, 20);
            f_End.TabIndex = 16;
            f_End.TextAlign = HorizontalAlignment.Center;
            f_End.Validating += TimeFiled_Validating;
            f_End.KeyDown += TimeField_KeyDown;
            f_Stop.Location = new Point(285, 6);
            f_Stop.Name = "f_Stop";
            f_Stop.ShowSeconds = false;
            f_Stop.Size = new Size(52, 20);
            f_Stop.TabIndex = 17;
            f_Stop.TextAlign = HorizontalAlignment.Center;
            f_Stop.Validating += TimeFiled_Validating;
            f_Stop.KeyDown += TimeField_KeyDown;
            panelNameHignDay.Controls.Add(buttonCancel);
            panelNameHignDay.Controls.Add(buttonSetHignDay);
            panelNameHignDay.Controls.Add(txtHignDay);
            panelNameHignDay.Dock = DockStyle.Fill;
            panelNameHignDay.Location = new Point(0, 0);
            panelNameHignDay.Name = "panelNameHignDay";
            panelNameHignDay.Size = new Size(344, 83);
            panelNameHignDay.TabIndex = 21;
            panelNameHignDay.Visible = false;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Location = new Point(213, 54);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(125, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Отмена";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(ButtonCancel_Click);
            buttonSetHignDay.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonSetHignDay.Location = new Point(82, 54);
            buttonSetHignDay.Name = "buttonSetHignDay";
            buttonSetHignDay.Size = new Size(125, 24);
            buttonSetHignDay.TabIndex = 1;
            buttonSetHignDay.Text = "Назначить";
            buttonSetHignDay.UseVisualStyleBackColor = true;
            buttonSetHignDay.Click += new EventHandler(ButtonSetHignDay_Click);
            txtHignDay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtHignDay.Location = new Point(3, 3);
            txtHignDay.Multiline = true;
            txtHignDay.Name = "txtHignDay";
            txtHignDay.Size = new Size(336, 49);
            txtHignDay.TabIndex = 0;
            txtHignDay.CueBannerText = "Название праздника";
            ClientSize = new Size(344, 83);
            ControlBox = false;
            Controls.Add(ButtonHighDay);
            Controls.Add(ButtonReset);
            Controls.Add(ButtonClearLabourTime);
            Controls.Add(ButtonSetHollidays);
            Controls.Add(f_Start);
            Controls.Add(f_End);
            Controls.Add(f_Stop);
            Controls.Add(lblStart);
            Controls.Add(lblEnd);
            Controls.Add(lblStop);
            Controls.Add(ButtonSetMission);
            Controls.Add(ButtonSetLabourTime);
            Controls.Add(panelNameHignDay);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(0);
            Name = "PanelCustom";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ((System.ComponentModel.ISupportInitialize)f_Start).EndInit();
            ((System.ComponentModel.ISupportInitialize)f_End).EndInit();
            ((System.ComponentModel.ISupportInitialize)f_Stop).EndInit();
            panelNameHignDay.ResumeLayout(false);
            panelNameHignDay.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private void ButtonHighDay_Click(object sender, EventArgs e)
        {
            // The overlay was added to Controls last, which puts it behind the other controls;
            // without BringToFront the buttons would cover it.
            panelNameHignDay.BringToFront();
            panelNameHignDay.Visible = true;
        }

        private void ButtonReset_Click(object sender, EventArgs e)
        {
            _WorkCalendar.ResetLabourTime(dates);
            // Hide is used rather than Close, so the form and its controls survive for the next
            // Show.
            Hide();
        }

        private void ButtonSetMission_Click(object sender, EventArgs e)
        {
            _WorkCalendar.SetMissions(dates);
            Hide();
        }

        private void ButtonSetLabourTime_Click(object sender, EventArgs e)
        {
            // The typed schedule is checked, and refused as an empty holiday name is.
            ScheduleDayOptions typed = GetLabourTime();
            if (!typed.IsCorrect)
            {
                // The End field is highlighted whichever of the three values makes the schedule
                // incorrect.
                f_End.LimeLight();
                return;
            }
            _WorkCalendar.SetLabourTime(dates, typed);
            Hide();
        }

        private void ButtonClearLabourTime_Click(object sender, EventArgs e)
        {
            _WorkCalendar.ClearLabourTime(dates);
            Hide();
        }

        private void ButtonSetHollidays_Click(object sender, EventArgs e)
        {
            _WorkCalendar.SetWorkHollidays(dates);
            Hide();
        }

        private ScheduleDayOptions GetLabourTime()
        {
            // Each field's value is read as hours, so 8:30 becomes 8.5.
            double st = f_Start.Value.TotalHours;
            double et = f_End.Value.TotalHours;
            double sp = f_Stop.Value.TotalHours;
            return new ScheduleDayOptions(st, et, sp);
        }

        private void SetScheduleDay(ScheduleDayOptions Value)
        {
            f_Start.Value = Value.StartWork;
            f_End.Value = Value.EndWork;
            f_Stop.Value = Value.StopOver;
            Refresh();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Clicking outside the form deactivates it; the owner's drop-down then closes and
            // focus goes back to the calendar.
            _WorkCalendar.CloseDropDown();
            _WorkCalendar.Select();
            base.OnDeactivate(e);
        }

        public void Show(Point position, List<DateTime> date, ScheduleDayOptions value, string desc)
        {
            if (_WorkCalendar is not null)
            {
                txtHignDay.Text = desc;
                SetScheduleDay(value);
                Location = position;
                dates = date;
                Show();
                // Pending messages are processed so the form is on screen before focus moves to
                // the labour-time button.
                Application.DoEvents();
                ButtonSetLabourTime.Select();
            }
        }

        /// <summary>
        /// Cycles focus Start to End to Stop and back on Tab or Enter.
        /// </summary>
        private void TimeField_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode is Keys.Tab or Keys.Enter)
            {
                // Focus stays where it is for any key other than Tab or Enter, and for any sender
                // that has none of the three names.
                switch (((Control)sender).Name)
                {
                    case "f_Start":
                        {
                            f_End.Select();
                            break;
                        }

                    case "f_End":
                        {
                            f_Stop.Select();
                            break;
                        }

                    case "f_Stop":
                        f_Start.Select();
                        break;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The form has no border, so a one-pixel frame is drawn around the client area.
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Checks the schedule now typed in. Validation is never cancelled; the field is only
        /// highlighted.
        /// </summary>
        private void TimeFiled_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!GetLabourTime().IsCorrect)
                ((TimeField)sender).LimeLight();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // The typed name is kept, so reopening the overlay before the next Show displays it
            // again.
            panelNameHignDay.Visible = false;
        }

        private void ButtonSetHignDay_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtHignDay.Text))
            {
                txtHignDay.LimeLight();
                return;
            }
            panelNameHignDay.Visible = false;
            // The spread gives the calendar its own collection instead of the list shared with the
            // other actions.
            _WorkCalendar.SetHighDay([.. dates], txtHignDay.Text);
            txtHignDay.ResetText();
            Hide();
        }
    }
}
