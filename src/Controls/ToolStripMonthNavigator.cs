/*
 * A menu item that shows a month and lets the user pick one in a drop-down holding a
 * PickerYearMonth through ToolStripMonthNavigatorHost. Opening the drop-down loads the current
 * month into the picker. A pick in the picker replaces the value and raises ValueChanged. A left
 * double-click on the item clears the value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MiriDor.Calendar.Types;

namespace MiriDor.Calendar.Controls;

[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.MenuStrip | ToolStripItemDesignerAvailability.ContextMenuStrip)]
public class ToolStripMonthNavigator : ToolStripMenuItem
{
	private readonly ToolStripMonthNavigatorHost host;

	[NonSerialized]
	private MonthDate monthDate;

	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public MonthDate Value
	{
		get
		{
			return monthDate;
		}
		set
		{
			if (monthDate != value)
			{
				monthDate = value;
				OnValueChanged(EventArgs.Empty);
				Invalidate();
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public bool IsEmpty => monthDate == null || monthDate.IsEmpty();

	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override string Text => MonthDate.GetText(monthDate);

	public event EventHandler ValueChanged;

	public ToolStripMonthNavigator()
	{
		host = new ToolStripMonthNavigatorHost();
		host.ValueChanged += Host_ValueChanged;
		ToolStripDropDown value = new ToolStripDropDown
		{
			Padding = Padding.Empty,
			Margin = Padding.Empty
		};
		value.Items.Add(host);
		base.DropDown = value;
	}

	private void Host_ValueChanged(object sender, EventArgs e)
	{
		// The value is rebuilt from the picker each time the picker reports a change. It skips the
		// equality check in the Value setter, so ValueChanged is raised every time.
		monthDate = new MonthDate(((PickerYearMonth)host.Control).Value);
		OnValueChanged(EventArgs.Empty);
	}

	protected override void OnDropDownShow(EventArgs e)
	{
		// The picker opens on the first day of the current month, or on today's date when the
		// value is null or empty.
		DateTime value = ((!(monthDate == null) && !monthDate.IsEmpty()) ? monthDate.FirstDayMonth().Value : DateTime.Now);
		((PickerYearMonth)host.Control).SetDate(value);
		base.OnDropDownShow(e);
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		// Any mouse press closes an open drop-down first; a left double-click then clears the
		// value to null.
		HideDropDown();
		if (e.Button == MouseButtons.Left && e.Clicks == 2)
		{
			Value = null;
		}
		else
		{
			base.OnMouseDown(e);
		}
	}

	protected void OnValueChanged(EventArgs e)
	{
		Invalidate();
		this.ValueChanged?.Invoke(this, e);
	}
}
