/*
 * Button content drawn from one image loaded by name and treated as a strip of equal-width frames,
 * one per button state.
 */
using ImageContainer;
using System.Drawing;
using System.Drawing.Imaging;

namespace SuperSverker.hmi.controls.buttons
{
    public class ImageContent : IButtonContent
    {
        private Image Image { get; set; }

        public Size Size(int width, int height, IButtonDrawer drawer)
        {
            // The width and height arguments are ignored; a 330-pixel-wide image with a drawer
            // reporting 3 states gives a 110-wide frame, and a null image gives 0 by 0.
            return new Size(Image != null ? Image.Width / drawer.GetNumberOfStates : 0, Image != null ? Image.Height : 0);
        }

        public Point Location { get; private set; }
        
        public void DrawContent(Graphics g, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr)
        {
            // srcUnit is ignored; the source rectangle is always read in pixels.
            g.DrawImage(Image, destRect, srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel, imageAttr);
        }
        public ImageContent(string imageName, Point location)
        {
            Image = ImageFactory.GetImage(imageName);
            Location = location;
        }
    }


}
