/*
 * A hidden panel of twelve month buttons in four rows of three, each 75 by 45 pixels. Every
 * button's Click goes to the owner's ButtonMonth_Click.
 */
using MiriDor.Calendar.Types;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MiriDor.Calendar.Controls
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class PanelMonths : Panel
    {
        public PanelMonths(WorkCalendar owner)
        {
            int y = 1;
            int m = 1;
            int x;
            for (int row = 0; row <= 3; row++)
            {
                x = 1;
                for (int column = 0; column <= 2; column++)
                {
                    var button = new Button()
                    {
                        Location = new Point(x, y),
                        Margin = new Padding(0),
                        Name = string.Format("Month{0}", m),
                        Text = DateAndTime.MonthName(m),
                        Tag = m,
                        Size = new Size(75, 45)
                    };
                    button.Click += new EventHandler(owner.ButtonMonth_Click);
                    Controls.Add(button);
                    x += 75;
                    // m keeps counting across rows, so the first button of row 1 gets month 4.
                    m += 1;
                }

                y += 45;
            }
            Margin = new Padding(0);
            Location = new Point(0, 28);
            Size = new Size(227, 185);
            BringToFront();
            Visible = false;
        }
    }
}
