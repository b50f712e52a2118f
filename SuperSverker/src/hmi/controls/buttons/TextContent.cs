/*
 * Button content that draws a single text string. Size measures the text on a throwaway 10x10
 * bitmap and, as a side effect, stores the point that centres it, so Location is only valid after
 * Size has run.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace SuperSverker.hmi.controls.buttons
{
	public class TextContent : IButtonContent
	{
		public string Text
		{
			get;
			set;
		}
		
		public Font Font
		{
			get;
			set;
		}
		
		public Brush Brush
		{
			get;
			set;
		}
		
		public Size Size(int width, int height, IButtonDrawer drawer)
		{
			Size size = new Size(0, 0);
			using (Bitmap bmp = new Bitmap(10, 10))
			{
				using (Graphics graph = Graphics.FromImage(bmp))
				{
					size = graph.MeasureString(Text, Font).ToSize();
				}
			}
			
			// For example, a 120-wide button and text 50 wide gives x = 60 - 25 = 35.
			int x = width / 2 - size.Width / 2;
			int y = height / 2 - size.Height / 2;
			Location = new Point(x, y);
			
			return size;
		}
		
		public Point Location
		{
			get;
			private set;
		}
		
		public void DrawContent(Graphics g, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr)
		{
			// Only destRect is used; the source rectangle, unit and image attributes are ignored
			// for text.
			g.DrawString(Text, Font, Brush, destRect);
		}
	}
}
