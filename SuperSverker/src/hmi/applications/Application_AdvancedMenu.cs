using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Languages;
using SverkerDLL;

namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Navigation menu shown in place of the active application. Each button hands its choice to
    /// AdvancedMenuAction; an application the licence does not allow is not offered.
    /// </summary>
    public class Application_AdvancedMenu : UserControl
    {
        /// <summary>
        /// The applications, whose choices are also the licence option ids, then the tools.
        /// </summary>
        private static readonly string[] APPLICATIONS = { "MAIN", "PR_F", "RAMP", "SEQR", "CT_M", "IMPE" };
        private static readonly string[,] TOOLS = {
            { "DcOutput", "DC/AC OUTPUT" }, { "ReportManagement", "TEST FILE MANAGEMENT" },
            { "SystemConfig", "SYSTEM SETTINGS" }, { "CalibrationGen", "CALIBRATE GENERATORS" }, { "ConfigUI", "GENERATOR SETUP" },
            { "FlushLog", "FLUSH LOG" }, { "Exit", "EXIT" } };

        private System.ComponentModel.IContainer components = null;
        private Dictionary<string, Button> buttons = new Dictionary<string, Button>();

        public Action<string> AdvancedMenuAction { get; set; }

        /// <summary>
        /// True when a licence file signed for this instrument is installed.
        /// </summary>
        public bool Licenced { get; private set; }

        public Application_AdvancedMenu(IMenuView activeApplication)
        {
            InitializeComponent();

            foreach (string application in APPLICATIONS)
            {
                buttons[application].Enabled = buttons[application].Visible = License.CheckOption(application);
            }

            License license = new License();
            License.ERROR_CODES licenseError = License.ERROR_CODES.CORRUPT_FILE;
            if (license.initialize(License.LocalLicensePath) && license.LicenseFileExists())
            {
                license.GetOptionList_FromLicenseFile(out licenseError);
            }
            Licenced = licenseError == License.ERROR_CODES.FILE_OK;

            // The application the menu was opened from is shown active.
            if (activeApplication != null)
            {
                foreach (KeyValuePair<string, string> application in REG_KEY_NAMES)
                {
                    if (activeApplication.REG_KEY_APP.EndsWith(application.Value))
                    {
                        SetActive(application.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Last part of each application's REG_KEY_APP.
        /// </summary>
        private static readonly Dictionary<string, string> REG_KEY_NAMES = new Dictionary<string, string> {
            { "MAIN", "\\MAIN" }, { "PR_F", "\\PREFAULT" }, { "RAMP", "\\RAMPING" }, { "SEQR", "\\SEQUENCER" },
            { "CT_M", "\\CT_MAGNETIZATION" } };

        /// <summary>
        /// The impedance application opens in a window of its own, so the menu stays and shows it
        /// active.
        /// </summary>
        public void SetImpedanceActive()
        {
            SetActive("IMPE");
        }

        private void SetActive(string name)
        {
            foreach (KeyValuePair<string, Button> item in buttons)
            {
                item.Value.BackColor = item.Key == name ? HMISettings.TRAFFIC_GREEN : HMISettings.TRAFFIC_YELLOW;
            }
        }

        private void menuButton_Click(object sender, EventArgs e)
        {
            if (AdvancedMenuAction != null)
            {
                AdvancedMenuAction((string)((Button)sender).Tag);
            }
        }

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
            this.SuspendLayout();
            // 
            // the buttons: applications in the left column, tools in the two right ones
            // 
            for (int i = 0; i < APPLICATIONS.Length + TOOLS.GetLength(0); i++)
            {
                bool application = i < APPLICATIONS.Length;
                int row = application ? i : (i - APPLICATIONS.Length) % 4;
                int column = application ? 0 : 1 + (i - APPLICATIONS.Length) / 4;
                string name = application ? APPLICATIONS[i] : TOOLS[i - APPLICATIONS.Length, 0];

                Button button = new Button();
                button.BackColor = HMISettings.TRAFFIC_YELLOW;
                button.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
                button.ForeColor = System.Drawing.Color.Black;
                button.Location = new System.Drawing.Point(15 + column * 210, 10 + row * 60);
                button.Name = "button" + name;
                button.Size = new System.Drawing.Size(190, 50);
                button.TabIndex = i;
                button.Tag = name;
                button.Text = Translate.T(application ? License.GetOptionName(name) : TOOLS[i - APPLICATIONS.Length, 1]);
                button.Click += new System.EventHandler(this.menuButton_Click);
                buttons.Add(name, button);
                this.Controls.Add(button);
            }
            // 
            // Application_AdvancedMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = HMISettings.LIGHT_BLUE;
            this.Name = "Application_AdvancedMenu";
            this.Size = new System.Drawing.Size(640, 380);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
