/*
 * A tab view for choosing how the generator voltage outputs are connected: normal, series or
 * parallel, plus a U4 DC supply toggle and its AC/DC choice. A GeneratorSetupVoltageConnection
 * object holds the real state. The button handlers change it through that object and then call
 * SetButtonsState, which reads it back and sets each button's selection, enabling and visibility,
 * and the schematic shown in the ImageSelector. Update runs the same refresh. When the connection
 * reports not enabled, only normal mode is offered, and it is locked.
 */
using SuperSverker.hmi.controls;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.tab;
using System.ComponentModel;

namespace SuperSverker.hmi.tools
{
    public class GeneratorSetupConnectionVoltage :TabViewUserControl
    {
        /// <summary>
        /// Caches the last mode read from the connection; it stays NORMAL until SetButtonsState's
        /// enabled branch or a handler reads it.
        /// </summary>
        protected SverkerDLL.GeneratorModeEnum mode = SverkerDLL.GeneratorModeEnum.NORMAL;
        /// <summary>
        /// Declared as GeneratorConnectionSetup but built as GeneratorSetupVoltageConnection in the
        /// constructor.
        /// </summary>
        private GeneratorConnectionSetup m_Connection;

        private ImageSelector m_ImageSelector;
        private System.ComponentModel.IContainer components;

        private SuperSverker.hmi.controls.buttons.DisableSelection.U_normal_120x55 u_normal_120x55;
        private SuperSverker.hmi.controls.buttons.DisableSelection.U_series_120x55 u_series_120x55;
        private SuperSverker.hmi.controls.buttons.DisableSelection.U_parallel_120x55 u_parallel_120x55;

        private System.Windows.Forms.Panel panelImage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private SuperSverker.hmi.controls.buttons.DisableSelection.AC_DC_60x55 AC_DC_60x55;
        private SuperSverker.hmi.controls.buttons.DisableSelection.U4_DC_120x55 u4_DC_120x55;

        public GeneratorSetupConnectionVoltage() 
        {
            InitializeComponent();
            u_normal_120x55.Visible = true;
            u_normal_120x55.Enabled = true;
            u_series_120x55.Visible = true;
            u_series_120x55.Enabled = true;
            u_parallel_120x55.Visible = true;
            u_parallel_120x55.Enabled = true;

            u4_DC_120x55.Visible = true;
            u4_DC_120x55.Enabled = true;
            // The nine names cover three modes times three pictures, and SetActiveImage is called
            // with these exact strings, so a rename must match both here and in SetButtonsState.
            m_ImageSelector = new ImageSelector(new string[] {"Voltage-normal_600x200_AC.bmp",
                                                              "Voltage-normal_600x200_DC.bmp",
                                                              "Voltage-normal-U4_600x200.bmp",
                                                              "Voltage-serial_600x200_AC.bmp",
                                                              "Voltage-serial_600x200_DC.bmp",
                                                              "Voltage-serial-U4_600x200.bmp",
                                                              "Voltage-parallel_600x200_AC.bmp",
                                                              "Voltage-parallel_600x200_DC.bmp",
                                                              "Voltage-parallel-U4_600x200.bmp"});
            this.panelImage.Controls.Add(m_ImageSelector);
            // Must be assigned before SetButtonsState, which queries it at once.
            m_Connection = new GeneratorSetupVoltageConnection();
            SetButtonsState();
        }

