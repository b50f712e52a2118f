/*
 * A control that loads a fixed set of named images, takes its size from one of them, and paints
 * whichever one was last selected by name.
 */
using System.Collections.Generic;
using System.Linq;
using ImageContainer;
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.controls
{
    public class ImageSelector : Control
    {
        private Dictionary<string, Bitmap> m_Bitmaps;

        private Bitmap m_ActiveImage;

        /// <summary>
        /// Needs at least one name, since the size is read from the Value of FirstOrDefault's
        /// entry; a repeated name makes Dictionary.Add throw.
        /// </summary>
        public ImageSelector(params string[] images)
        {
            m_Bitmaps = new Dictionary<string, Bitmap>(images.Length);
            foreach (var image in images)
            {
                m_Bitmaps.Add(image, ImageFactory.GetImage(image) as Bitmap);
            }
            Width = m_Bitmaps.FirstOrDefault().Value.Width;
            Height = m_Bitmaps.FirstOrDefault().Value.Height;
        }

        /// <summary>
        /// An unknown name is ignored and the current image stays.
        /// </summary>
        public void SetActiveImage(string image)
        {
            if (m_Bitmaps.ContainsKey(image))
            {
                m_ActiveImage = m_Bitmaps[image];
                Invalidate();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // No need for background painting just covered in image
        }

        /// <summary>
        /// m_ActiveImage starts null, so SetActiveImage must succeed once before the first paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImage(m_ActiveImage, 0, 0);
        }
    }
}
