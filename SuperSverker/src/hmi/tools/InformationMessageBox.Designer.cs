namespace SuperSverker.hmi.tools
{
    partial class InformationMessageBox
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
            this.labelInformation = new System.Windows.Forms.Label();
            this.ButtonOK = new ImageContainer.StateImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonOK)).BeginInit();
            this.SuspendLayout();
            // 
            // labelInformation
            // 
            this.labelInformation.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelInformation.Location = new System.Drawing.Point(26, 15);
            this.labelInformation.Name = "labelInformation";
            this.labelInformation.Size = new System.Drawing.Size(383, 153);
            this.labelInformation.Text = "abc";
            // 
            // ButtonOK
            // 
            this.ButtonOK.CurrentState = 0;
            this.ButtonOK.ImageFile = "Confirm_110x50.bmp";
            this.ButtonOK.Location = new System.Drawing.Point(162, 171);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(110, 50);
            this.ButtonOK.Click += new System.EventHandler(this.button1_Click);
            // 
            // InformationMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.labelInformation);
            this.Name = "InformationMessageBox";
            this.Size = new System.Drawing.Size(435, 228);
            ((System.ComponentModel.ISupportInitialize)(this.ButtonOK)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label labelInformation;
        private ImageContainer.StateImageButton ButtonOK;
    }
}
