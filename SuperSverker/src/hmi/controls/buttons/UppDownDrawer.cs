/*
 * Draws two-state buttons from an image strip holding two equal frames side by side, the left one
 * for Up and the right one for Down. DrawButton centres one frame inside the button and copies the
 * frame that matches the state. DrawContent draws content at its own location and size, moving the
 * source x by one content width for Down. Any state other than Up or Down draws nothing.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace SuperSverker.hmi.controls.buttons {
    public class UppDownDrawer : IButtonDrawer {
        #region IButtonDrawer Members

        public int GetNumberOfStates {
            get { return 2; }
        }

        public void DrawButton(int width, int height, Image buttonImage, ButtonState state, Graphics g) {
            // Example: a 100×40 strip in a 70×50 button gives a frame width of 50, x = (70 − 50) /
            // 2 = 10 and y = (50 − 40) / 2 = 5.
            int x = (width - buttonImage.Width / GetNumberOfStates) / 2;
            int y = (height - buttonImage.Height) / 2;
            ImageAttributes ia = new ImageAttributes();
            Rectangle r = new Rectangle(x, y, buttonImage.Width / GetNumberOfStates, buttonImage.Height);

            switch (state) {
                case ButtonState.Up:
                    g.DrawImage(buttonImage, r, 0, 0, buttonImage.Width / GetNumberOfStates, buttonImage.Height, GraphicsUnit.Pixel, ia);
                    break;
                case ButtonState.Down:
                    // The source x of one frame width selects the right half of the strip.
                    g.DrawImage(buttonImage, r, buttonImage.Width / GetNumberOfStates, 0, buttonImage.Width / GetNumberOfStates, buttonImage.Height, GraphicsUnit.Pixel, ia);
                    break;
                default:
                    break;
            }
        }

        public void DrawContent(int width, int height, IButtonContent content, ButtonState state, Graphics g) {
            ImageAttributes ia = new ImageAttributes();
            Size s = content.Size(width, height, this);
            Rectangle r = new Rectangle(content.Location.X, content.Location.Y, s.Width, s.Height);
            switch (state) {

                case ButtonState.Up:
                    content.DrawContent(g, r, 0, 0, s.Width, s.Height, GraphicsUnit.Pixel, ia);
                    break;
                case ButtonState.Down:
                    // For Down, the content's own draw is given a source x of s.Width; for Up it
                    // is given 0.
                    content.DrawContent(g, r, s.Width, 0, s.Width, s.Height, GraphicsUnit.Pixel, ia);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
