using SuperSverker.hmi.controls;
using SuperSverker.hmi.controls.buttons.Confirmation;

namespace SuperSverker.hmi.tools
{
	partial class ReportFieldSetup
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private AutoSelectTextBox textField1;
		private System.Windows.Forms.Label labelHeader;
		private System.Windows.Forms.Label labelField1;
		private System.Windows.Forms.Label labelField2;
		private AutoSelectTextBox textField2;
		private System.Windows.Forms.Label labelField3;
		private AutoSelectTextBox textField3;
		private System.Windows.Forms.Label labelField4;
		private AutoSelectTextBox textField4;
		private Confirm_110x50 confirm_110x501;
		private Close_110x50 close_110x501;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelHeader = new System.Windows.Forms.Label();
			this.labelField1 = new System.Windows.Forms.Label();
			this.labelField2 = new System.Windows.Forms.Label();
			this.labelField3 = new System.Windows.Forms.Label();
			this.labelField4 = new System.Windows.Forms.Label();
			this.close_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
			this.confirm_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
			this.textField4 = new SuperSverker.hmi.controls.AutoSelectTextBox();
			this.textField3 = new SuperSverker.hmi.controls.AutoSelectTextBox();
			this.textField2 = new SuperSverker.hmi.controls.AutoSelectTextBox();
			this.textField1 = new SuperSverker.hmi.controls.AutoSelectTextBox();
			this.SuspendLayout();
			// 
			// labelHeader
			// 
			this.labelHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelHeader.Location = new System.Drawing.Point(48, 2);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(297, 26);
			this.labelHeader.Text = "test file labels";
			// 
			// labelField1
			// 
			this.labelField1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelField1.Location = new System.Drawing.Point(48, 40);
			this.labelField1.Name = "labelField1";
			this.labelField1.Size = new System.Drawing.Size(160, 18);
			this.labelField1.Text = "Field1";
			// 
			// labelField2
			// 
			this.labelField2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelField2.Location = new System.Drawing.Point(48, 100);
			this.labelField2.Name = "labelField2";
			this.labelField2.Size = new System.Drawing.Size(160, 18);
			this.labelField2.Text = "Field2";
			// 
			// labelField3
			// 
			this.labelField3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelField3.Location = new System.Drawing.Point(48, 160);
			this.labelField3.Name = "labelField3";
			this.labelField3.Size = new System.Drawing.Size(160, 18);
			this.labelField3.Text = "Field3";
			// 
			// labelField4
			// 
			this.labelField4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelField4.Location = new System.Drawing.Point(48, 220);
			this.labelField4.Name = "labelField4";
			this.labelField4.Size = new System.Drawing.Size(160, 18);
			this.labelField4.Text = "Field4";
			// 
			// close_110x501
			// 
			this.close_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.close_110x501.Location = new System.Drawing.Point(161, 317);
			this.close_110x501.Name = "close_110x501";
			this.close_110x501.Size = new System.Drawing.Size(110, 50);
			this.close_110x501.TabIndex = 18;
			this.close_110x501.TabStop = false;
			this.close_110x501.Click += new System.EventHandler(this.close_110x501_Click);
			// 
			// confirm_110x501
			// 
			this.confirm_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.confirm_110x501.Location = new System.Drawing.Point(303, 317);
			this.confirm_110x501.Name = "confirm_110x501";
			this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
			this.confirm_110x501.TabIndex = 17;
			this.confirm_110x501.TabStop = false;
			this.confirm_110x501.Click += new System.EventHandler(this.confirm_110x501_Click);
			// 
			// textField4
			// 
			this.textField4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.textField4.Location = new System.Drawing.Point(48, 240);
			this.textField4.MaxLength = 20;
			this.textField4.Name = "textField4";
			this.textField4.Size = new System.Drawing.Size(297, 26);
			this.textField4.TabIndex = 11;
			// 
			// textField3
			// 
			this.textField3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.textField3.Location = new System.Drawing.Point(48, 180);
			this.textField3.MaxLength = 20;
			this.textField3.Name = "textField3";
			this.textField3.Size = new System.Drawing.Size(297, 26);
			this.textField3.TabIndex = 8;
			// 
			// textField2
			// 
			this.textField2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.textField2.Location = new System.Drawing.Point(48, 120);
			this.textField2.MaxLength = 20;
			this.textField2.Name = "textField2";
			this.textField2.Size = new System.Drawing.Size(297, 26);
			this.textField2.TabIndex = 5;
			// 
			// textField1
			// 
			this.textField1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.textField1.Location = new System.Drawing.Point(48, 60);
			this.textField1.MaxLength = 20;
			this.textField1.Name = "textField1";
			this.textField1.Size = new System.Drawing.Size(297, 26);
			this.textField1.TabIndex = 1;
			// 
			// ReportFieldSetup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
			this.Controls.Add(this.close_110x501);
			this.Controls.Add(this.confirm_110x501);
			this.Controls.Add(this.textField4);
			this.Controls.Add(this.labelField4);
			this.Controls.Add(this.textField3);
			this.Controls.Add(this.labelField3);
			this.Controls.Add(this.textField2);
			this.Controls.Add(this.labelField2);
			this.Controls.Add(this.labelField1);
			this.Controls.Add(this.textField1);
			this.Controls.Add(this.labelHeader);
			this.Name = "ReportFieldSetup";
			this.Size = new System.Drawing.Size(441, 380);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
