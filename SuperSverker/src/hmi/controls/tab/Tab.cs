/*
 * Lays out the Content control of each TabContainer side by side, left to right, in list order,
 * inside a user control sized to fit them all.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.controls.tab
{
    public class Tab : UserControl
    {
        public List<TabContainer> TabItems { get; set; }

        public Tab(List<TabContainer> tabItems)
        {
            TabItems = tabItems;

            // The control's size is the sum of the content widths by the tallest content height.
            // For example, widths 100 and 150 with heights 40 and 60 give 250×60, and the second
            // content is placed at x=100. An empty list makes Max throw InvalidOperationException.
            int width = 0;
            TabItems.ForEach(x => width += x.Content.Width);

            int height = TabItems.Max(x => x.Content.Height);

            Size = new Size(width, height);

            int tabWidth = 0;
            foreach(TabContainer x in TabItems)
            {
                x.Content.Location = new Point(tabWidth, 0);
                tabWidth += x.Content.Width;
            }

            TabItems.ForEach(x => Controls.Add(x.Content));
        }
    }
}
