// Stand-in for the maker's MiriDor.Info library, which no registry serves: only the members
// that MiriDor.Calendar calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Info
{
    /// <summary>
    /// Makes a control flash for a moment: its BackColor alternates with FlashColor a few times
    /// and is then restored.
    /// </summary>
    public class FlashField
    {
        private readonly Timer timer = new Timer { Interval = 120 };
        private Control target;
        private Color backColor;
        private int ticks;

        public FlashField()
        {
            timer.Tick += Timer_Tick;
        }

        // The colour shown while flashing, and how many times the colours change before the
        // control's own comes back.
        private static readonly Color FlashColor = Color.LimeGreen;
        private const int Count = 6;

        public void LimeLight(Control control)
        {
            StopFlash();
            target = control;
            backColor = control.BackColor;
            ticks = 0;
            control.BackColor = FlashColor;
            timer.Start();
        }

        public void StopFlash()
        {
            if (target is null) return;
            timer.Stop();
            target.BackColor = backColor;
            target = null;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (++ticks >= Count)
            {
                StopFlash();
                return;
            }
            target.BackColor = ticks % 2 == 0 ? FlashColor : backColor;
        }
    }
}
