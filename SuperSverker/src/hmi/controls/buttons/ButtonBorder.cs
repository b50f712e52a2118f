/*
 * Button content that reports the fixed size it was built with, whatever width and height are
 * asked for, sits at (0,0), and draws only a 3-pixel yellow frame.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// Button content that draws a yellow frame around the button.
    /// </summary>
    public class ButtonBorder : IButtonContent
    {
        private Size m_Size;

        public ButtonBorder(Size size)
        {
            m_Size = size;
        }

        public Size Size(int width, int height, IButtonDrawer drawer)
        {
            return m_Size;
        }

        public Point Location
        {
            get { return new Point(0, 0); }
        }

        public void DrawContent(Graphics g, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr)
        {
            // The 2-pixel inset together with width-5 keeps the thick pen inside the button; a
            // 120x55 size gives a frame from 2 to 117 by 2 to 52.
            g.DrawRectangle(new Pen(HMISettings.TRAFFIC_YELLOW, 3f), 2, 2, m_Size.Width - 5, m_Size.Height - 5);
        }
    }
}
