/*
 * Runs the CT magnetization test screen. It places a magnetization diagram, an I/U result table,
 * user voltage and current limit buttons and an auto/manual toggle around a generator table, and
 * reacts to session messages. The start button moves a CtmBaseState between off and on actions,
 * captures the hardware knob and raises a user-action event; the session confirms, streams
 * MeasurementData and ends with GenerationEnd. In manual mode knob turns go through an AutoTurn
 * helper built with Increase and Decrease, which step the generator by an angle-dependent amount
 * while checking a per-setup V/VA limit curve. In auto mode a background thread runs a ramp-up,
 * measure and ramp-down state machine, sharing AutoState, MeasAtVoltage and
 * CTMeasurements.Instance with the GUI, using updateLock around measurement updates and
 * SyncWithMeasurement to wait for each data message. Initialize must run before any message or
 * knob callback, and Callback_ApplicationShuttDown stops the thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using SuperSverker.hmi.controls;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.controls.buttons;
using Languages;
using SuperSverker.hmi.applications.GuiStates.Action;
using SuperSverker.hmi.applications.GuiStates;
using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;
using Keypad = SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools.CTMagnetization;
using SuperLanledex.hmi.tools;
using CTMagnetization = SuperSverker.hmi.tools.CTMagnetization;
using Enumerations = SuperSverker.hmi.tools.Keypad.Enumerations;
using static Languages.Translate;


namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Screen panel for the CT magnetization application; it serves as the IMenuView and as the
    /// target for the session's GuiMessage overloads.
    /// </summary>
    public class Application_CTMagnetization : BaseApplicationPanel, IMenuView
    {
        // ========= >|< ================================== >|< ==========
        // ========= >|< STATIC DECLARATION VARIABLES     >|< ==========
        // ========= >|< ================================== >|< ==========
        #region Static Declarations

        #region Declarations
        private const string DEVICE = "SOFTWARE\\Sverker900\\APP\\CT_MAGNETIZATION";
        /// <summary>
        /// Settle pause in the auto thread before a point is read, passed as waitTime to
        /// MeasureVoltage; also given to AutoTurn when it is constructed.
        /// </summary>
        private const int MEAS_TIME = 100;
        /// <summary>
        /// Reference angle for GetStepSize: an angle equal to this gives a step of 0.02, and a NaN
        /// angle is replaced by it.
        /// </summary>
        private const double BREAK_ANGLE = 50.0;

        /// <summary>
        /// Handle returned by CaptureKnob when a test starts; it is passed back to CaptureKnob on
        /// stop, on GenerationEnd and on shutdown.
        /// </summary>
        private IntPtr old_knob_hwnd;

        public delegate void ButtonConfirmCallback(bool confirm);
        /// <summary>
        /// Created in Initialize so Callback_ActionButtonConfirmed can re-invoke itself on the UI
        /// thread.
        /// </summary>
        ButtonConfirmCallback bcc;

        public delegate void UpdateDCButtonCallback(double value, string state, string text);
        /// <summary>
        /// Created lazily in Callback_UpdateDCButtonText when a call arrives off the UI thread.
        /// </summary>
        UpdateDCButtonCallback udc;

        /// <summary>
        /// Passed to the generator table and stamped into every user-action and table-update event
        /// this view raises.
        /// </summary>
        string applicationName;
        uint worksheet;

        // TimerPanel
        TripTimePanel tripTimerPanel;

        /// <summary>
        /// OnPaint widens every button in this list to its text width plus 15 pixels.
        /// </summary>
        List<ActionButton> buttonlist = new List<ActionButton>();

        // Handling diffrent application state menus
        GuiStates.CtmBaseState currentState;

        StartTestButton actionButton;
        bool screenEditable = true;
        /// <summary>
        /// Holds the size set in the constructor: the view width by the generator-table panel
        /// height.
        /// </summary>
        Size screenSize;

        // --------- Phasor diagram ------------
        GeneratorTableCTM generatorTable;
        /// <summary>
        /// Curve view that is also told when to show the knee and the X mark depending on test
        /// state and mode.
        /// </summary>
        CTMagnetizationDiagram ctMagnetizationView;

        // ------- CTMagnetization Table ---------
        ListView CTMagnetizationTable;

        
        // ---------------- Enable timer ---------------
        TimerSettings OnTimer;

        /// <summary>
        /// Makes Callback_ApplicationShuttDown run its teardown only once.
        /// </summary>
        bool applicationExtit = false;

        /// <summary>
        /// Knob-turn icon started when a manual test begins; turning the knob clockwise, stopping
        /// the test, GenerationEnd and shutdown all stop it.
        /// </summary>
        CTMagnetization.TimeoutIcon KnobMoveTimeout;


        /// <summary>
        /// Common screen position for the knob-timeout, max-VA and turn-back icons.
        /// </summary>
        Point IconPosition;
        /// <summary>
        /// Tick count of the last accepted action-button press, used to debounce
        /// EventListener_ActionButton.
        /// </summary>
        int PrevTickCounter = Environment.TickCount;

        /// <summary>
        /// Keypad dialog of the limit button being edited; it is set to null again after ShowDialog
        /// returns.
        /// </summary>
        GenericToolsForm<Keypad.KeypadUi> keypad;

        int timingMode_BI = 0;
        /// <summary>
        /// Starts in MANUAL; only the auto/manual toggle button changes it.
        /// </summary>
        Mode MeasureMode = Mode.MANUAL;

        /// <summary>
        /// Indexed by the error code in CreateInfoWarning: entries 0-4 follow the Configs setups in
        /// order, 5 is the generator-setup picture and 6 the magnetized-transformer picture.
        /// </summary>
        String[] Images = new string[] { "CTMVoltageGenerator.bmp", "CTMVoltageGeneratorsParallel4.bmp", "CTMVoltageGeneratorsParalell3.bmp", "CTMVoltageGeneratorsSerial4.bmp", "CTMVoltageGeneratorsSerial3.bmp", "GeneratorSetupSmall", "CTMagnetizedTransformer.bmp" };

        /// <summary>
        /// OK button of the latest warning dialog; clicking it sets the hosting form's
        /// DialogResult, which ends ShowDialog.
        /// </summary>
        ConfirmationImageButton m_Ok;

        /// <summary>
        /// Selects whether the knob drives the voltage (MANUAL) or the background thread does
        /// (AUTO).
        /// </summary>
        private enum Mode
        {
            MANUAL,
            AUTO
        }

        
        /// <summary>
        /// Runs autoMeasProc; started at the end of Initialize and ended by clearing
        /// autoMeasThreadRunning.
        /// </summary>
        private Thread autoMeasThread;
        /// <summary>
        /// Used only through WaitOne with a timeout, as an interruptible pause in the auto thread;
        /// closed when the thread exits.
        /// </summary>
        private AutoResetEvent pacemaker = new AutoResetEvent(false);
        /// <summary>
        /// Signalled after each non-empty MeasurementData is stored and once at shutdown;
        /// WaitForMeasurement blocks on it so the auto thread advances one data message at a time.
        /// </summary>
        private AutoResetEvent SyncWithMeasurement = new AutoResetEvent(false);
        /// <summary>
        /// Loop flag for autoMeasProc and WaitForMeasurement; shutdown clears it.
        /// </summary>
        private bool autoMeasThreadRunning = true;
        /// <summary>
        /// Written from both the GUI thread (start button, toggle, knob, GenerationEnd) and the
        /// auto thread, so a GUI write can change the next branch the thread takes.
        /// </summary>
        private AutoMeasureState AutoState = new AutoMeasureState();
        /// <summary>
        /// OFF idles, RAMP_UP steps the voltage up, MEASURE steps down while recording points, and
        /// DONE ramps to zero and sends the stop message.
        /// </summary>
        private enum AutoMeasureState
        {
            OFF = 0,
            RAMP_UP ,
            MEASURE ,
            DONE,
        }
        /// <summary>
        /// Passed by ref to CTMeasurements.Enough during RAMP_UP and reset to 0 on every OFF pass.
        /// </summary>
        private int angleCount;
        /// <summary>
        /// Counts fine IEEE steps in the current run; each one adds 1/15 to the next fine step.
        /// Reset in OFF.
        /// </summary>
        private int nrOfSamples;
        /// <summary>
        /// Auto-thread voltage setpoint. MeasureIEEE and MeasureIEC get it by ref, so their
        /// parameter of the same name is this field, which RampToVoltage also writes directly.
        /// </summary>
        private double MeasAtVoltage;
        private double LastFineVoltage;
        /// <summary>
        /// Last fine IEEE step; once the angle target is passed it seeds the coarse step and grows
        /// by 1.5 times per coarse step.
        /// </summary>
        private double LastFineStep;
        /// <summary>
        /// Cleared when an Error message with code 5 carries the GENERATOR_SETUP_NOT_OK text; it
        /// then hides and disables the start button.
        /// </summary>
        private bool GeneratorSetupOk = true;

        ///<summary>
        ///Describe setup of CT Magnetization. It is split in the respectively voltage and VA (permissive sum of Voltage and Current).
        ///</summary>
        public enum Configs
        {
            /// <summary>
            /// The numeric values 0-4 match the Error message codes that are stored in SetupState
            /// and also index Images.
            /// </summary>
            SINGLE,
            PARALELL_4,
            PARALELL_3,
            SERIEL_4,
            SERIEL_3,
            ERROR
        }

        /// <summary>
        /// Held as an int and cast to Configs to pick the limit curve; the Error message handler
        /// sets it to codes 0-4.
        /// </summary>
        private int SetupState = (int)Configs.SINGLE;
        /// <summary>
        /// Each curve maps voltage to allowed VA piecewise linearly, and its last point's V is also
        /// the highest ramp voltage for that setup (keypad maximum and RAMP_UP cut-off). For
        /// example, SINGLE at 50 V lies between (0,0) and (66.67,100), giving 100/66.67*50 = 75 VA.
        /// </summary>
        public Dictionary<Configs, VGLimitCurve> maxLimits = new Dictionary<Configs, VGLimitCurve>{
            {
                Configs.SINGLE , new VGLimitCurve(new List<VGPoint>{
                    new VGPoint(0, 0),
                    new VGPoint(66.66667, 100),
                    new VGPoint(100, 100),
                    new VGPoint(300, 125),
                })
            },
            {
                Configs.SERIEL_3 , new VGLimitCurve(new List<VGPoint>{
                    new VGPoint(0, 0),
                    new VGPoint(200, 288),
                    new VGPoint(900, 375),
                })
            },
            {
                Configs.SERIEL_4 , new VGLimitCurve(new List<VGPoint>{
                    new VGPoint(0, 0),
                    new VGPoint(250, 375),
                    new VGPoint(900, 463),
                })
            },
            {
                Configs.PARALELL_3 , new VGLimitCurve(new List<VGPoint>{
                    new VGPoint(0, 0),
                    new VGPoint(66.66667, 250),
                    new VGPoint(100, 250),
                    new VGPoint(300, 125),
                })
            },
            {
                Configs.PARALELL_4 , new VGLimitCurve(new List<VGPoint>{
                    new VGPoint(0, 0),
                    new VGPoint(66.66667, 300),
                    new VGPoint(100, 300),
                    new VGPoint(300, 375.3),
                })
            },
            {
                Configs.ERROR , new VGLimitCurve(new List<VGPoint>{
                    new VGPoint(0, 0),
                    new VGPoint(300, 0),
                })
            },
        };

        /// <summary>
        /// One corner of a limit curve: a voltage and the VA allowed at that voltage.
        /// </summary>
        public class VGPoint
        {
            public double V;
            public double VA;

            public VGPoint(double V, double VA)
            {
                this.V = V;
                this.VA = VA;
            }
        }

        /// <summary>
        /// Piecewise linear V-to-VA limit; the points must be in ascending V for the search in
        /// GetVA to find the right segment.
        /// </summary>
        public class VGLimitCurve
        {
            public List<VGPoint> Curve = new List<VGPoint>();

            public VGLimitCurve(List<VGPoint> Curve)
            {
                this.Curve = Curve;
            }

            /// <summary>
            /// Finds the first point whose V is at or above Voltage and interpolates from the point
            /// before it. A voltage at or below the first point, or above the last, yields 0.
            /// Example for SINGLE at 200 V: segment (100,100)-(300,125), slope 0.125, so 100 +
            /// 0.125*100 = 112.5 VA.
            /// </summary>
            public double GetVA(double Voltage)
            {
                int index = Curve.FindIndex(x => Voltage <= x.V);
                double output = 0;
                // Index 0 (voltage at or below the first point) and -1 (no point reaches the
                // voltage) both fall through with output 0.
                if (index > 0)
                {
                    double dVA = Curve[index].VA - Curve[index - 1].VA;
                    double dV = Curve[index].V - Curve[index - 1].V;
                    double base_VA = Curve[index - 1].VA;
                    output = ((dVA / dV) * (Voltage - Curve[index - 1].V)) + base_VA;
                }
                return output;
            }

            /// <summary>
            /// Current allowed at this voltage, VA divided by V; at Voltage 0 this is 0/0, which is
            /// NaN for doubles.
            /// </summary>
            public double GetI(double Voltage)
            {
                double VA = GetVA(Voltage);
                return VA / Voltage;
            }

            public bool MaxLimitReached(double Voltage, double Current)
            {
                return Current * Voltage > GetVA(Voltage);
            }
        }

        /// <summary>
        /// Last measured voltage at which current stayed within the user current limit; the
        /// current-limit step in the MeasurementData handler falls back to it.
        /// </summary>
        double okVoltage;

        /// <summary>
        /// Serializes CTMeasurements updates between the MeasurementData handler and points added
        /// by the auto thread in MeasureVoltage.
        /// </summary>
        object updateLock = new object();

        /// <summary>
        /// Voltage ceiling recorded when the user current limit was exceeded, 0 meaning none;
        /// passed as a cap to Callback_IncreaseUserKnob and reset when the current limit is
        /// re-entered or the data is cleared.
        /// </summary>
        double userVoltageLimitForCurrent;
        TextImageListButton userCurrentLimitButton;
        TextImageListButton userVoltageLimitButton;
        /// <summary>
        /// Built in Initialize with Increase and Decrease as its callbacks; the knob handlers feed
        /// it +1, -1 or 0.
        /// </summary>
        CTMagnetization.AutoTurn autoTurn;
        /// <summary>
        /// Null while not shown; created on demand in Increase and closed and nulled in Decrease
        /// and on GenerationEnd.
        /// </summary>
        CTMagnetization.InformationIcon turnBackIcon;
        CTMagnetization.InformationIcon maxVAinformationIcon;
        List<double> angleList = new List<double>();
        #endregion
        #endregion

        #region Properties and events
        /// <summary>
        /// Plain accessor for timingMode_BI; nothing else in this class reads the value.
        /// </summary>
        public int TimingMode_BI
        {
            get { return timingMode_BI; }
            set { timingMode_BI = value; }
        }

        /// <summary>
        /// Exposes the application's registry path held in DEVICE.
        /// </summary>
        public string REG_KEY_APP
        {
            get { return DEVICE; }
        }

        public Action<MessageToGui> MessageToGuiAction { get; set; }

        /// <summary>
        /// Invoked without a null check, so it must be set before ApplicationLoaded, knob
        /// callbacks, limit handling or the auto thread's DONE state run.
        /// </summary>
        public Action<MessageToSession> MessageToSessionAction { get; set; }

        /// <summary>
        /// When no handler is attached, start-button presses only go through the debounce and popup
        /// checks.
        /// </summary>
        public event UserActionEventHandler UserActionEvent;

        /// <summary>
        /// Relayed from the generator table; see EventListener_GeneratorSelectedListener.
        /// </summary>
        public event GeneratorSelectedEventHandler GeneratorSelectedEvent;
        #endregion

        #region Member functions

        #region Constructor
        #region Constructor
        /// <summary>
        /// Sets size, icon position and the measure console only; every control and the auto thread
        /// are created later in Initialize.
        /// </summary>
        public Application_CTMagnetization(int viewWidth, int viewHeight, string appName, uint worksheet)
        {
            this.applicationName = appName;
            // Worksheet is fixed at 1, matching the value written into generator-table update
            // args.
            this.worksheet = 1;

            // ------- Timer handlers ---------
            this.SetTimerPanelVisibility(false);
            this.SetButtonsPanelVisibility(false);
            this.EnableVamHold(false);

            // Height comes from the generator-table panel and width from the caller, e.g. 640 wide
            // and a 300-high panel gives 640x300.
            Size tableSize = this.GetPanelSize_GeneratorTable();
            Size viewSize = new Size(viewWidth, tableSize.Height);
            this.Size = this.screenSize = viewSize;

            // One sixth across and one eighth down the view, e.g. a 600x480 view gives (100,60).
            IconPosition = new Point(viewWidth / 6, viewHeight / 8);

            // Created once here and stopped for good (stopThread) only at shutdown.
            KnobMoveTimeout = new CTMagnetization.TimeoutIcon("Knob_turn_clockwise_64x64", 6000, IconPosition);

            #region Measure Console setup

            // VAM HoldPower is disabled while testing system (BinaryInput.Instance.VA_HOLD)
            Application_MeasureView measView = Application_MeasureView.Instance;

            // The VAM button stays disabled while this view is active and is re-enabled in
            // Callback_ApplicationShuttDown.
            measView.VAMButtonEnable = false; // Parent must set HoldPower() to enable button in this view
            measView.SetAC();

            #endregion
        }
        #endregion
        #endregion

        #region Protected Member Functions
        #region OnPaint

        /// <summary>
        /// Builds a modal dialog from three bands sized off this panel: a label in the top fifth,
        /// the picture for errorCode in the middle three fifths and an OK button in the bottom
        /// fifth. The call blocks until OK is pressed. errorCode is clamped to the last image, so 9
        /// shows entry 6.
        /// </summary>
        private void CreateInfoWarning(string infoMessage, int errorCode)
        {
            var img = new ImageSelector(Images);
            img.SetActiveImage(Images[Math.Min(errorCode, Images.Count() - 1)]);
            img.BackColor = HMISettings.LIGHT_BLUE;
            img.Location = new Point((Size.Width - img.Width)/2, 0);

            Panel imgPanel = new Panel();
            imgPanel.Size = new Size(Size.Width,3*Size.Height/5);
            imgPanel.BackColor = HMISettings.LIGHT_BLUE;
            imgPanel.Location = new Point(0, Size.Height/5);
            imgPanel.Controls.Add(img);

            // The using block disposes the composed control once the dialog closes.
            using (UserControl infoForm = new UserControl())
            {
                m_Ok = new ConfirmationImageButton("Confirm_120x55.bmp");
                m_Ok.Dock = DockStyle.Fill;
                // Relies on infoForm being hosted directly by a Form, as GenericToolsForm does
                // below; setting DialogResult closes the modal dialog.
                m_Ok.button_event += (e) => ((Form)infoForm.Parent).DialogResult = DialogResult.OK;

                Panel okPanel = new Panel();
                okPanel.Size = new Size(Size.Width,Size.Height/5);
                okPanel.Dock = DockStyle.Bottom;
                okPanel.BackColor = HMISettings.LIGHT_BLUE;
                okPanel.Controls.Add(m_Ok);
                    
                Label lbl = new Label();
                lbl.Text = infoMessage;
                lbl.Font = HMISettings.font_text_diag;
                Size sz;
                // Measures the text so the label is exactly as tall as the message, including any
                // embedded line breaks.
                using (Graphics imgGraphics = CreateGraphics())
                {
                    sz = imgGraphics.MeasureString(lbl.Text, lbl.Font).ToSize();
                }
                lbl.Size = new Size(Size.Width, sz.Height);
                lbl.TextAlign = ContentAlignment.TopCenter;

                Panel lblPanel = new Panel();
                lblPanel.Size = new Size(Size.Width, Size.Height/5);
                lblPanel.Dock = DockStyle.Top;
                lblPanel.BackColor = HMISettings.LIGHT_BLUE;
                // Puts the message one third of the way down its band.
                lbl.Location = new Point(1, lblPanel.Size.Height/3);
                lblPanel.Controls.Add(lbl);

                infoForm.Size = Size;
                infoForm.BackColor = HMISettings.LIGHT_BLUE;
                infoForm.Controls.Add(lblPanel);
                infoForm.Controls.Add(okPanel);
                infoForm.Controls.Add(imgPanel);

                using (GenericToolsForm<UserControl> infoView = new GenericToolsForm<UserControl>(infoForm))
                {
                    Utilities.CheckSetup_OC();
                    infoView.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Only warns when the generator voltage is above 5 at the time of the call; image 6 is the
        /// magnetized-transformer picture.
        /// </summary>
        public void DisplayMagnetizedTransformerWarning()
        {
            if (generatorTable.GeneratorVoltage > 5)
            {
                CreateInfoWarning(Translate.T("Warning, transformer magnetized. \nSee manual for further instructions how to demagnetize."), 6);
            }
        }

        /// <summary>
        /// Widens each listed button to fit its text in the current font after the base paint.
        /// </summary>
        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );
            foreach (var button in buttonlist)
            {
                var size = e.Graphics.MeasureString(button.Text, button.Font);
                button.Size = new Size((int)size.Width + 15, button.Height);
                button.Refresh();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Stores a flag as MODE_ON or MODE_OFF under a CTMagnetization subkey of the DEVICE path
        /// in HKLM; CreateSubKey creates the key if it is missing.
        /// </summary>
        private void Save2Reg(string name, bool state) 
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sverker900\\APP\\CT_MAGNETIZATION\\CTMagnetization");
            string value = state ? SuperSverker.hmi.HMISettings.MODE_ON : SuperSverker.hmi.HMISettings.MODE_OFF;
            key.SetValue(name, value);
            key.Close();
        }

        /// <summary>
        /// Returns defaultState when either the key or the value is missing, so a fresh system gets
        /// the caller's default.
        /// </summary>
        private string LoadFromReg(string name, string defaultState) 
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sverker900\\APP\\CT_MAGNETIZATION\\CTMagnetization");
            if (key == null)
                return defaultState;
            string state = (string)key.GetValue(name,defaultState);
            key.Close();
            return state;
        }

        #region View creation

        /// <summary>
        /// Order matters: the diagram must exist before CreateButtonTabs calls ShowKnee, the limit
        /// buttons before CreateAutoManualButton reads their height, and the generator table before
        /// Reset and the auto thread. Measurements and both user limits are cleared so each load
        /// starts empty.
        /// </summary>
        public void Initialize()
        {
            CreateOnTimerSettings();
            CreateViewActionButtons();
            CTMeasurements.Instance.Clear();
            CTMeasurements.Instance.UserCurrentLimit = 0;
            CTMeasurements.Instance.UserVoltageLimit = 0;
            CreateCTMagnetizationDiagram();
            CreateCTMagnetizationTable();
            CreateButtonTabs();
            SetStatusOnLoad();
            // Needed before any confirmation arrives off the UI thread.
            this.bcc = new ButtonConfirmCallback(Callback_ActionButtonConfirmed);
            this.button_dcout.Visible = false;
            this.button_binary.Visible = false;
            this.panel_triptime.Visible = false;
            CreateUserLimitButtons();
            CreateAutoManualButton();
            // Shrinks the control-button panel by 26 pixels each time it is called, so it must run
            // only once per load.
            ResizeBaseApplicationPanel();
            generatorTable.Reset();
            // Zeroes the live voltage and current so the first limit and auto checks start from 0.
            SetLiveData(new CTMeasurement(0, 0));
            autoTurn = new CTMagnetization.AutoTurn(Increase, Decrease, MEAS_TIME);
            AutoState = AutoMeasureState.OFF;
            autoMeasThreadRunning = true;
            // The thread starts in OFF and polls roughly once a second until a test is started in
            // AUTO mode.
            autoMeasThread = new Thread(autoMeasProc);
            autoMeasThread.Start();
            this.Refresh();
        }

        private void ResizeBaseApplicationPanel()
        {
            this.panel_ctrlButtons.Size = new Size(this.panel_ctrlButtons.Size.Width, this.panel_ctrlButtons.Size.Height - 26);
        }

        /// <summary>
        /// Toggle placed beside the DC-out button and one limit-button height below y=230, so it
        /// needs userVoltageLimitButton to exist.
        /// </summary>
        private void CreateAutoManualButton()
        {
            SelectionImageButton ToggleAutoManualButton = new SelectionImageButton("AutoManualButton_188x80.bmp");
            ToggleAutoManualButton.Size = new Size(94, 80);
            ToggleAutoManualButton.Location = new Point(443 + button_dcout.Size.Width + 4 + 2, 230 + userVoltageLimitButton.Height + 5 + 2);
            ToggleAutoManualButton.Visible = true;
            ToggleAutoManualButton.button_event += (e) =>
            {
                // Mode may change only with the test off or the auto machine idle. Setting MEASURE
                // makes the thread take its measuring path; with voltage at or below 3 that
                // returns DONE at once, which sets 0 V, sends measure and stop messages and
                // refreshes the table.
                if (currentState.ActiveAction is CtmOffAction || AutoState == AutoMeasureState.OFF)
                {
                    ToggleAutoManualButton.Selected = !ToggleAutoManualButton.Selected;
                    MeasureMode = ToggleAutoManualButton.Selected ? Mode.AUTO : Mode.MANUAL;
                    AutoState = AutoMeasureState.MEASURE;
                }
                // While a test runs in AUTO the knee and X mark are hidden until the run ends.
                if (currentState.ActiveAction is CtmOnAction && MeasureMode == Mode.AUTO)
                {
                    ctMagnetizationView.ShowKnee(false);
                    ctMagnetizationView.ShowXMark = false;
                }
            };
            this.Controls.Add(ToggleAutoManualButton);
            // Child index 0 puts the toggle at the top of the z-order over the base panel's
            // controls.
            this.Controls.SetChildIndex(ToggleAutoManualButton, 0);
        }

        /// <summary>
        /// Creates the two keypad-backed limit buttons; 0 in either limit means no limit and is
        /// shown as dashes.
        /// </summary>
        private void CreateUserLimitButtons()
        {
            var voltageItems = new List<TextImageListButton.TextImageItem>();
            voltageItems.Add(TextImageListButton.CreateItem("Blank_94x38.bmp", Color.White));
            voltageItems.Add(TextImageListButton.CreateItem("Blank_Highlighted_94x38.bmp", Color.Black));
            userVoltageLimitButton = new TextImageListButton(voltageItems);
            userVoltageLimitButton.CommonText = true;
            userVoltageLimitButton.BackColor = Color.FromArgb(0, 114, 207);
            userVoltageLimitButton.ForeColor = SystemColors.ActiveCaptionText;
            userVoltageLimitButton.Size = new Size(94, 38);
            // y = 230 + 38 + 5 + 2 = 275, with the current button one button height plus 4 below
            // it.
            userVoltageLimitButton.Location = new Point(447, 230 + userVoltageLimitButton.Size.Height + 5 + 2);
            userVoltageLimitButton.Visible = true;
            userVoltageLimitButton.SetImage(0);
            userVoltageLimitButton.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            userVoltageLimitButton.Text = "---V";
            userVoltageLimitButton.BringToFront();
            userVoltageLimitButton.Click += (s, e) =>
            {
                BaseProperty property = new PropertyMaxVoltageRms(this, 30);
                // Keypad maximum is the last voltage on the active setup's curve, e.g. 300 for
                // SINGLE and 900 for SERIEL_4.
                property.MAX_VALUE_HIGH = property.MAX_VALUE_LIMIT = maxLimits[(Configs)SetupState].Curve.Last().V;
                keypad = new GenericToolsForm<Keypad.KeypadUi>(new Keypad.KeypadUi(Translate.T("Max ramp voltage"), property.PropType, CTMeasurements.Instance.UserVoltageLimit.ToString()));
                keypad.Child.KeypadConfirmHandler += (sender, args) =>
                {
                    if (args.Function == Enumerations.FunctionEnum.Ok)
                    {
                        // The keypad value is parsed as a double; entering 0 turns the voltage
                        // limit off and shows ---V.
                        CTMeasurements.Instance.UserVoltageLimit = double.Parse(args.KeypadValue);
                        userVoltageLimitButton.SetImage(0);
                        userVoltageLimitButton.Text = CTMeasurements.Instance.UserVoltageLimit == 0 ? "---V" : CTMeasurements.Instance.UserVoltageLimit.ToString() + "V";
                    }
                };
                keypad.ShowDialog();
                // Nulled after the modal keypad closes.
                keypad = null;
            };

            var currentItems = new List<TextImageListButton.TextImageItem>();
            currentItems.Add(TextImageListButton.CreateItem("Blank_94x38.bmp", Color.White));
            currentItems.Add(TextImageListButton.CreateItem("Blank_Highlighted_94x38.bmp", Color.Black));
            userCurrentLimitButton = new TextImageListButton(currentItems);
            userCurrentLimitButton.CommonText = true;
            userCurrentLimitButton.BackColor = Color.FromArgb(0, 114, 207);
            userCurrentLimitButton.ForeColor = SystemColors.ActiveCaptionText;
            userCurrentLimitButton.Size = new Size(94, 38);
            userCurrentLimitButton.Location = new Point(447, userVoltageLimitButton.Location.Y + (userVoltageLimitButton.Height + 4));
            userCurrentLimitButton.Visible = true;
            userCurrentLimitButton.SetImage(0);
            userCurrentLimitButton.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            userCurrentLimitButton.Text = "---A";
            userCurrentLimitButton.BringToFront();
            userCurrentLimitButton.Click += (s, e) =>
            {
                BaseProperty property = new PropertyCurrentRms(this, 4);
                // The current limit accepts at most 4.
                property.MAX_VALUE_HIGH = property.MAX_VALUE_LIMIT = 4;
                keypad = new GenericToolsForm<Keypad.KeypadUi>(new Keypad.KeypadUi(Translate.T("Test current limit"), property.PropType, CTMeasurements.Instance.UserCurrentLimit.ToString()));
                keypad.Child.KeypadConfirmHandler += (sender, args) =>
                {
                    if (args.Function == Enumerations.FunctionEnum.Ok)
                    {
                        CTMeasurements.Instance.UserCurrentLimit = double.Parse(args.KeypadValue);
                        userCurrentLimitButton.SetImage(0);
                        userCurrentLimitButton.Text = CTMeasurements.Instance.UserCurrentLimit == 0 ? "---A" : CTMeasurements.Instance.UserCurrentLimit.ToString() + "A";
                        // A new current limit drops the old trip voltage so the ceiling is found
                        // again from the next readings.
                        userVoltageLimitForCurrent = 0;
                    }
                };
                keypad.ShowDialog();
                keypad = null;
            };

            // Starts with no current-limit ceiling.
            userVoltageLimitForCurrent = 0;
            this.Controls.Add(userVoltageLimitButton);
            this.Controls.Add(userCurrentLimitButton);
            this.Controls.SetChildIndex(userVoltageLimitButton, 0);
            this.Controls.SetChildIndex(userCurrentLimitButton, 0);
        }

        private void CreateButtonTabs()
        {
            // Registry flags pick the knee rule in priority order: IEEE on gives IEEE45, otherwise
            // IEEE_30 on gives IEEE30, otherwise IEC, whose default is on, so a missing key yields
            // IEC.
            CTMeasurements.Instance.KneeType = LoadFromReg("IEEE", HMISettings.MODE_OFF) == HMISettings.MODE_ON ? CTMeasurements.CTMKneeType.IEEE45
                                            : LoadFromReg("IEEE_30", HMISettings.MODE_OFF) == HMISettings.MODE_ON ? CTMeasurements.CTMKneeType.IEEE30
                                            : LoadFromReg("IEC"  , HMISettings.MODE_ON)  == HMISettings.MODE_ON ? CTMeasurements.CTMKneeType.IEC
                                            : default(CTMeasurements.CTMKneeType);
            ctMagnetizationView.ShowKnee(true);
            // The generator table is created here, so every later use of generatorTable depends on
            // this call having run.
            generatorTable = new GeneratorTableCTM(this, applicationName, worksheet);
            generatorTable.TableUpdateListener += EventListener_GeneratorTableChanged;
            generatorTable.GeneratorSelectedListener += EventListener_GeneratorSelectedListener;
        }

        void CreateViewActionButtons()
        {
            // Create onAction button
            this.actionButton = new StartTestButton();
            this.actionButton.Font = HMISettings.font_text_table;
            this.actionButton.button_event += EventListener_ActionButton;
            this.AddActionControl(actionButton);
        }
        
        /// <summary>
        /// The list fills the phasor-diagram slot; the two columns each take about half the diagram
        /// panel width.
        /// </summary>
        void CreateCTMagnetizationTable() // ListView
        {
            Size tablePanelSize = GetPanelSize_Diagram();
            this.CTMagnetizationTable = new ListView();
            this.CTMagnetizationTable.Dock = DockStyle.Fill;
            this.CTMagnetizationTable.BackColor = HMISettings.WINDOW_GREY;
            this.CTMagnetizationTable.Font = HMISettings.font_text_table;
            this.AddPhasorDiagram(this.CTMagnetizationTable);
            this.CTMagnetizationTable.SelectedIndexChanged += CTMagnetizationTable_SelectedIndexChanged;

            this.CTMagnetizationTable.View = View.Details;
            this.CTMagnetizationTable.Columns.Add("I [A]", (int)(tablePanelSize.Width / 2.1) , HorizontalAlignment.Left);
            this.CTMagnetizationTable.Columns.Add("U [V]", tablePanelSize.Width / 2, HorizontalAlignment.Left);
            this.CTMagnetizationTable.FullRowSelect = true;
            this.CTMagnetizationTable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        }

        /// <summary>
        /// Rows are inserted at the top in PopulateCTMeasurementsTable, so row r is curve point
        /// Count-1-r; with 5 rows, row 0 selects point 4.
        /// </summary>
        private void CTMagnetizationTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CTMagnetizationTable.SelectedIndices.Count > 0)
            {
                ctMagnetizationView.SelectPoint(CTMagnetizationTable.Items.Count - 1 - CTMagnetizationTable.SelectedIndices[0]);
            }
        }

        /// <summary>
        /// The curve diagram fills the slot the base panel reserves for the generator table.
        /// </summary>
        void CreateCTMagnetizationDiagram()
        {
            Size tablePanelSize = GetPanelSize_GeneratorTable();
            this.ctMagnetizationView = new CTMagnetizationDiagram(tablePanelSize, false, this);
            this.ctMagnetizationView.Dock = DockStyle.Fill;

            this.AddGeneratorTable(ctMagnetizationView);
        }

        void CreateOnTimerSettings()
        {
            // Save panel sizes
            this.GetPanelSize_TimerValues();
        }

        /// <summary>
        /// Set View to main menu
        /// </summary>
        void SetStatusOnLoad()
        {
            this.buttonFocusColor = Color.Red;
            this.buttonIdleColor = SystemColors.Control;
            // Every load starts from the prefault state with the start button focused.
            this.currentState = new GuiStates.CtmPrefaultState();
            this.actionButton.SetFocus(true);
        }

        /// <summary>
        /// Tells the session which application was loaded, with the fixed viewer name PREFAULT also
        /// used in action events.
        /// </summary>
        public void ApplicationLoaded()
        {
            string generatorViewer = "PREFAULT";
            MessageToSessionAction(new SuperSverker.Messages.ToSession.ApplicationLoaded(applicationName, generatorViewer));
        }

        public void RegisterListener_SystemConfigButtons(EventHandler listener)
        {
            // Both open and save clicks go to the same caller-supplied handler.
            this.button_open.Click += new EventHandler(listener);
            this.button_save.Click += new EventHandler(listener);
        }
        #endregion

        #region Callbacks, Eventlisteners
        /// <summary>
        /// Callback function for TableUpdate from TestData table
        /// </summary>
        /// <param name="sender"> Tabledata object </param>
        /// <param name="args"> Arguments specific for this call </param>
        private void EventListener_GeneratorTableChanged(object sender, GeneratorUpdateEventArgs args)
        {
            // Stamps each table update with this application and worksheet 1 before it travels on.
            args.ApplicationName = applicationName;
            args.Worksheet = 1;
        }

        /// <summary>
        /// Returns true only when a subscriber exists and reports the selection as handled.
        /// </summary>
        private bool EventListener_GeneratorSelectedListener(object sender, GeneratorSelectedEventArgs args)
        {
            if (GeneratorSelectedEvent != null && GeneratorSelectedEvent(this, args))
            {
                return true;
            }
            return false;
        }

        private void EventListener_ActionButton(object sender, UserActionEventArgs args)
        {
            // Debounces presses by Environment.TickCount; only accepted presses move
            // PrevTickCounter, so a burst is measured from its first accepted press.
            int tickCount = Environment.TickCount;
            int elapsed = tickCount - PrevTickCounter;
            StartTestButton button = (StartTestButton)sender;
            if (elapsed < HMISettings.MIN_TICK_ACTION_EVENT)
            {
                button.Enabled = true;
                return;
            }
            PrevTickCounter = tickCount;
            // Starting is refused while any popup window is open; stopping is always allowed.
            if (button.TestState == StartTestButtonState.Off && NrPopUpWnds.Instance.GetNrPopUpWnds() != 0)
            {
                button.Enabled = true;
                return;
            }
            if (UserActionEvent != null)
            {
                // Starting is refused while SetupState is ERROR.
                if (currentState.ActiveAction is CtmOffAction && SetupState == (int)Configs.ERROR)
                {
                    return;
                }
                // After SetNextAction the state holds the new action, so the checks below describe
                // what the press is switching to; shared buttons are editable only when it is off.
                currentState.SetNextAction();
                SetSharedButtonEditable(currentState.ActiveAction is CtmOffAction);
                if (currentState.ActiveAction is CtmOnAction)
                {
                    button.TestState = StartTestButtonState.On;
                    // Takes the hardware knob for this window and keeps the previous handle to
                    // give back on stop.
                    old_knob_hwnd = Halloween.SShw.CaptureKnob(this.Handle);
                    userVoltageLimitButton.SetImage(0);
                    userCurrentLimitButton.SetImage(0);
                    // AUTO hands the voltage to the thread via RAMP_UP and hides knee and X mark;
                    // MANUAL keeps the thread OFF and starts the knob-turn hint.
                    if (MeasureMode == Mode.AUTO)
                    {
                        AutoState = AutoMeasureState.RAMP_UP;
                        ctMagnetizationView.ShowKnee(false);
                        ctMagnetizationView.ShowXMark = false;
                    }
                    else
                    {
                        AutoState = AutoMeasureState.OFF;
                        ctMagnetizationView.ShowKnee(true);
                        ctMagnetizationView.ShowXMark = true;
                        KnobMoveTimeout.Start();
                    }
                }
                else
                {
                    button.TestState = StartTestButtonState.Off;
                    AutoState = AutoMeasureState.OFF;
                    KnobMoveTimeout.Stop();
                    Halloween.SShw.CaptureKnob(old_knob_hwnd);
                }
                // The session is asked to confirm the action; the blocker stays up until
                // Callback_ActionButtonConfirmed closes it.
                args.ApplicationName = applicationName;
                args.GeneratorViewer = "PREFAULT";
                args.TimerValues = null;
                args.Type = currentState.ActiveAction.ToString();
                args.ActionType = "";
                args.ActionState = currentState.STATE;
                args.ConfirmAction = true;
                UserActionEvent(this, args);
                GuiBlocker.ShowBlocker();
            }
        }

        /// <summary>
        /// Callback function from user pressing actionbutton to enable and disable signal generation.
        /// </summary>
        /// <param name="confirmed">If true confirmed</param>
        public void Callback_ActionButtonConfirmed(bool confirmed)
        {
            // CloseBlocker runs before the thread check, so an off-thread call closes it and then
            // again when re-invoked on the UI thread.
            GuiBlocker.CloseBlocker();
            if (this.actionButton.InvokeRequired)
            {
                this.Invoke(this.bcc, new object[] { confirmed });
            }
            else
            {
                if (confirmed)
                {
                    // currentState already holds the action chosen when the button was pressed, so
                    // Off here means the test was just stopped.
                    if (currentState.ActiveAction is CtmOffAction)
                    {
                        // turn off gen., refresh table with final values
                        generatorTable.RefreshTable();
                    }
                    else
                    {
                        // turn on gen.
                        generatorTable.OnOutputGenerationActive();
                    }
                }
            }
        }

        /// <summary>
        /// Notification from session for the finish of test
        /// </summary>
        /// <param name="message">Notification</param>
        public override void GuiMessage(GenerationEnd message)
        {

            // Generator has stopped. Report measurement result
            DisplayMagnetizedTransformerWarning();
            
            // Runs after any magnetized warning has been dismissed, because CreateInfoWarning
            // blocks in ShowDialog; then icons close, the thread idles, the knob is released and
            // the screen returns to its start state.
            if (maxVAinformationIcon != null) { maxVAinformationIcon.Close();  maxVAinformationIcon = null; }
            if (turnBackIcon != null) { turnBackIcon.Close(); turnBackIcon = null; }
            AutoState = AutoMeasureState.OFF;
            KnobMoveTimeout.Stop();
            Halloween.SShw.CaptureKnob(old_knob_hwnd);
            this.currentState.SetStartAction();
            this.actionButton.TestState = StartTestButtonState.Off;
            this.ctMagnetizationView.ShowKnee(true);
            SetSharedButtonEditable(true);
        }

        /// <summary>
        /// Notification from session of transition between standby and device running state
        /// </summary>
        /// <param name="message"></param>
        public override void GuiMessage(SystemStateChange message)
        {
            // Only forwards to the base panel.
            base.GuiMessage(message);
        }

        /// <summary>
        /// Refills the table and limit labels from the recalled measurement set and marks it
        /// RECALLED before redrawing the curve.
        /// </summary>
        public override void GuiMessage(ApplicationRecalled message)
        {
            CTMeasurements.Instance.TestName = message.TestName;
            PopulateCTMeasurementsTable();
            userVoltageLimitButton.Text = CTMeasurements.Instance.UserVoltageLimit == 0 ? "---V" : CTMeasurements.Instance.UserVoltageLimit.ToString() + "V";
            userCurrentLimitButton.Text = CTMeasurements.Instance.UserCurrentLimit == 0 ? "---A" : CTMeasurements.Instance.UserCurrentLimit.ToString() + "A";
            CTMeasurements.Instance.State = CTMeasurements.CTMState.RECALLED;
            ctMagnetizationView.CustomRefresh();
        }

        /// <summary>
        /// Clears stored points, the table, live values and the current-limit ceiling, then resets
        /// the generator table.
        /// </summary>
        public override void GuiMessage(ClearMeasurementData message)
        {
            CTMeasurements.Instance.Clear();
            CTMagnetizationTable.Items.Clear();
            SetLiveData(new CTMeasurement(0, 0));
            userVoltageLimitForCurrent = 0;
            generatorTable.Reset();
        }

        /// <summary>
        /// Codes 0-4 choose a test setup and show how to wire it; 5 reports a setup or circuit
        /// error; 6 is the magnetized-transformer warning. Other codes are ignored.
        /// </summary>
        public override void GuiMessage(Error message)
        {
            switch (message.Data)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    // The stored code picks the limit curve used by Increase, the keypad maximum
                    // and RAMP_UP.
                    SetupState = message.Data;
                    CreateInfoWarning(Translate.T("Establish test setup as shown."), message.Data);
                    break;
                case 5:
                    // Only this exact text clears the flag; any other code 5 message makes it true
                    // again and re-shows the start button.
                    GeneratorSetupOk = message.ErrorMessage != "GENERATOR_SETUP_NOT_OK";
                    actionButton.Enabled = GeneratorSetupOk;
                    actionButton.Visible = GeneratorSetupOk;
                    CreateInfoWarning(Translate.T("An error detected!") + "\n" + Translate.T("Please verify the circuit setup and the U/I configuration."), message.Data);
                    break;
                case 6:
                    CreateInfoWarning(Translate.T("Warning, transformer magnetized. \nSee manual for further instructions how to demagnetize."), message.Data);
                    break;
                default:
                    break;
            }
        }

        public override void GuiMessage(MeasurementData message)
        {
            try
            {
                // Empty messages change nothing and do not wake the auto thread.
                if (message.Data.Count > 0)
                {
                    CTMeasurement lastData = message.Data.Last();
                    // Non-live data zeroes the live values, so the limit checks below then see 0 V
                    // and 0 A.
                    if (message.LiveData)
                    {
                        SetLiveData(lastData);
                    }
                    else
                    {
                        SetLiveData(new CTMeasurement(0, 0));
                    }

                    // Trips when measured and set voltage differ by more than the larger of 3 and
                    // half the setpoint; at a 10 V setpoint the band is 5, so a 4 V reading trips.
                    // The generator is zeroed, measure and stop are sent and warning 6 is shown.
                    if (IsDeviceInRunningState())
                    {
                        double voltage = generatorTable.GeneratorVoltage;
                        if (Math.Abs(lastData.Voltage - voltage) > Math.Max(3, voltage * 0.5))
                        {
                            generatorTable.Callback_SetVoltage(0);
                            MessageToSessionAction(new SuperSverker.Messages.ToSession.MeasureMessage() { Data = 0D });
                            MessageToSessionAction(new SuperSverker.Messages.ToSession.StopMessage() { Data = 0D });
                            GuiMessage(new Error() { Data = 6 });
                        }
                    }

                    // Highlights the voltage-limit button only when the generator sits exactly on
                    // the limit.
                    if (CTMeasurements.Instance.UserVoltageLimit > 0 && generatorTable.GeneratorVoltage == CTMeasurements.Instance.UserVoltageLimit)
                    {
                        userVoltageLimitButton.SetImage(1);
                    }

                    if (CTMeasurements.Instance.UserCurrentLimit > 0 && generatorTable.GeneratorVoltage > 0)
                    {
                        // Highlights the current-limit button when the voltage is at the recorded
                        // trip voltage or the current is above the limit.
                        if (generatorTable.GeneratorVoltage == userVoltageLimitForCurrent || CTMeasurements.Instance.UserCurrentLimit < lastData.Current)
                        {
                            userCurrentLimitButton.SetImage(1);
                        }
                    }

                    // On overcurrent the generator goes back to the last good voltage, which also
                    // becomes the ceiling; e.g. limit 1 A, 0.9 A at 80 V, then 1.1 A at 85 V sets
                    // 80 V and a ceiling of 80.
                    if (CTMeasurements.Instance.UserCurrentLimit > 0 && CTMeasurements.Instance.UserCurrentLimit < lastData.Current)
                    {
                        userVoltageLimitForCurrent = okVoltage;
                        this.InvokeIfRequired((c) => { generatorTable.Callback_SetVoltage(okVoltage); });
                    }
                    else
                    {
                        okVoltage = lastData.Voltage;
                    }

                    // Locked because the auto thread adds points to the same CTMeasurements
                    // instance.
                    lock (updateLock)
                    {
                        CTMeasurements.Instance.UpdateCTMagnetizationValues(message.Data);
                    }
                    // Releases one WaitForMeasurement in the auto thread.
                    SyncWithMeasurement.Set();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Live values feed the VA limit check, the auto thread and points stored on knob confirm.
        /// </summary>
        private void SetLiveData(CTMeasurement liveData)
        {
            CTMeasurements.Instance.liveVoltage = liveData.Voltage;
            CTMeasurements.Instance.liveCurrent = liveData.Current;
        }
        #endregion

        #region Automatic measurement
        /// <summary>
        /// Auto state machine loop, one state step per pass, until shutdown clears the flag; then
        /// it closes both events.
        /// </summary>
        public void autoMeasProc()
        {
            while (autoMeasThreadRunning)
            {
                switch (AutoState)
                {
                    case AutoMeasureState.OFF:
                        // While idle the setpoint tracks the generator; each pass pauses up to 1 s
                        // and then waits for a data message, and resets the run counters.
                        MeasAtVoltage = generatorTable.GeneratorVoltage;
                        pacemaker.WaitOne(1000, false);
                        WaitForMeasurement();
                        angleCount = 0;
                        nrOfSamples = 0;
                        break;
                    case AutoMeasureState.RAMP_UP:
                        // Ramping stops when CTMeasurements reports enough angle data, when live
                        // voltage passes the current-limit ceiling, or when it reaches the setup's
                        // top curve voltage.
                        AutoState = CTMeasurements.Instance.Enough(ref angleCount) ? AutoMeasureState.MEASURE : AutoMeasureState.RAMP_UP;
                        if (userVoltageLimitForCurrent > 0 && userVoltageLimitForCurrent < CTMeasurements.Instance.liveVoltage)
                        {
                            AutoState = AutoMeasureState.MEASURE;
                        }
                        if (CTMeasurements.Instance.liveVoltage >= maxLimits[(Configs)SetupState].Curve.Last().V)
                        {
                            AutoState = AutoMeasureState.MEASURE;
                        }
                        // One up-step is still applied on the pass that switches to MEASURE,
                        // capped by the user voltage limit and the current-limit ceiling.
                        var rampStep = GetStepSize(CTMeasurements.Instance.CurrentAngle, CTMeasurements.Instance.CurrentAngleRsqr);
                        generatorTable.Callback_IncreaseUserKnob(0, rampStep, CTMeasurements.Instance.UserVoltageLimit, userVoltageLimitForCurrent);
                        pacemaker.WaitOne(50, false);
                        MeasAtVoltage = generatorTable.GeneratorVoltage;
                        break;
                    case AutoMeasureState.MEASURE:
                        // Each pass of the knee rule measures one point and returns either the
                        // same state or DONE.
                        switch (CTMeasurements.Instance.KneeType)
                        {
                            case CTMeasurements.CTMKneeType.IEC:
                                AutoState = MeasureIEC(ref MeasAtVoltage);
                                break;
                            case CTMeasurements.CTMKneeType.IEEE45:
                                AutoState = MeasureIEEE(45, ref MeasAtVoltage);
                                break;
                            case CTMeasurements.CTMKneeType.IEEE30:
                                AutoState = MeasureIEEE(30, ref MeasAtVoltage);
                                break;
                        }
                        break;
                    case AutoMeasureState.DONE:
                        // Steps down each pass until the setpoint truncates to 0, e.g. 0.8 V
                        // counts as 0, then forces 0 V, stops, refreshes the table on the UI
                        // thread and idles.
                        if ((int)generatorTable.GeneratorVoltage > 0)
                        {
                            var rampDownStep = GetStepSize(CTMeasurements.Instance.CurrentAngle, CTMeasurements.Instance.CurrentAngleRsqr);
                            generatorTable.Callback_DecreaseUserKnob(0, rampDownStep);
                            WaitForMeasurement();
                            MessageToSessionAction(new SuperSverker.Messages.ToSession.MeasureMessage() { Data = generatorTable.GeneratorVoltage });
                        }
                        else
                        {
                            generatorTable.Callback_SetVoltage(0);
                            MessageToSessionAction(new SuperSverker.Messages.ToSession.MeasureMessage() { Data = generatorTable.GeneratorVoltage });
                            MessageToSessionAction(new SuperSverker.Messages.ToSession.StopMessage() { Data = 0D });
                            this.InvokeIfRequired((c) => { PopulateCTMeasurementsTable(); });
                            AutoState = AutoMeasureState.OFF;
                        }
                        break;
                }
            }
            SyncWithMeasurement.Close();
            pacemaker.Close();
        }

        /// <summary>
        /// IEEE descent from the top voltage. Until the previous point's angle reaches angle+2 (47
        /// for 45), fine steps are max(1% of max measured V, nrOfSamples/15 + 2% of V times
        /// weight). Example: target 45, point at 22.5, so weight 0.25; 3 samples at 50 V gives 0.2
        /// + 0.25 = 0.45, raised to 0.5 if max V is 50.
        /// </summary>
        private AutoMeasureState MeasureIEEE(double angle, ref double MeasAtVoltage)
        {
            // Below 3 V, or with no raw points, the run ends.
            if (MeasAtVoltage < 3)
            {
                return AutoMeasureState.DONE;
            }
            if (CTMeasurements.Instance.rawDataList.Count == 0)
            {
                return AutoMeasureState.DONE;
            }
            // Taken before MeasureVoltage adds the next point, so the angle test uses the previous
            // point.
            CTMeasurement lastPoint = CTMeasurements.Instance.rawDataList.Last();
            double maxVoltage = CTMeasurements.Instance.maxMeasV;
            double minStep = maxVoltage * 0.01;
            if (lastPoint.Angle < angle + 2)
            {
                MeasureVoltage(ref MeasAtVoltage, MEAS_TIME);
                // For angles between 0 and twice the target, angleDeviation lies in -1..1 and
                // weight in 0..1: 0 at the target angle and 1 at 0 or twice the target.
                double angleDeviation = 1 - Math.Min(2, lastPoint.Angle / angle);
                double weight = Math.Min(2, angleDeviation * angleDeviation);
                nrOfSamples++;
                double fineStep = Math.Max(minStep, nrOfSamples / 15.0 + MeasAtVoltage * 0.02 * weight);
                MeasAtVoltage = RampToVoltage(MeasAtVoltage, -fineStep);
                LastFineVoltage = MeasAtVoltage;
                LastFineStep = fineStep;
                return AutoState;
            }
            if (CTMeasurements.Instance.liveVoltage > 3)
            {
                MeasureVoltage(ref MeasAtVoltage, MEAS_TIME);
                // Past the target the steps grow by 1.5 times each pass, capped at 40% of the
                // voltage and floored at 1% of max V; e.g. 0.5 becomes 0.75, then 1.125.
                LastFineStep *= 1.5;
                double coarseStep = Math.Min(MeasAtVoltage * 0.4, LastFineStep);
                coarseStep = Math.Max(minStep, coarseStep);
                MeasAtVoltage = RampToVoltage(MeasAtVoltage, -coarseStep);
                return AutoState;
            }
            return AutoMeasureState.DONE;
        }

        /// <summary>
        /// IEC descent in steps of 5% of the voltage times max(2, angle)/13; at 100 V and 26
        /// degrees that is 10 V, and at 2 degrees or less about 0.77 V. Ends once live voltage is
        /// at or below 3.
        /// </summary>
        private AutoMeasureState MeasureIEC(ref double MeasAtVoltage)
        {
            if (CTMeasurements.Instance.liveVoltage > 3)
            {
                MeasureVoltage(ref MeasAtVoltage, MEAS_TIME);
                MeasAtVoltage = RampToVoltage(MeasAtVoltage, -MeasAtVoltage * 0.05 * Math.Max(2, CTMeasurements.Instance.CurrentAngle) / 13);
                return AutoState;
            }
            return AutoMeasureState.DONE;
        }

        /// <summary>
        /// Splits diff into up to 5 sub-steps (at least 1), setting the voltage steps+1 times from
        /// startVoltage itself and waiting for data after each. diff -10 gives -2 steps; -2.7 gives
        /// 2 steps of -1.35; -0.5 gives one step.
        /// </summary>
        private double RampToVoltage(double startVoltage, double diff)
        {
            int steps = 5;
            if (Math.Abs(diff) < steps)
            {
                steps = Math.Max(1, (int)Math.Abs(diff));
            }
            for (int step = 0; step <= steps; step++)
            {
                MeasAtVoltage = startVoltage + diff * step / steps;
                generatorTable.Callback_SetVoltage(MeasAtVoltage);
                WaitForMeasurement();
            }
            return MeasAtVoltage;
        }

        /// <summary>
        /// Sets the point, pauses, then waits for two data messages so the live values sampled are
        /// from after the new setpoint; points at or below the low voltage or current thresholds
        /// are not stored.
        /// </summary>
        private void MeasureVoltage(ref double MeasAtVoltage, int waitTime)
        {
            generatorTable.Callback_SetVoltage(MeasAtVoltage);
            pacemaker.WaitOne(waitTime, false);
            WaitForMeasurement();
            WaitForMeasurement();
            lock (updateLock)
            {
                CTMeasurement measurement = new CTMeasurement(CTMeasurements.Instance.liveVoltage, CTMeasurements.Instance.liveCurrent);
                if (measurement.Voltage > CTMeasurements.LOW_VOLTAGE && measurement.Current > CTMeasurements.LOW_CURRENT)
                {
                    CTMeasurements.Instance.AddCTMeasurementPoint(measurement);
                }
            }
        }

        /// <summary>
        /// Polls in 100 ms slices so a cleared running flag is seen; it returns at once when the
        /// thread is stopping.
        /// </summary>
        private void WaitForMeasurement()
        {
            while (autoMeasThreadRunning && !SyncWithMeasurement.WaitOne(100, false))
            {
            }
        }
        #endregion

        #region KNOB Callbacks

        #region KnobIncrease/Decrease wrappers
        /// <summary>
        /// Function for turning up generator using graphical userknob
        /// </summary>
        /// <param name="value">Not used. Set as depricated</param>
        private void IncreaseVoltage(object value){
            // Only MANUAL steps the voltage, but the current generator voltage is reported to the
            // session in either mode.
            if (MeasureMode == Mode.MANUAL)
            {
                // Not measuring, increase is executed
                var stepSize = GetStepSize(CTMeasurements.Instance.CurrentAngle, CTMeasurements.Instance.CurrentAngleRsqr);
                generatorTable.Callback_IncreaseUserKnob(0, stepSize, CTMeasurements.Instance.UserVoltageLimit, userVoltageLimitForCurrent);
            }
            MessageToSessionAction(new SuperSverker.Messages.ToSession.MeasureMessage() { Data = generatorTable.GeneratorVoltage });
        }

        /// <summary>
        /// Callback_IncreaseUserKnob simulates the KeyDown-EventHandler for a HI Knob turn to the right.
        /// </summary>
        /// <param name="value">It is only there to allow reference.</param>
        public void Callback_IncreaseUserKnob(object value){
            // Ignored while a popup is open. When running in AUTO the knob has no effect;
            // otherwise a +1 goes to AutoTurn, and any clockwise turn stops the knob-turn hint.
            if (popupActive) { return; }

            if (IsDeviceInRunningState())
            {
                if (MeasureMode == Mode.MANUAL)
                {
                    autoTurn.Update(1, CTMagnetization.AutoTurn.TurnMode.SINGLE);
                }
            }
            else
            {
                autoTurn.Update(1, CTMagnetization.AutoTurn.TurnMode.SINGLE);
            }
            KnobMoveTimeout.Stop();
        }

        /// <summary>
        /// AutoTurn callback for clockwise movement: steps up when the test runs, otherwise moves
        /// the table selection up.
        /// </summary>
        private void Increase(object value)
        {
            if (popupActive) { return; }
            if (IsDeviceInRunningState()) // if device is on, increase voltage
            {

                // Uses the live reading, so a step only follows a reading below the setup's VA
                // curve.
                var maxLimitReached = maxLimits[(Configs)SetupState]
                                .MaxLimitReached( CTMeasurements.Instance.liveVoltage
                                                , CTMeasurements.Instance.liveCurrent);

                // test setup is generating voltage
                if (!maxLimitReached && CTMeasurements.Instance.State < CTMeasurements.CTMState.MAX_LEVEL_FOUND && CTMeasurements.Instance.State != CTMeasurements.CTMState.STOP)
                {
                    // Steps only below the VA curve and while the state is below MAX_LEVEL_FOUND
                    // and not STOP, which relies on the order of the state values.
                    IncreaseVoltage(value);
                }
                else if (maxLimitReached)
                {
                    // Set up is not allowed to generate more Volts at that level
                    if (maxVAinformationIcon == null)
                    {
                        // Shown once and kept until Decrease or GenerationEnd closes it; Update(0)
                        // halts continued turning.
                        maxVAinformationIcon = new CTMagnetization.InformationIcon("STOP_Max VA_128x128", IconPosition, Keys.Left);
                    }
                    autoTurn.Update(0, CTMagnetization.AutoTurn.TurnMode.SINGLE);
                }
                else if (CTMeasurements.Instance.State == CTMeasurements.CTMState.STOP || CTMeasurements.Instance.State == CTMeasurements.CTMState.MAX_LEVEL_FOUND)
                {
                    if (MeasureMode == Mode.MANUAL)
                    {
                        autoTurn.Update(0, CTMagnetization.AutoTurn.TurnMode.SINGLE);
                    }
                }
                
                int LastKneePointIdx = CTMeasurements.Instance.prelKneePoints.Count;
                // Shows the turn-back hint when the highest current exceeds twice the latest
                // preliminary knee current, e.g. knee 0.5 A and 1.2 A measured; otherwise it is
                // removed.
                if (LastKneePointIdx > 0 && CTMeasurements.Instance.maxMeasC / CTMeasurements.Instance.prelKneePoints[LastKneePointIdx - 1].Current > 2)
                { 
                    if (turnBackIcon == null) { turnBackIcon = new CTMagnetization.InformationIcon("Knob_turn_counterclockwise_64x64.bmp", IconPosition, Keys.Left); }
                }
                else
                {
                    if (turnBackIcon != null)
                    {
                        turnBackIcon.Close(); turnBackIcon = null;
                    }
                }
            }
            else
            {
                autoTurn.Update(1, CTMagnetization.AutoTurn.TurnMode.SINGLE);
                // With the test off, clockwise turns move the table selection up, wrapping at the
                // top.
                this.InvokeIfRequired((c) => { CTMTableSelectIndex(-1); });
            }

        }


        /// <summary>
        /// Callback_DecreaseUserKnob simulates the KeyDown-EventHandler for a HI Knob turn to the left.
        /// </summary>
        /// <param name="value">It is only there to allow reference.</param>
        public void Callback_DecreaseUserKnob(object value){
            // Ignored while a popup is open; in AUTO a counter-clockwise turn during RAMP_UP ends
            // ramping and starts measuring.
            if (popupActive) { return; }

            if (IsDeviceInRunningState())
            {
                if (MeasureMode == Mode.MANUAL)
                {
                    autoTurn.Update(-1, CTMagnetization.AutoTurn.TurnMode.SINGLE);
                }
                else if (AutoState == AutoMeasureState.RAMP_UP)
                {
                    AutoState = AutoMeasureState.MEASURE;
                }
            }
            else
            {
                autoTurn.Update(-1, CTMagnetization.AutoTurn.TurnMode.SINGLE);
            }
        }

        /// <summary>
        /// A movement of 0 is treated as a clockwise turn.
        /// </summary>
        public override void Callback_UserKnobTurned(int movement)
        {
            if (movement < 0)
            {
                Callback_DecreaseUserKnob(movement);
            }
            else
            {
                Callback_IncreaseUserKnob(movement);
            }
        }
        #endregion



        /// <summary>
        /// Any counter-clockwise movement removes the max-VA and turn-back hints first.
        /// </summary>
        private void Decrease(object value)
        {
            if (popupActive) { return;  }
            if (maxVAinformationIcon != null) { maxVAinformationIcon.Close();  maxVAinformationIcon = null; }
            if (turnBackIcon != null) { turnBackIcon.Close();  turnBackIcon = null; }
            if (IsDeviceInRunningState()) // if device is on, decrease voltage
            {
                if (MeasureMode == Mode.MANUAL)
                {
                    var stepSize = GetStepSize(CTMeasurements.Instance.CurrentAngle, CTMeasurements.Instance.CurrentAngleRsqr);
                    generatorTable.Callback_DecreaseUserKnob(0, stepSize);
                }
                MessageToSessionAction(new SuperSverker.Messages.ToSession.MeasureMessage() { Data = generatorTable.GeneratorVoltage });
                // Once more than 2 V has been measured, bringing the generator back to 0 ends the
                // test.
                if (CTMeasurements.Instance.maxMeasV > 2 && generatorTable.GeneratorVoltage == 0)
                {
                    MessageToSessionAction(new SuperSverker.Messages.ToSession.StopMessage() { Data = 0D });

                }
            }
            else
            {
                // With the test off, counter-clockwise turns move the table selection down on the
                // UI thread.
                this.InvokeIfRequired((c) => { autoTurn.Update(-1, CTMagnetization.AutoTurn.TurnMode.SINGLE); CTMTableSelectIndex(1); });
            }
        }

        /// <summary>
        /// Cube of angle/50 times 0.02, clamped to 0.002..0.2: 25 degrees gives 0.0025, 50 gives
        /// 0.02, 100 gives 0.16, 10 gives 0.00016 and is raised to 0.002. rsqr is not used.
        /// </summary>
        private double GetStepSize(double angle, double rsqr)
        {
            if (double.IsNaN(angle))
            {
                angle = BREAK_ANGLE;
            }
            double StepSize = (angle / BREAK_ANGLE);
            StepSize *= StepSize * StepSize;
            StepSize *= 0.02;
            StepSize = StepSize < 0.002 ? 0.002: StepSize > 0.2 ? 0.2 : StepSize;
            return StepSize;
        }

        /// <summary>
        /// Moves the selection by direction and wraps at both ends; with no row selected it starts
        /// from row 0, so -1 lands on the last row.
        /// </summary>
        private void CTMTableSelectIndex(int direction)
        {
            if (this.CTMagnetizationTable.Items.Count > 0)
            {
                    int index = 0;
                    if (this.CTMagnetizationTable.SelectedIndices.Count > 0)
                    {
                        index = this.CTMagnetizationTable.SelectedIndices[0];
                    }
                    foreach (ListViewItem item in this.CTMagnetizationTable.Items)
                    {
                        item.Selected = false;
                    }
                    index += direction;
                    if (index < 0)
                    {
                        index = this.CTMagnetizationTable.Items.Count - 1;
                    }
                    if (index > this.CTMagnetizationTable.Items.Count - 1)
                    {
                        index = 0;
                    }
                    this.CTMagnetizationTable.Items[index].Selected = true;
                    this.CTMagnetizationTable.EnsureVisible(index);
            }
        }

        /// <summary>
        /// Callback_ConfirmUserKnob simulates the KeyEnter-EventHandler for a HI Knob.
        /// </summary>
        /// <param name="value">It is only there to allow reference.</param>
        public void Callback_ConfirmUserKnob(object value){
            // In a manual run, confirming stops AutoTurn, stores the live reading as a point and
            // redraws the table.
            if (IsDeviceInRunningState() && MeasureMode == Mode.MANUAL) {
                autoTurn.Update(0, CTMagnetization.AutoTurn.TurnMode.SINGLE);
                CTMeasurements.Instance.AddCTMeasurementPoint(
                        new CTMeasurement(CTMeasurements.Instance.liveVoltage, CTMeasurements.Instance.liveCurrent));
                PopulateCTMeasurementsTable();
            }
        }

        /// <summary>
        /// Prints the measurements Voltage and Current in the specific table 
        /// </summary>
        private void PopulateCTMeasurementsTable()
        {
            // Each result index is looked up in list and inserted at the top, so the newest result
            // is the first row; the row whose voltage equals the knee is green once the knee state
            // is reached.
            CTMeasurement knee = CTMeasurements.Instance.KneePoint;
            CTMagnetizationTable.Items.Clear();
            foreach (var i in CTMeasurements.Instance.ResultPoints) {
                CTMeasurement ctm = CTMeasurements.Instance.list[i];
                var I = ctm.Current;
                string Istr = I.ToString("F4");
                ListViewItem ctLine = new ListViewItem(Istr);
                if (CTMeasurements.Instance.State >= CTMeasurements.CTMState.KNEE && knee != null && ctm.Voltage == knee.Voltage )
                {
                    ctLine.BackColor = HMISettings.TRAFFIC_GREEN;
                    ctLine.ForeColor = HMISettings.TRAFFIC_WHITE;
                }
                ctLine.SubItems.Add(ctm.Voltage.ToString("F2"));
                this.CTMagnetizationTable.Items.Insert(0, ctLine);
            }
        }
        #endregion

        #region Callbacks Native
        /// <summary>
        /// Marshals itself to the UI thread; in MODE_OFF the label shows 0 and the value otherwise.
        /// </summary>
        public void Callback_UpdateDCButtonText(double value, string state, string buttonText)
        {
            if (this.button_dcout.InvokeRequired)
            {
                this.udc = new UpdateDCButtonCallback(Callback_UpdateDCButtonText);
                this.Invoke(this.udc, new object[] { value, state, buttonText });
            }
            else
            {
                if (state.Equals(SuperSverker.hmi.HMISettings.MODE_OFF))
                    this.button_dcout.Text = "0 " + buttonText;
                else
                    this.button_dcout.Text = value.ToString() + " " + buttonText;
            }
        }
        #endregion

        /// <summary>
        /// Runs once: stops the timeout icon and its thread, ends AutoTurn, clears the loop flag
        /// and signals SyncWithMeasurement so a waiting auto thread exits, returns the knob and
        /// re-enables the VAM button.
        /// </summary>
        public void Callback_ApplicationShuttDown()
        {
            if (!applicationExtit)
            {
                applicationExtit = true; // only reason for existance of this var
                KnobMoveTimeout.Stop();
                KnobMoveTimeout.stopThread();
                if(autoTurn != null) { autoTurn.Terminate(); }
                autoTurn = null;
                autoMeasThreadRunning = false;
                SyncWithMeasurement.Set();
                autoMeasThreadRunning = false;
                Halloween.SShw.CaptureKnob(old_knob_hwnd);

                // Release VA-Hold
                var measView = Application_MeasureView.Instance;
                measView.VAMButtonEnable = true; // Parent must set HoldPower() to enable button in this view
            }
        }

        /// <summary>
        /// Only records the flag; the return value is always false.
        /// </summary>
        public bool PopupIsActive(bool active)
        {
            popupActive = active;
            return false;
        }

        /// <summary>
        /// While true, every knob handler returns at once.
        /// </summary>
        private bool popupActive = false;

        #endregion

        /// <summary>
        /// Both are no-ops in this view.
        /// </summary>
        public void UpdateBISettingsStates(string keyName) { }
        public void SaveBISettingCurrentState() { }
    }
}
