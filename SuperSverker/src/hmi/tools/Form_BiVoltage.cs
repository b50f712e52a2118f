/*
 * A borderless dialog with two volt-valued NumericBoxes stepping by 1. Threshold ranges from 5 to
 * 300 and hysteresis from 2 to 300. Each threshold change caps hysteresis at the threshold minus
 * 3, and through NumericBox.Maximum this also lowers the current hysteresis. OnLoad centres the
 * dialog in a 640×480 area, and the confirm button closes it.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
	/// <summary>
	/// Dialog for entering the voltage threshold and hysteresis of a binary input.
	/// </summary>
	public class Form_BiVoltage : Form
	{
		private System.ComponentModel.IContainer components;
		private SuperLanledex.hmi.GroupBox groupBox1;
        private ImageButton okButton;
		private PictureBox pictureBox2;
		private PictureBox pictureBox1;
        public NumericBox hysteresisBox;
        public NumericBox thresholdBox;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_BiVoltage));
            this.groupBox1 = new SuperLanledex.hmi.GroupBox();
            this.hysteresisBox = new SuperSverker.hmi.NumericBox();
            this.thresholdBox = new SuperSverker.hmi.NumericBox();
            this.okButton = new SuperSverker.hmi.ImageButton();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.hysteresisBox);
            this.groupBox1.Controls.Add(this.thresholdBox);
            this.groupBox1.Controls.Add(this.okButton);
            this.groupBox1.Controls.Add(this.pictureBox2);
            this.groupBox1.Controls.Add(this.pictureBox1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(261, 271);
            //
            // hysteresisBox
            //
            this.hysteresisBox.Active = false;
            this.hysteresisBox.BackColor = System.Drawing.Color.White;
            this.hysteresisBox.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.hysteresisBox.Format = "{0} V";
            this.hysteresisBox.Legend = "";
            this.hysteresisBox.Location = new System.Drawing.Point(51, 157);
            this.hysteresisBox.Maximum = 300;
            this.hysteresisBox.Minimum = 2;
            this.hysteresisBox.Name = "hysteresisBox";
            this.hysteresisBox.Precision = 4;
            this.hysteresisBox.Resolution = 1;
            this.hysteresisBox.Size = new System.Drawing.Size(154, 36);
            this.hysteresisBox.TabIndex = 7;
            this.hysteresisBox.Text = "5 V";
            this.hysteresisBox.Value = 5;
            //
            // thresholdBox
            //
            this.thresholdBox.Active = false;
            this.thresholdBox.BackColor = System.Drawing.Color.White;
            this.thresholdBox.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.thresholdBox.Format = "{0} V";
            this.thresholdBox.Legend = "Threshold (V)";
            this.thresholdBox.Location = new System.Drawing.Point(51, 59);
            this.thresholdBox.Maximum = 300;
            this.thresholdBox.Minimum = 5;
            this.thresholdBox.Name = "thresholdBox";
            this.thresholdBox.Precision = 4;
            this.thresholdBox.Resolution = 1;
            this.thresholdBox.Size = new System.Drawing.Size(154, 36);
            this.thresholdBox.TabIndex = 6;
            this.thresholdBox.Text = "10 V";
            this.thresholdBox.Value = 10;
            this.thresholdBox.ValueChanged += new System.EventHandler(this.thresholdBox_ValueChanged);
            //
            // okButton
            //
            this.okButton.Checked = false;
            this.okButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.okButton.ImageName = "Confirm_120x55";
            this.okButton.Location = new System.Drawing.Point(70, 199);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(120, 55);
            this.okButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.okButton.TabIndex = 3;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            //
            // pictureBox2
            //
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(70, 101);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(120, 55);
            //
            // pictureBox1
            //
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(70, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(120, 55);
            //
            // Form_BiVoltage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(261, 271);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_BiVoltage";
            this.Text = "Form_BiVoltage";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		public Form_BiVoltage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        private void okButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void thresholdBox_ValueChanged(object sender, System.EventArgs e)
        {
            // Example: a threshold of 10 gives a cap of 7, so a hysteresis of 5 stays; a threshold
            // of 5 gives a cap of 2, so hysteresis drops to 2. The handler is attached after the
            // initial threshold of 10 is set, so no cap applies until the first change.
            this.hysteresisBox.Maximum = this.thresholdBox.Value - 3;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            System.Drawing.Size size = new System.Drawing.Size(261, 271);
            // Centring uses integer division: (640 - 261) / 2 = 189 and (480 - 271) / 2 = 104.
            Bounds = new System.Drawing.Rectangle((640 - size.Width) / 2, (480 - size.Height) / 2, size.Width, size.Height);

            base.OnLoad (e);
        }
    }
}
