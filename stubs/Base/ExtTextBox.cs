// Stand-in for the maker's MiriDor.Base library, which no registry serves: only the members
// that MiriDor.Calendar calls.
using System.Drawing;
using System.Windows.Forms;
using MiriDor.Info;

namespace MiriDor.Base
{
    /// <summary>A TextBox that shows a grey hint while it is empty and can flash.</summary>
    public class ExtTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;
        private readonly FlashField flash = new FlashField();
        private string cueBannerText = string.Empty;

        public string CueBannerText
        {
            get => cueBannerText;
            set { cueBannerText = value ?? string.Empty; Invalidate(); }
        }

        public void LimeLight() => flash.LimeLight(this);

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != WM_PAINT) return;
            using Graphics g = CreateGraphics();
            // A themed text box (Mono with visual styles) paints the theme's background whatever
            // BackColor is, so a changed BackColor, such as a flash, is laid over it.
            if (BackColor != SystemColors.Window)
            {
                using SolidBrush tint = new SolidBrush(Color.FromArgb(128, BackColor));
                g.FillRectangle(tint, ClientRectangle);
            }
            if (TextLength == 0 && cueBannerText.Length > 0)
                TextRenderer.DrawText(g, cueBannerText, Font, ClientRectangle, SystemColors.GrayText,
                    TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.WordBreak);
        }
    }
}
