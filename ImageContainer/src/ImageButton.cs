/*
 * Shows one horizontal slice of an image strip at a time in a PictureBox that acts as a button. An
 * image set through ImageFile, Image or ChangeImage is cut by InitButtonImages into equal-width
 * frames. ButtonImageIx then puts one frame into the base PictureBox image. Mouse down shows frame
 * 1, while mouse up and any change of Enabled show frame 0 when enabled or frame 2 when disabled.
 * Frames exist only after InitButtonImages runs, which ChangeImage and EndInit do; until then
 * frame changes are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ImageContainer
{
    public class ImageButton : PictureBox, ISupportInitialize
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            //
            // ImageButton
            //
            this.MouseDown += ImageButton_MouseDown;
            this.MouseUp += ImageButton_MouseUp;
            this.EnabledChanged += EnabledOrDisabled;
            ResumeLayout(false);
        }

        private List<Image> frames;
        /// <summary>
        /// Index of the frame on show; it stays unchanged while no frames exist.
        /// </summary>
        private int imageIx = 0;
        protected int ImageCount { get { if (frames != null) return frames.Count; else return 0; } }

        protected string _imgFileName = "";
        public virtual string ImageFile
        {
            get { return _imgFileName; }
            set
            {
                _imgFileName = value;
                // Names of zero or one character leave the image as it was; longer names are
                // fetched from ImageFactory, which may return a cached bitmap shared with other
                // callers or a blank 10 by 10 one.
                if (_imgFileName.Length > 1) { Image = ImageFactory.GetImage(_imgFileName); }
            }
        }

        protected Image _orgImage;
        protected new Image Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                base.Image = value;
                // Only the first non-null image assigned here is kept as the original; frame
                // changes write base.Image directly and never reach this setter.
                if (_orgImage == null) { _orgImage = base.Image; }
            }
        }

        public Image OriginalImage
        {
            get { return _orgImage; }
        }

        protected new Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        protected new ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
                base.ContextMenu = value;
            }
        }

        protected int ButtonImageIx
        {
            get { return imageIx; }
            set
            {
                if (frames != null)
                {
                    // An index at or past the frame count falls back to frame 0, so stepping one
                    // past the last frame wraps round: with 3 frames, setting 3 shows frame 0.
                    imageIx = value < frames.Count ? value : 0;
                    base.Image = frames[imageIx];
                }
            }
        }

        public ImageButton()
        {
            InitializeComponent();
        }

        private Bitmap CopyBitmap(Bitmap source, Rectangle part)
        {
            // The new bitmap has the size of the cut-out, and the source rectangle is drawn at its
            // top-left corner in pixel units.
            Bitmap copy = new Bitmap(part.Width, part.Height);
            Graphics g = Graphics.FromImage(copy);

            g.DrawImage(source,
                        0, 0,
                        part,
                        GraphicsUnit.Pixel
            );

            g.Dispose();
            return copy;
        }

        /// <summary>
        /// Replaces the image with a new one and rebuilds the button images.
        /// </summary>
        public void ChangeImage(Image img)
        {
            Image = img;
            InitButtonImages();
        }

        //  Pick off slices of the image from left to
        //  right, using the width of the picture box.

        public void InitButtonImages()
        {
            // A Tag equal to the string HIDDEN skips building and leaves any earlier frames in
            // place.
            if (Tag != null && Tag is string && Tag.Equals("HIDDEN")) { return; }
            if (Image != null)
            {
                if (_orgImage == null) { _orgImage = Image; }
                frames = new List<Image>();
                Bitmap b = new Bitmap(Image);
                int imgW = Image.Width;
                int count;
                // When the image width is an exact multiple of the control width, that multiple is
                // the frame count, so a 96-pixel image on a 32-pixel control gives 3 frames;
                // otherwise the count is 1, 2 or 3 depending on how the two widths compare.
                int tmp = imgW / Width;
                if (tmp * Width == imgW) { count = tmp; }
                else { count = imgW <= Width ? 1 : imgW > Width * 2 ? 3 : 2; };
                // Each slice is the image width divided by the count, at full image height, taken
                // left to right; with 96 and 3, slices start at x 0, 32 and 64.
                int sw = imgW / count;
                int sx = 0;
                while (sx < b.Size.Width) {
                    frames.Add(CopyBitmap(b, new Rectangle(sx, 0, sw, b.Height)));
                    sx += sw;
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {

        }

        void ISupportInitialize.EndInit()
        {
            // Frames are rebuilt when initialization ends, after the properties set between
            // BeginInit and EndInit.
            InitButtonImages();
        }

        private void ImageButton_MouseDown(object sender, MouseEventArgs e)
        {
            MousePress();
        }

        protected virtual void MousePress()
        {
            ButtonImageIx = 1;
        }

        protected virtual void MouseRelease()
        {
            // Release reuses the enabled-state rule, so the frame returns to 0, or to 2 when
            // disabled.
            EnabledOrDisabled(null, null);
        }

        private void EnabledOrDisabled(object sender, EventArgs e)
        {
            ButtonImageIx = base.Enabled ? 0 : 2;
        }

        private void ImageButton_MouseUp(object sender, MouseEventArgs e)
        {
            MouseRelease();
        }
    }
}
