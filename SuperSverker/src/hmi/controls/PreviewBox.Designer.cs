namespace SuperSverker.hmi.controls
{
    partial class PreviewBox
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
            this.previewTextBox = new System.Windows.Forms.TextBox();
            this.panelLabel = new System.Windows.Forms.Label();
            this.ClosePreviewButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // previewTextBox
            // 
            this.previewTextBox.Font = new System.Drawing.Font("Times New Roman", 11F);
            this.previewTextBox.Location = new System.Drawing.Point(3, 43);
            this.previewTextBox.Multiline = true;
            this.previewTextBox.Name = "previewTextBox";
            this.previewTextBox.ReadOnly = true;
            this.previewTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.previewTextBox.Size = new System.Drawing.Size(304, 317);
            this.previewTextBox.TabIndex = 78;
            this.previewTextBox.Text = "--";
            // 
            // panelLabel
            // 
            this.panelLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.panelLabel.Font = new System.Drawing.Font("Tahoma", 11F);
            this.panelLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.panelLabel.Location = new System.Drawing.Point(0, 0);
            this.panelLabel.Name = "panelLabel";
            this.panelLabel.Size = new System.Drawing.Size(310, 20);
            this.panelLabel.Text = "PREVIEW LABEL";
            this.panelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ClosePreviewButton
            // 
            this.ClosePreviewButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.ClosePreviewButton.Location = new System.Drawing.Point(79, 377);
            this.ClosePreviewButton.Name = "ClosePreviewButton";
            this.ClosePreviewButton.Size = new System.Drawing.Size(150, 30);
            this.ClosePreviewButton.TabIndex = 82;
            this.ClosePreviewButton.Text = "ClosePreview";
            this.ClosePreviewButton.Click += new System.EventHandler(this.ClosePreviewButton_Click);
            // 
            // PreviewBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ClosePreviewButton);
            this.Controls.Add(this.panelLabel);
            this.Controls.Add(this.previewTextBox);
            this.Name = "PreviewBox";
            this.Size = new System.Drawing.Size(310, 418);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox previewTextBox;
        private System.Windows.Forms.Label panelLabel;
        private System.Windows.Forms.Button ClosePreviewButton;

    }
}
