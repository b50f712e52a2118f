/*
 * Draws a button from one image strip that holds four equal frames side by side, picking the frame
 * by ButtonState and centring it in the control. DrawButton cuts the frame out of buttonImage
 * itself, while DrawContent asks the content for its frame size and passes the source offset on to
 * content.DrawContent, which does the drawing.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace SuperSverker.hmi.controls.buttons
{
    public class UppDownDisabledActivatedDrawer : IButtonDrawer
    {
        /// <summary>
        /// Matches the four frames, Up, Down, Disabled and DownDisabled, that DrawButton slices
        /// from the image strip.
        /// </summary>
        public int GetNumberOfStates { get { return 4; } }

        public void DrawButton(int width, int height, Image buttonImage, ButtonState state, Graphics g)
        {
            // Centres one frame, a quarter of the strip width; e.g. a 200x50 strip in an 80x60
            // control gives a 50-wide frame at xc = 15, yc = 5.
            int xc = (width - (buttonImage.Width / 4)) / 2;
            int yc = (height - buttonImage.Height) / 2;

            ImageAttributes imgAttributes = new ImageAttributes();

            switch (state)
            {
                case ButtonState.Up:
                    Rectangle destRect = new Rectangle(xc, yc, buttonImage.Width / 4, buttonImage.Height);
                    g.DrawImage(buttonImage, destRect, 0, 0, buttonImage.Width / 4, buttonImage.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
                case ButtonState.Down:
                    destRect = new Rectangle(xc, yc, buttonImage.Width / 4, buttonImage.Height);
                    // Source x is the frame index times the frame width, so Down reads from x = 50
                    // in a 200-wide strip; the strip width should be a multiple of 4 so that each
                    // offset lands on a frame edge.
                    g.DrawImage(buttonImage, destRect, buttonImage.Width / 4, 0, buttonImage.Width / 4, buttonImage.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
                case ButtonState.Disabled:
                    destRect = new Rectangle(xc, yc, buttonImage.Width / 4, buttonImage.Height);
                    g.DrawImage(buttonImage, destRect, 2 * buttonImage.Width / 4, 0, buttonImage.Width / 4, buttonImage.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
                case ButtonState.DownDisabled:
                    destRect = new Rectangle(xc, yc, buttonImage.Width / 4, buttonImage.Height);
                    g.DrawImage(buttonImage, destRect, 3 * buttonImage.Width / 4, 0, buttonImage.Width / 4, buttonImage.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
            }
        }

        public void DrawContent(int width, int height, IButtonContent content, ButtonState state, Graphics g)
        {
            ImageAttributes imgAttributes = new ImageAttributes();
            // The content decides its own frame size and is placed at its own Location rather than
            // centred like the button image.
            Size r = content.Size(width, height, this);
            Rectangle destRect = new Rectangle(content.Location.X, content.Location.Y, r.Width, r.Height);
            switch (state)
            {
                case ButtonState.Up:
                    content.DrawContent(g, destRect, 0, 0, r.Width, r.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
                case ButtonState.Down:
                    content.DrawContent(g, destRect, r.Width, 0, r.Width, r.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
                case ButtonState.Disabled:
                    content.DrawContent(g, destRect, 2 * r.Width, 0, r.Width, r.Height, GraphicsUnit.Pixel, imgAttributes);
                    break;
            }
        }
    }
}
