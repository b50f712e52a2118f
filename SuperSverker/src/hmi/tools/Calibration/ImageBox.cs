/*
 * Shows a named image under a caption in a borderless, topmost, modal window that stays open until
 * the confirm button is pressed. Callers use the static Show, which builds the form through the
 * private constructor, blocks on ShowDialog and disposes the form afterwards. The constructor
 * loads the image through ImageFactory and sets the header text.
 */
using System;
using System.Windows.Forms;
using Languages;
using SuperSverker.hmi.tools;
using System.Drawing;
using ImageContainer;

namespace SuperSverker.hmi.tools.Calibration
{
    public class ImageBox : Form
    {
        private System.ComponentModel.IContainer components;
        private ImageContainer.StateImageButton buttonClose;
        public System.Windows.Forms.Label Form_Header;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;

        private ImageBox(string imageName,string Header)
        {
            InitializeComponent();

            pictureBox1.Image = ImageFactory.GetImage(imageName);
            Form_Header.Text = Header;

            Point previousLocation = this.Location;
            previousLocation.Y = 0;
            previousLocation.X = 0;

            // StartPosition is Manual in InitializeComponent, so this assignment is what puts the
            // window at the screen's top-left corner, (0,0).
            this.Location = new Point(previousLocation.X, previousLocation.Y);
            Refresh();
        }

        public static void Show(string image,string Header)
        {
            using (ImageBox message = new ImageBox(image,Header))
            {
                message.ShowDialog();
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // Draws the image unscaled, starting at the picture box's top-left corner.
            e.Graphics.DrawImage(pictureBox1.Image, 0,0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Form_Header = new System.Windows.Forms.Label();
            this.buttonClose = new ImageContainer.StateImageButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.buttonClose)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Form_Header
            // 
            this.Form_Header.BackColor = System.Drawing.Color.FromArgb(0, 128, 255);
            this.Form_Header.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.Form_Header.ForeColor = System.Drawing.Color.White;
            this.Form_Header.Location = new System.Drawing.Point(0, 0);
            this.Form_Header.Name = "Form_Header";
            this.Form_Header.Size = new System.Drawing.Size(640, 25);
            this.Form_Header.Text = "Calibration";
            // 
            // buttonClose
            // 
            this.buttonClose.CurrentState = 0;
            this.buttonClose.ImageFile = "Confirm_110x50.bmp";
            this.buttonClose.Location = new System.Drawing.Point(265, 419);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(110, 50);
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(4, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(634, 384);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.pictureBox1.Location = new System.Drawing.Point(1, 1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(632, 382);
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            // 
            // ImageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.Form_Header);
            this.Controls.Add(this.buttonClose);
            this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "S900 Calibration";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.buttonClose)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
