using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
public class PanelWeekDays : Panel
{
	private class ButtonWeekDay : Button
	{
		private readonly WorkCalendar Owner;

		public ButtonWeekDay(WorkCalendar Owner, int WeekDay, int X)
		{
			this.Owner = Owner;
			base.Location = new Point(X, 0);
			base.Margin = new Padding(0);
			base.Name = $"ButtonWeekDay{WeekDay}";
			base.Tag = WeekDay;
			base.Size = new Size(32, 32);
			Text = DateAndTime.WeekdayName(WeekDay, true);
			base.TabStop = false;
			base.UseVisualStyleBackColor = false;
			base.SendToBack();
			if (WeekDay > 5)
			{
				base.ForeColor = Color.Red;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (Control.ModifierKeys == Keys.Control)
			{
				Owner.SelectDayOfWeek((int)base.Tag);
			}
			else
			{
				Owner.selectedDays.Clear();
			}
			Owner.SelectDayOfWeek((int)base.Tag);
			Owner.SetSelectedLabourTime();
			Owner.Refresh();
			base.OnClick(e);
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			if (Owner.Period() != null)
			{
				if (mevent.Button == MouseButtons.Right && Owner.selectedDays.Count > 0)
				{
					Owner.ShowPanelCustom(PointToScreen(Point.Empty), base.Tag as int?);
				}
				else
				{
					base.OnMouseUp(mevent);
				}
			}
		}
	}

	public PanelWeekDays(WorkCalendar owner)
	{
		base.Enabled = false;
		int num = 1;
		for (int i = 1; i <= 7; i++)
		{
			ButtonWeekDay value = new ButtonWeekDay(owner, i, num);
			num += 32;
			base.Controls.Add(value);
			base.Margin = new Padding(0);
			base.Location = new Point(0, 28);
			base.Size = new Size(227, 34);
			BringToFront();
			base.Visible = true;
		}
	}
}
