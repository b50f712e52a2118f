namespace SuperSverker.hmi.tools
{
  using System.Windows.Forms;
	partial class GeneratorPanel
	{
		System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			u4 = new GeneratorControl();
			u3 = new GeneratorControl();
			u2 = new GeneratorControl();
			u1 = new GeneratorControl();
			i3 = new GeneratorControl();
			i2 = new GeneratorControl();
			i1 = new GeneratorControl();
			SuspendLayout();
			// 
			// u4
			// 
			u4.AmplitudeEnabled = true;
			u4.AngleEnabled = true;
			u4.FrequencyEnabled = true;
			u4.Label = "U4";
			u4.Location = new System.Drawing.Point(0, 228);
			u4.Name = "u4";
			u4.On = false;
			u4.OnOffEnabled = true;
			u4.Size = new System.Drawing.Size(441, 38);
			u4.TabIndex = 6;
			u4.Unit = "V";
			u4.Visible = false;
			// 
			// u3
			// 
			u3.AmplitudeEnabled = false;
			u3.AngleEnabled = false;
			u3.FrequencyEnabled = false;
			u3.Label = "U3";
			u3.Location = new System.Drawing.Point(0, 190);
			u3.Name = "u3";
			u3.On = true;
			u3.OnOffEnabled = false;
			u3.Size = new System.Drawing.Size(441, 38);
			u3.TabIndex = 5;
			u3.Unit = "V";
			// 
			// u2
			// 
			u2.AmplitudeEnabled = false;
			u2.AngleEnabled = false;
			u2.FrequencyEnabled = false;
			u2.Label = "U2";
			u2.Location = new System.Drawing.Point(0, 152);
			u2.Name = "u2";
			u2.On = true;
			u2.OnOffEnabled = false;
			u2.Size = new System.Drawing.Size(441, 38);
			u2.TabIndex = 4;
			u2.Unit = "V";
			// 
			// u1
			// 
			u1.AmplitudeEnabled = true;
			u1.AngleEnabled = false;
			u1.FrequencyEnabled = false;
			u1.Label = "U1";
			u1.Location = new System.Drawing.Point(0, 114);
			u1.Name = "u1";
			u1.On = true;
			u1.OnOffEnabled = false;
			u1.Size = new System.Drawing.Size(441, 38);
			u1.TabIndex = 3;
			u1.Unit = "V";
			// 
			// i3
			// 
			i3.AmplitudeEnabled = false;
			i3.AngleEnabled = false;
			i3.FrequencyEnabled = false;
			i3.Label = "I3";
			i3.Location = new System.Drawing.Point(0, 76);
			i3.Name = "i3";
			i3.On = true;
			i3.OnOffEnabled = false;
			i3.Size = new System.Drawing.Size(441, 38);
			i3.TabIndex = 2;
			i3.Unit = "A";
			// 
			// i2
			// 
			i2.AmplitudeEnabled = false;
			i2.AngleEnabled = false;
			i2.FrequencyEnabled = false;
			i2.Label = "I2";
			i2.Location = new System.Drawing.Point(0, 38);
			i2.Name = "i2";
			i2.On = true;
			i2.OnOffEnabled = true;
			i2.Size = new System.Drawing.Size(441, 38);
			i2.TabIndex = 1;
			i2.Unit = "A";
			// 
			// i1
			// 
			i1.AmplitudeEnabled = true;
			i1.AngleEnabled = true;
			i1.FrequencyEnabled = true;
			i1.Label = "I1";
			i1.Location = new System.Drawing.Point(0, 0);
			i1.Name = "i1";
			i1.On = true;
			i1.OnOffEnabled = false;
			i1.Size = new System.Drawing.Size(441, 38);
			i1.TabIndex = 0;
			i1.Unit = "A";
			// 
			// GeneratorPanel
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			Controls.Add(u4);
			Controls.Add(u3);
			Controls.Add(u2);
			Controls.Add(u1);
			Controls.Add(i3);
			Controls.Add(i2);
			Controls.Add(i1);
			Name = "GeneratorPanel";
			Size = new System.Drawing.Size(441, 266);
			ResumeLayout(false);
		}

		#endregion

		public GeneratorControl i1;
		public GeneratorControl i2;
		public GeneratorControl i3;
		public GeneratorControl u1;
		public GeneratorControl u2;
		public GeneratorControl u3;
		public GeneratorControl u4;
	}
}
