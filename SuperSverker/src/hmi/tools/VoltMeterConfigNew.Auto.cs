/*
 * Voltmeter configuration dialog that lets an operator toggle the AC/DC type, cycle the
 * measurement range, switch auto calibration, start a board calibration and set the hold-on-trip
 * and hold-on-stop flags. Setup loads the stored settings into m_VoltMeterSetup with Reg2val and
 * builds the buttons inside the designer panels. After each change, SetCurrentStateToControls
 * redraws the controls from those settings. Type, range and hold edits stay in memory until the
 * confirm button saves them with Save2Reg, asks the CANopen manager to apply the range, and posts
 * a hold message on a PDO queue before closing. Auto calibration and the Calibrate button act on
 * the hardware at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using P2pQueue;
using SverkerDLL.CANOpen;
using SverkerDLL;
using Languages;

namespace SuperSverker.hmi.tools
{
    public class VoltMeterConfigNew : Form
    {
        #region Fields, Constants

        /// <summary>
        /// The AC and DC texts go through Translate.T before they are shown, while the range texts
        /// below are shown untranslated.
        /// </summary>
        private const string VAM_AC_TYPE_TEXT               = @"AC";
        private const string VAM_DC_TYPE_TEXT               = @"DC";
        private const string VAM_RANGE_AUTO_TEXT            = @"AUTO";
        private const string VAM_RANGE_LOW_TEXT             = @"1-9V";
        private const string VAM_RANGE_MIDDLE_TEXT          = @"9-90V";
        private const string VAM_RANGE_HIGH_TEXT            = @"90-900V";
        private const string VAM_RANGE_LOW_LOW_TEXT         = @"0-1V";

        private IContainer components;
        private Panel panelContent;
        private Label label1;
        private Label label3;
        private Label label2;
        private Panel panelCurrentType;
        private Panel panelExit;
        private Panel panelAutoCalib;
        private Panel panelRange;
        private Panel panelCalib;
        private Label label4;
        private Panel panelHoldOnStop;
        private Panel panelHoldOnTrip;
        private Label label6;
        private Label label5;

        /// <summary>
        /// Working copy of the voltmeter settings: filled by Reg2val in Setup, changed by the event
        /// handlers, and written back only by Save2Reg on confirm.
        /// </summary>
        private  VOLTMETER_SETUP m_VoltMeterSetup;

        private CanOpenManager m_Canopen;
        /// <summary>
        /// Handle of the PDO queue that carries the hold message. It is static, so every dialog
        /// instance shares one queue, and 0 means the queue has not been created yet.
        /// </summary>
        private static uint h_vam_can_q;

        /// <summary>
        /// When true, the hold buttons are shown disabled, so the hold flags cannot be changed
        /// while the application is running.
        /// </summary>
        private bool app_running;

        private Button m_CurrentType;
        private Button m_Range;
        private SelectionImageButton m_AutoCalibration;
        private ConfirmationImageButton m_Calibrate;
        private ConfirmationImageButton m_SaveAndExit;
        private DisableSelectionImageButton m_HoldOnTrip;
        private DisableSelectionImageButton m_HoldOnStop;

        #endregion

        #region Constructors

        public VoltMeterConfigNew(bool app_running)
        {
            this.app_running = app_running;
            this.m_Canopen = CanOpenManager.Instance;
            // InitializeComponent must run first, because SetTranslations writes to its labels and
            // Setup adds buttons into its panels.
            InitializeComponent();
            // To avoid showing configuration under upper panel
            this.TopMost = true;
            this.SetTranslations();
            this.Setup();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Unhooks and disposes the buttons created in Setup; the fields are cleared even when
        /// disposing is false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                if (m_CurrentType != null)
                {
                    m_CurrentType.Click -= m_Type_Click;
                    m_CurrentType.Dispose();
                }
                if (m_Range != null)
                {
                    m_Range.Click -= m_Type_Click;
                    m_Range.Dispose();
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
                    m_SaveAndExit.button_event-= m_SaveAndExit_button_event;
                    m_SaveAndExit.Dispose();
                }
            }

            components = null;
            m_CurrentType = null;
            m_Range = null;
            m_AutoCalibration = null;
            m_Calibrate = null;
            m_SaveAndExit = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out six label rows on the left and the matching button panels at x=230, roughly 65
        /// px apart, with the confirm panel at the bottom right. The panels stay empty until Setup
        /// fills them.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelContent = new Panel();
            this.panelHoldOnStop = new Panel();
            this.panelHoldOnTrip = new Panel();
            this.panelCalib = new Panel();
            this.label4 = new Label();
            this.panelExit = new Panel();
            this.panelAutoCalib = new Panel();
            this.panelRange = new Panel();
            this.panelCurrentType = new Panel();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.BackColor = Color.FromArgb(197, 211, 215);
            this.panelContent.Controls.Add(this.label6);
            this.panelContent.Controls.Add(this.label5);
            this.panelContent.Controls.Add(this.panelHoldOnStop);
            this.panelContent.Controls.Add(this.panelHoldOnTrip);
            this.panelContent.Controls.Add(this.panelCalib);
            this.panelContent.Controls.Add(this.label4);
            this.panelContent.Controls.Add(this.panelExit);
            this.panelContent.Controls.Add(this.panelAutoCalib);
            this.panelContent.Controls.Add(this.panelRange);
            this.panelContent.Controls.Add(this.panelCurrentType);
            this.panelContent.Controls.Add(this.label3);
            this.panelContent.Controls.Add(this.label2);
            this.panelContent.Controls.Add(this.label1);
            this.panelContent.Location = new Point(1, 1);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new Size(449, 399);
            // 
            // panelHoldOnStop
            // 
            this.panelHoldOnStop.Location = new Point(230, 336);
            this.panelHoldOnStop.Name = "panelHoldOnStop";
            this.panelHoldOnStop.Size = new Size(120, 55);
            // 
            // panelHoldOnTrip
            // 
            this.panelHoldOnTrip.Location = new Point(230, 272);
            this.panelHoldOnTrip.Name = "panelHoldOnTrip";
            this.panelHoldOnTrip.Size = new Size(120, 55);
            // 
            // panelCalib
            // 
            this.panelCalib.Location = new Point(230, 207);
            this.panelCalib.Name = "panelCalib";
            this.panelCalib.Size = new Size(120, 55);
            // 
            // label4
            // 
            this.label4.Font = new Font("Tahoma", 18F, FontStyle.Bold);
            this.label4.Location = new Point(10, 219);
            this.label4.Name = "label4";
            this.label4.Size = new Size(220, 35);
            this.label4.Text = "Calibrate:";
            // 
            // panelExit
            // 
            this.panelExit.Location = new Point(378, 327);
            this.panelExit.Name = "panelExit";
            this.panelExit.Size = new Size(64, 64);
            // 
            // panelAutoCalib
            // 
            this.panelAutoCalib.Location = new Point(230, 143);
            this.panelAutoCalib.Name = "panelAutoCalib";
            this.panelAutoCalib.Size = new Size(120, 55);
            // 
            // panelRange
            // 
            this.panelRange.Location = new Point(230, 76);
            this.panelRange.Name = "panelRange";
            this.panelRange.Size = new Size(120, 55);
            // 
            // panelCurrentType
            // 
            this.panelCurrentType.Location = new Point(230, 9);
            this.panelCurrentType.Name = "panelCurrentType";
            this.panelCurrentType.Size = new Size(120, 55);
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 18F, FontStyle.Bold);
            this.label3.Location = new Point(10, 155);
            this.label3.Name = "label3";
            this.label3.Size = new Size(220, 35);
            this.label3.Text = "Auto calibration:";
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 18F, FontStyle.Bold);
            this.label2.Location = new Point(10, 90);
            this.label2.Name = "label2";
            this.label2.Size = new Size(220, 35);
            this.label2.Text = "Range:";
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 18F, FontStyle.Bold);
            this.label1.Location = new Point(10, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(220, 35);
            this.label1.Text = "Type U (V):";
            // 
            // label5
            // 
            this.label5.Font = new Font("Tahoma", 18F, FontStyle.Bold);
            this.label5.Location = new Point(10, 282);
            this.label5.Name = "label5";
            this.label5.Size = new Size(220, 35);
            this.label5.Text = "Hold on trip:";
            // 
            // label6
            // 
            this.label6.Font = new Font("Tahoma", 18F, FontStyle.Bold);
            this.label6.Location = new Point(10, 345);
            this.label6.Name = "label6";
            this.label6.Size = new Size(220, 35);
            this.label6.Text = "Hold on stop:";
            // 
            // VoltMeterConfigNew
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(451, 401);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VoltMeterConfigNew";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "AmpMeterConfigNew";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Translations

        /// <summary>
        /// Replaces the designer label texts with translated ones; the type and range buttons get
        /// their texts in SetCurrentStateToControls instead.
        /// </summary>
        private void SetTranslations()
        {
            this.label1.Text = Translate.T("Type U(V):");
            this.label2.Text = Translate.T("Range:");
            this.label3.Text = Translate.T("Auto calibration:");
            this.label4.Text = Translate.T("Calibrate:");

            this.label5.Text = Translate.T(@"Hold on trip:");
            this.label6.Text = Translate.T(@"Hold on stop:");
        }

        #endregion

        #region Handling

        /// <summary>
        /// This method is for general setup of the dialog and loading of the initial state of the form
        /// </summary>
        private void Setup()
        {
            // The stored settings are loaded before any button is built, because
            // SetCurrentStateToControls at the end of Setup reads them.
            m_VoltMeterSetup.Reg2val();

            // Set initial state of current type button
            m_CurrentType = new Button();
            m_CurrentType.Dock = DockStyle.Fill;
            m_CurrentType.BackColor = Color.FromArgb(255, 200, 46);
            m_CurrentType.Font = new Font("Tahoma", 18, FontStyle.Bold);
            this.m_CurrentType.Click += m_Type_Click;
            this.panelCurrentType.Controls.Add(m_CurrentType);

            // Set initial state of range button
            m_Range = new Button();
            m_Range.Dock = DockStyle.Fill;
            m_Range.BackColor = Color.FromArgb(255, 200, 46);
            m_Range.Font = new Font("Tahoma", 18, FontStyle.Bold);
            this.m_Range.Click += m_Range_Click;
            this.panelRange.Controls.Add(m_Range);

            this.m_AutoCalibration = new SelectionImageButton(@".ON-OFF_120x55.bmp");
            m_AutoCalibration.Dock = DockStyle.Fill;
            m_AutoCalibration.button_event += m_AutoCalibration_button_event;
            this.panelAutoCalib.Controls.Add(m_AutoCalibration);

            this.m_Calibrate = new ConfirmationImageButton("Calibrate_120x55.bmp");
            m_Calibrate.Dock = DockStyle.Fill;
            this.m_Calibrate.button_event += m_Calibrate_button_event;
            this.panelCalib.Controls.Add(m_Calibrate);

            // The hold buttons flip their own Selected state in their handlers rather than being
            // redrawn from the settings.
            this.m_HoldOnTrip = new DisableSelectionImageButton("Hold_120x55.bmp");
            this.m_HoldOnTrip.button_event += m_HoldOnTrip_button_event;
            this.panelHoldOnTrip.Controls.Add(m_HoldOnTrip);

            this.m_HoldOnStop = new DisableSelectionImageButton("Hold_120x55.bmp");
            this.m_HoldOnStop.button_event += m_HoldOnStop_button_event;
            this.panelHoldOnStop.Controls.Add(m_HoldOnStop);

            this.m_SaveAndExit = new ConfirmationImageButton("CONFIRM_64x64.bmp");
            m_SaveAndExit.Dock = DockStyle.Fill;
            this.m_SaveAndExit.button_event += m_SaveAndExit_button_event;
            this.panelExit.Controls.Add(m_SaveAndExit);

            // Gives every button its first text and state from the loaded settings.
            this.SetCurrentStateToControls();
        }

        /// <summary>
        /// This method is for updating texts for controls on this form according to current state
        /// </summary>
        private void SetCurrentStateToControls()
        {
            // Sets value for Current type button
            m_CurrentType.Text = m_VoltMeterSetup.VOLTAGE_Type == (int)VamTypes.AC ? Translate.T(VAM_AC_TYPE_TEXT) : Translate.T(VAM_DC_TYPE_TEXT);

            // Sets value for Range type button
            if (m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.AUTO)
            {
                m_Range.Text = VAM_RANGE_AUTO_TEXT;
            }
            else if (m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.LOW)
            {
                m_Range.Text = VAM_RANGE_LOW_TEXT;
            }
            else if (m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.MIDDLE)
            {
                m_Range.Text = VAM_RANGE_MIDDLE_TEXT;
            }
            else if (m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.HIGH)
            {
                m_Range.Text = VAM_RANGE_HIGH_TEXT;
            }
            else
            {
                // Any range value other than AUTO, LOW, MIDDLE or HIGH lands here and shows 0-1V.
                m_Range.Text = VAM_RANGE_LOW_LOW_TEXT;
            }

            // Sets value for Autocallibrate button
            m_AutoCalibration.Selected = m_VoltMeterSetup.CALIBRATION_Auto_OnOff == 1;

            // With hold_enabled false, both hold rows are hidden. Their flags are still loaded,
            // but on save the hold message is then sent as OFF.
            this.label5.Visible = m_VoltMeterSetup.hold_enabled;
            this.panelHoldOnTrip.Visible = m_VoltMeterSetup.hold_enabled;
            this.m_HoldOnTrip.Selected = m_VoltMeterSetup.trip_hold_active;
            // The hold flags can be changed only while the application is not running.
            this.m_HoldOnTrip.Enabled  = !this.app_running;

            this.label6.Visible = m_VoltMeterSetup.hold_enabled;
            this.panelHoldOnStop.Visible = m_VoltMeterSetup.hold_enabled;
            this.m_HoldOnStop.Selected = m_VoltMeterSetup.stop_hold_active;
            this.m_HoldOnStop.Enabled  = !this.app_running;
        }

        #endregion

        #region Event handlers

        private void m_Type_Click(object sender, EventArgs e)
        {
            // Toggles between AC and DC. Any stored value other than AC becomes AC.
            this.m_VoltMeterSetup.VOLTAGE_Type = this.m_VoltMeterSetup.VOLTAGE_Type == (int)VamTypes.AC ? (byte)VamTypes.DC : (byte)VamTypes.AC;
            this.SetCurrentStateToControls();
        }

        private void m_Range_Click(object sender, EventArgs e)
        {
            // Cycles AUTO, LOW_LOW, LOW, MIDDLE, HIGH and back to AUTO; for example, MIDDLE
            // (9-90V) steps to HIGH (90-900V). A value outside these five leaves the range
            // unchanged, but the display is still refreshed.
            if (this.m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.AUTO)
            {
                this.m_VoltMeterSetup.VOLTAGE_Range = (byte)VamRange.LOW_LOW;
            }
            else if (this.m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.LOW_LOW)
            {
                this.m_VoltMeterSetup.VOLTAGE_Range = (byte)VamRange.LOW;
            }
            else if (this.m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.LOW)
            {
                this.m_VoltMeterSetup.VOLTAGE_Range = (byte)VamRange.MIDDLE;
            }
            else if (this.m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.MIDDLE)
            {
                this.m_VoltMeterSetup.VOLTAGE_Range = (byte)VamRange.HIGH;
            }
            else if (this.m_VoltMeterSetup.VOLTAGE_Range == (int)VamRange.HIGH)
            {
                this.m_VoltMeterSetup.VOLTAGE_Range = (byte)VamRange.AUTO;
            }
            this.SetCurrentStateToControls();
        }

        private void m_AutoCalibration_button_event(SelectionImageButton sender)
        {
            // Any value other than 1 becomes 1, so an unexpected stored value turns auto
            // calibration on.
            this.m_VoltMeterSetup.CALIBRATION_Auto_OnOff = this.m_VoltMeterSetup.CALIBRATION_Auto_OnOff == 1 ? (byte)(0) : (byte)(1);
            // Auto calibration is started or stopped on the bus at once with the new flag,
            // independent of whether the dialog is later confirmed.
            CanbusManager.Instance.StartStopVAMAutoCallibrate((int)VamRelevantEnum.VAM_VAL, this.m_VoltMeterSetup.CALIBRATION_Auto_OnOff != 0);

            this.SetCurrentStateToControls();
        }

        private void m_Calibrate_button_event(ConfirmationImageButton sender)
        {
            // The board calibration is sent right away and does not touch the pending settings.
            this.m_Canopen.CalibrateBoard("IO", 0);
        }

        /// <summary>
        /// Saves current configuration for Voltmeter and closes current dialog
        /// </summary> 
        private void m_SaveAndExit_button_event(ConfirmationImageButton sender)
        {
            // Creates the shared queue once, on the first confirm of any instance.
            if (h_vam_can_q == 0)
            {
                h_vam_can_q = P2PQ.CreatePdoQ("VamCanRxQ", 256, false);
            }

            // The settings are persisted before anything is sent, so they stay saved even if
            // applying the range or queuing the message fails afterwards.
            this.m_VoltMeterSetup.Save2Reg();

            this.m_Canopen.SetVoltMeterRange();

            var msg = new PdoQmsg((byte)PdoQueueMsgTypes.MSG_VOLT_HOLD);

            if (this.m_VoltMeterSetup.hold_enabled)
            {
                // Hold is ON if either trip hold or stop hold is selected. With hold disabled, it
                // is OFF regardless of those flags.
                msg.MDL = (uint)((this.m_VoltMeterSetup.trip_hold_active || this.m_VoltMeterSetup.stop_hold_active) ? P2pQueue.OnOff.ON : P2pQueue.OnOff.OFF);
            }
            else
            {
                msg.MDL = (uint)P2pQueue.OnOff.OFF;
            }
            // Bit 16 marks the payload as valid; for example, an active hold gives (uint)OnOff.ON
            // | 0x00010000, with the range carried separately in MDH.
            msg.MDL |= 0x00010000; // valid
            msg.MDH = this.m_VoltMeterSetup.VOLTAGE_Range;
            P2PQ.WritePdoQAlert(h_vam_can_q, msg, 100);

            // The dialog closes only after the hold message has been written to the queue.
            this.Close();
        }

        private void m_HoldOnTrip_button_event(DisableSelectionImageButton sender)
        {
            // Hold changes go only into the working copy and reach storage and the queue when the
            // dialog is confirmed.
            this.m_HoldOnTrip.Selected = !this.m_HoldOnTrip.Selected;
            this.m_VoltMeterSetup.trip_hold_active = this.m_HoldOnTrip.Selected;
        }

        private void m_HoldOnStop_button_event(DisableSelectionImageButton sender)
        {
            // Same as trip hold: the button state is flipped and mirrored into the working copy.
            this.m_HoldOnStop.Selected = !this.m_HoldOnStop.Selected;
            this.m_VoltMeterSetup.stop_hold_active = this.m_HoldOnStop.Selected;
        }

        #endregion
    }
}
