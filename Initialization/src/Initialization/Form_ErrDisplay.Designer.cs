using System.Windows.Forms;
using System.Drawing;

namespace Initialization
{
    public partial class Form_ErrDisplay : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panelBackground;
        private Panel panelContent;
        private PictureBox pictureBoxError;
        public Label m_TextDisplay;
        public Label m_caption;
        private Button buttonOK;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_ErrDisplay));
            this.panelBackground = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.pictureBoxError = new System.Windows.Forms.PictureBox();
            this.m_TextDisplay = new System.Windows.Forms.Label();
            this.m_caption = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelBackground.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.BackColor = System.Drawing.Color.Red;
            this.panelBackground.Controls.Add(this.panelContent);
            this.panelBackground.Location = new System.Drawing.Point(111, 62);
            this.panelBackground.Name = "panelBackground";
            this.panelBackground.Size = new System.Drawing.Size(400, 323);
            // 
            // panelContent
            // 
            this.panelContent.BackColor = Color.White;
            this.panelContent.Controls.Add(this.buttonOK);
            this.panelContent.Controls.Add(this.pictureBoxError);
            this.panelContent.Controls.Add(this.m_TextDisplay);
            this.panelContent.Controls.Add(this.m_caption);
            this.panelContent.Location = new System.Drawing.Point(3, 3);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(394, 317);
            // 
            // pictureBoxError
            // 
            this.pictureBoxError.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxError.Image")));
            this.pictureBoxError.Location = new System.Drawing.Point(9, 6);
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.Size = new System.Drawing.Size(52, 52);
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
            this.m_caption.Text = "Error message";
            this.m_caption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.buttonOK.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.buttonOK.ForeColor = System.Drawing.Color.White;
            this.buttonOK.Location = new System.Drawing.Point(138, 248);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(110, 55);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // Form_ErrDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.panelBackground);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Form_ErrDisplay";
            this.Text = "Form_CanGenErrDisplay";
            this.TopMost = true;
            this.panelBackground.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
