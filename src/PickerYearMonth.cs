using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MiriDor.Calendar
{
    /// <summary>
    /// MonthCalendar variant that opens in the year view, so clicking a cell picks a whole month.
    /// </summary>
    [DesignerCategory("Code")]
    public class PickerYearMonth : MonthCalendar
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        private DateTime currValue;

        private enum MonCalView
        {
            MCMV_MONTH = 0x0000,
            MCMV_YEAR = 0x0001,
            MCMV_DECADE = 0x0002,
            MCMV_CENTURY = 0x0003,
        }
        private enum MonCalStyles
        {
            MCS_DAYSTATE = 0x0001,
            MCS_MULTISELECT = 0x0002,
            MCS_WEEKNUMBERS = 0x0004,
            MCS_NOTODAYCIRCLE = 0x0008,
            MCS_NOTODAY = 0x0010,
            MCS_NOTRAILINGDATES = 0x0040,
            MCS_SHORTDAYSOFWEEK = 0x0080,
            MCS_NOSELCHANGEONNAV = 0x0100,
        }
        private const int MCM_FIRST = 0x1000;
        private const int MCM_GETCURRENTVIEW = MCM_FIRST + 22;
        private const int MCM_SETCURRENTVIEW = MCM_FIRST + 32;
        private EventHandler onValueChanged;

        public PickerYearMonth()
        {
            Value = DateTime.Now;
            MaxSelectionCount = 1;
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The view can only be switched once the native handle exists, which is why this runs
            // after base.OnHandleCreated.
            _ =SendMessage(Handle, MCM_SETCURRENTVIEW, 0, (int)MonCalView.MCMV_YEAR);
        }
        public DateTime Value
        {
            get
            {
                return currValue.Date;
            }
            set
            {
                // Assigning the same value raises no ValueChanged event and does not call SetDate.
                if (currValue != value)
                {
                    currValue = value;
                    SetDate(value);
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }
        protected virtual void OnValueChanged(EventArgs e)
        {
            onValueChanged?.Invoke(this, e);
        }

        public event EventHandler ValueChanged
        {
            add
            {
                onValueChanged += value;
            }
            remove
            {
                onValueChanged -= value;
            }
        }
        /// <summary>
        /// Combines the year now shown with the stored month, pinned to day 1.
        /// </summary>
        DateTime GetYearMonth()
        {
            return new DateTime(SelectionStart.Year, currValue.Month, 1);
        }
        public new void SetDate(DateTime value)
        {
            currValue = value;
            base.SetDate(value);
        }
        protected override void WndProc(ref Message m)
        {
            // Message 513 is a left button press. The view is read before the base handling can
            // change it.
            if (m.Msg == 513)
            {
                int view = (int)SendMessage(m.HWnd, MCM_GETCURRENTVIEW, 0, 0);
                MonthCalendar.HitTestInfo hit = HitTest(PointToClient(Control.MousePosition));
                switch (hit.HitArea)
                {
                    case MonthCalendar.HitArea.NextMonthButton:
                    case MonthCalendar.HitArea.PrevMonthButton:
                        // Navigation runs first, and then, in the year view, the selection is
                        // moved to the same month in the year now shown.
                        base.WndProc(ref m);
                        if (view == (int)MonCalView.MCMV_YEAR)
                        {
                            base.SetDate(GetYearMonth());
                        }
                        return;
                    default:
                        // In the year view a click on a month cell is consumed here and becomes
                        // the new Value, so it does not drill down into the day view. The day view
                        // is reached only where the switch to the year view does nothing (Mono,
                        // whose SendMessage answers 0); a click on a day there picks its month.
                        if (view <= (int)MonCalView.MCMV_YEAR && hit.HitArea == MonthCalendar.HitArea.Date)
                        {
                            Value = hit.Time;
                            return;
                        }
                        break;
                }
            }
            base.WndProc(ref m);
        }
    }
}
