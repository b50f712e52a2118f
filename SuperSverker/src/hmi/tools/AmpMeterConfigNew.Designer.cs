using System;
using System.Windows.Forms;
using System.Drawing;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.tools
{
    public class AmpMeterConfigNew : Form
    {
        #region Variables
        private const string VAM_AC_TYPE_TEXT = "AC";
        private const string VAM_DC_TYPE_TEXT = "DC";
        private const string VAM_RANGE_AUTO  = "AUTO";
        private const string VAM_RANGE_LOW   = "0-1A";

        private AMPMETER_SETUP m_AmpMeterSetup;
        private CanOpenManager m_Canopen;

        private Button m_CurrentType;
        private SelectionImageButton m_AutoCalibration;
        private ConfirmationImageButton m_Calibrate;
        private ConfirmationImageButton m_SaveAndExit;
        private DisableSelectionImageButton m_HoldOnTrip;
        private DisableSelectionImageButton m_HoldOnStop;
        private Button m_LowCurrent;

        private static uint h_vam_can_q = 0;
        private bool app_running;
        #endregion

        #region Constructor
        public AmpMeterConfigNew(bool app_running)
        {
            this.app_running = app_running;
            this.m_Canopen = CanOpenManager.Instance;
            InitializeComponent();

            SetTranslations();

            Setup();
        }

        private void SetTranslations()
        {
            label1.Text = Languages.Translate.T("Type I(A):");
            label2.Text = Languages.Translate.T("Auto calibration:");
            label3.Text = Languages.Translate.T("Calibrate:");
            label4.Text = Languages.Translate.T("Hold on trip:");
            label5.Text = Languages.Translate.T("Hold on stop:");
            label6.Text = Languages.Translate.T("Range:");
        }
        #endregion

        #region Setup
        private void Setup()
        {
            this.m_AmpMeterSetup.Reg2val();
            m_CurrentType = new Button();
            m_CurrentType.Dock = DockStyle.Fill;
            m_CurrentType.BackColor = Color.FromArgb(255, 200, 46);
            m_CurrentType.Font = new Font("Tahoma", 18, FontStyle.Bold);
            m_CurrentType.Click += new EventHandler(m_Type_Click);
            panelCurrentType.Controls.Add(m_CurrentType);

            m_AutoCalibration = new SelectionImageButton(".ON-OFF_120x55.bmp");
            m_AutoCalibration.Dock = DockStyle.Fill;
            m_AutoCalibration.button_event += new SelectionImageButton.SelectionActionEventHandler(m_AutoCalibration_button_event);
            panelAutoCalib.Controls.Add(m_AutoCalibration);
            
            m_Calibrate = new ConfirmationImageButton("Calibrate_120x55.bmp");
            m_Calibrate.Dock = DockStyle.Fill;
            m_Calibrate.button_event += new ConfirmationImageButton.ConfirmationActionEventHandler(m_Calibrate_button_event);
            panelCalib.Controls.Add(m_Calibrate);

            m_HoldOnTrip = new DisableSelectionImageButton("Hold_120x55.bmp");
            m_HoldOnTrip.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(m_HoldOnTrip_button_event);
            panelHoldOnTrip.Controls.Add(m_HoldOnTrip);

            m_HoldOnStop = new DisableSelectionImageButton("Hold_120x55.bmp");
            m_HoldOnStop.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(m_HoldOnStop_button_event);
            panelHoldOnStop.Controls.Add(m_HoldOnStop);

            m_LowCurrent = new Button();
            m_LowCurrent.Dock = DockStyle.Fill;
            m_LowCurrent.BackColor = Color.FromArgb(255, 200, 46);
            m_LowCurrent.Font = new Font("Tahoma", 18, FontStyle.Bold);
            m_LowCurrent.Click += new EventHandler(m_LowCurrent_button_event);
            PanelVamMa.Controls.Add(m_LowCurrent);

            m_SaveAndExit = new ConfirmationImageButton("CONFIRM_64x64.bmp");
            m_SaveAndExit.Dock = DockStyle.Fill;
            m_SaveAndExit.button_event += new ConfirmationImageButton.ConfirmationActionEventHandler(m_SaveAndExit_button_event);
            panelExit.Controls.Add(m_SaveAndExit);


            SetCurrentStateToControls();
        }

        private void SetCurrentStateToControls()
        {
            m_CurrentType.Text = m_AmpMeterSetup.CURRENT_Type == (int)VamTypes.AC ? Languages.Translate.T(VAM_AC_TYPE_TEXT) : Languages.Translate.T(VAM_DC_TYPE_TEXT);

            m_AutoCalibration.Selected = m_AmpMeterSetup.CALIBRATION_Auto_OnOff == 1;

            label4.Visible = m_AmpMeterSetup.hold_enabled;
            panelHoldOnTrip.Visible = m_AmpMeterSetup.hold_enabled;
            m_HoldOnTrip.Selected = m_AmpMeterSetup.trip_hold_active;
            m_HoldOnTrip.Enabled = !this.app_running;

            label5.Visible = m_AmpMeterSetup.hold_enabled;
            panelHoldOnStop.Visible = m_AmpMeterSetup.hold_enabled;
            m_HoldOnStop.Selected = m_AmpMeterSetup.stop_hold_active;
            m_HoldOnStop.Enabled = !this.app_running;

            m_LowCurrent.Text = m_AmpMeterSetup.AMLowCurrent ? "0-1" : VAM_RANGE_AUTO;
        }
        #endregion

        #region Events
        private void m_Type_Click(object sender, EventArgs e)
        {
            this.m_AmpMeterSetup.CURRENT_Type = (this.m_AmpMeterSetup.CURRENT_Type == (int)VamTypes.AC) ? (byte)VamTypes.DC : (byte)VamTypes.AC;
            SetCurrentStateToControls();
        }

        private void m_AutoCalibration_button_event(SelectionImageButton sender)
        {
            this.m_AmpMeterSetup.CALIBRATION_Auto_OnOff = this.m_AmpMeterSetup.CALIBRATION_Auto_OnOff == 1 ? (byte)0 : (byte)1;
            SverkerDLL.CANOpen.CanbusManager.Instance.StartStopVAMAutoCallibrate(2,this.m_AmpMeterSetup.CALIBRATION_Auto_OnOff !=0);
            SetCurrentStateToControls();

        }

        private void m_Calibrate_button_event(ConfirmationImageButton sender)
        {
            m_Canopen.CalibrateBoard("IO", 1);
        }

        private void m_LowCurrent_button_event(object sender, EventArgs e)
        {
            this.m_AmpMeterSetup.AMLowCurrent = !m_AmpMeterSetup.AMLowCurrent;
             SetCurrentStateToControls();

        }

        private void m_SaveAndExit_button_event(ConfirmationImageButton sender)
        {
            if (h_vam_can_q == 0)
            {
                h_vam_can_q = P2pQueue.P2PQ.CreatePdoQ("VamCanRxQ", 256, false);
            }
            P2pQueue.PdoQmsg vam_can_rx_msg=new P2pQueue.PdoQmsg(2); //channel = 2
            if (m_AmpMeterSetup.hold_enabled)
            {
                vam_can_rx_msg.MDL = (uint)(m_AmpMeterSetup.trip_hold_active ||m_AmpMeterSetup.stop_hold_active ? 2 : 0);
            }
            else
            {
                vam_can_rx_msg.MDL = 0;//hold_disabled
            }
            vam_can_rx_msg.MDL |= 1 << 17;//set lo current bit
            
            vam_can_rx_msg.MDH = 0xffffffff; //state_changed_mask
            P2pQueue.P2PQ.WritePdoQAlert(h_vam_can_q, vam_can_rx_msg, 100);
            m_AmpMeterSetup.Save2Reg();
            this.Close();
        }

        private void m_HoldOnTrip_button_event(DisableSelectionImageButton sender)
        {
            this.m_HoldOnTrip.Selected = !m_HoldOnTrip.Selected;
            m_AmpMeterSetup.trip_hold_active = m_HoldOnTrip.Selected;

        }

        private void m_HoldOnStop_button_event(DisableSelectionImageButton sender)
        {
            this.m_HoldOnStop.Selected = !m_HoldOnStop.Selected;
            m_AmpMeterSetup.stop_hold_active = m_HoldOnStop.Selected;
        }

        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_CurrentType != null)
                {
                    m_CurrentType.Click -= m_Type_Click;
                    m_CurrentType.Dispose();
                }

                if (m_AutoCalibration != null)
                {
                    m_AutoCalibration.button_event -= m_AutoCalibration_button_event;
                    m_AutoCalibration.Dispose();
                }

                if (m_Calibrate != null)
                {
                    m_Calibrate.button_event -= m_Calibrate_button_event;
                    m_Calibrate.Dispose();
                }

                if (m_SaveAndExit != null)
                {
                    m_SaveAndExit.button_event -= m_SaveAndExit_button_event;
                    m_SaveAndExit.Dispose();
                }

            }

            components = null;

            m_CurrentType = null;
            m_AutoCalibration = null;
            m_Calibrate = null;
            m_SaveAndExit = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.panelContent = new System.Windows.Forms.Panel();
            this.panelHoldOnStop = new System.Windows.Forms.Panel();
            this.panelHoldOnTrip = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panelExit = new System.Windows.Forms.Panel();
            this.panelCalib = new System.Windows.Forms.Panel();
            this.panelAutoCalib = new System.Windows.Forms.Panel();
            this.panelCurrentType = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.PanelVamMa = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panelContent.Controls.Add(this.label6);
            this.panelContent.Controls.Add(this.PanelVamMa);
            this.panelContent.Controls.Add(this.panelHoldOnStop);
            this.panelContent.Controls.Add(this.panelHoldOnTrip);
            this.panelContent.Controls.Add(this.label5);
            this.panelContent.Controls.Add(this.label4);
            this.panelContent.Controls.Add(this.panelExit);
            this.panelContent.Controls.Add(this.panelCalib);
            this.panelContent.Controls.Add(this.panelAutoCalib);
            this.panelContent.Controls.Add(this.panelCurrentType);
            this.panelContent.Controls.Add(this.label3);
            this.panelContent.Controls.Add(this.label2);
            this.panelContent.Controls.Add(this.label1);
            this.panelContent.Location = new System.Drawing.Point(1, 1);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(438, 400);
            // 
            // panelHoldOnStop
            // 
            this.panelHoldOnStop.Location = new System.Drawing.Point(230, 315);
            this.panelHoldOnStop.Name = "panelHoldOnStop";
            this.panelHoldOnStop.Size = new System.Drawing.Size(120, 55);
            // 
            // panelHoldOnTrip
            // 
            this.panelHoldOnTrip.Location = new System.Drawing.Point(230, 254);
            this.panelHoldOnTrip.Name = "panelHoldOnTrip";
            this.panelHoldOnTrip.Size = new System.Drawing.Size(120, 55);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.label5.Location = new System.Drawing.Point(10, 324);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(220, 35);
            this.label5.Text = "Hold on stop:";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(10, 264);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(220, 35);
            this.label4.Text = "Hold on trip:";
            // 
            // panelExit
            // 
            this.panelExit.Location = new System.Drawing.Point(371, 333);
            this.panelExit.Name = "panelExit";
            this.panelExit.Size = new System.Drawing.Size(64, 64);
            // 
            // panelCalib
            // 
            this.panelCalib.Location = new System.Drawing.Point(230, 193);
            this.panelCalib.Name = "panelCalib";
            this.panelCalib.Size = new System.Drawing.Size(120, 55);
            // 
            // panelAutoCalib
            // 
            this.panelAutoCalib.Location = new System.Drawing.Point(230, 132);
            this.panelAutoCalib.Name = "panelAutoCalib";
            this.panelAutoCalib.Size = new System.Drawing.Size(120, 55);
            // 
            // panelCurrentType
            // 
            this.panelCurrentType.Location = new System.Drawing.Point(230, 10);
            this.panelCurrentType.Name = "panelCurrentType";
            this.panelCurrentType.Size = new System.Drawing.Size(120, 55);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.label3.Location = new System.Drawing.Point(10, 203);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(220, 35);
            this.label3.Text = "Calibrate:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(10, 143);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(220, 35);
            this.label2.Text = "Auto calibration:";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(10, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 35);
            this.label1.Text = "Type I (A):";
            // 
            // PanelVamMa
            // 
            this.PanelVamMa.Location = new System.Drawing.Point(230, 71);
            this.PanelVamMa.Name = "PanelVamMa";
            this.PanelVamMa.Size = new System.Drawing.Size(120, 55);
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.label6.Location = new System.Drawing.Point(10, 82);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(220, 35);
            this.label6.Text = "Range:";
            // 
            // AmpMeterConfigNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AmpMeterConfigNew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "AmpMeterConfigNew";
            // Set after Text, which brings a caption: the client keeps this size.
            this.ClientSize = new System.Drawing.Size(440, 402);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelCurrentType;
        private System.Windows.Forms.Panel panelExit;
        private System.Windows.Forms.Panel panelCalib;
        private System.Windows.Forms.Panel panelAutoCalib;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panelHoldOnTrip;
        private System.Windows.Forms.Panel panelHoldOnStop;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel PanelVamMa;
    }
}
