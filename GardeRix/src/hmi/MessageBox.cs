/*
 * Modal message dialog with a read-only multiline text area and OK and Cancel image buttons;
 * callers use the static Show, which builds the form, shows it modally and returns the result set
 * by the button clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GardeRix.hmi
{
	/// <summary>
	/// Summary description for MessageBox.
	/// </summary>
	public class MessageBox : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TextBox Msg;

        private ImageButtonBase OkButton;
        private ImageButtonBase CancelButton;

        /// <summary>
        /// Private, so the dialog is only created through Show.
        /// </summary>
        private MessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns DialogResult.OK or Cancel; setting DialogResult in a click handler closes the
        /// modal form, and with no control box there is no other way to close it.
        /// </summary>
        public static System.Windows.Forms.DialogResult Show(string msg)
        {
            MessageBox frm = new MessageBox();
            frm.Msg.Text = msg;

            frm.ShowDialog();
            return frm.DialogResult;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.Msg = new System.Windows.Forms.TextBox();
            this.OkButton = new ImageButtonBase();
            this.CancelButton = new ImageButtonBase();
            this.SuspendLayout();
            // 
            // Msg
            // 
            this.Msg.BackColor = System.Drawing.SystemColors.Menu;
            this.Msg.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.Msg.Location = new System.Drawing.Point(59, 57);
            this.Msg.Multiline = true;
            this.Msg.Name = "Msg";
            this.Msg.ReadOnly = true;
            this.Msg.Size = new System.Drawing.Size(326, 67);
            this.Msg.TabIndex = 3;
            // 
            // OkButton
            // 
            this.OkButton.Checked = false;
            this.OkButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.OkButton.ImageName = "Buttons_Keypad_OK";
            this.OkButton.Location = new System.Drawing.Point(296, 156);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(89, 55);
            this.OkButton.Style = GardeRix.hmi.ImageButtonStyle.PushButton;
            this.OkButton.TabIndex = 4;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Checked = false;
            this.CancelButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.CancelButton.ImageName = "Buttons_Keypad_Cancel";
            this.CancelButton.Location = new System.Drawing.Point(59, 156);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(89, 55);
            this.CancelButton.Style = GardeRix.hmi.ImageButtonStyle.PushButton;
            this.CancelButton.TabIndex = 5;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // MessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(448, 229);
            this.ControlBox = false;
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.Msg);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "MessageBox";
            this.ResumeLayout(false);

        }
		#endregion


	}
}
