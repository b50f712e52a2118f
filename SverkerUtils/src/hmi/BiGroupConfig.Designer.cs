using GardeRix.hmi;

namespace SverkerUtils.hmi {
    partial class BiGroupConfig {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.panel_top = new System.Windows.Forms.Panel();
            this.ConfigOptionSelectorPlaceHolder = new SverkerUtils.hmi.BiChannelConfig();
            this.ExtStopButton = new SverkerUtils.hmi.ImageButton();
            this.ExtStartButton = new SverkerUtils.hmi.ImageButton();
            this.BI4Button = new SverkerUtils.hmi.ImageButton();
            this.BI3Button = new SverkerUtils.hmi.ImageButton();
            this.BI2Button = new SverkerUtils.hmi.ImageButton();
            this.BI1Button = new SverkerUtils.hmi.ImageButton();
            this.panel_top.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_top
            // 
            this.panel_top.Controls.Add(this.ExtStopButton);
            this.panel_top.Controls.Add(this.ExtStartButton);
            this.panel_top.Controls.Add(this.BI4Button);
            this.panel_top.Controls.Add(this.BI3Button);
            this.panel_top.Controls.Add(this.BI2Button);
            this.panel_top.Controls.Add(this.BI1Button);
            this.panel_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_top.Location = new System.Drawing.Point(0, 0);
            this.panel_top.Name = "panel_top";
            this.panel_top.Size = new System.Drawing.Size(439, 110);
            // 
            // ConfigOptionSelectorPlaceHolder
            // 
            this.ConfigOptionSelectorPlaceHolder.BiOnOffButtonVisible = true;
            this.ConfigOptionSelectorPlaceHolder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ConfigOptionSelectorPlaceHolder.InternalVisible = false;
            this.ConfigOptionSelectorPlaceHolder.Location = new System.Drawing.Point(0, 109);
            this.ConfigOptionSelectorPlaceHolder.Name = "ConfigOptionSelectorPlaceHolder";
            this.ConfigOptionSelectorPlaceHolder.SaveVisible = false;
            this.ConfigOptionSelectorPlaceHolder.Size = new System.Drawing.Size(439, 240);
            this.ConfigOptionSelectorPlaceHolder.TabIndex = 2;
            this.ConfigOptionSelectorPlaceHolder.Threshold = 10D;
            this.ConfigOptionSelectorPlaceHolder.Time = 10D;
            // 
            // ExtStopButton
            // 
            this.ExtStopButton.BackColor = System.Drawing.SystemColors.Control;
            this.ExtStopButton.Checked = false;
            this.ExtStopButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.ExtStopButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ExtStopButton.ImageName = "Ext_Timer_STOP_110x110";
            this.ExtStopButton.Location = new System.Drawing.Point(249, -1);
            this.ExtStopButton.Name = "ExtStopButton";
            this.ExtStopButton.Size = new System.Drawing.Size(110, 110);
            this.ExtStopButton.Style = GardeRix.hmi.ImageButtonStyle.ImageOnly;
            this.ExtStopButton.TabIndex = 7;
            this.ExtStopButton.Visible = false;
            this.ExtStopButton.Click += new System.EventHandler(this.BIButton_Click);
            // 
            // ExtStartButton
            // 
            this.ExtStartButton.BackColor = System.Drawing.SystemColors.Control;
            this.ExtStartButton.Checked = false;
            this.ExtStartButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.ExtStartButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ExtStartButton.ImageName = "Ext_Timer_START_110x110";
            this.ExtStartButton.Location = new System.Drawing.Point(133, 3);
            this.ExtStartButton.Name = "ExtStartButton";
            this.ExtStartButton.Size = new System.Drawing.Size(110, 110);
            this.ExtStartButton.Style = GardeRix.hmi.ImageButtonStyle.ImageOnly;
            this.ExtStartButton.TabIndex = 6;
            this.ExtStartButton.Visible = false;
            this.ExtStartButton.Click += new System.EventHandler(this.BIButton_Click);
            // 
            // BI4Button
            // 
            this.BI4Button.BackColor = System.Drawing.SystemColors.Control;
            this.BI4Button.Checked = false;
            this.BI4Button.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.BI4Button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BI4Button.ImageName = "Config_BI_4_110x110";
            this.BI4Button.Location = new System.Drawing.Point(330, 0);
            this.BI4Button.Name = "BI4Button";
            this.BI4Button.Size = new System.Drawing.Size(110, 110);
            this.BI4Button.Style = GardeRix.hmi.ImageButtonStyle.ImageOnly;
            this.BI4Button.TabIndex = 3;
            this.BI4Button.Click += new System.EventHandler(this.BIButton_Click);
            // 
            // BI3Button
            // 
            this.BI3Button.BackColor = System.Drawing.SystemColors.Control;
            this.BI3Button.Checked = false;
            this.BI3Button.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.BI3Button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BI3Button.ImageName = "Config_BI_3_110x110";
            this.BI3Button.Location = new System.Drawing.Point(220, 0);
            this.BI3Button.Name = "BI3Button";
            this.BI3Button.Size = new System.Drawing.Size(110, 110);
            this.BI3Button.Style = GardeRix.hmi.ImageButtonStyle.ImageOnly;
            this.BI3Button.TabIndex = 2;
            this.BI3Button.Click += new System.EventHandler(this.BIButton_Click);
            // 
            // BI2Button
            // 
            this.BI2Button.BackColor = System.Drawing.Color.Maroon;
            this.BI2Button.Checked = false;
            this.BI2Button.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.BI2Button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BI2Button.ImageName = "Config_BI_2_110x110";
            this.BI2Button.Location = new System.Drawing.Point(110, 0);
            this.BI2Button.Name = "BI2Button";
            this.BI2Button.Size = new System.Drawing.Size(110, 110);
            this.BI2Button.Style = GardeRix.hmi.ImageButtonStyle.ImageOnly;
            this.BI2Button.TabIndex = 1;
            this.BI2Button.Click += new System.EventHandler(this.BIButton_Click);
            // 
            // BI1Button
            // 
            this.BI1Button.BackColor = System.Drawing.SystemColors.Control;
            this.BI1Button.Checked = true;
            this.BI1Button.CheckState = System.Windows.Forms.CheckState.Checked;
            this.BI1Button.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BI1Button.ImageName = "Config_BI_1_110x110";
            this.BI1Button.Location = new System.Drawing.Point(0, 0);
            this.BI1Button.Name = "BI1Button";
            this.BI1Button.Size = new System.Drawing.Size(110, 110);
            this.BI1Button.Style = GardeRix.hmi.ImageButtonStyle.ImageOnly;
            this.BI1Button.TabIndex = 0;
            this.BI1Button.Click += new System.EventHandler(this.BIButton_Click);
            // 
            // BiGroupConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.ConfigOptionSelectorPlaceHolder);
            this.Controls.Add(this.panel_top);
            this.Name = "BiGroupConfig";
            this.Size = new System.Drawing.Size(439, 349);
            this.panel_top.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    
        private System.Collections.Generic.List<ImageButton> selectorButtons;
        private System.Windows.Forms.Panel panel_top;
        private BiChannelConfig ConfigOptionSelectorPlaceHolder;
    private ImageButton BI1Button;
        private ImageButton BI4Button;
        private ImageButton BI3Button;
        private ImageButton BI2Button;
        private ImageButton ExtStartButton;
        private ImageButton ExtStopButton;

    }
}
