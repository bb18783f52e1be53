/*
 * A list box that draws each item with its index in a raised column on the left and the item's
 * text to its right. The column's width comes from the item count, so every row's column lines up.
 * The control is always owner-drawn with variable item height.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls;

public class IndexListBox : ListBox
{
    public IndexListBox() : base()
    {
        this.sf = new StringFormat()
        {
            Alignment = StringAlignment.Near
        };
        this.DrawMode = DrawMode.OwnerDrawVariable;
        DoubleBuffered = true;
        ItemHeight = 20;
    }

    private readonly StringFormat sf;

    protected override bool DoubleBuffered => true;

    /// <summary>
    /// Overridden to return OwnerDrawVariable whatever is assigned, so OnDrawItem always runs.
    /// </summary>
    public override DrawMode DrawMode => DrawMode.OwnerDrawVariable;

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        // In the designer each item shows only the control's name.
        if (DesignMode)
        {
            e.Graphics.DrawString(Name, e.Font, new SolidBrush(e.ForeColor), 3, 3);
            return;
        }
        e.DrawBackground();
        e.DrawFocusRectangle();

        if (e.Index < 0)
        {
            return;
        }

        // Sized for the digits of the item count: with 150 items the column fits "150" plus 2
        // pixels, even though indices stop at 149.
        int w = (int)e.Graphics.MeasureString(Items.Count.ToString(), e.Font).Width + 2;

        Color c = SystemColors.Control;
        // A selected row is drawn with HighlightText, so its index column gets the darker color.
        if (e.ForeColor == SystemColors.HighlightText) c = SystemColors.ControlDarkDark;

        using SolidBrush back = new(c), fore = new(e.ForeColor);
        e.Graphics.FillRectangle(
            back,
            new Rectangle(0, e.Bounds.Y, w, e.Bounds.Height));
        ControlPaint.DrawBorder3D(e.Graphics,
            new Rectangle(0, e.Bounds.Y, w, e.Bounds.Height),
            Border3DStyle.Raised);
        e.Graphics.DrawString(e.Index.ToString(), e.Font,
            fore,
            new Rectangle(-1, e.Bounds.Y + 3, w, e.Bounds.Height - 2),
            sf
            );

        RectangleF r;
        // The text starts 2 pixels right of the column and is inset 3 pixels at the top.
        r = new RectangleF(e.Bounds.X + w + 2, e.Bounds.Y + 3, e.Bounds.Width - w - 4, e.Bounds.Height - 6);
        e.Graphics.DrawString(Items[e.Index].ToString(), e.Font,
            fore,
            r,
            sf
            );


    }
}
