/*
 * Turns the WinForms date picker into one whose value can be empty: the nullable Value keeps the
 * real date in thisValue while the base control always holds some date, and the isInnerChange flag
 * stops the base's change notifications from echoing back while Value writes to it. Each native
 * paint is followed by an overlay that repaints the text area, the drop-down button and the
 * border, so an empty picker shows EmptyValue. Mouse and focus handlers keep visualButton and
 * borderColor current for that overlay, and keys clear, copy or paste the value. With ShowUpDown,
 * a nested NativeWindow subclass paints the native up-down arrows itself.
 */
namespace MiriDor.Calendar.Controls;

using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using MiriDor.Info;
using System.ComponentModel;
using VisualStyles = System.Windows.Forms.VisualStyles;

/// <summary>
/// Nullable DateTimePicker control
/// </summary>
/// <example>
///     Null Date can be set by pressing DEL key when focusing.
/// </example>
public class ExtNullDatePicker : DateTimePicker
{
    #region Fields

    /// <summary>
    /// True only while the Value setter writes base.Value, so that OnValueChanged ignores the
    /// change the setter itself caused.
    /// </summary>
    bool isInnerChange;
    /// <summary>
    /// Created on the first paint with ShowUpDown that finds an up-down window, then kept for the
    /// control's lifetime.
    /// </summary>
    private ExtNullDatePicker.UpDownRenderer updownRenderer;



    /// <summary>
    /// The value as the caller sees it; null means empty, while base.Value still holds a date in
    /// that case.
    /// </summary>
    private DateTime? thisValue;

    /// <summary>
    /// Set while the drop-down is open, so its closing can take the date of an empty picker.
    /// </summary>
    private bool droppedDown;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor of NullDatePicker.
    /// </summary>
    public ExtNullDatePicker() : base()
    {
        // ResizeRedraw makes a resize repaint the whole control, so the overlay's text area and
        // button follow the new width.
        SetStyle(ControlStyles.ResizeRedraw, true);
        DoubleBuffered = true;
        // The flag stays set until TakeDroppedDate runs at close-up or the next focus gain.
        DropDown += (s, e) => droppedDown = true;
    }

    #endregion

    #region Event handler

    /// <summary>
    /// A user edit in the native control has already changed base.Value; copying it through Value
    /// updates thisValue and raises ValueChanged only when the nullable value really differs. The
    /// base handler is never called from here, so each notification goes out through the Value
    /// setter.
    /// </summary>
    protected override void OnValueChanged(EventArgs eventargs)
    {
        if (!isInnerChange)
        {
            Value = base.Value;
        }
    }
    protected override void OnCloseUp(EventArgs eventargs)
    {
        // Runs before the base handler, so CloseUp subscribers already see the picked date on an
        // empty picker.
        TakeDroppedDate();
        base.OnCloseUp(eventargs);
    }

