using MiriDor.Calendar.Types;
using MiriDor.Info;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace MiriDor.Calendar.Controls
{
    /// <summary>Дата</summary>
    [Designer(typeof(ExtControlDesigner))]
    [Serializable()]
    public class MonthNavigator : Control
    {
        #region Поля
        [NonSerialized]
        private MonthSelector selector;
        [NonSerialized]
        private MonthDate monthDate;
        private long buttonPressedStartTime;
        private int accelerationsCurrentIndex;
        private const int InvalidValue = -1;

        /// <summary>Коллекция ускорений</summary>
        [NonSerialized]
        private NumericUpDownAccelerationCollection accelerations;

        private EventHandler onValueChanged;
        private EventHandler onSelectorDropDown;
        private EventHandler onSelectorClose;
        private EventHandler onSelectedColorChanged;
        private readonly FlashField flashField = new FlashField();
        private VisualStyleElement visualButton = VisualStyleElement.Button.PushButton.Normal;
        private readonly StringFormat sFormat = new StringFormat(StringFormatFlags.NoWrap)
        {
            LineAlignment = StringAlignment.Center,
            Alignment = StringAlignment.Center
        };
        #endregion

        /// <summary>Позиция формы</summary>
        [DefaultValue("MonthSelectorPosition.DownRight")]
        [Category("Appearance")]
        public MonthSelectorPosition Position { get; set; } = MonthSelectorPosition.DownRight;

        /// <summary>Стиль рамки элемента</summary>
        private BorderStyle borderStyle = BorderStyle.FixedSingle;

        #region Инициализация
        /// <summary>Создает новый экземпляр класса
        /// <see cref="MonthNavigator"></see>
        /// .</summary>
        public MonthNavigator()
        {
            InitializeComponent();
            // ResizeRedraw repaints the whole control on resize, which the right-aligned button
            // depends on. FixedHeight keeps the height from being changed by layout.
            SetStyle(ControlStyles.ContainerControl |
                ControlStyles.ResizeRedraw |
                ControlStyles.FixedHeight |
                ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Освобождает неуправляемые ресурсы, занятые этим элементом управления.
        /// </summary>
        /// <param name="disposing">true</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>Быстрый доступ к мигалке</summary>
        [Category("Apperance"), Description("Flash Parameter as FlashField"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(FlashConverter))]
        public FlashField Flash
        {
            get { return flashField; }
        }

        /// <summary>Заставь редактор сиять</summary>
        public void LimeLight()
        {
            flashField.LimeLight(this);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            BackColor = SystemColors.Window;
            Font = new Font(Font.FontFamily, 9.25f, Font.Style);
            Cursor = Cursors.Arrow;
            Margin = new Padding(0, 0, 0, 0);
            MinimumSize = new Size(140, 23);
            ResumeLayout(false);
        }
        #endregion

        #region СОБЫТИЕ Изменения значения
        /// <summary>Вызывает ValueChanged</summary>
        protected void OnValueChanged(EventArgs e)
        {
            onValueChanged?.Invoke(this, e);
        }

        /// <summary> Предупреждение об изменении значения </summary>
        public event EventHandler ValueChanged
        {
            add { onValueChanged = (EventHandler)Delegate.Combine(onValueChanged, value); }
            remove { onValueChanged = (EventHandler)Delegate.Remove(onValueChanged, value); }
        }
        #endregion

        #region СОБЫТИЕ селектора выпадающего раскрытия
        /// <summary>Вызывает SelectorDropDown</summary>
        protected internal void OnSelectorDropDown(EventArgs e)
        {
            onSelectorDropDown?.Invoke(this, e);
        }

        /// <summary>Предупреждает приложение о начале раскрытия календаря</summary>
        public event EventHandler SelectorDropDown
        {
            add { onSelectorDropDown = (EventHandler)Delegate.Combine(onSelectorDropDown, value); }
            remove { onSelectorDropDown = (EventHandler)Delegate.Remove(onSelectorDropDown, value); }
        }
        #endregion

        #region СОБЫТИЕ СЕЛЕКТОРА КЛОЗЕ
        /// <summary>Вызывает SelectorClose</summary>
        protected internal void OnSelectorClose(EventArgs e)
        {
            onSelectorClose?.Invoke(this, e);
        }

        /// <summary>Предупреждение приложения о закрытии календаря</summary>
        public event EventHandler SelectorClose
        {
            add { onSelectorClose = (EventHandler)Delegate.Combine(onSelectorClose, value); }
            remove { onSelectorClose = (EventHandler)Delegate.Remove(onSelectorClose, value); }
        }
        #endregion

        #region СОБЫТИЕ SelectedColorChanged
        /// <summary>Вызывает SelectedColorChanged</summary>
        protected void OnSelectedColorChanged(EventArgs e)
        {
            onSelectedColorChanged?.Invoke(this, e);
        }

        /// <summary>Событие SelectedColorChanged</summary>
        public event EventHandler SelectedColorChanged
        {
            add { onSelectedColorChanged = (EventHandler)Delegate.Combine(onSelectedColorChanged, value); }
            remove { onSelectedColorChanged = (EventHandler)Delegate.Remove(onSelectedColorChanged, value); }
        }
        #endregion

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.LostFocus"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> , содержащий данные события.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Losing focus resets the button to Normal, so a Pressed or Hot look does not remain.
            visualButton = VisualStyleElement.Button.PushButton.Normal;
            Invalidate();
        }

        internal MouseEventArgs TranslateMouseEvent(Control child, MouseEventArgs e)
        {
            // If the child is null or this control has no window handle yet, the event is returned
            // unchanged, in the child's coordinates.
            if (child != null && IsHandleCreated)
            {
                NativeMethods.POINT mappedPoint = new NativeMethods.POINT(e.X, e.Y);
                // MapWindowPoints converts the one point from the child's client coordinates to
                // this control's client coordinates.
                NativeMethods.MapWindowPoints(new HandleRef(child, child.Handle), new HandleRef(this, Handle), mappedPoint, 1);
                return new MouseEventArgs(e.Button, e.Clicks, mappedPoint.x, mappedPoint.y, e.Delta);
            }
            return e;
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.MouseUp"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> , содержащий данные события.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // After release, the button shows Hot if the pointer is within the rightmost 32
            // pixels, otherwise Normal.
            visualButton = e.X > ClientRectangle.Width - 32? VisualStyleElement.Button.PushButton.Hot: VisualStyleElement.Button.PushButton.Normal;
            Invalidate();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.MouseMove"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> , содержащий данные события.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A disabled control keeps its Disabled button state and ignores hover changes.
            if (!Enabled)
                return;

            // The previous state is saved so that the control repaints only when the button state
            // actually changes, not on every mouse move.
            VisualStyleElement visualButtonTmp = this.visualButton;
            // Hover uses a fixed 32-pixel band at the right edge, while the press test in
            // OnMouseDown uses a square Height pixels wide.
            if (e.X > Width - 32)
            {
                visualButton = VisualStyleElement.Button.PushButton.Hot;
            }
            else if (visualButton != VisualStyleElement.Button.PushButton.Normal)
            {
                visualButton = VisualStyleElement.Button.PushButton.Normal;
            }

            if (visualButtonTmp != visualButton)
                Invalidate();
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.MouseLeave"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> , содержащий данные события.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.visualButton = VisualStyleElement.Button.PushButton.Normal;
            Invalidate();
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.MouseWheel"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> , содержащий данные события.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A positive wheel delta means scrolling up. Zero and negative deltas both go to Down.
            if (e.Delta > 0)
                Up();
            else
                Down();
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.KeyUp"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs"/> , содержащий данные события.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            this.StopAcceleration();
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Left and Right step the month in OnKeyDown, so they are input keys here and do not move
        /// the focus to the next control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData is Keys.Left or Keys.Right || base.IsInputKey(keyData);
        }

        /// <summary>
        /// Обрабатывает клавиши логики мигалки и событие на клавиатуре.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            this.StartAcceleration();

            // Any key press stops a running flash before the key is processed.
            this.StopFlash();
            switch (e.KeyCode)
            {
                case Keys.Left:
                    // An empty navigator stays empty.
                    if (!IsEmpty) Value = Value.Back();
                    break;
                case Keys.Right:
                    if (!IsEmpty) Value = Value.Next();
                    break;
                case Keys.Up:
                    Up();
                    break;
                case Keys.Down:
                    Down();
                    break;
                case Keys.Delete:
                    Value = null;
                    break;
                case Keys.C:
                    // Ctrl must be the only modifier. Ctrl+Shift+C and Ctrl+Alt+C do nothing here,
                    // and an empty navigator copies nothing.
                    if (ModifierKeys == Keys.Control && !IsEmpty)
                    {
                        // The copied text is the first day of the month in DateTime.ToString
                        // format for the current culture. Ctrl+V parses it back with
                        // DateTime.TryParse under the same culture.
                        var date = Value.FirstDayMonth().Value;
                        System.Windows.Forms.Clipboard.SetText(date.ToString());
                    }
                    break;
                case Keys.V:
                    if (ModifierKeys == Keys.Control)
                    {
                        DateTime date;
                        // If the clipboard text does not parse as a date, the value stays
                        // unchanged and no event fires.
                        if (DateTime.TryParse(System.Windows.Forms.Clipboard.GetText(), out date))
                        {
                            this.SetValue(date);
                        }
                    }
                    break;
                case Keys.Escape:
                    break;
            }
            // Every key is marked handled, including keys the switch does not list.
            e.Handled = true;
        }

        private void Selector_FormClosed(object sender, FormClosedEventArgs e)
        {
            OnSelectorClose(EventArgs.Empty);
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.Click"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> , содержащий данные события.</param>
        protected override void OnClick(EventArgs e)
        {
            StopFlash();
            base.OnClick(e);
        }

        private void StopFlash()
        {
            flashField.StopFlash();
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.MouseDown"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> , содержащий данные события.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            StopFlash();
            if (DesignMode)
                return;

            // The drop-down area is a square Height pixels wide at the right edge. Pressing there
            // opens the popup instead of taking focus.
            if (e.Location.X >= Width - Height)
            {
                visualButton = VisualStyleElement.Button.PushButton.Pressed;
                SelectorShow();
            }
            else
            {
                // Focus is requested only when the control is not already focused. The repaint
                // happens only if focusing succeeds.
                if (!Focused && Focus())
                {
                    this.Invalidate();
                }
                visualButton = VisualStyleElement.Button.PushButton.Normal;
                base.OnMouseDown(e);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // The visual state is set before the base call, so handlers of EnabledChanged already
            // see the new button state.
            visualButton = Enabled ? VisualStyleElement.Button.PushButton.Normal : VisualStyleElement.Button.PushButton.Disabled;
            base.OnEnabledChanged(e);
            Invalidate();
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.ForeColorChanged"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> , содержащий данные события.</param>
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            this.Invalidate();
        }

        private void DrawComboDropDown(Graphics g, Rectangle dropDownRect)
        {
            using SolidBrush arrowBrush = new(Enabled ? ForeColor : SystemColors.ControlDark);

            // The button background is placed from Width and Height, not from dropDownRect, and is
            // inset by 1 pixel on each side.
            Rectangle rect = new Rectangle(Width - Height, 0, Height, Height);
            rect.Inflate(-1, -1);

            new VisualStyleRenderer(visualButton).DrawBackground(g, rect);

            Point middle = new Point(dropDownRect.Left + dropDownRect.Width / 2, dropDownRect.Top + dropDownRect.Height / 2);

            // When the width is odd, the centre moves one pixel right. For example, a width of 21
            // puts the centre at Left + 10 + 1.
            middle.X += dropDownRect.Width % 2;

            // This draws a downward triangle 8 pixels wide and 5 pixels tall around the centre
            // point.
            g.FillPolygon(arrowBrush, new Point[] {
				new Point(middle.X - 4, middle.Y - 2),
				new Point(middle.X + 4, middle.Y - 2),
				new Point(middle.X, middle.Y + 3)});
        }

        /// <summary>
        /// Вызывает <see cref="E:System.Windows.Forms.Control.Paint"/> событие.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> , содержащий данные события.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The rectangle is the button square inset by 1 pixel. With Height 23 it is 21 × 21,
            // starting at Width - 22.
            DrawComboDropDown(e.Graphics, new Rectangle(Width - Height + 1, 1, Height - 2, Height - 2));
            switch (borderStyle)
            {
                case BorderStyle.FixedSingle:
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Flat);
                        break;
                    }
                case BorderStyle.Fixed3D:
                    {
                        ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.SunkenOuter);
                        break;
                    }
            }

            if (DesignMode && Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);
            }

            // The text area is the client rectangle inset by 1 pixel, with the button's width
            // (Height) removed from the right, whatever part of it is repainted.
            Rectangle rect = ClientRectangle;
            rect.Inflate(-1, -1);
            rect.Width -= Height;
            // Disabled text uses a very light tint of ForeColor. This brush is created on every
            // paint and disposed in the finally block.
            Brush brush = new SolidBrush(Enabled ? ForeColor : ControlPaint.LightLight(ForeColor));

            try
            {
                e.Graphics.DrawString(Text, this.Font, brush, rect, sFormat);
            }
            finally
            {
                if (brush != null) brush.Dispose();
            }
        }

        #region Методы

        /// <summary>Returns a <see cref="System.String"/> that represents this instance.</summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            if (monthDate != null)
                return monthDate.ToString();
            return string.Empty;
        }
        #endregion

        #region Методы обретения даты value
        /// <summary>Создание новой даты</summary>
        public void FromDate(DateTime iMonth)
        {
            Value = new MonthDate(iMonth);
        }

        /// <summary>Возвращает представление даты</summary>
        public object ToDate()
        {
            // An empty value returns DBNull.Value rather than null, so it can be written straight
            // into data bindings and database parameters.
            if (!IsEmpty) 
                return Value.FirstDayMonth();
            return DBNull.Value;
        }

        /// <summary>Установите значение равным null</summary>
        public void Clear()
        {
            Value = null;
        }
        #endregion

        #region Управление выпадающим селектором
        private void SelectorShow()
        {
            // Show returns a form that is already visible, so the close handler is attached right
            // after it appears. The drop-down event fires last.
            this.selector = MonthSelector.Show(this);
            this.selector.FormClosed += new FormClosedEventHandler(this.Selector_FormClosed);
            this.OnSelectorDropDown(EventArgs.Empty);
        }

        /// <summary>
        /// Кнопка вниз
        /// </summary>
        internal void Down()
        {
            SetNextAcceleration();
        }

        /// <summary>
        /// Кнопка Up
        /// </summary>
        internal void Up()
        {
            SetNextAcceleration();
        }

        /// <summary>Закрывает селектор</summary>
        public void CloseSelector()
        {
            // Closing is only attempted if a popup has been shown at least once. The field keeps
            // the last popup after it closes.
            if (this.selector != null)
                this.selector.Close();
        }
        #endregion

        #region Свойства
        /// <summary>Выравнивание текста</summary>
        [DefaultValue("StringAlignment.Center")]
        [Category("Appearance")]
        public StringAlignment TextAlign
        {
            get
            {
                return sFormat.Alignment;
            }
            set
            {
                sFormat.Alignment = value;
                Invalidate();
            }
        }

        /// <summary>Получает значение, указывающее, измерение ли пусто</summary>
        /// <value>Значение <c>true</c> если пусто; , иначе<c>false</c></value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmpty
        {
            // The value counts as empty when no MonthDate is set or when the one set reports
            // itself empty.
            get { return monthDate == null || monthDate.IsEmpty(); }
        }

        /// <summary>Коллекция ускорений</summary>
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

        private bool Spinning
        {
            // The Accelerations getter creates the collection on first use and never returns null,
            // so this result depends only on the start time differing from InvalidValue (-1).
            get { return (Accelerations != null) && buttonPressedStartTime != InvalidValue; }
        }
        /// <summary>Получает или задает стиль границы для элемента управления</summary>
        /// <value>Тип: <c>System.Windows.Forms.BorderStyle</c></value>
        [Category("Appearance")]
        [DefaultValue("FixedSingle")]
        public BorderStyle BorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                borderStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>Получает или задает значение</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MonthDate Value
        {
            get
            {
                // The getter gives an empty MonthDate when the field is null, so readers of Value
                // never get null, even right after Value = null; the field stays as it is.
                return monthDate ?? new MonthDate();
            }
            set
            {
                // This is a reference comparison. ValueChanged fires only for a different
                // instance, so SetValue and FromDate always raise it because they build a new
                // MonthDate.
                if (monthDate != value)
                {
                    monthDate = value;
                    OnValueChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>Установка значения даты</summary>
        public void SetValue(DateTime date)
        {
            Value = new MonthDate(date);
            Invalidate();
        }

        /// <summary>Получить текст</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return MonthDate.GetText(monthDate); }
        }

        /// <summary>Окно селектора месяца</summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public MonthSelector MonthSelector
        {
            get { return this.selector; }
        }

        /// <summary>
        /// This is called on every KeyDown, so auto-repeat restarts the timer on each repeated
        /// press. OnKeyUp calls StopAcceleration.
        /// </summary>
        private void StartAcceleration()
        {
            accelerationsCurrentIndex = 0;
            buttonPressedStartTime = DateTime.Now.Ticks;
        }

        private void StopAcceleration()
        {
            accelerationsCurrentIndex = -1;
            buttonPressedStartTime = InvalidValue;
        }

        private void SetNextAcceleration()
        {
            // This runs only while spinning and while a later acceleration step exists. With an
            // empty collection, Count - 1 is -1 and the block never runs. After StopAcceleration
            // the index is -1, so step 0 is the next one checked.
            if (Spinning && accelerationsCurrentIndex < (Accelerations.Count - 1))
            {
                long curTime = DateTime.Now.Ticks;
                long diff = curTime - buttonPressedStartTime;
                long threshold = TimeSpan.TicksPerSecond * Accelerations[accelerationsCurrentIndex + 1].Seconds;
                if (diff > threshold)
                {
                    // The timer restarts and the next step is taken only once the held time passes
                    // that step's threshold, so each step is measured from the last restart.
                    buttonPressedStartTime = curTime;
                    accelerationsCurrentIndex++;
                }
            }
        }

        #endregion
    }
}