        private void SetButtonsState()
        {
            // Reset on every refresh; the AC/DC button is enabled again only where the VG4 supply
            // state is on.
            AC_DC_60x55.Enabled = false;
            // In the not-enabled branch, mode is not read and no image is chosen. Series and
            // parallel are hidden and normal is forced selected but disabled. No refresh sets
            // Visible back to true, so hidden buttons stay hidden for this control's life.
            if (!m_Connection.enabled())
            {
                // Without VG4 the U4 button is cleared, disabled and hidden; the other branch
                // enables it but never restores Visible.
                if (!m_Connection.getVG4Enabled())
                {
                    u4_DC_120x55.Selected = false;
                    u4_DC_120x55.Enabled = false;
                    u4_DC_120x55.Visible = false;
                }
                else
                {
                    u4_DC_120x55.Enabled = true;
                    u4_DC_120x55.Selected = m_Connection.getVG4SupplyState();
                    AC_DC_60x55.Enabled = m_Connection.getVG4SupplyState();
                    // As in the enabled branch below, the AC/DC button shows the inverse of
                    // VG4SupplyTypeAC.
                    AC_DC_60x55.Selected = !m_Connection.VG4SupplyTypeAC;

                }
                u_series_120x55.Enabled = false;
                u_series_120x55.Visible = false;

                u_parallel_120x55.Enabled = false;
                u_parallel_120x55.Visible = false;

                u_normal_120x55.Enabled = false;
                u_normal_120x55.Selected = true;
            }
            else
            {
                mode = m_Connection.getMode();
                if (!m_Connection.getVG4Enabled())
                {
                    u4_DC_120x55.Selected = false;
                    u4_DC_120x55.Enabled = false;
                    u4_DC_120x55.Visible = false;
                }
                else
                {
                    u4_DC_120x55.Enabled = true;
                    u4_DC_120x55.Selected = m_Connection.getVG4SupplyState();
                    AC_DC_60x55.Enabled = m_Connection.getVG4SupplyState();
                    AC_DC_60x55.Selected = !m_Connection.VG4SupplyTypeAC;
                }

                // Example: mode NORMAL, U4 selected and VG4SupplyTypeAC false shows the normal DC
                // picture; with U4 not selected the normal U4 picture is shown whatever the AC
                // flag is.
                if (mode == SverkerDLL.GeneratorModeEnum.NORMAL)
                {
                    if (u4_DC_120x55.Selected)
                    {
                        if (m_Connection.VG4SupplyTypeAC == false)
                            m_ImageSelector.SetActiveImage("Voltage-normal_600x200_DC.bmp");
                        else
                            m_ImageSelector.SetActiveImage("Voltage-normal_600x200_AC.bmp");
                    }
                    else
                        m_ImageSelector.SetActiveImage("Voltage-normal-U4_600x200.bmp");

                    u_normal_120x55.Selected = true;
                    u_series_120x55.Selected = false;
                    u_parallel_120x55.Selected = false;
                }
                else if (mode == SverkerDLL.GeneratorModeEnum.SERIAL) 
                {
                    if (u4_DC_120x55.Selected)
                    {
                        if (m_Connection.VG4SupplyTypeAC == false)
                            m_ImageSelector.SetActiveImage("Voltage-serial_600x200_DC.bmp");
                        else
                            m_ImageSelector.SetActiveImage("Voltage-serial_600x200_AC.bmp");
                    }
                    else
                        m_ImageSelector.SetActiveImage("Voltage-serial-U4_600x200.bmp");
                    u_normal_120x55.Selected = false;
                    u_series_120x55.Selected = true;
                    u_parallel_120x55.Selected = false;
                }
                else //parallell connection
                {
                    if (u4_DC_120x55.Selected)
                    {
                        if (m_Connection.VG4SupplyTypeAC == false)
                            m_ImageSelector.SetActiveImage("Voltage-parallel_600x200_DC.bmp");
                        else
                            m_ImageSelector.SetActiveImage("Voltage-parallel_600x200_AC.bmp");
                    }
                    else
                        m_ImageSelector.SetActiveImage("Voltage-parallel-U4_600x200.bmp");
                    u_normal_120x55.Selected = false;
                    u_series_120x55.Selected = false;
                    u_parallel_120x55.Selected = true;
                }
            }
        }

        /// <summary>
        /// Keeps no state of its own; everything is re-read from the connection.
        /// </summary>
        public override void Update()
        {
            SetButtonsState();
        }

        void u_normal_120x55_button_event(DisableSelectionImageButton sender)
        {
            // Re-reads the mode so that clicking the active mode does nothing, not even a refresh.
            mode = m_Connection.getMode();
            if (mode != SverkerDLL.GeneratorModeEnum.NORMAL)
            {
                m_Connection.normalClick();
                SverkerDLL.Database.DeviceDatabase DeviceFacade = SverkerDLL.Database.DeviceDatabase.Instance;
                // Switching to normal sets the worksheet default angle with argument 1, while
                // series and parallel instead set angle 0 for U1.
                SverkerDLL.WorkSheet.SetDefaultAngle(1);
                SetButtonsState();
            }
        }

        void u_series_120x55_button_event(DisableSelectionImageButton sender)
        {
            mode = m_Connection.getMode();
            if (mode != SverkerDLL.GeneratorModeEnum.SERIAL)
            {

                m_Connection.serialClick();
                // The worksheet angle is set after the connection changes mode, and the refresh
                // comes last so the buttons show the new mode.
                SverkerDLL.WorkSheet.SetAngle(0,"U1");
                SetButtonsState();
            }
        }

