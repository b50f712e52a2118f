/*
 * A settings panel with a row each for type, range, auto calibration, calibrate, hold on trip and
 * hold on stop, plus a confirm button that closes the hosting form. Bind attaches a
 * VAMConfigViewModel. It hides the range and hold rows the model marks unavailable and binds
 * button text and checked states to model properties. Type, range and calibrate clicks are
 * forwarded to model methods. Call Bind at most once per instance, because each call adds data
 * bindings and shrinks Height again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GardeRix;
using GardeRix.hmi;

using Languages;

namespace SverkerUtils.hmi
{
	public class BaseVAMConfig : System.Windows.Forms.UserControl
	{
		private VAMConfigViewModel VM;

		#region Windows Form Designer generated code
		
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

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label HoldOnStopLabel;
		private System.Windows.Forms.Label HoldOnTripLabel;
		private System.Windows.Forms.Label CalibrateLabel;
		private System.Windows.Forms.Label AutoCalibrationLabel;
		private System.Windows.Forms.Label RangeLabel;
		private System.Windows.Forms.Button RangeButton;
		private System.Windows.Forms.Button TypeButton;
		private System.Windows.Forms.Label TypeLabel;
		private System.Windows.Forms.Panel RightPanel;
		private System.Windows.Forms.Panel ConfirmPanel;
		private System.Windows.Forms.Panel LeftPanel;
		private System.Windows.Forms.Panel HoldOnStopPanel;
		private System.Windows.Forms.Panel CalibratePanel;
		private System.Windows.Forms.Panel HoldOnTripPanel;
		private System.Windows.Forms.Panel RangePanel;
		private System.Windows.Forms.Panel AutoCalibrationPanel;
		private System.Windows.Forms.Panel TypePanel;
		private ImageButton imageButton1;
		private ImageButton AutoCalButton;
		private ImageButton CalibButton;
		private ImageButton TripHoldButton;
		private ImageButton StopHoldButton;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HoldOnStopLabel = new System.Windows.Forms.Label();
			this.HoldOnTripLabel = new System.Windows.Forms.Label();
			this.CalibrateLabel = new System.Windows.Forms.Label();
			this.AutoCalibrationLabel = new System.Windows.Forms.Label();
			this.RangeLabel = new System.Windows.Forms.Label();
			this.RangeButton = new System.Windows.Forms.Button();
			this.TypeButton = new System.Windows.Forms.Button();
			this.TypeLabel = new System.Windows.Forms.Label();
			this.RightPanel = new System.Windows.Forms.Panel();
			this.ConfirmPanel = new System.Windows.Forms.Panel();
			this.LeftPanel = new System.Windows.Forms.Panel();
			this.TypePanel = new System.Windows.Forms.Panel();
			this.RangePanel = new System.Windows.Forms.Panel();
			this.AutoCalibrationPanel = new System.Windows.Forms.Panel();
			this.CalibratePanel = new System.Windows.Forms.Panel();
			this.HoldOnTripPanel = new System.Windows.Forms.Panel();
			this.HoldOnStopPanel = new System.Windows.Forms.Panel();
			this.AutoCalButton = new ImageButton();
			this.CalibButton = new ImageButton();
			this.TripHoldButton = new ImageButton();
			this.StopHoldButton = new ImageButton();
			this.imageButton1 = new ImageButton();
			this.RightPanel.SuspendLayout();
			this.ConfirmPanel.SuspendLayout();
			this.LeftPanel.SuspendLayout();
			this.TypePanel.SuspendLayout();
			this.RangePanel.SuspendLayout();
			this.AutoCalibrationPanel.SuspendLayout();
			this.CalibratePanel.SuspendLayout();
			this.HoldOnTripPanel.SuspendLayout();
			this.HoldOnStopPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// HoldOnStopLabel
			// 
			this.HoldOnStopLabel.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.HoldOnStopLabel.Location = new System.Drawing.Point(3, 10);
			this.HoldOnStopLabel.Name = "HoldOnStopLabel";
			this.HoldOnStopLabel.Size = new System.Drawing.Size(147, 29);
			this.HoldOnStopLabel.Text = "Hold on stop:";
			// 
			// HoldOnTripLabel
			// 
			this.HoldOnTripLabel.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.HoldOnTripLabel.Location = new System.Drawing.Point(3, 10);
			this.HoldOnTripLabel.Name = "HoldOnTripLabel";
			this.HoldOnTripLabel.Size = new System.Drawing.Size(147, 29);
			this.HoldOnTripLabel.Text = "Hold on trip:";
			// 
			// CalibrateLabel
			// 
			this.CalibrateLabel.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.CalibrateLabel.Location = new System.Drawing.Point(3, 10);
			this.CalibrateLabel.Name = "CalibrateLabel";
			this.CalibrateLabel.Size = new System.Drawing.Size(147, 29);
			this.CalibrateLabel.Text = "Calibrate:";
			// 
			// AutoCalibrationLabel
			// 
			this.AutoCalibrationLabel.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.AutoCalibrationLabel.Location = new System.Drawing.Point(3, 10);
			this.AutoCalibrationLabel.Name = "AutoCalibrationLabel";
			this.AutoCalibrationLabel.Size = new System.Drawing.Size(189, 29);
			this.AutoCalibrationLabel.Text = "Auto Calibration:";
			// 
			// RangeLabel
			// 
			this.RangeLabel.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.RangeLabel.Location = new System.Drawing.Point(3, 10);
			this.RangeLabel.Name = "RangeLabel";
			this.RangeLabel.Size = new System.Drawing.Size(189, 29);
			this.RangeLabel.Text = "Range:";
			// 
			// RangeButton
			// 
			this.RangeButton.BackColor = Color.FromArgb(255, 200, 46);
			this.RangeButton.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.RangeButton.Location = new System.Drawing.Point(206, 10);
			this.RangeButton.Name = "RangeButton";
			this.RangeButton.Size = new System.Drawing.Size(120, 55);
			this.RangeButton.TabIndex = 9;
			this.RangeButton.Text = "AUTO";
			this.RangeButton.Click += new System.EventHandler(this.RangeButton_Click);
			// 
			// TypeButton
			// 
			this.TypeButton.BackColor = Color.FromArgb(255, 200, 46);
			this.TypeButton.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.TypeButton.Location = new System.Drawing.Point(206, 10);
			this.TypeButton.Name = "TypeButton";
			this.TypeButton.Size = new System.Drawing.Size(120, 55);
			this.TypeButton.TabIndex = 9;
			this.TypeButton.Text = "AC";
			this.TypeButton.Click += new System.EventHandler(this.TypeButton_Click);
			// 
			// TypeLabel
			// 
			this.TypeLabel.Font = new System.Drawing.Font("Tahoma", 14F, FontStyle.Bold);
			this.TypeLabel.Location = new System.Drawing.Point(3, 10);
			this.TypeLabel.Name = "TypeLabel";
			this.TypeLabel.Size = new System.Drawing.Size(189, 29);
			this.TypeLabel.Text = "Type:";
			// 
			// RightPanel
			// 
			this.RightPanel.BackColor = Color.FromArgb(197, 211, 215);
			this.RightPanel.Controls.Add(this.ConfirmPanel);
			this.RightPanel.Dock = DockStyle.Right;
			this.RightPanel.Location = new System.Drawing.Point(351, 0);
			this.RightPanel.Name = "RightPanel";
			this.RightPanel.Size = new System.Drawing.Size(94, 445);
			// 
			// ConfirmPanel
			// 
			this.ConfirmPanel.BackColor = Color.FromArgb(197, 211, 215);
			this.ConfirmPanel.Controls.Add(this.imageButton1);
			this.ConfirmPanel.Dock = DockStyle.Bottom;
			this.ConfirmPanel.Location = new System.Drawing.Point(0, 363);
			this.ConfirmPanel.Name = "ConfirmPanel";
			this.ConfirmPanel.Size = new System.Drawing.Size(94, 82);
			// 
			// LeftPanel
			// 
			this.LeftPanel.BackColor = Color.FromArgb(197, 211, 215);
			this.LeftPanel.Controls.Add(this.TypePanel);
			this.LeftPanel.Controls.Add(this.RangePanel);
			this.LeftPanel.Controls.Add(this.AutoCalibrationPanel);
			this.LeftPanel.Controls.Add(this.CalibratePanel);
			this.LeftPanel.Controls.Add(this.HoldOnTripPanel);
			this.LeftPanel.Controls.Add(this.HoldOnStopPanel);
			this.LeftPanel.Dock = DockStyle.Left;
			this.LeftPanel.Location = new System.Drawing.Point(0, 0);
			this.LeftPanel.Name = "LeftPanel";
			this.LeftPanel.Size = new System.Drawing.Size(346, 445);
			// 
			// TypePanel
			// 
			this.TypePanel.BackColor = Color.FromArgb(197, 211, 215);
			this.TypePanel.Controls.Add(this.TypeButton);
			this.TypePanel.Controls.Add(this.TypeLabel);
			this.TypePanel.Dock = DockStyle.Bottom;
			this.TypePanel.Location = new System.Drawing.Point(0, 13);
			this.TypePanel.Name = "TypePanel";
			this.TypePanel.Size = new System.Drawing.Size(346, 72);
			// 
			// RangePanel
			// 
			this.RangePanel.BackColor = Color.FromArgb(197, 211, 215);
			this.RangePanel.Controls.Add(this.RangeButton);
			this.RangePanel.Controls.Add(this.RangeLabel);
			this.RangePanel.Dock = DockStyle.Bottom;
			this.RangePanel.Location = new System.Drawing.Point(0, 85);
			this.RangePanel.Name = "RangePanel";
			this.RangePanel.Size = new System.Drawing.Size(346, 72);
			// 
			// AutoCalibrationPanel
			// 
			this.AutoCalibrationPanel.BackColor = Color.FromArgb(197, 211, 215);
			this.AutoCalibrationPanel.Controls.Add(this.AutoCalButton);
			this.AutoCalibrationPanel.Controls.Add(this.AutoCalibrationLabel);
			this.AutoCalibrationPanel.Dock = DockStyle.Bottom;
			this.AutoCalibrationPanel.Location = new System.Drawing.Point(0, 157);
			this.AutoCalibrationPanel.Name = "AutoCalibrationPanel";
			this.AutoCalibrationPanel.Size = new System.Drawing.Size(346, 72);
			// 
			// CalibratePanel
			// 
			this.CalibratePanel.BackColor = Color.FromArgb(197, 211, 215);
			this.CalibratePanel.Controls.Add(this.CalibButton);
			this.CalibratePanel.Controls.Add(this.CalibrateLabel);
			this.CalibratePanel.Dock = DockStyle.Bottom;
			this.CalibratePanel.Location = new System.Drawing.Point(0, 229);
			this.CalibratePanel.Name = "CalibratePanel";
			this.CalibratePanel.Size = new System.Drawing.Size(346, 72);
			// 
			// HoldOnTripPanel
			// 
			this.HoldOnTripPanel.BackColor = Color.FromArgb(197, 211, 215);
			this.HoldOnTripPanel.Controls.Add(this.TripHoldButton);
			this.HoldOnTripPanel.Controls.Add(this.HoldOnTripLabel);
			this.HoldOnTripPanel.Dock = DockStyle.Bottom;
			this.HoldOnTripPanel.Location = new System.Drawing.Point(0, 301);
			this.HoldOnTripPanel.Name = "HoldOnTripPanel";
			this.HoldOnTripPanel.Size = new System.Drawing.Size(346, 72);
			// 
			// HoldOnStopPanel
			// 
			this.HoldOnStopPanel.BackColor = Color.FromArgb(197, 211, 215);
			this.HoldOnStopPanel.Controls.Add(this.StopHoldButton);
			this.HoldOnStopPanel.Controls.Add(this.HoldOnStopLabel);
			this.HoldOnStopPanel.Dock = DockStyle.Bottom;
			this.HoldOnStopPanel.Location = new System.Drawing.Point(0, 373);
			this.HoldOnStopPanel.Name = "HoldOnStopPanel";
			this.HoldOnStopPanel.Size = new System.Drawing.Size(346, 72);
			// 
			// AutoCalButton
			// 
			this.AutoCalButton.BackColor = System.Drawing.SystemColors.Control;
			this.AutoCalButton.Checked = false;
			this.AutoCalButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.AutoCalButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.AutoCalButton.ImageName = "ON_OFF_120x55";
			this.AutoCalButton.Location = new System.Drawing.Point(206, 6);
			this.AutoCalButton.Name = "AutoCalButton";
			this.AutoCalButton.Size = new System.Drawing.Size(120, 55);
			this.AutoCalButton.Style = ImageButtonStyle.ToggleButton;
			this.AutoCalButton.TabIndex = 2;
			// 
			// CalibButton
			// 
			this.CalibButton.BackColor = System.Drawing.SystemColors.Control;
			this.CalibButton.Checked = false;
			this.CalibButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.CalibButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.CalibButton.ImageName = "Calibrate_120x55";
			this.CalibButton.Location = new System.Drawing.Point(206, 11);
			this.CalibButton.Name = "CalibButton";
			this.CalibButton.Size = new System.Drawing.Size(120, 55);
			this.CalibButton.Style = ImageButtonStyle.PossitiveNoToggle;
			this.CalibButton.TabIndex = 3;
			this.CalibButton.Click += new System.EventHandler(this.CalibButton_Click);
			// 
			// TripHoldButton
			// 
			this.TripHoldButton.BackColor = System.Drawing.SystemColors.Control;
			this.TripHoldButton.Checked = false;
			this.TripHoldButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.TripHoldButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.TripHoldButton.ImageName = "Hold_120x55";
			this.TripHoldButton.Location = new System.Drawing.Point(206, 11);
			this.TripHoldButton.Name = "TripHoldButton";
			this.TripHoldButton.Size = new System.Drawing.Size(120, 55);
			this.TripHoldButton.Style = ImageButtonStyle.ToggleButton;
			this.TripHoldButton.TabIndex = 3;
			// 
			// StopHoldButton
			// 
			this.StopHoldButton.BackColor = System.Drawing.SystemColors.Control;
			this.StopHoldButton.Checked = false;
			this.StopHoldButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.StopHoldButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.StopHoldButton.ImageName = "Hold_120x55";
			this.StopHoldButton.Location = new System.Drawing.Point(206, 10);
			this.StopHoldButton.Name = "StopHoldButton";
			this.StopHoldButton.Size = new System.Drawing.Size(120, 55);
			this.StopHoldButton.Style = ImageButtonStyle.ToggleButton;
			this.StopHoldButton.TabIndex = 4;
			// 
			// imageButton1
			// 
			this.imageButton1.BackColor = System.Drawing.SystemColors.Control;
			this.imageButton1.Checked = false;
			this.imageButton1.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.imageButton1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.imageButton1.ImageName = "CONFIRM_64x64";
			this.imageButton1.Location = new System.Drawing.Point(15, 10);
			this.imageButton1.Name = "imageButton1";
			this.imageButton1.Size = new System.Drawing.Size(64, 64);
			this.imageButton1.Style = ImageButtonStyle.PossitiveNoToggle;
			this.imageButton1.TabIndex = 1;
			this.imageButton1.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// BaseVAMConfig
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(197, 211, 215);
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.LeftPanel);
			this.Controls.Add(this.RightPanel);
			this.Name = "BaseVAMConfig";
			this.Size = new System.Drawing.Size(445, 445);
			this.RightPanel.ResumeLayout(false);
			this.ConfirmPanel.ResumeLayout(false);
			this.LeftPanel.ResumeLayout(false);
			this.TypePanel.ResumeLayout(false);
			this.RangePanel.ResumeLayout(false);
			this.AutoCalibrationPanel.ResumeLayout(false);
			this.CalibratePanel.ResumeLayout(false);
			this.HoldOnTripPanel.ResumeLayout(false);
			this.HoldOnStopPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		
		public BaseVAMConfig()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the translated texts replace the English designer
			// texts.
			TypeLabel.Text = global::Languages.Translate.T("Type:");
			RangeLabel.Text = global::Languages.Translate.T("Range:");
			AutoCalibrationLabel.Text = global::Languages.Translate.T("Auto calibration:");
			CalibrateLabel.Text = global::Languages.Translate.T("Calibrate:");
			HoldOnTripLabel.Text = global::Languages.Translate.T("Hold on trip:");
			HoldOnStopLabel.Text = global::Languages.Translate.T("Hold on stop:");
		}

		/// <summary>
		/// The parameterless constructor leaves VM null, so the click handlers need this
		/// constructor or a call to Bind.
		/// </summary>
		public BaseVAMConfig(VAMConfigViewModel vm) : this()
		{
			VM = vm;
			Bind(VM);
		}
		public void Bind(VAMConfigViewModel vm)
		{
			VM = vm;
			RangePanel.Visible = vm.RangeAvail;
			HoldOnTripPanel.Visible = vm.TripHoldAvail;
			HoldOnStopPanel.Visible = vm.StopHoldAvail;
			TypePanel.Visible = true;
			// Unlike the other labels, the type label text comes from the view model rather than
			// from a translation.
			TypeLabel.Text = vm.TypeLabel;
			RangeLabel.Text = global::Languages.Translate.T("Range:");
			AutoCalibrationLabel.Text = global::Languages.Translate.T("Auto calibration:");
			CalibrateLabel.Text = global::Languages.Translate.T("Calibrate:");
			HoldOnTripLabel.Text = global::Languages.Translate.T("Hold on trip:");
			HoldOnStopLabel.Text = global::Languages.Translate.T("Hold on stop:");

			// OnPropertyChanged writes a control change back to the view model as soon as that
			// property changes, not only on validation.
			TypeButton.DataBindings.Add("Text", vm, "TypeText", false, DataSourceUpdateMode.OnPropertyChanged);
			if (vm.RangeAvail)
			{
				RangeButton.DataBindings.Add("Text", vm, "RangeText", false, DataSourceUpdateMode.OnPropertyChanged);
			}
			else
			{
				// Hiding a row leaves its 72-pixel band empty, so the control is shrunk by that
				// amount. For example, with range and trip hold both unavailable, 445 - 72 - 72 =
				// 301.
				Height -= RangePanel.Height;
			}
			// Auto calibration has no availability flag, so it is always bound and always shown.
			AutoCalButton.DataBindings.Add("Checked", vm, "AutoCalib", false, DataSourceUpdateMode.OnPropertyChanged);
			
			if (vm.TripHoldAvail)
			{
				TripHoldButton.DataBindings.Add("Checked", vm, "TripHold", false, DataSourceUpdateMode.OnPropertyChanged);
			}
			else
			{
				Height -= HoldOnTripPanel.Height;
			}
			if (vm.StopHoldAvail)
			{
				StopHoldButton.DataBindings.Add("Checked", vm, "StopHold", false, DataSourceUpdateMode.OnPropertyChanged);
			}
			else
			{
				Height -= HoldOnStopPanel.Height;
			}

		}

		/// <summary>
		/// Like the other forwarding handlers, this needs VM to have been set by Bind.
		/// </summary>
		private void TypeButton_Click(object sender, EventArgs e)
		{
			VM.TypeButtonClick();
		}

		private void RangeButton_Click(object sender, EventArgs e)
		{
			VM.RangeButtonClick();
		}

		/// <summary>
		/// Requires the control's direct parent to be a Form; otherwise the cast yields null and
		/// the Close call throws.
		/// </summary>
		private void OkButton_Click(object sender, EventArgs e)
		{
			(Parent as Form).Close();
		}

		private void CalibButton_Click(object sender, EventArgs e)
		{
			VM.CalibButtonClick();
		}
	}
}
