/*
 * Wraps a new PickerYearMonth so it can sit in a tool strip drop-down. It re-raises the picker's
 * ValueChanged as its own, with the host as sender. The subscribe and unsubscribe overrides add
 * and remove that forwarding handler on the hosted control.
 */
using System;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls;

public class ToolStripMonthNavigatorHost : ToolStripControlHost
{
	public event EventHandler ValueChanged;

	public ToolStripMonthNavigatorHost()
		: base(new PickerYearMonth())
	{
		Dock = DockStyle.Fill;
		Padding = Padding.Empty;
		Margin = Padding.Empty;
		AutoSize = true;
	}

	protected override void OnSubscribeControlEvents(Control c)
	{
		base.OnSubscribeControlEvents(c);
		((PickerYearMonth)c).ValueChanged += OnPicker_ValueChanged;
	}

	private void OnPicker_ValueChanged(object sender, EventArgs e)
	{
		this.ValueChanged?.Invoke(this, e);
	}

	protected override void OnUnsubscribeControlEvents(Control c)
	{
		base.OnUnsubscribeControlEvents(c);
		((PickerYearMonth)c).ValueChanged -= OnPicker_ValueChanged;
	}
}
