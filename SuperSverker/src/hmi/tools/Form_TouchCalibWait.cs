/*
 * Shows a borderless modal box while a touch calibration is saved, driven by the public wait field
 * that the caller sets from outside. ShowDlg starts a one-second timer that polls wait on every
 * tick. While wait is 0 the caption gets a rising counter. A positive value closes the box with
 * OK. A negative value shows a failure text and reveals the OK button, which closes the box with
 * DialogResult.No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
	// Class that displays an info message with a counter that counts up while the calibration is saved
	public class Form_TouchCalibWait : Form
	{
		public int wait;
		public Timer DisplayTimer;
		int tick = 1;
		string Caption;


		public Form_TouchCalibWait()
		{
			InitializeComponent();

			m_caption.Text = Caption = Languages.Translate.T("Saving calibration ");
			
			DisplayTimer = new Timer();
			DisplayTimer.Tick += new EventHandler(DisplayTimerEvent);
			DisplayTimer.Interval = 1000;
			
		}

		public DialogResult ShowDlg()
		{
			DisplayTimer.Enabled = true;
			return ShowDialog();
		}

		/// <summary>
		/// Failure is tested first, so a negative wait stops the timer before any counter text is
		/// written. With wait at 0, the ticks show the translated caption followed by 1, then 2,
		/// and so on.
		/// </summary>
		private void DisplayTimerEvent(Object myObject, EventArgs myEventArgs)
		{
			if (wait < 0)
			{
				m_caption.Text = Languages.Translate.T("Saving failed! ");
				m_OK.Visible = true;
				DisplayTimer.Enabled = false;
				return;
			}
			m_caption.Text = Caption + tick++;

			if (wait > 0)
			{
				DisplayTimer.Enabled = false;
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void OkClicked(object sender, EventArgs e)
		{
			DisplayTimer.Enabled = false;
			DialogResult = DialogResult.No;
			Close();
		}

		#region C O M P I L E R  coded

		private System.ComponentModel.IContainer components;
		protected Label m_caption;
		private Panel panelBackground;
		private Panel panelContent;
		private PictureBox pictureBox1;
		protected Button m_OK;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_TouchCalibWait));
			this.m_caption = new Label();
			this.panelBackground = new Panel();
			this.panelContent = new Panel();
			this.m_OK = new Button();
			this.pictureBox1 = new PictureBox();
			this.panelBackground.SuspendLayout();
			this.panelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_caption
			// 
			this.m_caption.BackColor = Color.White;
			this.m_caption.Font = new Font("Tahoma", 18F, FontStyle.Bold);
			this.m_caption.ForeColor = Color.Black;
			this.m_caption.Location = new Point(55, 20);
			this.m_caption.Name = "m_caption";
			this.m_caption.Size = new Size(275, 37);
			this.m_caption.TextAlign = ContentAlignment.TopCenter;
			// 
			// panelBackground
			// 
			this.panelBackground.BackColor = Color.FromArgb(0, 114, 207);
			this.panelBackground.Controls.Add(this.panelContent);
			this.panelBackground.Location = new Point(0, 0);
			this.panelBackground.Name = "panelBackground";
			this.panelBackground.Size = new Size(350, 100);
			// 
			// panelContent
			// 
			this.panelContent.BackColor = Color.White;
			this.panelContent.Controls.Add(this.m_OK);
			this.panelContent.Controls.Add(this.pictureBox1);
			this.panelContent.Controls.Add(this.m_caption);
			this.panelContent.Location = new Point(3, 3);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new Size(344, 94);
			// 
			// m_OK
			// 
			this.m_OK.BackColor = Color.OrangeRed;
			this.m_OK.Font = new Font("Tahoma", 12F, FontStyle.Bold);
			this.m_OK.ForeColor = SystemColors.ActiveCaptionText;
			this.m_OK.Location = new Point(141, 61);
			this.m_OK.Name = "m_OK";
			this.m_OK.Size = new Size(72, 30);
			this.m_OK.TabIndex = 2;
			this.m_OK.Text = "OK";
			this.m_OK.Visible = false;
			this.m_OK.Click += new EventHandler(this.OkClicked);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new Point(3, 15);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(46, 42);
			// 
			// Form_TouchCalibWait
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.White;
			this.ClientSize = new Size(350, 100);
			this.ControlBox = false;
			this.Controls.Add(this.panelBackground);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Location = new Point(165, 150);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_TouchCalibWait";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Form_TouchCalibWaitDisplay";
			this.panelBackground.ResumeLayout(false);
			this.panelContent.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
