/*
 * Builds a row of seven weekday buttons that drive day selection on a WorkCalendar. The nested
 * ButtonWeekDay sends clicks and right mouse releases to the calendar, which holds the selected
 * days in selectedDays.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls;

[DesignTimeVisible(false)]
[ToolboxItem(false)]
public class PanelWeekDays : Panel
{
	/// <summary>
	/// The button keeps its weekday number, 1 to 7, in Tag, and the handlers cast it back.
	/// </summary>
	private class ButtonWeekDay : Button
	{
		private readonly WorkCalendar Owner;

		public ButtonWeekDay(WorkCalendar Owner, int WeekDay, int X)
		{
			this.Owner = Owner;
			Location = new Point(X, 0);
			Margin = new Padding(0);
			Name = $"ButtonWeekDay{WeekDay}";
			Tag = WeekDay;
			Size = new Size(32, 32);
			Text = DateAndTime.WeekdayName(WeekDay, true);
			TabStop = false;
			UseVisualStyleBackColor = false;
			SendToBack();
			if (WeekDay > 5)
			{
				ForeColor = Color.Red;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			// A Ctrl click keeps the days already selected, while a plain click clears them first.
			if (Control.ModifierKeys == Keys.Control)
			{
				Owner.SelectDayOfWeek((int)Tag);
			}
			else
			{
				Owner.selectedDays.Clear();
			}
			Owner.SelectDayOfWeek((int)Tag);
			Owner.SetSelectedLabourTime();
			Owner.Refresh();
			base.OnClick(e);
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			// Mouse releases are ignored while the calendar has no period.
			if (Owner.Period() != null)
			{
				if (mevent.Button == MouseButtons.Right && Owner.selectedDays.Count > 0)
				{
					Owner.ShowPanelCustom(PointToScreen(Point.Empty), Tag as int?);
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
		Enabled = false;
		// Buttons step by 32 pixels from x = 1, so the seventh spans 193 to 225, inside the
		// 227-pixel panel.
		int x = 1;
		for (int i = 1; i <= 7; i++)
		{
			ButtonWeekDay button = new ButtonWeekDay(owner, i, x);
			x += 32;
			Controls.Add(button);
			Margin = new Padding(0);
			Location = new Point(0, 28);
			Size = new Size(227, 34);
			BringToFront();
			Visible = true;
		}
	}
}
