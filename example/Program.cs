/*
 * Builds a demo window with a WorkCalendar, a PropertyGrid bound to it, and the other controls
 * stacked in a right-hand column, each with a status label under it. Every control's ValueChanged
 * handler copies the control's current text or value into its label, so the labels follow user
 * input. The button opens a CalendarViewer dialog fed with CalendarString. The calendar's period
 * is set from the current date once the form is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiriDor.Calendar.Controls;

namespace MiriDor.Calendar.Example;

/// <summary>
/// One form with each control of the library: the work calendar and its property grid, the month
/// navigator, the date picker, the time field, the month menu item and the calendar viewer.
/// </summary>
public class MainForm : Form
{
    // A calendar string: Monday to Friday 09:00-13:00 and 14:00-18:00, Saturday and Sunday off;
    // 2 December 2026 (OLE 46358) is a short day 10:00-14:00 and 3 December 2026 (46359) a day off.
    private const string CalendarString =
        "Calendar()(\x7F\x7F    (DaysOfWeek()(\x7F\x7F    (0||1()" +
        "\x7F    (0||2((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||3((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||4((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||5((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||6((0||1(s|09:00|f|13:00)(1||2(s|14:00|f|18:00))" +
        "\x7F    (0||7()))\x7F\x7F  (1||VIEW()" +
        "Exceptions()(\x7F\x7F    (0||1(d|46358((0||1(s|10:00|f|14:00))" +
        "\x7F    (1||2(d|46359())))";

    /// <summary>
    /// Kept in a field because the grid, the control list and the Shown handler all use this same
    /// instance; edits made in the grid change the live control.
    /// </summary>
    private readonly WorkCalendar calendar = new() { Location = new Point(8, 32) };

    public MainForm()
    {
        Text = "MiriDor.Calendar";
        ClientSize = new Size(780, 460);
        var monthItem = new ToolStripMonthNavigator();
        var menu = new MenuStrip();
        menu.Items.Add(monthItem);
        var grid = new PropertyGrid { Location = new Point(244, 32), Size = new Size(300, 420), SelectedObject = calendar };
        var navigator = new MonthNavigator { Location = new Point(556, 32), Width = 210 };
        var datePicker = new ExtNullDatePicker { Location = new Point(556, 112), Width = 210 };
        var timeField = new TimeField { Location = new Point(556, 192), Width = 210 };
        var viewerButton = new Button { Location = new Point(556, 272), Width = 210, Text = "CalendarViewer" };
        // AddLabel adds each label to Controls at once, so the labels join the form before the
        // AddRange call below.
        Label monthLabel = AddLabel(new Point(556, 60)), dateLabel = AddLabel(new Point(556, 140)),
            timeLabel = AddLabel(new Point(556, 220)), menuLabel = AddLabel(new Point(556, 300));
        navigator.ValueChanged += (s, e) => monthLabel.Text = navigator.Text;
        // Value is nullable here; a cleared picker shows the text null.
        datePicker.ValueChanged += (s, e) => dateLabel.Text = datePicker.Value?.ToString() ?? "null";
        timeField.ValueChanged += (s, e) => timeLabel.Text = timeField.Value.ToString();
        monthItem.ValueChanged += (s, e) => menuLabel.Text = monthItem.Text;
        // A new viewer is created on every click and shown modally, so the form waits until the
        // viewer closes.
        viewerButton.Click += (s, e) => new CalendarViewer().ShowDialog(1, "Пятидневка", CalendarString);
        Controls.AddRange([calendar, grid, navigator, datePicker, timeField, viewerButton, menu]);
        MainMenuStrip = menu;
        // Deferred to Shown, which fires after the constructor has added every control and the
        // form is first displayed.
        Shown += (s, e) => calendar.SetPeriod(DateTime.Now);
    }

    private Label AddLabel(Point location)
    {
        var label = new Label { Location = location, Size = new Size(210, 20), Text = "..." };
        Controls.Add(label);
        return label;
    }

    /// <summary>
    /// Windows Forms needs a single-threaded apartment on the UI thread.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        // Visual styles must be enabled before the first form is created and run.
        Application.EnableVisualStyles();
        Application.Run(new MainForm());
    }
}
