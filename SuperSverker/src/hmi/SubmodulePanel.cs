/*
 * Shows one fixed-size row of five bold Tahoma labels: a module name, an application version and
 * CRC value, and a BL version and CRC value. Each of the five string properties reads its label's
 * text directly. On write, a property sets the text directly, or, when called off the label's UI
 * thread, passes the value through Invoke using a delegate cached by the constructor. SetRegular
 * and SetBold switch the font style of all five labels together.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi
{
    public class SubmodulePanel : System.Windows.Forms.UserControl
    {

        #region DelegandsOfUIUpdates
        
        private System.Collections.Generic.Dictionary<string, Color> statusColor = new System.Collections.Generic.Dictionary<string, Color>();
        /// <summary>
        /// Each delegate type matches one text setter, so the property setters can hand that setter
        /// to Control.Invoke.
        /// </summary>
        private delegate void UpdateModule(string text);
        private delegate void UpdateAppVersion(string text);
        private delegate void UpdateAppCRC(string text);
        private delegate void UpdateBLVer(string text);
        private delegate void UpdateBLCRC(string text);
        #endregion

        /// <summary>
        /// base.Dispose also disposes the five labels, because they are in this control's Controls
        /// collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the labels out left to right at x = 3, 55, 165, 240 and 350 in a 414 x 25 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_module = new System.Windows.Forms.Label();
            this.label_app_ver = new System.Windows.Forms.Label();
            this.label_app_crc = new System.Windows.Forms.Label();
            this.label_bl_ver = new System.Windows.Forms.Label();
            this.label_bl_crc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_module
            // 
            this.label_module.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label_module.Location = new System.Drawing.Point(3, 1);
            this.label_module.Name = "label_module";
            this.label_module.Size = new System.Drawing.Size(50, 23);
            this.label_module.Text = "Dev";
            // 
            // label_app_ver
            // 
            this.label_app_ver.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label_app_ver.Location = new System.Drawing.Point(55, 1);
            this.label_app_ver.Name = "label_app_ver";
            this.label_app_ver.Size = new System.Drawing.Size(100, 23);
            this.label_app_ver.Text = "AppVer";
            // 
            // label_app_crc
            // 
            this.label_app_crc.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label_app_crc.Location = new System.Drawing.Point(165, 1);
            this.label_app_crc.Name = "label_app_crc";
            this.label_app_crc.Size = new System.Drawing.Size(60, 23);
            this.label_app_crc.Text = "CRC";
            // 
            // label_bl_ver
            // 
            this.label_bl_ver.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label_bl_ver.Location = new System.Drawing.Point(240, 1);
            this.label_bl_ver.Name = "label_bl_ver";
            this.label_bl_ver.Size = new System.Drawing.Size(100, 23);
            this.label_bl_ver.Text = "BLVer";
            // 
            // label_bl_crc
            // 
            this.label_bl_crc.BackColor = System.Drawing.Color.White;
            this.label_bl_crc.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label_bl_crc.Location = new System.Drawing.Point(350, 1);
            this.label_bl_crc.Name = "label_bl_crc";
            this.label_bl_crc.Size = new System.Drawing.Size(60, 23);
            this.label_bl_crc.Text = "CRC";
            // 
            // SubmodulePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Controls.Add(this.label_bl_crc);
            this.Controls.Add(this.label_bl_ver);
            this.Controls.Add(this.label_app_crc);
            this.Controls.Add(this.label_app_ver);
            this.Controls.Add(this.label_module);
            this.Name = "SubmodulePanel";
            this.Size = new System.Drawing.Size(414, 25);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The delegate instances are built once here and kept in fields, so a cross-thread
        /// property write reuses them instead of allocating new ones.
        /// </summary>
        public SubmodulePanel()
        {
            InitializeComponent();
            um = new UpdateModule(UpdateModuleText);
            verApp = new UpdateAppVersion(UpdateAppVerText);
            crcApp = new UpdateAppCRC(UpdateAppCRCText);
            verBL = new UpdateBLVer(UpdateBLVerText);
            crcBL = new UpdateBLCRC(UpdateBLCRCText);
        }

        /// <summary>
        /// Creates one Font and assigns it to all five labels, so each call allocates a new Font.
        /// </summary>
        public void SetRegular()
        {
            System.Drawing.Font regular = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            label_module.Font = regular;
            label_app_ver.Font = regular;
            label_app_crc.Font = regular;
            label_bl_ver.Font = regular;
            label_bl_crc.Font = regular;
        }

        /// <summary>
        /// Same as SetRegular, but with FontStyle.Bold.
        /// </summary>
        public void SetBold()
        {
            System.Drawing.Font regular = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            label_module.Font = regular;
            label_app_ver.Font = regular;
            label_app_crc.Font = regular;
            label_bl_ver.Font = regular;
            label_bl_crc.Font = regular;
        }

        /// <summary>
        /// Invoke runs these targets on the UI thread, and the property setters call Invoke only
        /// when it is needed, so the targets assign Text with no thread check of their own.
        /// </summary>
        private void UpdateModuleText(string text)
        {
            this.label_module.Text = text;
        }
        private void UpdateAppVerText(string text)
        {
            this.label_app_ver.Text = text;
        }
        private void UpdateAppCRCText(string text)
        {
            this.label_app_crc.Text = text;
        }

        private void UpdateBLVerText(string text)
        {
            this.label_bl_ver.Text = text;
        }
        private void UpdateBLCRCText(string text)
        {
            this.label_bl_crc.Text = text;
        }

        public string MODULE
        {
            get { return this.label_module.Text; }
            // Invoke blocks the calling thread until the UI thread has applied the text.
            set
            {
                if (this.label_module.InvokeRequired)
                    Invoke(um, value);
                else this.label_module.Text = value;
            }
        }

        public string APPVERSION
        {
            get { return this.label_app_ver.Text; }
            // Same marshalling rule as MODULE, applied to the application version label.
            set
            {
                if (this.label_app_ver.InvokeRequired)
                    Invoke(verApp, value);
                else this.label_app_ver.Text = value;
            }
        }

        public string APPCRC
        {
            get { return this.label_app_crc.Text; }
            // Same marshalling rule as MODULE, applied to the application CRC label.
            set
            {
                if (this.label_app_crc.InvokeRequired)
                    Invoke(crcApp, value);
                else this.label_app_crc.Text = value;
            }
        }
        public string BLVER
        {
            get { return this.label_bl_ver.Text; }
            // Same marshalling rule as MODULE, applied to the BL version label.
            set
            {
                if (this.label_bl_ver.InvokeRequired)
                    Invoke(verBL, value);
                else this.label_bl_ver.Text = value;
            }
        }
        public string BLCRC
        {
            get { return this.label_bl_crc.Text; }
            // Same marshalling rule as MODULE, applied to the BL CRC label.
            set
            {
                if (this.label_bl_crc.InvokeRequired)
                    Invoke(crcBL, value);
                else this.label_bl_crc.Text = value;
            }
        }

        #region private members
        private System.ComponentModel.IContainer components;
        private Label label_module;
        private Label label_app_ver;
        private Label label_app_crc;
        private Label label_bl_ver;
        private Label label_bl_crc;
        /// <summary>
        /// These cached delegates are created in the constructor, and each is passed to Invoke by
        /// one property setter.
        /// </summary>
        private UpdateModule um;
        private UpdateAppVersion verApp;
        private UpdateAppCRC crcApp;
        private UpdateBLVer verBL;
        private UpdateBLCRC crcBL;
        #endregion
    }
}
