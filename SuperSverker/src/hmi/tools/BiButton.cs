/*
 * Draws an on or off binary-input indicator over the inherited button image, taking the first
 * frame normally and the next one while sunken; both pictures are shared by every instance.
 */
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.logic.Sessions;

namespace SuperSverker.hmi.tools
{
	public class BiButton: ImageButton
	{
		private static Image BI_on = Images.BI_on;

		private static Image BI_off = Images.BI_off;

		private bool on = true;

		public bool On
		{
			get { return this.on; }
			set
			{
				this.on = value;
				this.Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

			Image image = on ? BI_on : BI_off;
			int offset = Sunken ? image.Height : 0;

			// Frames are squares of the indicator's height laid side by side.
			pe.Graphics.DrawImage(image, 7, 58, new Rectangle(offset, 0, image.Height - 1, image.Height - 1), GraphicsUnit.Pixel);
		}
	}
}
