/*
 * A user control that lays out the image buttons of a list in an even grid, row by row, and
 * centers each button in its cell. Initialize must run after the control has its final size,
 * because cell sizes come from Width and Height.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.hmi.controls.buttons;



namespace SuperSverker.hmi.controls.listView
{
    public class CustomListView : UserControl
    {
        private List<CustomListViewItem> m_ImageNameList;

        public void Initialize(int horItems, int verItems, List<CustomListViewItem> listItems)
        {
            m_ImageNameList = listItems;

            BackColor = HMISettings.LIGHT_BLUE;

            //****************** ADD ALL IMAGE BUTTONS IN THE ListView *********************

            int w = Width / horItems;
            int h = Height / verItems;

            for (int i = 0; i < verItems; ++i)
            {
                for (int j = 0; j < horItems; ++j)
                {
                    // Items are placed row by row, so with horItems 3 the cell at row 1, column 2
                    // takes item 5. Items beyond horItems*verItems are not shown, and a null item
                    // or an item without an image leaves its cell empty.
                    int cnt = i * horItems + j;

                    if (cnt < m_ImageNameList.Count)
                    {
                        CustomListViewItem item = m_ImageNameList[cnt];

                        if (item != null)
                        {
                            if (item.Image != null)
                            {
                                BaseImageButton imgButton = item.Image;

                                int vsetpos = w * j + (w - imgButton.Width) / 2;
                                int hsetpos = h * i + (h - imgButton.Height) / 2;
                                imgButton.Location = new System.Drawing.Point(vsetpos, hsetpos);

                                Controls.Add(imgButton);
                            }
                        }
                    }
                }
            }
        }
    }
}
