/*
 * Lays out the four binary-input overview panels side by side, 142 pixels apart, with close and
 * confirm buttons beneath them in a borderless window with no control box. The buttons only set
 * DialogResult, which ends a modal ShowDialog.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
	/// <summary>
	/// Overview of the four binary inputs, one BiOverviewPanel each. Confirm closes it with OK,
	/// close with Cancel.
	/// </summary>
	public class Form_BiOverview : Form
	{
		private System.ComponentModel.IContainer components;
		public BiOverviewPanel biOverviewPanel1;
		public BiOverviewPanel biOverviewPanel2;
		public BiOverviewPanel biOverviewPanel3;
		public BiOverviewPanel biOverviewPanel4;
		private ImageButton okButton;
		private ImageButton closeButton;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.biOverviewPanel1 = new SuperSverker.hmi.tools.BiOverviewPanel();
			this.biOverviewPanel2 = new SuperSverker.hmi.tools.BiOverviewPanel();
			this.biOverviewPanel3 = new SuperSverker.hmi.tools.BiOverviewPanel();
			this.biOverviewPanel4 = new SuperSverker.hmi.tools.BiOverviewPanel();
			this.okButton = new SuperSverker.hmi.ImageButton();
			this.closeButton = new SuperSverker.hmi.ImageButton();
			this.SuspendLayout();
			//
			// biOverviewPanel1
			//
			this.biOverviewPanel1.BiButtonImageName = "Config_BI_1_84x86";
			this.biOverviewPanel1.Location = new System.Drawing.Point(0, 0);
			this.biOverviewPanel1.Name = "biOverviewPanel1";
			this.biOverviewPanel1.Size = new System.Drawing.Size(142, 244);
			this.biOverviewPanel1.TabIndex = 0;
			//
			// biOverviewPanel2
			//
			this.biOverviewPanel2.BiButtonImageName = "Config_BI_2_84x86";
			this.biOverviewPanel2.Location = new System.Drawing.Point(142, 0);
			this.biOverviewPanel2.Name = "biOverviewPanel2";
			this.biOverviewPanel2.Size = new System.Drawing.Size(142, 244);
			this.biOverviewPanel2.TabIndex = 1;
			//
			// biOverviewPanel3
			//
			this.biOverviewPanel3.BiButtonImageName = "Config_BI_3_84x86";
			this.biOverviewPanel3.Location = new System.Drawing.Point(284, 0);
			this.biOverviewPanel3.Name = "biOverviewPanel3";
			this.biOverviewPanel3.Size = new System.Drawing.Size(142, 244);
			this.biOverviewPanel3.TabIndex = 2;
			//
			// biOverviewPanel4
			//
			this.biOverviewPanel4.BiButtonImageName = "Config_BI_4_84x86";
			this.biOverviewPanel4.Location = new System.Drawing.Point(426, 0);
			this.biOverviewPanel4.Name = "biOverviewPanel4";
			this.biOverviewPanel4.Size = new System.Drawing.Size(142, 244);
			this.biOverviewPanel4.TabIndex = 3;
			//
			// okButton
			//
			this.okButton.Checked = false;
			this.okButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.okButton.ImageName = "Confirm_110x50";
			this.okButton.Location = new System.Drawing.Point(442, 250);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(110, 50);
			this.okButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
			this.okButton.TabIndex = 4;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			//
			// closeButton
			//
			this.closeButton.Checked = false;
			this.closeButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.closeButton.ImageName = "Close_110x50";
			this.closeButton.Location = new System.Drawing.Point(16, 250);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(110, 50);
			this.closeButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
			this.closeButton.TabIndex = 5;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			//
			// Form_BiOverview
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(568, 306);
			this.ControlBox = false;
			this.Controls.Add(this.biOverviewPanel1);
			this.Controls.Add(this.biOverviewPanel2);
			this.Controls.Add(this.biOverviewPanel3);
			this.Controls.Add(this.biOverviewPanel4);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.closeButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Form_BiOverview";
			this.Text = "Form_BiOverview";
			this.ResumeLayout(false);
		}
		#endregion

		public Form_BiOverview()
		{
			InitializeComponent();
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		protected override void OnLoad(System.EventArgs e)
		{
			System.Drawing.Size size = this.Size;
			// Centres the window in a 640 by 480 area before it is shown; the designer's 568 by
			// 306 size gives a top-left corner of (36, 87).
			Bounds = new System.Drawing.Rectangle((640 - size.Width) / 2, (480 - size.Height) / 2, size.Width, size.Height);

			base.OnLoad(e);
		}
	}
}
