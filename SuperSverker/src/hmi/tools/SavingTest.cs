/*
 * Shows a topmost box without a control box while a recording is saved. The box gives the test
 * number that will follow the album's RecordingCounter, the recording's name and the album head's
 * IdText1. It is centred across the effective screen width and within the menu field height.
 */
using System;
using System.Drawing; using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SuperSverker.logic.Report;

namespace SuperSverker.hmi.tools
{
	public class SavingTest: System.Windows.Forms.Form
	{
		#region WinFrm-Designer fields

        System.Windows.Forms.MainMenu mainMenu1;
        Label savingLabel;
        Label testLabel;
        Label reportLabel;

		#endregion
		private System.ComponentModel.Container components = null;

		public SavingTest(Recording rec)
		{
			InitializeComponent();
			
			savingLabel.Text = Languages.Translate.T("SAVING ...");

			// Place mid screen
			int saveForm_PosX = (HMISettings.effective_screenwidth - Width ) / 2;
			// A form taller than the menu field gets a negative Y.
			int saveForm_PosY = (HMISettings.menuField_height - Height ) / 2;
			Location = new Point(saveForm_PosX, saveForm_PosY);
			
			AlbumHead head = AlbumMgr.Storage.Head;

            // Get the next RecordingNr
            int RecordingNr = 1;

            // A null counter means no recording yet, so the number shown is 1; a counter of 7
            // shows #:8, and the counter is not changed here.
            if (head.RecordingCounter != null)
            {
                RecordingNr = (int)head.RecordingCounter + 1;
            }

            testLabel.Text = Languages.Translate.T("TEST") + " #:" + RecordingNr.ToString() + " ";
			// The name part is added only when the recording has a name.
			if(rec.Name != null)
			{
				testLabel.Text += Languages.Translate.T("Name") +": " + rec.Name;
			}
			reportLabel.Text = Languages.Translate.T("TEST FILE") + ": ";
			if(head.IdText1 != null)
			{
				reportLabel.Text += head.IdText1.Trim() + " ";
			}
			
		}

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
		/// StartPosition is Manual, so the Location set in the constructor decides where the form
		/// appears.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.savingLabel = new System.Windows.Forms.Label();
            this.testLabel = new System.Windows.Forms.Label();
            this.reportLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // savingLabel
            // 
            this.savingLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.savingLabel.Location = new System.Drawing.Point(11, 14);
            this.savingLabel.Name = "savingLabel";
            this.savingLabel.Size = new System.Drawing.Size(375, 30);
            this.savingLabel.Text = "SAVING ...";
            this.savingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // testLabel
            // 
            this.testLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.testLabel.Location = new System.Drawing.Point(11, 69);
            this.testLabel.Name = "testLabel";
            this.testLabel.Size = new System.Drawing.Size(375, 30);
            this.testLabel.Text = "test";
            // 
            // reportLabel
            // 
            this.reportLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.reportLabel.Location = new System.Drawing.Point(11, 99);
            this.reportLabel.Name = "reportLabel";
            this.reportLabel.Size = new System.Drawing.Size(375, 30);
            this.reportLabel.Text = "report";
            // 
            // SavingTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(404, 180);
            this.ControlBox = false;
            this.Controls.Add(this.reportLabel);
            this.Controls.Add(this.testLabel);
            this.Controls.Add(this.savingLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SavingTest";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion
	}
}
