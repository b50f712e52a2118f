/*
 * Asks, after the settings have changed since the last measurement, whether to save the
 * measurement, save the settings or cancel. Each button carries a DialogResult, so clicking it on
 * the modal form sets the form's result and closes it. The measurement button gives Abort, the
 * settings button Retry and the cancel button Cancel. The caller tells the choices apart by these
 * three values.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Languages;
using SuperSverker.logic.Report;

using SverkerDLL;
using SuperSverker;

namespace SuperSverker.hmi.tools
{
	/// <summary>
	/// Summary description for TestOrSettingsForm.
	/// </summary>
	public class TestOrSettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.Label questLabel;
        private System.Windows.Forms.Button measurementButton;
        private System.Windows.Forms.Button settingsButton;
        private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// The translated texts replace the designer's lowercase English ones, so they must be set
		/// after InitializeComponent.
		/// </summary>
		public TestOrSettingsForm()
		{
			InitializeComponent();

            InfoLabel.Text = Translate.T("The settings have been changed since last measurement!");
            questLabel.Text = Translate.T("What do you want to do?");
            cancelButton.Text=Translate.T("Cancel");
            settingsButton.Text = Translate.T("Save Settings");
            measurementButton.Text = Translate.T("Save Measurement");
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
            this.InfoLabel = new System.Windows.Forms.Label();
            this.questLabel = new System.Windows.Forms.Label();
            this.measurementButton = new System.Windows.Forms.Button();
            this.settingsButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // InfoLabel
            // 
            this.InfoLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.InfoLabel.Location = new System.Drawing.Point(3, 28);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(632, 27);
            this.InfoLabel.Text = "the settings has been changed since last measurement.";
            this.InfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // questLabel
            // 
            this.questLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.questLabel.Location = new System.Drawing.Point(3, 89);
            this.questLabel.Name = "questLabel";
            this.questLabel.Size = new System.Drawing.Size(632, 27);
            this.questLabel.Text = "what do  you want to do?";
            this.questLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // measurementButton
            // 
            this.measurementButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.measurementButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.measurementButton.Location = new System.Drawing.Point(447, 219);
            this.measurementButton.Name = "measurementButton";
            this.measurementButton.Size = new System.Drawing.Size(178, 28);
            this.measurementButton.TabIndex = 3;
            this.measurementButton.Text = "save measurement";
            // 
            // settingsButton
            // 
            this.settingsButton.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.settingsButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.settingsButton.Location = new System.Drawing.Point(219, 219);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.Size = new System.Drawing.Size(178, 28);
            this.settingsButton.TabIndex = 4;
            this.settingsButton.Text = "save settings";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.cancelButton.Location = new System.Drawing.Point(14, 219);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(178, 28);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "cancel";
            // 
            // TestOrSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.settingsButton);
            this.Controls.Add(this.measurementButton);
            this.Controls.Add(this.questLabel);
            this.Controls.Add(this.InfoLabel);
            this.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestOrSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.ResumeLayout(false);
		}
		#endregion
	}
}
