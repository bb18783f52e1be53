/*
 * Edits a ScheduleTime in a spin box laid out as HH:MM:SS, with hours at characters 0–1, minutes
 * at 3–4 and seconds at 6–7. The field keeps its own selected part in _TimePart. Clicks, focus and
 * the Left/Right keys set it through TimeParts, which highlights that part. Typed digits,
 * Back/Delete and the up/down buttons then change only that part of _value. Changes made on _value
 * come back through its PropertyChanged event, which rewrites the text and raises ValueChanged.
 * UpdateEditText turns _value back into text and does nothing between BeginInit and EndInit.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using MiriDor.Calendar.Types;
using MiriDor.Info;

namespace MiriDor.Calendar.Controls;

[DefaultEvent("ValueChanged")]
[DefaultProperty("Value")]
public class TimeField : UpDownBase, IComponent, IDisposable, ISupportInitialize
{
	/// <summary>
	/// The selected part, or null when no part is selected.
	/// </summary>
	[NonSerialized]
	private TimePart? _TimePart;

	[NonSerialized]
	private readonly TextBox EditBox;

	[NonSerialized]
	private readonly Control UpDownButtons;

	private bool initializing;

	/// <summary>
	/// Makes the next UpdateEditText rewrite the text even when it is empty.
	/// </summary>
	private bool currentValueChanged;

	private ScheduleTime _value = new ScheduleTime(0, 0, 0);

	private FlashField _Flash = new FlashField();

	private bool _ShowSeconds;

	/// <summary>
	/// Tick count when the current arrow-key press started, or -1 once acceleration is stopped.
	/// </summary>
	private long buttonPressedStartTime;

	/// <summary>
	/// StopAcceleration sets this to -1, so the next step checked is entry 0.
	/// </summary>
	private int accelerationsCurrentIndex;

	private const int InvalidValue = -1;

	[NonSerialized]
	private NumericUpDownAccelerationCollection accelerations;

	[Category("Apperance")]
	[Description("Flash Parameter as FlashField")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[TypeConverter(typeof(FlashConverter))]
	public FlashField Flash => _Flash;

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TimePart Selection
	{
		set
		{
			TimeParts = value;
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public NumericUpDownAccelerationCollection Accelerations
	{
		get
		{
			if (accelerations == null)
			{
				accelerations = new NumericUpDownAccelerationCollection();
			}
			return accelerations;
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Bindable(false)]
	public override string Text
	{
		get
		{
			return base.Text;
		}
		set
		{
			// With seconds hidden only the first five characters, HH:MM, are kept, so the string
			// must be at least five characters long or Substring throws.
			base.Text = (ShowSeconds ? value : value.Substring(0, 5));
		}
	}

	[Category("Data")]
	[Description("Значение времени")]
	[RefreshProperties(RefreshProperties.All)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public ScheduleTime Value
	{
		get
		{
			// A pending user edit is parsed first, so the value returned matches what is typed.
			if (UserEdit)
			{
				ValidateEditText();
			}
			return _value;
		}
		set
		{
			if (_value != value)
			{
				// The watching follows the value.
				_value.PropertyChanged -= PropertyChanged;
				_value = value;
				_value.PropertyChanged += PropertyChanged;
				currentValueChanged = true;
				UpdateEditText();
				OnValueChanged(EventArgs.Empty);
			}
		}
	}

	[Category("Data")]
	[Description("Отображать значения секунд")]
	public bool ShowSeconds
	{
		get
		{
			return _ShowSeconds;
		}
		set
		{
			_ShowSeconds = value;
			currentValueChanged = true;
			UpdateEditText();
			// Hidden seconds cannot stay selected.
			if (!value && _TimePart == TimePart.Seconds)
			{
				TimeParts = TimePart.Minutes;
			}
		}
	}

	/// <summary>
	/// Accelerations creates its collection on first use and is never null here, so spinning
	/// depends only on a recorded press start time.
	/// </summary>
	private bool Spinning => Accelerations != null && buttonPressedStartTime != -1;

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TimePart? TimeParts
	{
		get
		{
			if (!_TimePart.HasValue)
			{
				return null;
			}
			return _TimePart;
		}
		// Selecting a part highlights its two characters. Setting null is handled like losing
		// focus, which commits any pending edit.
		set
		{
			_TimePart = value;
			if (_TimePart.HasValue)
			{
				switch (_TimePart.GetValueOrDefault())
				{
				case TimePart.Hours:
					EditBox.Select(0, 2);
					break;
				case TimePart.Minutes:
					EditBox.Select(3, 2);
					break;
				case TimePart.Seconds:
					EditBox.Select(6, 2);
					break;
				}
			}
			else
			{
				OnLostFocus(new EventArgs());
			}
		}
	}

	public event EventHandler ValueChanged;

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			EditBox.Dispose();
			UpDownButtons.Dispose();
		}
		base.Dispose(disposing);
	}

	protected virtual void OnValueChanged(EventArgs e)
	{
		this.ValueChanged?.Invoke(this, e);
	}

	public TimeField()
	{
		SuspendLayout();
		// UpDownBase creates the spin buttons and the edit box as its first two child controls,
		// and they are taken here by index.
		EditBox = (TextBox)Controls[1];
		EditBox.MaxLength = 8;
		// Text is set while the seconds flag is still false, so only HH:MM is shown at first.
		Text = _value.ToString();
		UpDownButtons = Controls[0];
		SetStyle(ControlStyles.Opaque, value: true);
		SetStyle(ControlStyles.ResizeRedraw, value: true);
		SetStyle(ControlStyles.FixedHeight, value: true);
		SetStyle(ControlStyles.OptimizedDoubleBuffer, value: true);
		SetStyle(ControlStyles.StandardClick, value: false);
		SetStyle(ControlStyles.UseTextForAccessibility, value: false);
		_value.PropertyChanged += PropertyChanged;
		ResumeLayout(performLayout: true);
		PerformLayout();
	}

	public TimeField(ScheduleTime value)
		: this()
	{
		Value = value;
	}

	public TimeField(TimeSpan value)
		: this()
	{
		_value.Time = value;
	}

	public void BeginInit()
	{
		initializing = true;
	}

	public void EndInit()
	{
		initializing = false;
		UpdateEditText();
	}

	public override void DownButton()
	{
		// Both buttons change the selected part by one step. SetNextAcceleration only moves the
		// acceleration index.
		SetNextAcceleration();
		SetTime(-1);
	}

	public override void UpButton()
	{
		SetNextAcceleration();
		SetTime(1);
	}

	protected override void UpdateEditText()
	{
		if (!initializing)
		{
			if (UserEdit)
			{
				ParseEditText();
			}
			// The text is rebuilt from _value only when the current text passes
			// ScheduleTime.IsTime. A half-typed entry stays as it is.
			if (currentValueChanged || !string.IsNullOrEmpty(Text))
			{
				if (ScheduleTime.IsTime(base.Text))
				{
					currentValueChanged = false;
					ChangingText = true;
					EditBox.MaxLength = ((!_ShowSeconds) ? 5 : 8);
					Text = _value.ToString();
				}
			}
			// Any text refresh ends a running acceleration.
			if (Spinning)
			{
				StopAcceleration();
			}
		}
	}

	protected override void ValidateEditText()
	{
		ParseEditText();
		UpdateEditText();
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (InterceptArrowKeys && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
		{
			StopAcceleration();
		}
		base.OnKeyUp(e);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (InterceptArrowKeys && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
		{
			StartAcceleration();
		}
		base.OnKeyDown(e);
	}

	protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
	{
		SetNextAcceleration();
		string text = e.KeyChar.ToString();
		// Setting e.Handled for every key means non-digit keys are dropped. A digit is first
		// appended to the part's current number. If the regex rejects that, the old last digit
		// plus the new one is tried, and otherwise the digit alone is used. With hours 12 and
		// digit 3 the candidates are "123", then "23", then 3.
		if (char.IsDigit(e.KeyChar))
		{
			int digit = int.Parse(text);
			if (_TimePart.HasValue)
			{
				switch (_TimePart.GetValueOrDefault())
				{
				// With no part selected, typing drops the text selection and moves focus to the
				// spin buttons.
				default:
					EditBox.Select(0, 0);
					UpDownButtons.Select();
					break;
				case TimePart.Hours:
				{
					string hours = _value.Hours.ToString();
					string appended = hours + digit.ToString();
					string shifted = hours.Substring(hours.Length - 1, 1) + digit.ToString();
					_value.Hours = (ScheduleTime.HoursRX.IsMatch(appended) ? int.Parse(appended) : (ScheduleTime.HoursRX.IsMatch(shifted) ? int.Parse(shifted) : digit));
					break;
				}
				case TimePart.Minutes:
				{
					string minutes = _value.Minutes.ToString();
					string appended = minutes + digit.ToString();
					string shifted = minutes.Substring(minutes.Length - 1, 1) + digit.ToString();
					_value.Minutes = (ScheduleTime.MinSecRX.IsMatch(appended) ? int.Parse(appended) : (ScheduleTime.MinSecRX.IsMatch(shifted) ? int.Parse(shifted) : digit));
					break;
				}
				case TimePart.Seconds:
				{
					string seconds = _value.Seconds.ToString();
					string appended = seconds + digit.ToString();
					string shifted = seconds.Substring(seconds.Length - 1, 1) + digit.ToString();
					_value.Seconds = (ScheduleTime.MinSecRX.IsMatch(appended) ? int.Parse(appended) : (ScheduleTime.MinSecRX.IsMatch(shifted) ? int.Parse(shifted) : digit));
					break;
				}
				}
			}
			else
			{
				EditBox.Select(0, 0);
				UpDownButtons.Select();
			}
			UpdateEditText();
		}
		e.Handled = true;
	}

	protected override void OnTextBoxKeyDown(object source, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
		case Keys.Back:
		case Keys.Delete:
			// Back and Delete reset only the selected part. Escape clears the selection and moves
			// focus to the spin buttons.
			ResetSelectedPart();
			e.Handled = true;
			break;
		case Keys.Escape:
			WmKillFocus();
			e.Handled = true;
			break;
		case Keys.Left:
			SelectionBackward();
			e.Handled = true;
			break;
		case Keys.Right:
			SelectionForward();
			e.Handled = true;
			break;
		}
		base.OnTextBoxKeyDown(source, e);
	}

	protected override void OnTextBoxTextChanged(object source, EventArgs e)
	{
		base.OnTextBoxTextChanged(source, e);
	}

	protected override void OnMouseClick(MouseEventArgs e)
	{
		// Character indexes 2 and 5 are the separators and count with the part before them. Any
		// index outside 0 to 7 clears the selection.
		switch (EditBox.GetCharIndexFromPosition(e.Location))
		{
		case 0:
		case 1:
		case 2:
			TimeParts = TimePart.Hours;
			break;
		case 3:
		case 4:
		case 5:
			TimeParts = TimePart.Minutes;
			break;
		case 6:
		case 7:
			TimeParts = TimePart.Seconds;
			break;
		default:
			TimeParts = null;
			break;
		}
		base.OnMouseClick(e);
	}

	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		if (!TimeParts.HasValue)
		{
			// When focus arrives with no part selected, the hours are selected.
			TimeParts = TimePart.Hours;
		}
	}

	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		if (UserEdit)
		{
			UpdateEditText();
		}
	}

	/// <summary>
	/// UserEdit is cleared in the finally block, so the Value getter does not try again even if
	/// Parse throws.
	/// </summary>
	protected void ParseEditText()
	{
		try
		{
			if (!string.IsNullOrEmpty(Text))
			{
				Value = ScheduleTime.Parse(base.Text);
			}
		}
		finally
		{
			UserEdit = false;
		}
	}

	private void StartAcceleration()
	{
		buttonPressedStartTime = DateTime.Now.Ticks;
	}

	private void StopAcceleration()
	{
		accelerationsCurrentIndex = -1;
		buttonPressedStartTime = -1L;
	}

	/// <summary>
	/// The index moves to the next acceleration entry once the press has lasted longer than that
	/// entry's Seconds. With Seconds = 2 the threshold is 20,000,000 ticks. The start time is reset
	/// at each step, so each later entry is measured from the step before it.
	/// </summary>
	private void SetNextAcceleration()
	{
		if (Spinning && accelerationsCurrentIndex < Accelerations.Count - 1)
		{
			long ticks = DateTime.Now.Ticks;
			long elapsed = ticks - buttonPressedStartTime;
			long threshold = TimeSpan.TicksPerSecond * Accelerations[accelerationsCurrentIndex + 1].Seconds;
			if (elapsed > threshold)
			{
				buttonPressedStartTime = ticks;
				accelerationsCurrentIndex++;
			}
		}
	}

	/// <summary>
	/// Pushed is +1 or -1 and is passed to AddTime with "h", "m" or "s". An unknown part returns
	/// without refreshing the text.
	/// </summary>
	private void SetTime(int Pushed)
	{
		if (_TimePart.HasValue)
		{
			switch (_TimePart.GetValueOrDefault())
			{
			default:
				return;
			case TimePart.Hours:
				_value.AddTime("h", Pushed);
				break;
			case TimePart.Minutes:
				_value.AddTime("m", Pushed);
				break;
			case TimePart.Seconds:
				_value.AddTime("s", Pushed);
				break;
			}
			UpdateEditText();
		}
	}

	/// <summary>
	/// Left moves from hours to seconds (minutes if seconds are hidden), then minutes, then hours.
	/// Right runs the other way. With nothing selected, Left starts at the last visible part and
	/// Right starts at the hours.
	/// </summary>
	private void SelectionBackward()
	{
		if (_TimePart.HasValue)
		{
			switch (_TimePart.GetValueOrDefault())
			{
			default:
				TimeParts = (_ShowSeconds ? TimePart.Seconds : TimePart.Minutes);
				break;
			case TimePart.Hours:
				TimeParts = (ShowSeconds ? TimePart.Seconds : TimePart.Minutes);
				break;
			case TimePart.Minutes:
				TimeParts = TimePart.Hours;
				break;
			case TimePart.Seconds:
				TimeParts = TimePart.Minutes;
				break;
			}
		}
		else
		{
			TimeParts = (_ShowSeconds ? TimePart.Seconds : TimePart.Minutes);
		}
	}

	private void SelectionForward()
	{
		if (_TimePart.HasValue)
		{
			switch (_TimePart.GetValueOrDefault())
			{
			default:
				TimeParts = TimePart.Hours;
				break;
			case TimePart.Hours:
				TimeParts = TimePart.Minutes;
				break;
			case TimePart.Minutes:
				TimeParts = (_ShowSeconds ? TimePart.Seconds : TimePart.Hours);
				break;
			case TimePart.Seconds:
				TimeParts = TimePart.Hours;
				break;
			}
		}
		else
		{
			TimeParts = TimePart.Hours;
		}
	}

	/// <summary>
	/// Raised by _value itself. It keeps the text, the display and ValueChanged listeners in step
	/// with in-place edits from typing, spinning or Reset.
	/// </summary>
	private void PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		Value = (ScheduleTime)sender;
		Text = Value.ToString();
		Refresh();
		OnValueChanged(new EventArgs());
	}

	private void ResetSelectedPart()
	{
		if (TimeParts.HasValue)
		{
			// Reads through the Value getter, which first commits any pending user edit.
			Value.Reset(TimeParts.Value);
		}
	}

	private void WmKillFocus()
	{
		TimeParts = null;
		UpDownButtons.Select();
	}

	public void LimeLight()
	{
		Flash.LimeLight(this);
	}
}
