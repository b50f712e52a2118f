namespace SuperSverker.hmi.tools
{
    partial class GeneratorSetupConnectionCurrent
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
            this.i_normal_120x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.I_normal_120x55();
            this.i_series_120x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.I_series_120x55();
            this.i_parallel_120x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.I_parallel_120x55();
            this.panelImage = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // i_normal_120x55
            // 
            this.i_normal_120x55.Location = new System.Drawing.Point(32, 240);
            this.i_normal_120x55.Name = "i_normal_120x55";
            this.i_normal_120x55.Size = new System.Drawing.Size(120, 55);
            this.i_normal_120x55.TabIndex = 0;
            this.i_normal_120x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.i_normal_120x55_button_event);
            // 
            // i_series_120x55
            // 
            this.i_series_120x55.Location = new System.Drawing.Point(184, 240);
            this.i_series_120x55.Name = "i_series_120x55";
            this.i_series_120x55.Size = new System.Drawing.Size(120, 55);
            this.i_series_120x55.TabIndex = 1;
            this.i_series_120x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.i_series_120x55_button_event);
            // 
            // i_parallel_120x55
            // 
            this.i_parallel_120x55.Location = new System.Drawing.Point(336, 240);
            this.i_parallel_120x55.Name = "i_parallel_120x55";
            this.i_parallel_120x55.Size = new System.Drawing.Size(120, 55);
            this.i_parallel_120x55.TabIndex = 2;
            this.i_parallel_120x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.i_parallel_120x55_button_event);
            // 
            // panelImage
            // 
            this.panelImage.Location = new System.Drawing.Point(20, 20);
            this.panelImage.Name = "panelImage";
            this.panelImage.Size = new System.Drawing.Size(600, 200);
            // 
            // GeneratorSetupConnectionCurrent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.panelImage);
            this.Controls.Add(this.i_parallel_120x55);
            this.Controls.Add(this.i_series_120x55);
            this.Controls.Add(this.i_normal_120x55);
            this.Name = "GeneratorSetupConnectionCurrent";
            this.Size = new System.Drawing.Size(640, 305);
            this.ResumeLayout(false);
        }
        #endregion

        private controls.buttons.DisableSelection.I_normal_120x55 i_normal_120x55;
        private controls.buttons.DisableSelection.I_series_120x55 i_series_120x55;
        private controls.buttons.DisableSelection.I_parallel_120x55 i_parallel_120x55;
        private System.Windows.Forms.Panel panelImage;

    }
}