    /// <summary>
    /// The base of an empty picker holds today, so a pick of today raises no change there: the
    /// closing drop-down of an empty picker sets Value here. Mono raises no CloseUp; its drop-down
    /// gives the focus back to the picker as it closes.
    /// </summary>
    private void TakeDroppedDate()
    {
        // Once the picker holds a value, the native change path of OnValueChanged is enough, so
        // only an empty picker takes the base date here.
        if (droppedDown && thisValue == null)
        {
            Value = base.Value;
        }
        // Cleared in every case, so a later focus gain without a drop-down takes no date.
        droppedDown = false;
    }
    protected override void OnGotFocus(EventArgs e)
    {
        // The overlay draws its border in this color, so focus always replaces whatever
        // BorderColor set.
        borderColor = SystemColors.MenuHighlight;
        TakeDroppedDate();
        base.OnGotFocus(e);
    }
    protected override void OnLostFocus(EventArgs e)
    {
        borderColor = SystemColors.ControlDark;
        base.OnLostFocus(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        StopFlash();
        // Called directly so a click also switches the border to the focus color and takes a
        // dropped date, even when the control already had focus.
        OnGotFocus(new EventArgs());
        // The button is the rightmost 32 pixels: with a width of 120, a press at X 89 or more
        // shows Pressed.
        visualButton = e.X > ClientRectangle.Width - 32 ? VisualStyles.VisualStyleElement.Button.PushButton.Pressed : VisualStyles.VisualStyleElement.Button.PushButton.Normal;
        Invalidate();
        base.OnMouseDown(e);
    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
        visualButton = e.X > ClientRectangle.Width - 32 ? VisualStyles.VisualStyleElement.Button.PushButton.Hot : VisualStyles.VisualStyleElement.Button.PushButton.Normal;
        Invalidate();
        base.OnMouseUp(e);
    }
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        VisualStyles.VisualStyleElement oldValue = visualButton;
        // Uses Width, not ClientRectangle.Width as the click handlers do; both give the same
        // 32-pixel band as long as the control has no non-client border.
        if (e.X > Width - 32)
        {
            visualButton = VisualStyles.VisualStyleElement.Button.PushButton.Hot;
        }
        else if (visualButton != VisualStyles.VisualStyleElement.Button.PushButton.Normal)
        {
            visualButton = VisualStyles.VisualStyleElement.Button.PushButton.Normal;
        }
        // Repaints only when the state flips, not on every move inside the same zone.
        if (oldValue != visualButton)
        {
            Invalidate();
        }
    }
    protected override void OnMouseLeave(EventArgs e)
    {
        // Resets the button look for the next paint.
        visualButton = VisualStyles.VisualStyleElement.Button.PushButton.Normal;
        base.OnMouseLeave(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        StopFlash();
        // The base handles the key first; the cases below then act on the key after the native
        // picker has seen it.
        base.OnKeyDown(e);

        switch (e.KeyCode)
        {
            case Keys.Delete:
                // Goes through the setter, so ValueChanged is raised only if the picker held a
                // date.
                Value = null;
                break;
            case Keys.Escape:
                // Calls the handler directly: focus stays, but the border goes back to ControlDark
                // and LostFocus is raised.
                OnLostFocus(EventArgs.Empty);
                break;
            case Keys.C:
                // Equality means Control alone, so Ctrl+Shift+C does nothing here.
                if (ModifierKeys == Keys.Control)
                {
                    if (thisValue != null)
                    {
                        // Uses the default DateTime format of the current culture, the same format
                        // the Ctrl+V branch parses back.
                        Clipboard.SetText(thisValue.ToString()!);
                    }
                }
                break;
            case Keys.V:
                if (ModifierKeys == Keys.Control)
                {
                    // Text that does not parse as a date, or a date outside MinDate..MaxDate, is
                    // ignored and the value stays as it was.
                    if (DateTime.TryParse(Clipboard.GetText(), out var v2) && v2.Between(MinDate, MaxDate))
                    {
                        Value = v2;
                    }
                }
                break;
        }
        // Redraws after any key, since the overlay is not repainted by the native control's own
        // updates alone.
        Invalidate();
    }


    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);

