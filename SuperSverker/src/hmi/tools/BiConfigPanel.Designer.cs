namespace SuperSverker.hmi.tools
{
    partial class BiConfigPanel
    {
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.contactRadioButton = new SuperSverker.hmi.ImageButton();
            this.thresholdButton = new SuperSverker.hmi.ImageButton();
            this.voltageRadioButton = new SuperSverker.hmi.ImageButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.anyRadioButton = new SuperSverker.hmi.ImageButton();
            this.openRadioButton = new SuperSverker.hmi.ImageButton();
            this.closeRadioButton = new SuperSverker.hmi.ImageButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.okButton = new SuperSverker.hmi.ImageButton();
            this.timeButton = new SuperSverker.hmi.ImageButton();
            this.onCheckBox = new SuperSverker.hmi.ImageButton();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.contactRadioButton);
            this.panel1.Controls.Add(this.thresholdButton);
            this.panel1.Controls.Add(this.voltageRadioButton);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(434, 72);
            // 
            // contactRadioButton
            // 
            this.contactRadioButton.Checked = true;
            this.contactRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.contactRadioButton.ImageName = "Contact_120x55";
            this.contactRadioButton.Location = new System.Drawing.Point(302, 9);
            this.contactRadioButton.Name = "contactRadioButton";
            this.contactRadioButton.Size = new System.Drawing.Size(120, 55);
            this.contactRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.contactRadioButton.TabIndex = 3;
            // 
            // thresholdButton
            // 
            this.thresholdButton.Checked = false;
            this.thresholdButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.thresholdButton.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.thresholdButton.ForeColor = System.Drawing.Color.White;
            this.thresholdButton.ImageName = "Blank_120x55";
            this.thresholdButton.Location = new System.Drawing.Point(156, 9);
            this.thresholdButton.Name = "thresholdButton";
            this.thresholdButton.Size = new System.Drawing.Size(120, 55);
            this.thresholdButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.thresholdButton.TabIndex = 2;
            this.thresholdButton.Text = "10.0 V";
            this.thresholdButton.Visible = false;
            this.thresholdButton.Click += new System.EventHandler(this.thresholdButton_Click);
            // 
            // voltageRadioButton
            // 
            this.voltageRadioButton.Checked = false;
            this.voltageRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.voltageRadioButton.ImageName = "Voltage_120x55";
            this.voltageRadioButton.Location = new System.Drawing.Point(10, 9);
            this.voltageRadioButton.Name = "voltageRadioButton";
            this.voltageRadioButton.Size = new System.Drawing.Size(120, 55);
            this.voltageRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.voltageRadioButton.TabIndex = 1;
            this.voltageRadioButton.CheckedChanged += new System.EventHandler(this.voltageRadioButton_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.anyRadioButton);
            this.panel2.Controls.Add(this.openRadioButton);
            this.panel2.Controls.Add(this.closeRadioButton);
            this.panel2.Location = new System.Drawing.Point(3, 81);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(434, 72);
            // 
            // anyRadioButton
            // 
            this.anyRadioButton.Checked = true;
            this.anyRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.anyRadioButton.ImageName = "Change_120x55";
            this.anyRadioButton.Location = new System.Drawing.Point(302, 9);
            this.anyRadioButton.Name = "anyRadioButton";
            this.anyRadioButton.Size = new System.Drawing.Size(120, 55);
            this.anyRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.anyRadioButton.TabIndex = 3;
            // 
            // openRadioButton
            // 
            this.openRadioButton.Checked = false;
            this.openRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.openRadioButton.ImageName = "NC_120x55";
            this.openRadioButton.Location = new System.Drawing.Point(156, 9);
            this.openRadioButton.Name = "openRadioButton";
            this.openRadioButton.Size = new System.Drawing.Size(120, 55);
            this.openRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.openRadioButton.TabIndex = 2;
            // 
            // closeRadioButton
            // 
            this.closeRadioButton.Checked = false;
            this.closeRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.closeRadioButton.ImageName = "NO_120x55";
            this.closeRadioButton.Location = new System.Drawing.Point(10, 9);
            this.closeRadioButton.Name = "closeRadioButton";
            this.closeRadioButton.Size = new System.Drawing.Size(120, 55);
            this.closeRadioButton.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.closeRadioButton.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.okButton);
            this.panel3.Controls.Add(this.timeButton);
            this.panel3.Controls.Add(this.onCheckBox);
            this.panel3.Location = new System.Drawing.Point(3, 159);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(434, 72);
            // 
            // okButton
            // 
            this.okButton.Checked = false;
            this.okButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.okButton.ImageName = "Confirm_120x55";
            this.okButton.Location = new System.Drawing.Point(302, 9);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(120, 55);
            this.okButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.okButton.TabIndex = 3;
            // 
            // timeButton
            // 
            this.timeButton.Checked = false;
            this.timeButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.timeButton.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.timeButton.ForeColor = System.Drawing.Color.White;
            this.timeButton.ImageName = "Blank_120x55";
            this.timeButton.Location = new System.Drawing.Point(156, 9);
            this.timeButton.Name = "timeButton";
            this.timeButton.Size = new System.Drawing.Size(120, 55);
            this.timeButton.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.timeButton.TabIndex = 2;
            this.timeButton.Text = "10 ms";
            this.timeButton.Click += new System.EventHandler(this.timeButton_Click);
            // 
            // onCheckBox
            // 
            this.onCheckBox.Checked = true;
            this.onCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.onCheckBox.ImageName = "BI_ON_OFF_120x55";
            this.onCheckBox.Location = new System.Drawing.Point(10, 9);
            this.onCheckBox.Name = "onCheckBox";
            this.onCheckBox.Size = new System.Drawing.Size(120, 55);
            this.onCheckBox.Style = SuperSverker.hmi.ImageButtonStyle.CheckBox;
            this.onCheckBox.TabIndex = 1;
            this.onCheckBox.CheckedChanged += new System.EventHandler(this.onCheckBox_CheckedChanged);
            // 
            // BiConfigPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "BiConfigPanel";
            this.Size = new System.Drawing.Size(440, 240);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;

        public ImageButton voltageRadioButton;
        public ImageButton contactRadioButton;
        ImageButton thresholdButton;
        public ImageButton anyRadioButton;
        public ImageButton openRadioButton;
        public ImageButton closeRadioButton;
        ImageButton timeButton;
        public ImageButton onCheckBox;
        public ImageButton okButton;
    }
}
