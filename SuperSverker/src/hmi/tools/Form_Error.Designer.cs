namespace SuperSverker.hmi.tools
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class Form_Error : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label text;
        private System.Windows.Forms.Label caption;

        private ImageButton imageButton1;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Error));
            this.panel1 = new System.Windows.Forms.Panel();
            this.imageButton1 = new SuperSverker.hmi.ImageButton();
            this.text = new System.Windows.Forms.Label();
            this.caption = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.imageButton1);
            this.panel1.Controls.Add(this.text);
            this.panel1.Controls.Add(this.caption);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(394, 314);
            // 
            // imageButton1
            // 
            this.imageButton1.BackColor = System.Drawing.Color.Red;
            this.imageButton1.Checked = false;
            this.imageButton1.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.imageButton1.ForeColor = System.Drawing.Color.White;
            this.imageButton1.ImageName = "Close_110x50";
            this.imageButton1.Location = new System.Drawing.Point(274, 258);
            this.imageButton1.Name = "imageButton1";
            this.imageButton1.Size = new System.Drawing.Size(110, 50);
            this.imageButton1.Style = SuperSverker.hmi.ImageButtonStyle.PushButton;
            this.imageButton1.TabIndex = 4;
            this.imageButton1.Click += new System.EventHandler(this.imageButton1_Click);
            // 
            // text
            // 
            this.text.Font = new System.Drawing.Font("Tahoma", 14F);
            this.text.Location = new System.Drawing.Point(19, 64);
            this.text.Name = "text";
            this.text.Size = new System.Drawing.Size(374, 185);
            this.text.Text = "text";
            // 
            // caption
            // 
            this.caption.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.caption.Location = new System.Drawing.Point(67, 16);
            this.caption.Name = "caption";
            this.caption.Size = new System.Drawing.Size(220, 42);
            this.caption.Text = "caption";
            this.caption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(9, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(52, 52);
            // 
            // Form_Error
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = Color.Red;
            this.ClientSize = new System.Drawing.Size(400, 320);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Form_Error";
            this.Text = "Form_Error";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