        // Wheel up sends UP and wheel down sends DOWN to the focused field, as the arrow keys.
        if (Focused)
        {
            // A Delta of zero sends nothing; only the sign matters, so one notch or several give
            // one keystroke per event.
            if (e.Delta > 0)
            {
                SendKeys.Send("{UP}");
            }
            else if (e.Delta < 0)
            {
                SendKeys.Send("{DOWN}");
            }
        }
    }
    #endregion

    /// <summary>
    ///  tell if a valid value exist.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HasValue => thisValue != null;

    #region Properties

    /// <summary>
    /// Read-only, with one instance per control; Content visibility makes the designer serialize
    /// its inner properties instead of replacing the object.
    /// </summary>
    [Category("Apperance"), Description("Flash Parameter as FlashField"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(FlashConverter))]
    public FlashField Flash { get; } = new();

    /// <summary>
    /// Indicates the horizontal alignment of the control's text.
    /// </summary>
    public StringAlignment TextAlign
    {
        // The same StringFormat is used when the overlay draws the text, so alignment changes take
        // effect on the next paint.
        get => sFormat.Alignment;

        set
        {
            sFormat.Alignment = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Indicates the border color when the control is focused.
    /// </summary>
    [DefaultValue(typeof(Color), "DeepSkyBlue")]
    public Color BorderColor
    {
        get => borderColor;

        set
        {
            // Skips the repaint when the color does not change.
            if (borderColor != value)
            {
                borderColor = value;
                Invalidate();
            }
        }
    }

   
    /// <summary>
    /// Shared by TextAlign and the overlay painting: text never wraps and is centred vertically
    /// within the text area.
    /// </summary>
    readonly StringFormat sFormat = new(StringFormatFlags.NoWrap)
    {
        LineAlignment = StringAlignment.Center
    };

    /// <summary>
    /// Text drawn for an empty picker; the EmptyValue setter caps it at 16 characters.
    /// </summary>
    string emptyValue = "...";
    Color borderColor = Color.DeepSkyBlue;
    /// <summary>
    /// Button look drawn by the overlay when ShowUpDown is off; the mouse handlers set it and the
    /// disabled state overrides it at paint time.
    /// </summary>
    VisualStyles.VisualStyleElement visualButton = VisualStyles.VisualStyleElement.Button.PushButton.Normal;

    /// <summary>
    /// See the UpDown inside of DateTimePicker
    /// </summary>
    class UpDownRenderer : NativeWindow
    {
        /// <summary>
        /// Constractor binds handle of the up-down control. 
        /// </summary>
        public UpDownRenderer(IntPtr hwnd)
        {
            // Subclasses the up-down window, so its messages pass through WndProc below.
            AssignHandle(hwnd);
            SetWindowTheme(Handle, string.Empty, string.Empty);
        }

        /// <summary>
        /// Read from the native window on each message, so a disabled up-down paints its halves
        /// LightGray instead of ButtonColor.
        /// </summary>
        private bool Enabled => IsWindowEnabled(Handle);

        /// <summary>
        /// Converts the screen cursor position into the up-down's coordinates for the hover test of
        /// each arrow.
        /// </summary>
        private Point PointToClient(Point p)
        {
            POINT lp = new()
            {
                X = p.X,
                Y = p.Y
            };
            _ = ScreenToClient(Handle, ref lp);
            return new Point(lp.X, lp.Y);
        }
        /// <summary>
        /// Built from the window rectangle with its origin at 0,0: a window from left 100 to right
        /// 118 and top 50 to bottom 72 gives a 18 by 22 rectangle.
        /// </summary>
        private Rectangle ClientRectangle
        {
            get
            {
                RECT lp = new();
                _ = GetWindowRect(Handle, ref lp);
                return new Rectangle(0, 0, lp.R - lp.L, lp.B - lp.T);
            }
        }

        public Color ButtonColor { get; set; }
        public Color ArrowColor { get; set; }

        /// <summary>
        /// A small triangle pointing down, centred in r: for r at 0,11 sized 18 by 12 the centre is
        /// 9,17 and the points are 6,16, 13,16 and 9,20.
        /// </summary>
        private static Point[] GetDownArrow(Rectangle r)
        {
            Point lp = new(r.Left + (r.Width / 2), r.Top + (r.Height / 2));
            Point[] downArrow = new[]{
                new Point(lp.X-3, lp.Y-1),
                new Point(lp.X+4, lp.Y-1),
                new Point(lp.X, lp.Y+3)};
            return downArrow;
        }
        /// <summary>
        /// The upward triangle: base two pixels below the centre, apex three above, eight pixels
        /// wide.
        /// </summary>
        private static Point[] GetUpArrow(Rectangle r)
        {
            Point lp = new(r.Left + (r.Width / 2), r.Top + (r.Height / 2));
            Point[] downArrow = new[]{
                new Point(lp.X-4, lp.Y+2),
                new Point(lp.X+4, lp.Y+2),
                new Point(lp.X, lp.Y-3)};
            return downArrow;
        }

        protected override void WndProc(ref Message m)
        {

            // Read for every message, so the paint below always uses the current enabled state and
            // size.
            var enabled = Enabled;
            var cRect = ClientRectangle;
            var buttonColor = enabled ? ButtonColor : Color.LightGray;

            if (m.Msg == WM_MOUSEMOVE)
            {
                var _r = cRect;
                var rc = new RECT() { L = _r.Left, T = _r.Top, R = _r.Right, B = _r.Bottom };
                // Invalidates the whole up-down on each mouse move so the hovered arrow turns
                // white and the other black; the message then still goes to the base at the end.
                _ = InvalidateRect(Handle, ref rc, false);
            }

            if (m.Msg == WM_PAINT)
            {
                PAINTSTRUCT ps = new();
                // BeginPaint and EndPaint bracket the drawing so the window's update region is
                // validated.
                _ = BeginPaint(Handle, ref ps);
                using (Graphics g = Graphics.FromHdc(ps.hdc))
                {
                    using BufferedGraphics bbGraphics = BufferedGraphicsManager.Current.Allocate(g, cRect);
                    Graphics bg = bbGraphics.Graphics;
                    Rectangle upperArea = new(0, 0, cRect.Width, cRect.Height / 2);
                    // The lower half gets one extra row: with a height of 21, the upper half
                    // covers rows 0 to 9 and the lower half rows 10 to 20, so the odd row is
                    // filled.
                    Rectangle lowerArea = new(0, cRect.Height / 2, cRect.Width, (cRect.Height / 2) + 1);
                    using (SolidBrush wb = new(buttonColor))
                    {
                        bg.FillRectangle(wb, upperArea);
                        bg.FillRectangle(wb, lowerArea);
                    }
                    // Both lines are drawn at the same row, the split at half the height, forming
                    // one white separator.
                    bg.DrawLine(Pens.White, upperArea.Left, upperArea.Bottom, upperArea.Right, upperArea.Bottom);
                    bg.DrawLine(Pens.White, lowerArea.Left, lowerArea.Top, lowerArea.Right, lowerArea.Top);
                    // The arrow under the cursor is drawn white, the other black; each half is
                    // tested on its own.
                    if (upperArea.Contains(PointToClient(Cursor.Position)))
                    {
                        bg.FillPolygon(Brushes.White, GetUpArrow(upperArea));
                    }
                    else
                    {
                        bg.FillPolygon(Brushes.Black, GetUpArrow(upperArea));
                    }
                    if (lowerArea.Contains(PointToClient(Cursor.Position)))
                    {
                        bg.FillPolygon(Brushes.White, GetDownArrow(lowerArea));
                    }
                    else
                    {
                        bg.FillPolygon(Brushes.Black, GetDownArrow(lowerArea));
                    }
                    bbGraphics.Render(g);
                }
                // The message still goes to the base before EndPaint, and the method returns so it
                // is not passed on a second time.
                m.Result = (IntPtr)1;
                base.WndProc(ref m);
                _ = EndPaint(Handle, ref ps);
                return;
            }

            base.WndProc(ref m);
        }
    }

    #endregion

    #region Public Methods

    public void LimeLight()
    {
        // Only passes this control to Flash; keyboard and mouse input call StopFlash to end it.
        Flash.LimeLight(this);
    }
    private void StopFlash()
    {
        Flash.StopFlash();
    }
    #endregion


    #region Value control

    /// <summary>
    /// Gets / Sets value of the picker.
    /// If new value is null, control will set "empty" status.
    /// </summary>
    [Category("Data")]
    [Editor(typeof(System.ComponentModel.Design.DateTimeEditor), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    public DateTime? Value
    {
        get => thisValue;

        set
        {
            // The value is read into a local before any state changes, and oldValue keeps the
            // previous nullable value for the change test below.
            DateTime? lastValue = value;
            DateTime? oldValue = thisValue;
            isInnerChange = true;
            // A date the native control refuses (outside MinDate..MaxDate) throws there and leaves
            // the value as it was.
            try
            {
                if (lastValue != null)
                {
                    base.Value = lastValue.Value;
                    thisValue = value;
                }
                else
                {
                    // The base cannot be empty, so an empty picker keeps the current time there;
                    // the overlay hides it and Text returns an empty string.
                    base.Value = DateTime.Now;
                    thisValue = null;
                }
            }
            finally
            {
                // Reset even when the base write throws, so later native edits still reach
                // OnValueChanged.
                isInnerChange = false;
            }
            // Despite its name, this flag means the nullable value changed: a date to null, null
            // to a date, or one date to another. Null to null or the same date twice leaves it
            // false, so no ValueChanged is raised.
            bool isValueNull = false;
            if (oldValue != null && thisValue == null)
            {
                isValueNull = true;
            }
            else if (oldValue == null && thisValue != null)
            {
                isValueNull = true;
            }
            else if (oldValue != null && thisValue != null && oldValue.Value != thisValue.Value)
            {
                isValueNull = true;
            }
            if (isValueNull)
            {
                // Calls the base handler directly, because this class's override would copy
                // base.Value back into Value.
                base.OnValueChanged(EventArgs.Empty);
                Invalidate();
            }
        }
    }

    /// <summary>
    /// get formated value for string.
    /// </summary>
    string FormatedValue => thisValue == null ? emptyValue : Text;

    /// <summary>
    /// An empty picker reports an empty string, not the date the base holds.
    /// </summary>
    public override string Text => !HasValue ? string.Empty : base.Text;

    #endregion

    #region For DataBinding

    /// <summary>
    /// Hands an empty picker to data binding as DBNull and a set picker as its DateTime.
    /// </summary>
    [Browsable(false)]
    public object ValueDB => thisValue == null ? DBNull.Value : thisValue.Value;

    #endregion

    #region Draw string in the area

    /// <summary>
    /// The base paints the native picker first; its text area is then painted over with
    /// FormatedValue, so an empty picker shows EmptyValue, with the border in borderColor and the
    /// drop-down button in the visualButton state. The button takes the rightmost 32 pixels, as in
    /// the mouse handlers. With ShowUpDown the up-down stays; its window, where the platform names
    /// one (not under Mono), is painted by UpDownRenderer.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        // The native control paints first; every other message returns after the base has handled
        // it.
        base.WndProc(ref m);
        if (m.Msg != WM_PAINT) return;
        // The up-down handle is looked up only until a renderer exists; if none is found, the
        // lookup is repeated on the next paint.
        if (ShowUpDown && updownRenderer is null)
        {
            // cbSize must hold the structure's size before the message is sent, or the native
            // control fills nothing.
            DATETIMEPICKERINFO info = new() { cbSize = Marshal.SizeOf(typeof(DATETIMEPICKERINFO)) };
            _ = SendMessage(Handle, DTM_GETDATETIMEPICKERINFO, IntPtr.Zero, ref info);
            if (info.hwndUD != IntPtr.Zero)
                updownRenderer = new UpDownRenderer(info.hwndUD) { ButtonColor = SystemColors.Control, ArrowColor = ForeColor };
        }
        using Graphics g = CreateGraphics();
        // The text area skips the one-pixel border and the 34 pixels on the right: with a width of
        // 120 it spans 86 pixels from X 1, and the button starts at X 88.
        Rectangle textArea = new(1, 1, Width - 34, Height - 2);
        using (SolidBrush back = new(BackColor)) g.FillRectangle(back, textArea);
        // Disabled pickers draw their text in GrayText whatever ForeColor is.
        using (SolidBrush fore = new(Enabled ? ForeColor : SystemColors.GrayText)) g.DrawString(FormatedValue, Font, fore, textArea, sFormat);
        // With ShowUpDown the native up-down is left visible, so no drop-down button is drawn over
        // it.
        if (!ShowUpDown)
        {
            Rectangle button = new(Width - 32, 1, 31, Height - 2);
            // A disabled control always shows the Disabled push button instead of the hover or
            // pressed state.
            new VisualStyles.VisualStyleRenderer(Enabled ? visualButton : VisualStyles.VisualStyleElement.Button.PushButton.Disabled).DrawBackground(g, button);
            Point middle = new(button.Left + button.Width / 2, button.Top + button.Height / 2);
            g.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, new[] {
                new Point(middle.X - 4, middle.Y - 2),
                new Point(middle.X + 4, middle.Y - 2),
                new Point(middle.X, middle.Y + 3)});
        }
        // Drawn last so the border lies over both the text area and the button.
        ControlPaint.DrawBorder(g, ClientRectangle, borderColor, ButtonBorderStyle.Solid);
    }

    [Category("Behavior"), DefaultValue("..."), RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public string EmptyValue
    {
        get => emptyValue;

        set
        {
            // Longer text is cut to its first 16 characters: a 20-character string keeps only its
            // first 16.
            if (value.Length > 16)
            {
                emptyValue = value.Substring(0, 16);
            }
            else
            {
                emptyValue = value;
            }
            Invalidate();
        }
    }


    #endregion

    public override Color BackColor
    {
        get => base.BackColor;
        set
        {
            base.BackColor = value;
            // Repaints so the overlay refills the text area with the new color.
            Invalidate();
        }
    }
    #region P/Invoke

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern bool DrawFrameControl(IntPtr hDC, ref RECT rect, int type, int state);

    /// <summary>
    /// This overload passes the structure by reference so the native control can fill in its window
    /// handles.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref DATETIMEPICKERINFO info);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr info);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern bool IsWindowEnabled(IntPtr hWnd);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

    [System.Runtime.InteropServices.DllImport("uxtheme.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    static extern int SetWindowTheme(IntPtr hwnd, string pszSubAppName, string pszSubIdList);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern IntPtr BeginPaint(IntPtr hWnd, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref PAINTSTRUCT lpPaint);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    internal static extern int SelectClipRgn(IntPtr hDC, IntPtr hRgn);

    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    internal static extern bool DeleteObject(IntPtr hObject);

    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    static extern IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int ScreenToClient(IntPtr hWnd, ref POINT lpPoint);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int InvalidateRect(
        IntPtr hWnd,
        ref RECT lpRect,
        bool bErase);

    /// <summary>
    /// DTM_GETDATETIMEPICKERINFO is DTM_FIRST plus 14, which is 0x100E.
    /// </summary>
    const int 	WM_PAINT = 0x0F,
				DTM_FIRST = 0x1000,
				WM_ERASEBKGND = 0x14,
				DTM_GETDATETIMEPICKERINFO = DTM_FIRST + 14,
                WM_MOUSEMOVE = 0x0200,
				DFC_MENU = 0x02,
				DFCS_MENUCHECK = 0x01;
    /// <summary>
    /// The fields follow the native layout in order; only cbSize and hwndUD are used here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct DATETIMEPICKERINFO
    {
        public int cbSize;
        public RECT rcCheck;
        public int stateCheck;
        public RECT rcButton;
        public int stateButton;
        public IntPtr hwndEdit;
        public IntPtr hwndUD;
        public IntPtr hwndDropDown;
    }

    /// <summary>
    /// rcPaint is spread over four ints and the 32 reserved bytes over eight ints, keeping the size
    /// and order of the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PAINTSTRUCT
    {
        public IntPtr hdc;
        public bool fErase;
        public int rcPaint_left;
        public int rcPaint_top;
        public int rcPaint_right;
        public int rcPaint_bottom;
        public bool fRestore;
        public bool fIncUpdate;
        public int reserved1;
        public int reserved2;
        public int reserved3;
        public int reserved4;
        public int reserved5;
        public int reserved6;
        public int reserved7;
        public int reserved8;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct POINT
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// Fields run left, top, right, bottom, as in the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct RECT
    {
        public int L;
        public int T;
        public int R;
        public int B;
    }

    #endregion

}
