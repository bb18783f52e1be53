/*
 * Tests the WinForms controls of the library, each shown on a real form through Host. Small
 * subclasses make protected members callable: key presses, painting, key-press handlers and
 * mouse-downs. The tests cover how MonthNavigator steps, empties, repaints and uses its drop-down
 * selector, and which value changes PickerYearMonth and ToolStripMonthNavigator report. They also
 * cover typing and buttons in TimeField, the numbered rows of IndexListBox, and the empty value of
 * ExtNullDatePicker, whose drawing is checked by reading pixels back from the screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiriDor.Calendar.Controls;
using MiriDor.Calendar.Types;
using Xunit;

namespace MiriDor.Calendar.Tests;

/// <summary>A form that shows one control on the screen for the length of a test.</summary>
internal sealed class Host : IDisposable
{
    /// <summary>
    /// The form gets a fixed position near the screen's corner and a fixed size, so the control
    /// lies on screen where DarkPixels copies pixels from.
    /// </summary>
    public readonly Form Form = new() { StartPosition = FormStartPosition.Manual, Location = new Point(10, 10), ClientSize = new Size(400, 320) };

    public Host(Control control)
    {
        Form.Controls.Add(control);
        Form.Show();
        // Processes the pending show and paint messages, so the control is created and drawn
        // before the test acts on it.
        Application.DoEvents();
    }

    /// <summary>
    /// Disposing the form also disposes the control that was added to it.
    /// </summary>
    public void Dispose() => Form.Dispose();
}

public class MonthNavigatorTests
{
    private sealed class Navigator : MonthNavigator
    {
        /// <summary>
        /// Reads IsInputKey before OnKeyDown runs. It returns true only when the key is both an
        /// input key and marked handled.
        /// </summary>
        public bool Press(Keys key)
        {
            var e = new KeyEventArgs(key);
            bool input = IsInputKey(key);
            OnKeyDown(e);
            return input && e.Handled;
        }

        /// <summary>
        /// Calls OnPaint directly with the caller's Graphics and clip rectangle, so the test can
        /// draw into a bitmap.
        /// </summary>
        public void Repaint(Graphics g, Rectangle clip) => OnPaint(new PaintEventArgs(g, clip));
    }

    [Fact]
    public void ArrowKeysStepTheMonth()
    {
        var navigator = new Navigator();
        using var host = new Host(navigator);
        int changes = 0;
        navigator.ValueChanged += (s, e) => changes++;
        // FromDate keeps only the month, December 2026, and raises the first change.
        navigator.FromDate(new DateTime(2026, 12, 14));
        // Right steps across the year boundary into January 2027.
        Assert.True(navigator.Press(Keys.Right));
        Assert.Equal(new MonthDate(2027, 1), navigator.Value);
        Assert.True(navigator.Press(Keys.Left));
        Assert.Equal(new MonthDate(2026, 12), navigator.Value);
        Assert.Equal(new MonthDate(2026, 12).ToString(), navigator.Text);
        // Three changes were raised: FromDate, Right and Left.
        Assert.Equal(3, changes);
        // Delete empties the navigator; once it is empty, the text is the EmptyString and ToDate
        // gives DBNull.
        navigator.Press(Keys.Delete);
        Assert.True(navigator.IsEmpty);
        Assert.Equal(MonthDate.EmptyString, navigator.Text);
        Assert.Equal(DBNull.Value, navigator.ToDate());
    }

    [Fact]
    public void EmptyNavigatorStaysEmpty()
    {
        var navigator = new Navigator();
        using var host = new Host(navigator);
        Assert.True(navigator.Value.IsEmpty());
        Assert.Equal(MonthDate.EmptyString, navigator.Text);
        // Arrow keys are still handled on an empty navigator, but they leave it empty.
        Assert.True(navigator.Press(Keys.Left));
        Assert.True(navigator.Press(Keys.Right));
        Assert.True(navigator.IsEmpty);
    }

    [Fact]
    public void APartialRepaintDrawsWhatTheWholeOneDraws()
    {
        var navigator = new Navigator { Width = 200 };
        using var host = new Host(navigator);
        navigator.FromDate(new DateTime(2026, 12, 14));
        // Draws the navigator over a white bitmap with only the given clip rectangle set.
        Bitmap Draw(Rectangle clip)
        {
            var bitmap = new Bitmap(navigator.Width, navigator.Height);
            using Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.White);
            g.SetClip(clip);
            navigator.Repaint(g, clip);
            return bitmap;
        }
        // The partial repaint covers x from 20 to 100 over the full height.
        var part = new Rectangle(20, 0, 80, navigator.Height);
        using Bitmap whole = Draw(navigator.ClientRectangle), partial = Draw(part);
        // Inside the clip, each pixel of the partial drawing must match the full drawing.
        for (int x = part.Left; x < part.Right; x++)
            for (int y = 0; y < part.Height; y++)
                Assert.Equal(whole.GetPixel(x, y), partial.GetPixel(x, y));
    }

    [Fact]
    public void SelectorPicksTheMonth()
    {
        var navigator = new MonthNavigator();
        using var host = new Host(navigator);
        int opened = 0, closed = 0;
        navigator.SelectorDropDown += (s, e) => opened++;
        navigator.SelectorClose += (s, e) => closed++;
        // SelectorShow is not public, so it is invoked by reflection to open the drop-down
        // selector.
        typeof(MonthNavigator).GetMethod("SelectorShow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(navigator, null);
        Application.DoEvents();
        // The first control of the selector is the month picker.
        var picker = (PickerYearMonth)navigator.MonthSelector.Controls[0];
        // Picking March 2027 sets the navigator's month. The test then expects exactly one open
        // and one close of the selector.
        picker.Value = new DateTime(2027, 3, 1);
        Application.DoEvents();
        Assert.Equal(new MonthDate(2027, 3), navigator.Value);
        Assert.Equal((1, 1), (opened, closed));
    }
}

public class MonthPickerTests
{
    [Fact]
    public void PickerRaisesValueChangedOnlyOnChange()
    {
        var picker = new PickerYearMonth();
        using var host = new Host(picker);
        int changes = 0;
        picker.ValueChanged += (s, e) => changes++;
        // Assigning the same date a second time raises no further change.
        picker.Value = new DateTime(2027, 3, 15);
        picker.Value = new DateTime(2027, 3, 15);
        Assert.Equal(1, changes);
        // SelectionStart follows the assigned Value.
        Assert.Equal(new DateTime(2027, 3, 15), picker.SelectionStart.Date);
        // After SetDate moves the picker to 2025, assigning 15 March 2027 again brings the total
        // count to exactly two.
        picker.SetDate(new DateTime(2025, 3, 1));
        picker.Value = new DateTime(2027, 3, 15);
        Assert.Equal(2, changes);
    }

    private sealed class MenuItem : ToolStripMonthNavigator
    {
        /// <summary>
        /// A left-button mouse-down with a click count of 2 acts as a double click on the item.
        /// </summary>
        public void DoubleClickItem() => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0));
    }

    [Fact]
    public void MenuItemTakesThePickedMonthAndClearsOnDoubleClick()
    {
        var item = new MenuItem();
        var menu = new MenuStrip();
        menu.Items.Add(item);
        using var host = new Host(menu);
        int changes = 0;
        item.ValueChanged += (s, e) => changes++;
        Assert.True(item.IsEmpty);
        Assert.Equal(MonthDate.EmptyString, item.Text);
        // The first item of the drop-down hosts the PickerYearMonth.
        var picker = (PickerYearMonth)((ToolStripControlHost)item.DropDown.Items[0]).Control;
        // Picking 10 June 2027 sets the item to the month June 2027; the day is not kept.
        picker.Value = new DateTime(2027, 6, 10);
        Assert.Equal(new MonthDate(2027, 6), item.Value);
        Assert.Equal(new MonthDate(2027, 6).ToString(), item.Text);
        Assert.Equal(1, changes);
        // A double click clears the item, sets Value to null and counts as a second change.
        item.DoubleClickItem();
        Assert.True(item.IsEmpty);
        Assert.Null(item.Value);
        Assert.Equal(2, changes);
    }
}

public class TimeFieldTests
{
    private sealed class Field : TimeField
    {
        /// <summary>
        /// Sends each character through the field's key-press handler, as if it were typed into the
        /// edit box.
        /// </summary>
        public void Type(params char[] keys)
        {
            foreach (char key in keys)
                OnTextBoxKeyPress(this, new KeyPressEventArgs(key));
        }
    }

    [Fact]
    public void TypingAndButtonsChangeTheSelectedPart()
    {
        var field = new Field();
        field.BeginInit();
        field.EndInit();
        using var host = new Host(field);
        int changes = 0;
        field.ValueChanged += (s, e) => changes++;
        field.Selection = TimePart.Hours;
        // Typing 1 then 5 into the hours gives 15.
        field.Type('1', '5');
        Assert.Equal(15, field.Value.Hours);
        // 35 is no valid hour; after typing 3 then 5, the hour ends as 5.
        field.Type('3', '5');
        Assert.Equal(5, field.Value.Hours);
        field.Selection = TimePart.Minutes;
        field.Type('4', '2');
        // Typing 42 into the minutes and pressing Up gives 43, and the hours stay at 5.
        field.UpButton();
        Assert.Equal(new TimeSpan(5, 43, 0), field.Value.Time);
        Assert.Equal("05:43", field.Text);
        field.Selection = TimePart.Hours;
        // Down acts on the selected part, so the hours go from 5 to 4.
        field.DownButton();
        Assert.Equal(4, field.Value.Hours);
        // Only a lower bound is checked: the exact number of changes is not fixed here.
        Assert.True(changes >= 6);
    }

    [Fact]
    public void WatchingFollowsValueWithoutInit()
    {
        var field = new Field();
        using var host = new Host(field);
        int changes = 0;
        field.ValueChanged += (s, e) => changes++;
        field.Value = new ScheduleTime(2, 0, 0);
        field.Selection = TimePart.Hours;
        // Assigning Value raises one change; choosing the selection raises none.
        Assert.Equal(1, changes);
        field.UpButton();
        Assert.Equal((3, 2), (field.Value.Hours, changes));
        // After 0, 2 and 5 are typed, the hour is 5.
        field.Type('0', '2', '5');
        Assert.Equal(5, field.Value.Hours);
        field.ShowSeconds = true;
        field.Value = new ScheduleTime(8, 30, 51);
        field.Selection = TimePart.Seconds;
        // Seconds are selected and then hidden. The next typed digits go to the minutes, giving 31
        // and the text 08:31.
        field.ShowSeconds = false;
        field.Type('3', '1');
        Assert.Equal((31, "08:31"), (field.Value.Minutes, field.Text));
    }

    [Fact]
    public void ShowSecondsWidensTheText()
    {
        // The TimeSpan given to the constructor becomes the field's value, 07:05:09.
        var field = new TimeField(new TimeSpan(7, 5, 9));
        field.BeginInit();
        field.EndInit();
        using var host = new Host(field);
        field.ShowSeconds = true;
        Assert.Equal("07:05:09", field.Text);
        field.ShowSeconds = false;
        Assert.Equal("07:05", field.Text);
    }
}

public class IndexListBoxTests
{
    private sealed class List : IndexListBox
    {
        /// <summary>
        /// Draws row index into a 200 by 20 rectangle with black text on white and no special
        /// state.
        /// </summary>
        public void Draw(Graphics g, int index) => OnDrawItem(new DrawItemEventArgs(g, Font, new Rectangle(0, 0, 200, 20), index, DrawItemState.None, Color.Black, Color.White));
    }

    [Fact]
    public void RowsShowTheirNumberInABox()
    {
        var list = new List();
        list.Items.AddRange(new object[] { "a", "b" });
        using var host = new Host(list);
        using var bitmap = new Bitmap(200, 20);
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            // Draws the second row, index 1.
            list.Draw(g, 1);
        }
        Assert.Equal(DrawMode.OwnerDrawVariable, list.DrawMode);
        // The number column is filled with the control colour, the text area is left white.
        Assert.Equal(SystemColors.Control.ToArgb(), bitmap.GetPixel(3, 2).ToArgb());
        Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(150, 10).ToArgb());
    }
}

public class ExtNullDatePickerTests
{
    [Fact]
    public void ValueMayBeEmpty()
    {
        var picker = new ExtNullDatePicker();
        using var host = new Host(picker);
        // A new picker has no value: ValueDB is DBNull and the text is empty.
        Assert.False(picker.HasValue);
        Assert.Equal(DBNull.Value, picker.ValueDB);
        Assert.Equal(string.Empty, picker.Text);
        picker.Value = new DateTime(2026, 12, 14);
        Assert.True(picker.HasValue);
        Assert.Equal(new DateTime(2026, 12, 14), picker.ValueDB);
        Assert.NotEqual(string.Empty, picker.Text);
        picker.Value = null;
        Assert.False(picker.HasValue);
        Assert.Equal(string.Empty, picker.Text);
    }

    [Fact]
    public void ValueChangedFiresOnRealChangesOnly()
    {
        var picker = new ExtNullDatePicker();
        using var host = new Host(picker);
        int changes = 0;
        picker.ValueChanged += (s, e) => changes++;
        picker.Value = null;
        picker.Value = new DateTime(2026, 12, 14);
        picker.Value = new DateTime(2026, 12, 14);
        picker.Value = new DateTime(2026, 12, 15);
        picker.Value = null;
        picker.Value = null;
        // Three changes: empty to 14 December, 14 to 15, and 15 to empty. Assigning the same value
        // again, or null when already empty, counts nothing.
        Assert.Equal(3, changes);
        // A date past MaxDate is refused and the picker goes on taking the user's dates.
        picker.MaxDate = new DateTime(2030, 12, 31);
        Assert.ThrowsAny<ArgumentException>(() => picker.Value = new DateTime(2031, 1, 1));
        // The refused date leaves the picker empty.
        Assert.False(picker.HasValue);
        ((DateTimePicker)picker).Value = new DateTime(2027, 1, 5);
        // A date assigned through the base DateTimePicker.Value shows up in the nullable Value.
        Assert.Equal(new DateTime(2027, 1, 5), picker.Value);
        picker.EmptyValue = "не задана дата выплаты";
        // EmptyValue is cut to its first 16 characters.
        Assert.Equal("не задана дата в", picker.EmptyValue);
    }

    private sealed class Picker : ExtNullDatePicker
    {
        public void PickWithoutChange()
        {
            // Opens and closes the drop-down without picking a date.
            OnDropDown(EventArgs.Empty);
            OnCloseUp(EventArgs.Empty);
        }
    }

    [Fact]
    public void APickOnAnEmptyPickerSetsValue()
    {
        var picker = new Picker();
        using var host = new Host(picker);
        picker.PickWithoutChange();
        // Closing the drop-down on an empty picker gives it today's date.
        Assert.Equal(DateTime.Today, picker.Value?.Date);
    }

    [Fact]
    public void EmptyPickerShowsEmptyValue()
    {
        var picker = new ExtNullDatePicker { Width = 220, Value = new DateTime(2026, 12, 14) };
        using var host = new Host(picker);
        int withDate = DarkPixels(picker);
        picker.Value = null;
        int empty = DarkPixels(picker);
        picker.EmptyValue = "пусто пусто";
        int otherEmpty = DarkPixels(picker);
        // With a date shown, the text area has more than three times as many dark pixels as the
        // default empty text.
        Assert.True(withDate > 3 * empty, $"{withDate} dark pixels with a date, {empty} empty");
        // The longer EmptyValue must draw more than twice the dark pixels of the default empty
        // text.
        Assert.True(otherEmpty > 2 * empty, $"{otherEmpty} dark pixels for the longer EmptyValue, {empty} for ...");
    }

    /// <summary>Counts the dark pixels of the picker's text area as it stands on the screen.</summary>
    private static int DarkPixels(Control control)
    {
        // Repaints at once and pumps messages, so the screen shows the current state before it is
        // read.
        control.Refresh();
        Application.DoEvents();
        // Skips a 3-pixel border and the right end of the control, so only the text area is
        // counted.
        var area = new Rectangle(3, 3, control.Width - 40, control.Height - 6);
        using var bitmap = new Bitmap(area.Width, area.Height);
        using (Graphics g = Graphics.FromImage(bitmap))
            g.CopyFromScreen(control.PointToScreen(area.Location), Point.Empty, area.Size);
        int dark = 0;
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
                if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f) dark++;
        return dark;
    }
}
