/*
 * Shows a small modal message form with a header and a text, centred in a 640x480 area and kept on
 * top. The static Show methods build it with only the OK button, show it modally and dispose it,
 * so they return once OK is pressed. The public constructor can also show a Cancel button. In that
 * case the caller shows the form itself and reads DialogResult, which each button sets before
 * closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Languages;

namespace SuperSverker.hmi.tools
{
	/// <summary>
	/// Summary description for MsgBox.
	/// </summary>
	public class MsgBox : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelInformation;
        private ImageContainer.StateImageButton buttonOK;
        private ImageContainer.StateImageButton buttonCancel;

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
            this.labelInformation = new System.Windows.Forms.Label();
            this.buttonOK = new ImageContainer.StateImageButton();
            this.buttonCancel = new ImageContainer.StateImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.buttonOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
            this.SuspendLayout();
            // 
            // labelInformation
            // 
            this.labelInformation.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelInformation.Location = new System.Drawing.Point(5, 6);
            this.labelInformation.Name = "labelInformation";
            this.labelInformation.Size = new System.Drawing.Size(375, 100);
            this.labelInformation.Text = "abc";
            this.labelInformation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonOK
            // 
            this.buttonOK.CurrentState = 0;
            this.buttonOK.ImageFile = "Confirm_110x50.bmp";
            this.buttonOK.Location = new System.Drawing.Point(267, 118);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(110, 50);
            this.buttonOK.Click += new System.EventHandler(this.button1_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.CurrentState = 0;
            this.buttonCancel.Enabled = false;
            this.buttonCancel.ImageFile = "Close_110x50.bmp";
            this.buttonCancel.Location = new System.Drawing.Point(9, 118);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(110, 50);
            this.buttonCancel.Visible = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // MsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
            this.ClientSize = new System.Drawing.Size(385, 175);
            this.ControlBox = false;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelInformation);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Information";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.buttonOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// With OK_CANCEL, the OK button stays on the right and Cancel, which the designer hides
        /// and disables, is shown on the left. Otherwise OK is centred at X 135 and Cancel stays
        /// off.
        /// </summary>
        public MsgBox(string msg,string Header,bool OK_CANCEL)
        {
			if( OK_CANCEL)
			{

				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();

				buttonOK.Location = new System.Drawing.Point(267, 118);
                buttonCancel.Visible = buttonCancel.Enabled = true;
				buttonCancel.Location = new System.Drawing.Point(9, 118);

				this.Text = Header;

                this.labelInformation.Text = msg;

                // StartPosition is Manual, so this Location is used as given. For example, a form
                // whose Size is 400x200 lands at ((640-400)/2, (480-200)/2) = (120, 140).
                Point p = this.Location;
                Size  s = this.Size;
                p.Y = (480-s.Height) / 2;
                p.X = (640-s.Width) / 2;
                this.Location = new Point(p.X, p.Y);
				return;
			}

            InitializeComponent();

			buttonOK.Location = new System.Drawing.Point(135, 118);
            buttonCancel.Visible = buttonCancel.Enabled = false;

			this.Text = Header;

            this.labelInformation.Text = msg;

            Point p2 = this.Location;
            Size s2 = this.Size;
            p2.Y = (480 - s2.Height) / 2;
            p2.X = (640 - s2.Width) / 2;
            this.Location = new Point(p2.X, p2.Y); 
        }
		/// <summary>
		/// Private, so only the static Show methods use it, always with a single OK button.
		/// </summary>
		private MsgBox(string message,string Header)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			buttonOK.Location = new System.Drawing.Point(135, 118);
            buttonCancel.Visible = buttonCancel.Enabled = false;

			this.Text = Header;
			
			labelInformation.Text = message;

            Point p = this.Location;
            Size s = this.Size;
            p.Y = (480 - s.Height) / 2;
            p.X = (640 - s.Width) / 2;
            this.Location = new Point(p.X, p.Y);
        }

		/// <summary>
		/// The result of ShowDialog is not kept, and the title is left empty.
		/// </summary>
		public static void Show(string msg)
		{
			using(MsgBox mb = new MsgBox(msg,""))
			{
				mb.ShowDialog();
			}

		}
		public static void Show(string msg,string Header)
		{
			using(MsgBox mb = new MsgBox(msg,Header))
			{
				mb.ShowDialog();
			}
		}


		private void button1_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Reachable only when the OK_CANCEL constructor has made the button visible and enabled.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
	}	
}
