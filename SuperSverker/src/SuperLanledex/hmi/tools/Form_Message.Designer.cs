#pragma warning disable 1591
using SuperSverker.hmi;

namespace SuperLanledex.hmi.tools
{
    partial class Form_Message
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
            panel1 = new System.Windows.Forms.Panel();
            textLabel = new System.Windows.Forms.Label();
            panel3 = new System.Windows.Forms.Panel();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            captionLabel = new System.Windows.Forms.Label();
            panel2 = new System.Windows.Forms.Panel();
            middleButton = new ImageButton();
            rightButton = new ImageButton();
            leftButton = new ImageButton();
            panel1.SuspendLayout();
            panel3.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.White;
            panel1.Controls.Add(textLabel);
            panel1.Controls.Add(panel3);
            panel1.Controls.Add(panel2);
            panel1.Location = new System.Drawing.Point(4, 4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(393, 313);
            // 
            // textLabel
            // 
            textLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            textLabel.Location = new System.Drawing.Point(3, 58);
            textLabel.Name = "textLabel";
            textLabel.Size = new System.Drawing.Size(386, 196);
            textLabel.Text = "text";
            // 
            // panel3
            // 
            panel3.BackColor = System.Drawing.Color.White;
            panel3.Controls.Add(pictureBox1);
            panel3.Controls.Add(captionLabel);
            panel3.Location = new System.Drawing.Point(0, 0);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(393, 55);
            // 
            // pictureBox1
            // 
            pictureBox1.Location = new System.Drawing.Point(3, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(48, 48);
            // 
            // captionLabel
            // 
            captionLabel.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            captionLabel.Location = new System.Drawing.Point(57, 3);
            captionLabel.Name = "captionLabel";
            captionLabel.Size = new System.Drawing.Size(278, 48);
            captionLabel.Text = "caption";
            captionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // panel2
            // 
            panel2.BackColor = System.Drawing.Color.White;
            panel2.Controls.Add(middleButton);
            panel2.Controls.Add(rightButton);
            panel2.Controls.Add(leftButton);
            panel2.Location = new System.Drawing.Point(0, 257);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(393, 56);
            // 
            // middleButton
            // 
            middleButton.Checked = false;
            middleButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            middleButton.ForeColor = System.Drawing.Color.White;
            middleButton.ImageName = "Save_110x50";
            middleButton.Location = new System.Drawing.Point(141, 3);
            middleButton.Name = "middleButton";
            middleButton.Size = new System.Drawing.Size(110, 50);
            middleButton.Style = ImageButtonStyle.PushButton;
            middleButton.TabIndex = 2;
            middleButton.Visible = false;
            middleButton.Click += new System.EventHandler(OK);
            // 
            // rightButton
            // 
            rightButton.Checked = false;
            rightButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            rightButton.ForeColor = System.Drawing.Color.White;
            rightButton.ImageName = "Close_110x50";
            rightButton.Location = new System.Drawing.Point(279, 3);
            rightButton.Name = "rightButton";
            rightButton.Size = new System.Drawing.Size(110, 50);
            rightButton.Style = ImageButtonStyle.PushButton;
            rightButton.TabIndex = 1;
            rightButton.Visible = false;
            rightButton.Click += new System.EventHandler(OK);
            // 
            // leftButton
            // 
            leftButton.Checked = false;
            leftButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
            leftButton.ForeColor = System.Drawing.Color.White;
            leftButton.ImageName = "Confirm_110x50";
            leftButton.Location = new System.Drawing.Point(3, 3);
            leftButton.Name = "leftButton";
            leftButton.Size = new System.Drawing.Size(110, 50);
            leftButton.Style = ImageButtonStyle.PushButton;
            leftButton.TabIndex = 0;
            leftButton.Visible = false;
            leftButton.Click += new System.EventHandler(OK);
            // 
            // Form_Message
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = System.Drawing.Color.Red;
            ClientSize = new System.Drawing.Size(400, 320);
            ControlBox = false;
            Controls.Add(panel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "Form_Message";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "Form_Message";
            TopMost = true;
            panel1.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label textLabel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label captionLabel;
        private ImageButton rightButton;
        private ImageButton leftButton;
        private ImageButton middleButton;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
#pragma warning restore 1591
