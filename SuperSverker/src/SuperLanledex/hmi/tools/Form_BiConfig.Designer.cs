#region Using

using SuperSverker.hmi.tools;

#endregion

namespace SuperLanledex.hmi.tools
{
    partial class Form_BiConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.biConfigPanel1 = new SuperSverker.hmi.tools.BiConfigPanel();
            this.biConfigPanel4 = new SuperSverker.hmi.tools.BiConfigPanel();
            this.biConfigPanel3 = new SuperSverker.hmi.tools.BiConfigPanel();
            this.biConfigPanel2 = new SuperSverker.hmi.tools.BiConfigPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.imageButton4 = new SuperSverker.hmi.tools.BiButton();
            this.imageButton3 = new SuperSverker.hmi.tools.BiButton();
            this.imageButton2 = new SuperSverker.hmi.tools.BiButton();
            this.imageButton1 = new SuperSverker.hmi.tools.BiButton();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(442, 352);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.biConfigPanel1);
            this.panel1.Controls.Add(this.biConfigPanel4);
            this.panel1.Controls.Add(this.biConfigPanel3);
            this.panel1.Controls.Add(this.biConfigPanel2);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 350);
            // 
            // biConfigPanel1
            // 
            this.biConfigPanel1.Adjustable = true;
            this.biConfigPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.biConfigPanel1.Location = new System.Drawing.Point(0, 110);
            this.biConfigPanel1.Name = "biConfigPanel1";
            this.biConfigPanel1.Size = new System.Drawing.Size(440, 240);
            this.biConfigPanel1.TabIndex = 2;
            // 
            // biConfigPanel4
            // 
            this.biConfigPanel4.Adjustable = false;
            this.biConfigPanel4.Location = new System.Drawing.Point(222, 235);
            this.biConfigPanel4.Name = "biConfigPanel4";
            this.biConfigPanel4.Size = new System.Drawing.Size(199, 116);
            this.biConfigPanel4.TabIndex = 6;
            // 
            // biConfigPanel3
            // 
            this.biConfigPanel3.Adjustable = false;
            this.biConfigPanel3.Location = new System.Drawing.Point(3, 231);
            this.biConfigPanel3.Name = "biConfigPanel3";
            this.biConfigPanel3.Size = new System.Drawing.Size(199, 116);
            this.biConfigPanel3.TabIndex = 5;
            // 
            // biConfigPanel2
            // 
            this.biConfigPanel2.Adjustable = false;
            this.biConfigPanel2.Location = new System.Drawing.Point(222, 110);
            this.biConfigPanel2.Name = "biConfigPanel2";
            this.biConfigPanel2.Size = new System.Drawing.Size(199, 116);
            this.biConfigPanel2.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Controls.Add(this.imageButton4);
            this.panel2.Controls.Add(this.imageButton3);
            this.panel2.Controls.Add(this.imageButton2);
            this.panel2.Controls.Add(this.imageButton1);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(440, 110);
            // 
            // imageButton4
            // 
            this.imageButton4.Checked = false;
            this.imageButton4.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.imageButton4.ImageName = "Config_BI_4_84x86";
            this.imageButton4.Location = new System.Drawing.Point(344, 12);
            this.imageButton4.Name = "imageButton4";
            this.imageButton4.Size = new System.Drawing.Size(84, 86);
            this.imageButton4.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.imageButton4.TabIndex = 10;
            this.imageButton4.CheckedChanged += new System.EventHandler(this.imageButton_CheckedChanged);
            // 
            // imageButton3
            // 
            this.imageButton3.Checked = false;
            this.imageButton3.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.imageButton3.ImageName = "Config_BI_3_84x86";
            this.imageButton3.Location = new System.Drawing.Point(233, 12);
            this.imageButton3.Name = "imageButton3";
            this.imageButton3.Size = new System.Drawing.Size(84, 86);
            this.imageButton3.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.imageButton3.TabIndex = 9;
            this.imageButton3.CheckedChanged += new System.EventHandler(this.imageButton_CheckedChanged);
            // 
            // imageButton2
            // 
            this.imageButton2.Checked = false;
            this.imageButton2.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.imageButton2.ImageName = "Config_BI_2_84x86";
            this.imageButton2.Location = new System.Drawing.Point(123, 12);
            this.imageButton2.Name = "imageButton2";
            this.imageButton2.Size = new System.Drawing.Size(84, 86);
            this.imageButton2.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.imageButton2.TabIndex = 8;
            this.imageButton2.CheckedChanged += new System.EventHandler(this.imageButton_CheckedChanged);
            // 
            // imageButton1
            // 
            this.imageButton1.Checked = true;
            this.imageButton1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.imageButton1.ImageName = "Config_BI_1_84x86";
            this.imageButton1.Location = new System.Drawing.Point(13, 12);
            this.imageButton1.Name = "imageButton1";
            this.imageButton1.Size = new System.Drawing.Size(84, 86);
            this.imageButton1.Style = SuperSverker.hmi.ImageButtonStyle.RadioButton;
            this.imageButton1.TabIndex = 7;
            this.imageButton1.CheckedChanged += new System.EventHandler(this.imageButton_CheckedChanged);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.SystemColors.ControlLight;
            this.label4.Location = new System.Drawing.Point(330, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(110, 110);
            this.label4.Visible = false;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.SystemColors.ControlLight;
            this.label3.Location = new System.Drawing.Point(220, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(110, 110);
            this.label3.Visible = false;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.label2.Location = new System.Drawing.Point(110, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(110, 110);
            this.label2.Visible = false;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 110);
            // 
            // Form_BiConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(442, 352);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_BiConfig";
            this.Text = "Form_BiConfig";
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        public BiConfigPanel biConfigPanel1;
        public BiConfigPanel biConfigPanel4;
        public BiConfigPanel biConfigPanel3;
        public BiConfigPanel biConfigPanel2;
        private System.Windows.Forms.Label label1;
        public BiButton imageButton1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        public BiButton imageButton4;
        public BiButton imageButton3;
        public BiButton imageButton2;
    }
}
