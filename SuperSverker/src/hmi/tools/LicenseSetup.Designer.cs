using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.tools
{
    partial class LicenseSetup
    {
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
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelField1 = new System.Windows.Forms.Label();
            this.labelField2 = new System.Windows.Forms.Label();
            this.textLicense = new System.Windows.Forms.Label();
            this.listBoxOptions = new System.Windows.Forms.ListBox();
            this.confirm_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.imageButtonLicense = new ImageContainer.ImageButton();
            ((System.ComponentModel.ISupportInitialize)(this.imageButtonLicense)).BeginInit();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelHeader.Location = new System.Drawing.Point(48, 2);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(297, 26);
            this.labelHeader.Text = "test file labels";
            // 
            // labelField1
            // 
            this.labelField1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelField1.Location = new System.Drawing.Point(49, 38);
            this.labelField1.Name = "labelField1";
            this.labelField1.Size = new System.Drawing.Size(160, 18);
            this.labelField1.Text = "Field1";
            // 
            // labelField2
            // 
            this.labelField2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelField2.Location = new System.Drawing.Point(50, 97);
            this.labelField2.Name = "labelField2";
            this.labelField2.Size = new System.Drawing.Size(160, 18);
            this.labelField2.Text = "Field2";
            // 
            // textLicense
            // 
            this.textLicense.BackColor = System.Drawing.Color.White;
            this.textLicense.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.textLicense.Location = new System.Drawing.Point(50, 58);
            this.textLicense.Name = "textLicense";
            this.textLicense.Size = new System.Drawing.Size(297, 26);
            this.textLicense.Text = "label1";
            // 
            // listBoxOptions
            // 
            this.listBoxOptions.Enabled = false;
            this.listBoxOptions.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.listBoxOptions.Location = new System.Drawing.Point(50, 118);
            this.listBoxOptions.Name = "listBoxOptions";
            this.listBoxOptions.Size = new System.Drawing.Size(297, 173);
            this.listBoxOptions.TabIndex = 29;
            this.listBoxOptions.TabStop = false;
            // 
            // confirm_110x501
            // 
            this.confirm_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.confirm_110x501.Location = new System.Drawing.Point(303, 317);
            this.confirm_110x501.Name = "confirm_110x501";
            this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
            this.confirm_110x501.TabIndex = 17;
            this.confirm_110x501.TabStop = false;
            this.confirm_110x501.Click += new System.EventHandler(this.confirm_110x501_Click);
            // 
            // imageButtonLicense
            // 
            this.imageButtonLicense.ImageFile = "Open-USB_110x50.bmp";
            this.imageButtonLicense.Location = new System.Drawing.Point(29, 317);
            this.imageButtonLicense.Name = "imageButtonLicense";
            this.imageButtonLicense.Size = new System.Drawing.Size(110, 50);
            this.imageButtonLicense.Click += new System.EventHandler(this.imageButtonLicense_Click);
            // 
            // LicenseSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.imageButtonLicense);
            this.Controls.Add(this.listBoxOptions);
            this.Controls.Add(this.textLicense);
            this.Controls.Add(this.confirm_110x501);
            this.Controls.Add(this.labelField2);
            this.Controls.Add(this.labelField1);
            this.Controls.Add(this.labelHeader);
            this.Name = "LicenseSetup";
            this.Size = new System.Drawing.Size(441, 380);
            ((System.ComponentModel.ISupportInitialize)(this.imageButtonLicense)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        #region Visual Components
        private Label labelHeader;
        private Label labelField1;
        private Label labelField2;
        private controls.buttons.Confirmation.Confirm_110x50 confirm_110x501;
        private Label textLicense;
        private ListBox listBoxOptions;
        private ImageContainer.ImageButton imageButtonLicense;
        #endregion
    }
}
