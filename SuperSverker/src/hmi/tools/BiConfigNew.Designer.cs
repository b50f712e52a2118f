namespace SuperSverker.hmi.tools
{
    partial class BiConfigNew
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
            this.panelBi1 = new System.Windows.Forms.Panel();
            this.panelBi2 = new System.Windows.Forms.Panel();
            this.panelBi3 = new System.Windows.Forms.Panel();
            this.panelBi4 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelBi1
            // 
            this.panelBi1.Location = new System.Drawing.Point(0, 0);
            this.panelBi1.Name = "panelBi1";
            this.panelBi1.Size = new System.Drawing.Size(110, 110);
            // 
            // panelBi2
            // 
            this.panelBi2.Location = new System.Drawing.Point(110, 0);
            this.panelBi2.Name = "panelBi2";
            this.panelBi2.Size = new System.Drawing.Size(110, 110);
            // 
            // panelBi3
            // 
            this.panelBi3.Location = new System.Drawing.Point(220, 0);
            this.panelBi3.Name = "panelBi3";
            this.panelBi3.Size = new System.Drawing.Size(110, 110);
            // 
            // panelBi4
            // 
            this.panelBi4.Location = new System.Drawing.Point(330, 0);
            this.panelBi4.Name = "panelBi4";
            this.panelBi4.Size = new System.Drawing.Size(110, 110);
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(13, 118);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(120, 55);
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(160, 118);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(120, 55);
            // 
            // panel3
            // 
            this.panel3.Location = new System.Drawing.Point(305, 118);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(120, 55);
            // 
            // panel4
            // 
            this.panel4.Location = new System.Drawing.Point(13, 195);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(120, 55);
            // 
            // panel5
            // 
            this.panel5.Location = new System.Drawing.Point(160, 195);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(120, 55);
            // 
            // panel6
            // 
            this.panel6.Location = new System.Drawing.Point(305, 195);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(120, 55);
            // 
            // panel7
            // 
            this.panel7.Location = new System.Drawing.Point(13, 272);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(120, 55);
            // 
            // panel8
            // 
            this.panel8.Location = new System.Drawing.Point(160, 272);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(120, 55);
            // 
            // panel9
            // 
            this.panel9.Location = new System.Drawing.Point(305, 272);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(120, 55);
            // 
            // BiConfigNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.panelBi1);
            this.Controls.Add(this.panelBi2);
            this.Controls.Add(this.panelBi3);
            this.Controls.Add(this.panelBi4);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel9);
            this.Name = "BiConfigNew";
            this.Size = new System.Drawing.Size(440, 340);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Panel panelBi1;
        private System.Windows.Forms.Panel panelBi2;
        private System.Windows.Forms.Panel panelBi3;
        private System.Windows.Forms.Panel panelBi4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel9;
    }
}
