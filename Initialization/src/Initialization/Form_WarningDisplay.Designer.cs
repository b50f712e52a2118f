namespace Initialization
{
    partial class Form_WarningDisplay
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_WarningDisplay));
            this.panelBackground = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.m_TextDisplay = new System.Windows.Forms.Label();
            this.m_caption = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelBackground.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.BackColor = System.Drawing.Color.FromArgb(0, 128, 255);
            this.panelBackground.Controls.Add(this.panelContent);
            this.panelBackground.Location = new System.Drawing.Point(111, 62);
            this.panelBackground.Name = "panelBackground";
            this.panelBackground.Size = new System.Drawing.Size(400, 323);
            // 
            // panelContent
            // 
            this.panelContent.BackColor = System.Drawing.Color.White;
            this.panelContent.Controls.Add(this.pictureBox1);
            this.panelContent.Controls.Add(this.buttonOK);
            this.panelContent.Controls.Add(this.m_TextDisplay);
            this.panelContent.Controls.Add(this.m_caption);
            this.panelContent.Location = new System.Drawing.Point(3, 3);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(394, 317);
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.Color.FromArgb(0, 128, 255);
            this.buttonOK.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.Location = new System.Drawing.Point(143, 259);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(110, 55);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // m_TextDisplay
            // 
            this.m_TextDisplay.BackColor = System.Drawing.Color.White;
            this.m_TextDisplay.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.m_TextDisplay.Location = new System.Drawing.Point(10, 64);
            this.m_TextDisplay.Name = "m_TextDisplay";
            this.m_TextDisplay.Size = new System.Drawing.Size(374, 144);
            this.m_TextDisplay.Text = "label2";
            // 
            // m_caption
            // 
            this.m_caption.BackColor = System.Drawing.Color.White;
            this.m_caption.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.m_caption.ForeColor = System.Drawing.Color.Black;
            this.m_caption.Location = new System.Drawing.Point(67, 16);
            this.m_caption.Name = "m_caption";
            this.m_caption.Size = new System.Drawing.Size(220, 42);
            this.m_caption.Text = "Warning";
            this.m_caption.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(10, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(46, 42);
            // 
            // Form_WarningDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.panelBackground);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Form_WarnDisplay";
            this.Text = "Form_CanGenErrDisplay";
            this.TopMost = true;
            this.panelBackground.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelBackground;
        private System.Windows.Forms.Panel panelContent;
        public System.Windows.Forms.Label m_TextDisplay;
        public System.Windows.Forms.Label m_caption;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