        void u_parallel_120x55_button_event(DisableSelectionImageButton sender)
        {
            mode = m_Connection.getMode();
            if (mode != SverkerDLL.GeneratorModeEnum.PARALLEL)
            {
                m_Connection.parallelClick();
                SverkerDLL.WorkSheet.SetAngle(0, "U1");
                SetButtonsState();
            }
        }

        void u4_DC_120x55_button_event(DisableSelectionImageButton sender)
        {
            // dc is the inverse of the current selection, so each click toggles: Selected true
            // gives U4StateChanged(false), and the refresh then shows whatever the connection
            // reports.
            bool dc;
            if (u4_DC_120x55.Selected == true)
                dc = false;
            else
                dc = true;
            
            m_Connection.U4StateChanged(dc);
            SetButtonsState();
        }

        void u4_AC_DC_60x55_button_event(DisableSelectionImageButton sender)
        {
            // ac is the inverse of Selected, and the flag gets its inverse again, so
            // VG4SupplyTypeAC takes the current Selected value. Example: Selected true (the flag
            // was false) sets the flag to true, and the refresh then shows Selected false.
            bool ac;
            if (AC_DC_60x55.Selected == true)
                ac = false;
            else
                ac = true;
            m_Connection.VG4SupplyTypeAC = !ac;
            SetButtonsState();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.u_normal_120x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.U_normal_120x55();
            this.u_series_120x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.U_series_120x55();
            this.u_parallel_120x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.U_parallel_120x55();
            this.panelImage = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.AC_DC_60x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.AC_DC_60x55();
            this.u4_DC_120x55 = new SuperSverker.hmi.controls.buttons.DisableSelection.U4_DC_120x55();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            // 
            // u_normal_120x55
            // 
            this.u_normal_120x55.Location = new System.Drawing.Point(14, 240);
            this.u_normal_120x55.Name = "u_normal_120x55";
            this.u_normal_120x55.Size = new System.Drawing.Size(120, 55);
            this.u_normal_120x55.TabIndex = 0;
            this.u_normal_120x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.u_normal_120x55_button_event);

            // 
            // u_series_120x55
            // 
            this.u_series_120x55.Location = new System.Drawing.Point(147, 240);
            this.u_series_120x55.Name = "u_series_120x55";
            this.u_series_120x55.Size = new System.Drawing.Size(120, 55);
            this.u_series_120x55.TabIndex = 1;
            this.u_series_120x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.u_series_120x55_button_event);

            // 
            // u_parallel_120x55
            // 
            this.u_parallel_120x55.Location = new System.Drawing.Point(281, 240);
            this.u_parallel_120x55.Name = "u_parallel_120x55";
            this.u_parallel_120x55.Size = new System.Drawing.Size(120, 55);
            this.u_parallel_120x55.TabIndex = 2;
            this.u_parallel_120x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.u_parallel_120x55_button_event);

            // 
            // panelImage
            // 
            this.panelImage.Location = new System.Drawing.Point(20, 20);
            this.panelImage.Name = "panelImage";
            this.panelImage.Size = new System.Drawing.Size(600, 200);

            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Location = new System.Drawing.Point(420, 236);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(202, 63);

            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panel1.Controls.Add(this.AC_DC_60x55);
            this.panel1.Controls.Add(this.u4_DC_120x55);
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 61);

            // 
            // AC_DC_60x55
            // 
            this.AC_DC_60x55.Location = new System.Drawing.Point(137, 3);
            this.AC_DC_60x55.Name = "AC_DC_60x55";
            this.AC_DC_60x55.Size = new System.Drawing.Size(60, 55);
            this.AC_DC_60x55.TabIndex = 5;
            this.AC_DC_60x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.u4_AC_DC_60x55_button_event);

            // 
            // u4_DC_120x55
            // 
            this.u4_DC_120x55.Location = new System.Drawing.Point(3, 3);
            this.u4_DC_120x55.Name = "u4_DC_120x55";
            this.u4_DC_120x55.Size = new System.Drawing.Size(120, 55);
            this.u4_DC_120x55.TabIndex = 4;
            this.u4_DC_120x55.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.u4_DC_120x55_button_event);

            // 
            // GeneratorSetupConnectionVoltage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panelImage);
            this.Controls.Add(this.u_parallel_120x55);
            this.Controls.Add(this.u_series_120x55);
            this.Controls.Add(this.u_normal_120x55);
            this.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.Name = "GeneratorSetupConnectionVoltage";
            this.Size = new System.Drawing.Size(640, 305);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
