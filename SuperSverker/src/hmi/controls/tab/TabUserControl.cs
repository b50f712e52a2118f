using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.tab
{
    /// <summary>
    /// Tab strip above a view area, optionally with a bottom view; the control width is the widest
    /// of tab strip, views and bottom.
    /// </summary>
    public class TabUserControl : UserControl
    {

        private Panel tabPanel;
        private Panel viewPanel;
        private Panel bottomPanel;

        private TabItemToViewLinker selectedItem;

        public List<TabItemToViewLinker> Items { get; private set; }
        public Tab tab;

        public TabViewUserControl Bottom { get; private set; }

        public Control Parent
        {
            get { return base.Parent; }
            set { base.Parent = value; }
        }

        public TabUserControl(List<TabItemToViewLinker> items)
        {
            SuspendLayout();
            // Set items
            Items = items;

            // Set tab
            tab = new Tab(Items.Where(y => y.Enabled).Select(x => x.Tab).ToList());
            Items.ForEach(x => x.Select = SelectAction);

            // Set placement of tab
            // - panel to put tab inside:
            tabPanel = new Panel();
            tabPanel.Controls.Add(tab);

            var tabWidth = tab.Size.Width;
            var tabHeight = tab.Size.Height;
            tabPanel.Height = tabHeight;
            tabPanel.Location = new Point(0, 0);
            tabPanel.BackColor = HMISettings.WINDOW_GREY;

            // Find max size of all views
            var maxWidth = Items.Max(x => x.ViewSize.Width);
            var maxHeight = Items.Max(x => x.ViewSize.Height);

            // Set placement of view(s)
            // - panel to put tab and results in:
            viewPanel = new Panel();
            viewPanel.Height = maxHeight;
            viewPanel.Location = new Point(0, tabPanel.Height);
            viewPanel.BackColor = HMISettings.LIGHT_BLUE;

            var width = Math.Max(maxWidth, tabWidth);
            // Set proper width
            tabPanel.Width = width;
            viewPanel.Width = width;
            // Centres the tab strip when views are wider than it.
            tab.Location = new Point((width / 2) - (tab.Width / 2), 0);
            // Set UserControl size
            Size = new Size(width, tabPanel.Height + viewPanel.Height);

            // Add panels
            Controls.Add(tabPanel);
            // Layout is suspended around panel setup so the size changes lay out once.
            Controls.Add(viewPanel);

            // Finish setup
            ResumeLayout();

            // Create list of all TabViews for this TabUserControl
            var tabViewUserControls = Items.Select(x => x.View).ToList();

            // Inform all Views what other TabViews exist
            Items.ForEach(x => { x.View.LinkedTabViews = tabViewUserControls; });

            if (Items.FirstOrDefault(x => x.Enabled) != null)
                // Set standard view
                SelectAction(Items.FirstOrDefault(x => x.Enabled));
        }

        /// <summary>
        /// Runs the base constructor first, then widens every panel if the bottom view is wider and
        /// grows the height by the bottom.
        /// </summary>
        public TabUserControl(List<TabItemToViewLinker> items, TabViewUserControl bottom)
            : this(items)
        {
            // Suspend the rendering of the layout until the setup is complete
            SuspendLayout();

            // Set placement of bottom
            this.bottomPanel = new Panel();
            this.Bottom = bottom;

            // Add bottom to bottomPanel
            bottomPanel.Controls.Add(bottom);
            //Make the panel the same height as the bottom
            bottomPanel.Height = bottom.Height;
            bottomPanel.BackColor = HMISettings.LIGHT_BLUE;
            //Location of the bottom will be below the tab and the panel
            bottomPanel.Location = new Point(0, tabPanel.Height + viewPanel.Height);

            // Find max width that includes the bottom
            var width = Math.Max(viewPanel.Width, bottom.Width);

            //Set the right size and locations
            tabPanel.Width = width;
            viewPanel.Width = width;
            bottomPanel.Width = width;
            Size = new Size(width, tabPanel.Height + viewPanel.Height + 
                bottomPanel.Height);

            // Add the bottom panel to the UserControl
            Controls.Add(bottomPanel);
            ResumeLayout();

            // Since TabUserControl has a bottom, set this to TabViewUserControls
            var tabViewUserControls = items.Select(x => x.View).ToList();
            tabViewUserControls.Add(bottom);
            items.ForEach(x => { x.View.LinkedTabViews = tabViewUserControls; });
            bottom.LinkedTabViews = tabViewUserControls;
        }

        /// <summary>
        /// Deselects and removes the previous view before showing the new one; passing null leaves
        /// the view area empty.
        /// </summary>
        public void SelectAction(TabItemToViewLinker item)
        {
            if (selectedItem != null)
            {
                selectedItem.Tab.Content.Selected = false;
                viewPanel.Controls.Clear();
            }
            selectedItem = item;

            if (selectedItem != null)
            {
                // Select tab
                selectedItem.Tab.Content.Selected = true;

                // Set view
                viewPanel.Controls.Add(selectedItem.View);
            }
        }
    }
}
