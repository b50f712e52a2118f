namespace SuperSverker.hmi.tools
{
    partial class GeneratorErrorWarningDisplay
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelBackground;
        private System.Windows.Forms.Panel panelContent;
        public System.Windows.Forms.Panel panelText;
        private System.Windows.Forms.PictureBox pictureBoxError;
        private System.Windows.Forms.PictureBox pictureBox1;
        public System.Windows.Forms.Label m_caption;
        public SuperSverker.hmi.ImageButton close_110x50;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_GeneratorErrorWarningDisplay));
            this.panelBackground = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.close_110x50 = new SuperSverker.hmi.ImageButton();
            this.panelText = new System.Windows.Forms.Panel();
            this.pictureBoxError = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_caption = new System.Windows.Forms.Label();
            this.panelBackground.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.panelText.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.BackColor = System.Drawing.Color.Red;
            this.panelBackground.Controls.Add(this.panelContent);
            this.panelBackground.Location = new System.Drawing.Point(115, 25);
            this.panelBackground.Name = "panelBackground";
            this.panelBackground.Size = new System.Drawing.Size(430, 395);
            // 
            // panelContent
            // 
            this.panelContent.BackColor = System.Drawing.Color.White;
            this.panelContent.Controls.Add(this.close_110x50);
            this.panelContent.Controls.Add(this.panelText);
            this.panelContent.Location = new System.Drawing.Point(4, 4);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(422, 387);
            // 
            // close_110x50
            // 
            this.close_110x50.BackColor = System.Drawing.Color.Red;
            this.close_110x50.Checked = false;
            this.close_110x50.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.close_110x50.ForeColor = System.Drawing.Color.White;
            this.close_110x50.ImageName = "Close_110x50";
            this.close_110x50.Location = new System.Drawing.Point(306, 330);
            this.close_110x50.Name = "close_110x50";
            this.close_110x50.Size = new System.Drawing.Size(110, 50);
            this.close_110x50.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.close_110x50.TabIndex = 8;
            this.close_110x50.Click += new System.EventHandler(this.close_110x50_Click);
            // 
            // panelText
            // 
            this.panelText.AutoScroll = true;
            this.panelText.BackColor = System.Drawing.Color.White;
            this.panelText.Controls.Add(this.pictureBoxError);
            this.panelText.Controls.Add(this.pictureBox1);
            this.panelText.Controls.Add(this.m_caption);
            this.panelText.Location = new System.Drawing.Point(0, 3);
            this.panelText.Name = "panelText";
            this.panelText.Size = new System.Drawing.Size(422, 320);
            // 
            // pictureBoxError
            // 
            this.pictureBoxError.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxError.Image")));
            this.pictureBoxError.Location = new System.Drawing.Point(9, 3);
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.Size = new System.Drawing.Size(52, 52);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(9, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(46, 42);
            // 
            // m_caption
            // 
            this.m_caption.BackColor = System.Drawing.Color.White;
            this.m_caption.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.m_caption.ForeColor = System.Drawing.Color.Black;
            this.m_caption.Location = new System.Drawing.Point(67, 10);
            this.m_caption.Name = "m_caption";
            this.m_caption.Size = new System.Drawing.Size(287, 42);
            this.m_caption.Text = "Error message";
            this.m_caption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // GeneratorErrorWarningDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ControlBox = false;
            this.Controls.Add(this.panelBackground);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "Form_GeneratorErrorWarningDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Form_CanGenErrDisplay";
            // Set after Text, which brings a caption: the client keeps this size.
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.TopMost = true;
            this.panelBackground.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.panelText.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
