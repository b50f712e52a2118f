namespace SuperSverker.hmi.tools
{
    partial class TestManagerView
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
            if (components != null)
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
            this.quickSaveCheckBox = new System.Windows.Forms.CheckBox();
            this.confirm_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.referenceReportControl = new SuperSverker.hmi.controls.ReportPanelControl();
            this.storageReportControl = new SuperSverker.hmi.controls.ReportPanelControl();
            this.StoragePreviewBox = new SuperSverker.hmi.controls.PreviewBox();
            this.ReferencePreviewBox = new SuperSverker.hmi.controls.PreviewBox();
            this.SuspendLayout();
            // 
            // quickSaveCheckBox
            // 
            this.quickSaveCheckBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.quickSaveCheckBox.Location = new System.Drawing.Point(16, 428);
            this.quickSaveCheckBox.Name = "quickSaveCheckBox";
            this.quickSaveCheckBox.Size = new System.Drawing.Size(344, 41);
            this.quickSaveCheckBox.TabIndex = 39;
            this.quickSaveCheckBox.Text = "Quick Save Mode";
            // 
            // confirm_110x501
            // 
            this.confirm_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.confirm_110x501.Location = new System.Drawing.Point(527, 424);
            this.confirm_110x501.Name = "confirm_110x501";
            this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
            this.confirm_110x501.TabIndex = 62;
            this.confirm_110x501.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // referenceReportControl
            // 
            this.referenceReportControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.referenceReportControl.Location = new System.Drawing.Point(330, 0);
            this.referenceReportControl.Name = "referenceReportControl";
            this.referenceReportControl.Size = new System.Drawing.Size(310, 418);
            this.referenceReportControl.TabIndex = 38;
            // 
            // storageReportControl
            // 
            this.storageReportControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.storageReportControl.Location = new System.Drawing.Point(0, 0);
            this.storageReportControl.Name = "storageReportControl";
            this.storageReportControl.Size = new System.Drawing.Size(310, 418);
            this.storageReportControl.TabIndex = 37;
            // 
            // StoragePreviewBox
            // 
            this.StoragePreviewBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.StoragePreviewBox.Location = new System.Drawing.Point(330, 0);
            this.StoragePreviewBox.Name = "StoragePreviewBox";
            this.StoragePreviewBox.Size = new System.Drawing.Size(310, 418);
            this.StoragePreviewBox.TabIndex = 63;
            this.StoragePreviewBox.Visible = false;
            // 
            // ReferencePreviewBox
            // 
            this.ReferencePreviewBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.ReferencePreviewBox.Location = new System.Drawing.Point(0, 0);
            this.ReferencePreviewBox.Name = "ReferencePreviewBox";
            this.ReferencePreviewBox.Size = new System.Drawing.Size(310, 418);
            this.ReferencePreviewBox.TabIndex = 64;
            this.ReferencePreviewBox.Visible = false;
            // 
            // TestManagerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.ReferencePreviewBox);
            this.Controls.Add(this.StoragePreviewBox);
            this.Controls.Add(this.confirm_110x501);
            this.Controls.Add(this.quickSaveCheckBox);
            this.Controls.Add(this.referenceReportControl);
            this.Controls.Add(this.storageReportControl);
            this.Name = "TestManagerView";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);

        }

        #endregion
        private SuperSverker.hmi.controls.ReportPanelControl storageReportControl;
        private SuperSverker.hmi.controls.ReportPanelControl referenceReportControl;
        private System.Windows.Forms.CheckBox quickSaveCheckBox;
        private SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50 confirm_110x501;
        private SuperSverker.hmi.controls.PreviewBox StoragePreviewBox;
        private SuperSverker.hmi.controls.PreviewBox ReferencePreviewBox;
    }


}
