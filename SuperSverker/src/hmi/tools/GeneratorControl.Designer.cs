namespace SuperSverker.hmi.tools{

	partial class GeneratorControl {

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.frequencyBox = new NumericBox();
			this.angleBox = new NumericBox();
			this.amplitudeBox = new NumericBox();
			this.onCheckBox = new ImageButton();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Enabled = false;
			this.textBox1.Font = new System.Drawing.Font("Tahoma", 16F);
			this.textBox1.Location = new System.Drawing.Point(63, 3);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(125, 32);
			this.textBox1.TabIndex = 4;
			this.textBox1.Text = "----";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// frequencyBox
			// 
			this.frequencyBox.Active = false;
			this.frequencyBox.Angular = false;
			this.frequencyBox.BackColor = System.Drawing.Color.White;
			this.frequencyBox.Enabled = false;
			this.frequencyBox.Font = new System.Drawing.Font("Tahoma", 16F);
			this.frequencyBox.Format = "{0} Hz";
			this.frequencyBox.Legend = "f (Hz)";
			this.frequencyBox.Location = new System.Drawing.Point(250, 0);
			this.frequencyBox.Maximum = 600D;
			this.frequencyBox.Minimum = 0D;
			this.frequencyBox.Name = "frequencyBox";
			this.frequencyBox.Precision = 6;
			this.frequencyBox.Resolution = 0.001D;
			this.frequencyBox.Size = new System.Drawing.Size(125, 32);
			this.frequencyBox.TabIndex = 3;
			this.frequencyBox.Text = "-99.00 Hz";
			this.frequencyBox.Value = -99D;
			// 
			// angleBox
			// 
			this.angleBox.Active = false;
			this.angleBox.Angular = true;
			this.angleBox.BackColor = System.Drawing.Color.White;
			this.angleBox.Enabled = false;
			this.angleBox.Font = new System.Drawing.Font("Tahoma", 16F);
			this.angleBox.Format = "{0} °";
			this.angleBox.Legend = "Φ (°)";
			this.angleBox.Location = new System.Drawing.Point(125, 0);
			this.angleBox.Maximum = 1000000D;
			this.angleBox.Minimum = -1000000D;
			this.angleBox.Name = "angleBox";
			this.angleBox.Precision = 4;
			this.angleBox.Resolution = 0.1D;
			this.angleBox.Size = new System.Drawing.Size(125, 32);
			this.angleBox.TabIndex = 2;
			this.angleBox.Text = "-99.00 °";
			this.angleBox.Value = -99D;
			// 
			// amplitudeBox
			// 
			this.amplitudeBox.Active = false;
			this.amplitudeBox.Angular = false;
			this.amplitudeBox.BackColor = System.Drawing.Color.White;
			this.amplitudeBox.Enabled = false;
			this.amplitudeBox.Font = new System.Drawing.Font("Tahoma", 16F);
			this.amplitudeBox.Format = "{0} A";
			this.amplitudeBox.Legend = "";
			this.amplitudeBox.Location = new System.Drawing.Point(0, 0);
			this.amplitudeBox.Maximum = 300D;
			this.amplitudeBox.Minimum = 0D;
			this.amplitudeBox.Name = "amplitudeBox";
			this.amplitudeBox.Precision = 4;
			this.amplitudeBox.Resolution = 0.01D;
			this.amplitudeBox.Size = new System.Drawing.Size(125, 32);
			this.amplitudeBox.TabIndex = 1;
			this.amplitudeBox.Text = "-99.00 A";
			this.amplitudeBox.Value = -99D;
			// 
			// onCheckBox
			// 
			this.onCheckBox.Checked = true;
			this.onCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.onCheckBox.Enabled = false;
			this.onCheckBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
			this.onCheckBox.ForeColor = System.Drawing.Color.White;
			this.onCheckBox.ImageName = "Blank_60x32";
			this.onCheckBox.Location = new System.Drawing.Point(3, 3);
			this.onCheckBox.Name = "onCheckBox";
			this.onCheckBox.Size = new System.Drawing.Size(60, 32);
			this.onCheckBox.Style = ImageButtonStyle.CheckBox;
			this.onCheckBox.TabIndex = 0;
			this.onCheckBox.Text = "I1";
			this.onCheckBox.CheckStateChanged += new System.EventHandler(this.onCheckBox_CheckStateChanged);
			// 
			// textBox2
			// 
			this.textBox2.Enabled = false;
			this.textBox2.Font = new System.Drawing.Font("Tahoma", 16F);
			this.textBox2.Location = new System.Drawing.Point(188, 3);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(125, 32);
			this.textBox2.TabIndex = 5;
			this.textBox2.Text = "----";
			this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// textBox3
			// 
			this.textBox3.Enabled = false;
			this.textBox3.Font = new System.Drawing.Font("Tahoma", 16F);
			this.textBox3.Location = new System.Drawing.Point(313, 3);
			this.textBox3.Multiline = true;
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(125, 32);
			this.textBox3.TabIndex = 6;
			this.textBox3.Text = "----";
			this.textBox3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.amplitudeBox);
			this.panel1.Controls.Add(this.angleBox);
			this.panel1.Controls.Add(this.frequencyBox);
			this.panel1.Location = new System.Drawing.Point(63, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(375, 32);
			// 
			// GeneratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.textBox3);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.onCheckBox);
			this.Name = "GeneratorControl";
			this.Size = new System.Drawing.Size(441, 38);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

	}
}
