using System.ComponentModel;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls
{
    partial class CalendarViewer
    {
        private System.ComponentModel.IContainer components = null!;

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageWeek;
        private System.Windows.Forms.TabPage tabPageExceptions;
        private System.Windows.Forms.ListView lvWeekSched;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.ColumnHeader col_idx;
        private System.Windows.Forms.ColumnHeader col_start;
        private System.Windows.Forms.ColumnHeader col_end;
        private System.Windows.Forms.ListView lvExceptSched;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ListView lvExcept;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.ColumnHeader col_ExceptDate;
        private System.Windows.Forms.ListView lvWeek;
        private System.Windows.Forms.ColumnHeader col_weekday;
        private System.Windows.Forms.ToolStripStatusLabel lblWorkTime;
        private System.Windows.Forms.ToolStripStatusLabel lblTime;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label lblID;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new(typeof(CalendarViewer));
            tabControl1 = new TabControl();
            tabPageWeek = new TabPage();
            splitContainer1 = new SplitContainer();
            lvWeek = new ListView();
            col_weekday = new ColumnHeader();
            imageList1 = new ImageList(components);
            lvWeekSched = new ListView();
            col_idx = new ColumnHeader();
            col_start = new ColumnHeader();
            col_end = new ColumnHeader();
            tabPageExceptions = new TabPage();
            splitContainer2 = new SplitContainer();
            lvExcept = new ListView();
            col_ExceptDate = new ColumnHeader();
            lvExceptSched = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader3 = new ColumnHeader();
            txtName = new TextBox();
            statusStrip1 = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            lblWorkTime = new ToolStripStatusLabel();
            lblTime = new ToolStripStatusLabel();
            lblID = new Label();
            tabControl1.SuspendLayout();
            tabPageWeek.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            tabPageExceptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            statusStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl1.Controls.Add(tabPageWeek);
            tabControl1.Controls.Add(tabPageExceptions);
            tabControl1.Location = new System.Drawing.Point(0, 31);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(445, 229);
            tabControl1.TabIndex = 0;
            tabControl1.SelectedIndexChanged += TabControl1_SelectedIndexChanged;
            // 
            // tabPageWeek
            // 
            tabPageWeek.BackColor = System.Drawing.SystemColors.Control;
            tabPageWeek.Controls.Add(splitContainer1);
            tabPageWeek.Location = new System.Drawing.Point(4, 22);
            tabPageWeek.Name = "tabPageWeek";
            tabPageWeek.Padding = new Padding(3);
            tabPageWeek.Size = new System.Drawing.Size(437, 203);
            tabPageWeek.TabIndex = 0;
            tabPageWeek.Text = "Стандартная рабочая неделя";
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(3, 3);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(lvWeek);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(lvWeekSched);
            splitContainer1.Size = new System.Drawing.Size(431, 197);
            splitContainer1.SplitterDistance = 143;
            splitContainer1.TabIndex = 6;
            // 
            // lvWeek
            // 
            lvWeek.Columns.AddRange(new ColumnHeader[] { col_weekday });
            lvWeek.Dock = DockStyle.Fill;
            lvWeek.Location = new System.Drawing.Point(0, 0);
            lvWeek.Name = "lvWeek";
            lvWeek.Size = new System.Drawing.Size(143, 197);
            lvWeek.SmallImageList = imageList1;
            lvWeek.TabIndex = 5;
            lvWeek.UseCompatibleStateImageBehavior = false;
            lvWeek.View = View.Details;
            lvWeek.SelectedIndexChanged += LvWeekDays_SelectedIndexChanged;
            // 
            // col_weekday
            // 
            col_weekday.Text = "Дата";
            col_weekday.Width = 153;
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream")!;
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            imageList1.Images.SetKeyName(0, "Green.png");
            imageList1.Images.SetKeyName(1, "Red.png");
            // 
            // lvWeekSched
            // 
            lvWeekSched.Columns.AddRange(new ColumnHeader[] { col_idx, col_start, col_end });
            lvWeekSched.Dock = DockStyle.Fill;
            lvWeekSched.Location = new System.Drawing.Point(0, 0);
            lvWeekSched.Name = "lvWeekSched";
            lvWeekSched.Size = new System.Drawing.Size(284, 197);
            lvWeekSched.TabIndex = 1;
            lvWeekSched.UseCompatibleStateImageBehavior = false;
            lvWeekSched.View = View.Details;
            // 
            // col_idx
            // 
            col_idx.Text = "№";
            col_idx.Width = 25;
            // 
            // col_start
            // 
            col_start.Text = "Начало";
            col_start.Width = 100;
            // 
            // col_end
            // 
            col_end.Text = "Завершение";
            col_end.Width = 100;
            // 
            // tabPageExceptions
            // 
            tabPageExceptions.BackColor = System.Drawing.SystemColors.Control;
            tabPageExceptions.Controls.Add(splitContainer2);
            tabPageExceptions.Location = new System.Drawing.Point(4, 22);
            tabPageExceptions.Name = "tabPageExceptions";
            tabPageExceptions.Padding = new Padding(3);
            tabPageExceptions.Size = new System.Drawing.Size(437, 203);
            tabPageExceptions.TabIndex = 1;
            tabPageExceptions.Text = "Исключения";
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.Location = new System.Drawing.Point(3, 3);
            splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(lvExcept);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(lvExceptSched);
            splitContainer2.Size = new System.Drawing.Size(431, 197);
            splitContainer2.SplitterDistance = 143;
            splitContainer2.TabIndex = 5;
            // 
            // lvExcept
            // 
            lvExcept.Columns.AddRange(new ColumnHeader[] { col_ExceptDate });
            lvExcept.Dock = DockStyle.Fill;
            lvExcept.Location = new System.Drawing.Point(0, 0);
            lvExcept.Name = "lvExcept";
            lvExcept.Size = new System.Drawing.Size(143, 197);
            lvExcept.SmallImageList = imageList1;
            lvExcept.TabIndex = 4;
            lvExcept.UseCompatibleStateImageBehavior = false;
            lvExcept.View = View.Details;
            lvExcept.SelectedIndexChanged += LvExceptDates_SelectedIndexChanged;
            // 
            // col_ExceptDate
            // 
            col_ExceptDate.Text = "Дата";
            col_ExceptDate.Width = 153;
            // 
            // lvExceptSched
            // 
            lvExceptSched.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3 });
            lvExceptSched.Dock = DockStyle.Fill;
            lvExceptSched.Location = new System.Drawing.Point(0, 0);
            lvExceptSched.Name = "lvExceptSched";
            lvExceptSched.Size = new System.Drawing.Size(284, 197);
            lvExceptSched.TabIndex = 3;
            lvExceptSched.UseCompatibleStateImageBehavior = false;
            lvExceptSched.View = View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "№";
            columnHeader1.Width = 25;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Начало";
            columnHeader2.Width = 100;
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Завершение";
            columnHeader3.Width = 100;
            // 
            // txtName
            // 
            txtName.BackColor = System.Drawing.SystemColors.Window;
            txtName.Location = new System.Drawing.Point(47, 4);
            txtName.Name = "txtName";
            txtName.ReadOnly = true;
            txtName.Size = new System.Drawing.Size(385, 20);
            txtName.TabIndex = 2;
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[] { lblStatus, lblWorkTime, lblTime });
            statusStrip1.Location = new System.Drawing.Point(0, 263);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(445, 24);
            statusStrip1.SizingGrip = false;
            statusStrip1.TabIndex = 3;
            statusStrip1.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(16, 19);
            lblStatus.Text = "...";
            // 
            // lblWorkTime
            // 
            lblWorkTime.Name = "lblWorkTime";
            lblWorkTime.Size = new System.Drawing.Size(93, 19);
            lblWorkTime.Text = "Рабочее время:";
            // 
            // lblTime
            // 
            lblTime.AutoSize = false;
            lblTime.BorderSides = ToolStripStatusLabelBorderSides.All;
            lblTime.BorderStyle = Border3DStyle.SunkenInner;
            lblTime.Name = "lblTime";
            lblTime.Size = new System.Drawing.Size(65, 19);
            lblTime.Text = "0";
            lblTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblID
            // 
            lblID.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            lblID.ForeColor = System.Drawing.Color.Maroon;
            lblID.Location = new System.Drawing.Point(6, 4);
            lblID.Name = "lblID";
            lblID.Size = new System.Drawing.Size(35, 20);
            lblID.TabIndex = 4;
            lblID.Text = "ID";
            lblID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CalendarViewer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(445, 287);
            Controls.Add(lblID);
            Controls.Add(statusStrip1);
            Controls.Add(txtName);
            Controls.Add(tabControl1);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "CalendarViewer";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Календарь";
            TopMost = true;
            FormClosed += FormCalendar_FormClosed;
            tabControl1.ResumeLayout(false);
            tabPageWeek.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            tabPageExceptions.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
