using GardeRix.hmi;

namespace SverkerUtils.hmi
{
    partial class BiChannelConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.panel_bottom = new System.Windows.Forms.Panel();
            this.OnOffButton = new SverkerUtils.hmi.ImageButton();
            this.SaveHoldButton = new SverkerUtils.hmi.ImageButton();
            this.ConfirmButton = new SverkerUtils.hmi.ImageButton();
            this.FilterButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ContactButton = new SverkerUtils.hmi.ImageButton();
            this.ThresholdButton = new System.Windows.Forms.Button();
            this.InternalButton = new SverkerUtils.hmi.ImageButton();
            this.VoltageButton = new SverkerUtils.hmi.ImageButton();
            this.panel10 = new System.Windows.Forms.Panel();
            this.ChangeButton = new SverkerUtils.hmi.ImageButton();
            this.OpenButton = new SverkerUtils.hmi.ImageButton();
            this.CloseButton = new SverkerUtils.hmi.ImageButton();
            this.panel_bottom.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel10.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_bottom
            // 
            this.panel_bottom.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panel_bottom.Controls.Add(this.OnOffButton);
            this.panel_bottom.Controls.Add(this.SaveHoldButton);
            this.panel_bottom.Controls.Add(this.ConfirmButton);
            this.panel_bottom.Controls.Add(this.FilterButton);
            this.panel_bottom.Controls.Add(this.panel1);
            this.panel_bottom.Controls.Add(this.panel10);
            this.panel_bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_bottom.Location = new System.Drawing.Point(0, 0);
            this.panel_bottom.Name = "panel_bottom";
            this.panel_bottom.Size = new System.Drawing.Size(440, 240);
            // 
            // OnOffButton
            // 
            this.OnOffButton.BackColor = System.Drawing.SystemColors.Control;
            this.OnOffButton.Checked = false;
            this.OnOffButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.OnOffButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.OnOffButton.ImageName = "BI_ON_OFF_120x55";
            this.OnOffButton.Location = new System.Drawing.Point(34, 170);
            this.OnOffButton.Name = "OnOffButton";
            this.OnOffButton.Size = new System.Drawing.Size(120, 55);
            this.OnOffButton.Style = GardeRix.hmi.ImageButtonStyle.CheckBox;
            this.OnOffButton.TabIndex = 4;
            // 
            // SaveHoldButton
            // 
            this.SaveHoldButton.BackColor = System.Drawing.SystemColors.Control;
            this.SaveHoldButton.Checked = false;
            this.SaveHoldButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.SaveHoldButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SaveHoldButton.ImageName = "Save_120x55";
            this.SaveHoldButton.Location = new System.Drawing.Point(13, 170);
            this.SaveHoldButton.Name = "SaveHoldButton";
            this.SaveHoldButton.Size = new System.Drawing.Size(120, 55);
            this.SaveHoldButton.Style = GardeRix.hmi.ImageButtonStyle.CheckBox;
            this.SaveHoldButton.TabIndex = 2;
            // 
            // ConfirmButton
            // 
            this.ConfirmButton.BackColor = System.Drawing.SystemColors.Control;
            this.ConfirmButton.Checked = false;
            this.ConfirmButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.ConfirmButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ConfirmButton.ImageName = "Confirm_120x55";
            this.ConfirmButton.Location = new System.Drawing.Point(305, 170);
            this.ConfirmButton.Name = "ConfirmButton";
            this.ConfirmButton.Size = new System.Drawing.Size(120, 55);
            this.ConfirmButton.Style = GardeRix.hmi.ImageButtonStyle.Button;
            this.ConfirmButton.TabIndex = 0;
            this.ConfirmButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // FilterButton
            // 
            this.FilterButton.BackColor = System.Drawing.Color.FromArgb(255, 200, 46);
            this.FilterButton.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.FilterButton.ForeColor = System.Drawing.Color.Black;
            this.FilterButton.Location = new System.Drawing.Point(160, 170);
            this.FilterButton.Name = "FilterButton";
            this.FilterButton.Size = new System.Drawing.Size(120, 55);
            this.FilterButton.TabIndex = 0;
            this.FilterButton.Text = "10 ms";
            this.FilterButton.Click += new System.EventHandler(this.FilterButton_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panel1.Controls.Add(this.ContactButton);
            this.panel1.Controls.Add(this.ThresholdButton);
            this.panel1.Controls.Add(this.InternalButton);
            this.panel1.Controls.Add(this.VoltageButton);
            this.panel1.Location = new System.Drawing.Point(3, 9);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(434, 71);
            // 
            // ContactButton
            // 
            this.ContactButton.BackColor = System.Drawing.SystemColors.Control;
            this.ContactButton.Checked = false;
            this.ContactButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.ContactButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ContactButton.ImageName = "Contact_120x55";
            this.ContactButton.Location = new System.Drawing.Point(302, 8);
            this.ContactButton.Name = "ContactButton";
            this.ContactButton.Size = new System.Drawing.Size(120, 55);
            this.ContactButton.Style = GardeRix.hmi.ImageButtonStyle.RadioButton;
            this.ContactButton.TabIndex = 3;
            this.ContactButton.Click += new System.EventHandler(this.ContactButton_Click);
            // 
            // ThresholdButton
            // 
            this.ThresholdButton.BackColor = System.Drawing.Color.FromArgb(255, 200, 46);
            this.ThresholdButton.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.ThresholdButton.ForeColor = System.Drawing.Color.Black;
            this.ThresholdButton.Location = new System.Drawing.Point(157, 8);
            this.ThresholdButton.Name = "ThresholdButton";
            this.ThresholdButton.Size = new System.Drawing.Size(120, 55);
            this.ThresholdButton.TabIndex = 9;
            this.ThresholdButton.Text = "10.0 V";
            // 
            // InternalButton
            // 
            this.InternalButton.BackColor = System.Drawing.SystemColors.Control;
            this.InternalButton.Checked = false;
            this.InternalButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.InternalButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.InternalButton.ImageName = "Internal_110x50";
            this.InternalButton.Location = new System.Drawing.Point(186, 8);
            this.InternalButton.Name = "InternalButton";
            this.InternalButton.Size = new System.Drawing.Size(110, 50);
            this.InternalButton.Style = GardeRix.hmi.ImageButtonStyle.RadioButton;
            this.InternalButton.TabIndex = 2;
            this.InternalButton.Click += new System.EventHandler(this.InternalButton_Click);
            // 
            // VoltageButton
            // 
            this.VoltageButton.BackColor = System.Drawing.SystemColors.Control;
            this.VoltageButton.Checked = true;
            this.VoltageButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.VoltageButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.VoltageButton.ImageName = "Voltage_120x55";
            this.VoltageButton.Location = new System.Drawing.Point(10, 8);
            this.VoltageButton.Name = "VoltageButton";
            this.VoltageButton.Size = new System.Drawing.Size(120, 55);
            this.VoltageButton.Style = GardeRix.hmi.ImageButtonStyle.RadioButton;
            this.VoltageButton.TabIndex = 1;
            this.VoltageButton.Click += new System.EventHandler(this.VoltageButton_Click);
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panel10.Controls.Add(this.ChangeButton);
            this.panel10.Controls.Add(this.OpenButton);
            this.panel10.Controls.Add(this.CloseButton);
            this.panel10.Location = new System.Drawing.Point(3, 86);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(434, 71);
            // 
            // ChangeButton
            // 
            this.ChangeButton.BackColor = System.Drawing.SystemColors.Control;
            this.ChangeButton.Checked = true;
            this.ChangeButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChangeButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ChangeButton.ImageName = "Change_120x55";
            this.ChangeButton.Location = new System.Drawing.Point(302, 8);
            this.ChangeButton.Name = "ChangeButton";
            this.ChangeButton.Size = new System.Drawing.Size(120, 55);
            this.ChangeButton.Style = GardeRix.hmi.ImageButtonStyle.RadioButton;
            this.ChangeButton.TabIndex = 3;
            this.ChangeButton.Click += new System.EventHandler(this.ChangeButton_Click);
            // 
            // OpenButton
            // 
            this.OpenButton.BackColor = System.Drawing.SystemColors.Control;
            this.OpenButton.Checked = false;
            this.OpenButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.OpenButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.OpenButton.ImageName = "NC_120x55";
            this.OpenButton.Location = new System.Drawing.Point(157, 8);
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Size = new System.Drawing.Size(120, 55);
            this.OpenButton.Style = GardeRix.hmi.ImageButtonStyle.RadioButton;
            this.OpenButton.TabIndex = 2;
            this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.SystemColors.Control;
            this.CloseButton.Checked = false;
            this.CloseButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.CloseButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CloseButton.ImageName = "NO_120x55";
            this.CloseButton.Location = new System.Drawing.Point(10, 8);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(120, 55);
            this.CloseButton.Style = GardeRix.hmi.ImageButtonStyle.RadioButton;
            this.CloseButton.TabIndex = 1;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // BiChannelConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel_bottom);
            this.Name = "BiChannelConfig";
            this.Size = new System.Drawing.Size(440, 240);
            this.panel_bottom.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_bottom;
        private System.Windows.Forms.Button FilterButton;
        private System.Windows.Forms.Button ThresholdButton;
        private ImageButton ConfirmButton;
        private System.Windows.Forms.Panel panel10;
        private ImageButton CloseButton;
        private ImageButton ChangeButton;
        private ImageButton OpenButton;
        private System.Windows.Forms.Panel panel1;
        private ImageButton ContactButton;
        private ImageButton InternalButton;
        private ImageButton VoltageButton;
        private ImageButton SaveHoldButton;
        private ImageButton OnOffButton;
    }
}
