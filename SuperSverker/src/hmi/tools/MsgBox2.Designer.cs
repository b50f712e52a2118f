namespace SuperSverker.hmi.tools
{
    partial class MsgBox2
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInformation = new System.Windows.Forms.Label();
            this.buttonOK = new SuperSverker.hmi.ImageButton();
            this.buttonCancel = new SuperSverker.hmi.ImageButton();
            this.SuspendLayout();
            // 
            // labelInformation
            // 
            this.labelInformation.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelInformation.Location = new System.Drawing.Point(5, 6);
            this.labelInformation.Name = "labelInformation";
            this.labelInformation.Size = new System.Drawing.Size(375, 100);
            this.labelInformation.Text = "abc";
            this.labelInformation.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonOK
            // 
            this.buttonOK.Checked = false;
            this.buttonOK.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.ImageName = "Confirm_110x50";
            this.buttonOK.Location = new System.Drawing.Point(267, 118);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(110, 50);
            this.buttonOK.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Visible = true;
            this.buttonOK.Click += new System.EventHandler(this.button1_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Checked = false;
            this.buttonCancel.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.buttonCancel.ForeColor = System.Drawing.Color.White;
            this.buttonCancel.ImageName = "Close_110x50";
            this.buttonCancel.Location = new System.Drawing.Point(9, 118);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(110, 50);
            this.buttonCancel.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Visible = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // MsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.ClientSize = new System.Drawing.Size(385, 175);
            this.ControlBox = false;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelInformation);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBox";
            this.Text = "Information";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelInformation;
        private ImageButton buttonOK;
        private ImageButton buttonCancel;
    }
}
