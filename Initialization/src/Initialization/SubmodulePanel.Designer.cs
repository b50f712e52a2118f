namespace Initialization
{
    partial class SubmodulePanel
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label_title = new System.Windows.Forms.Label();
            this.label_module = new System.Windows.Forms.Label();
            this.label_dip = new System.Windows.Forms.Label();
            this.label_app = new System.Windows.Forms.Label();
            this.label_status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_title
            // 
            this.label_title.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label_title.Location = new System.Drawing.Point(4, 9);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(80, 27);
            this.label_title.Text = "Module: ";
            // 
            // label_module
            // 
            this.label_module.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label_module.Location = new System.Drawing.Point(90, 9);
            this.label_module.Name = "label_module";
            this.label_module.Size = new System.Drawing.Size(36, 27);
            this.label_module.Text = "...";
            this.label_module.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label_dip
            // 
            this.label_dip.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label_dip.Location = new System.Drawing.Point(132, 9);
            this.label_dip.Name = "label_dip";
            this.label_dip.Size = new System.Drawing.Size(32, 27);
            this.label_dip.Text = "...";
            this.label_dip.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label_app
            // 
            this.label_app.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label_app.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label_app.Location = new System.Drawing.Point(170, 9);
            this.label_app.Name = "label_app";
            this.label_app.Size = new System.Drawing.Size(88, 27);
            this.label_app.Text = "APP";
            this.label_app.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label_status
            // 
            this.label_status.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label_status.ForeColor = System.Drawing.Color.FromArgb(0, 96, 0);
            this.label_status.Location = new System.Drawing.Point(264, 9);
            this.label_status.Name = "label_status";
            this.label_status.Size = new System.Drawing.Size(65, 27);
            this.label_status.Text = "OK";
            this.label_status.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SubmodulePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.label_app);
            this.Controls.Add(this.label_dip);
            this.Controls.Add(this.label_module);
            this.Controls.Add(this.label_status);
            this.Controls.Add(this.label_title);
            this.Name = "SubmodulePanel";
            this.Size = new System.Drawing.Size(332, 43);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label_title;
        private System.Windows.Forms.Label label_module;
        private System.Windows.Forms.Label label_dip;
        private System.Windows.Forms.Label label_app;
        private System.Windows.Forms.Label label_status;
    }
}
