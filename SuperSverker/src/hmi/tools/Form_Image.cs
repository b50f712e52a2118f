/*
 * A borderless 640×480 modal message screen with a caption label, a picture zoomed to fit, and a
 * confirm button. The static Show builds the form from text and an image, shows it modally,
 * disposes it, and returns the dialog result. The confirm button sets DialogResult.OK before
 * closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.tools
{
	/// <summary>
	/// Summary description for Form_Image.
	/// </summary>
	public class Form_Image : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox2;
        private Label label1;
        private ImageButton okButton;

		public Form_Image()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}
        /// <summary>
        /// Chaining to the parameterless constructor creates the controls before the label and
        /// picture are filled.
        /// </summary>
        public Form_Image(string text, Image image) : this()
        {
            label1.Text = text;
            pictureBox2.Image = image;
        }

        public static DialogResult Show(string text, Image image)
        {
            // The using block disposes the form once ShowDialog returns, so callers get only the
            // result.
            using (Form form = new Form_Image(text, image))
            {
                return form.ShowDialog();
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Because StartPosition is Manual, these bounds hold, and the form covers the 640×480
            // area from the origin.
            Bounds = new Rectangle(0, 0, 640, 480);

            base.OnLoad (e);
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		        {
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.okButton = new SuperSverker.hmi.ImageButton();
            this.SuspendLayout();
            //
            // pictureBox2
            //
            this.pictureBox2.Location = new System.Drawing.Point(10, 70);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(620, 340);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            //
            // label1
            //
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(214)))), ((int)(((byte)(214)))));
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(10, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(620, 55);
            this.label1.Text = "text";
            //
            // okButton
            //
            this.okButton.Checked = false;
            this.okButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.okButton.ForeColor = System.Drawing.Color.White;
            this.okButton.ImageName = "Confirm_120x55";
            this.okButton.Location = new System.Drawing.Point(510, 416);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(120, 55);
            this.okButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.okButton.TabIndex = 3;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            //
            // Form_Image
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(214)))), ((int)(((byte)(214)))));
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_Image";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Form_Image";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
