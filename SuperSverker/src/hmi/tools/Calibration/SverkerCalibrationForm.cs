/*
 * Runs a touch-screen calibration session for the instrument's voltage (U1–U4) and current (I1–I3)
 * generator boards and for the IO board's voltmeter and two ammeter ranges, measuring against a
 * multimeter reached over TCP. The constructor builds one calibration data object per active
 * board, removes the tabs of absent boards and numbers the remaining tabs so that a test number
 * always equals that tab's index in tabPageMain. The user connects the meter on the connect panel,
 * then either ticks boxes for an automatic run driven by AUTO_TEST or steps through the tabs by
 * hand. Selecting a tab sets currentGen and places one calibration control on it, while RunState
 * decides which of the select, start/stop and close buttons are shown. Each stored calibration is
 * written to the XML file and can later be exported as a TSV report to a USB stick. The device
 * setup saved on opening is restored on exit, and methods that other threads call are marshalled
 * onto the UI thread before they touch controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace SuperSverker.hmi.tools.Calibration
{
    /// <summary>
    /// Owns the per-board calibration data, the calibration control that is currently active, the
    /// meter connection and the connect, select and auto panels. Tabs, check boxes and data fields
    /// for a given board are kept in step by name.
    /// </summary>
    public class SverkerCalibrationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled once here and again in the constructor, where an empty result becomes "EmptySN";
        /// a null result stays null. The value is passed to the XML file and to every control's
        /// InitializeData.
        /// </summary>
        private string serialNumber = Utilities.GetSystemSerialNumber();
        /// <summary>
        /// Number of the test whose tab is selected. It equals both the tab index and the value
        /// stored in activeTests, and -1 means nothing is selected.
        /// </summary>
        private int selectedTest = -1;
        /// <summary>
        /// Names of the boards reported as active, plus "IO", which is always added. Every
        /// board-dependent decision in the constructor and in deactivateTestObjects is a Contains
        /// check on this list.
        /// </summary>
        private System.Collections.Generic.List<string> activeBoardNameList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Maps a tab page Name to its test number. InitTestList fills it after absent tabs have
        /// been removed, so each value matches that tab's index.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> activeTests = new System.Collections.Generic.Dictionary<string, int>();
        /// <summary>
        /// While true, tabControl1_SelectedIndexChanged returns at once. It is raised during
        /// construction and around the programmatic tab switch in buttonStartTest_Click, so that
        /// setting SelectedIndex does not build a test view.
        /// </summary>
        private bool Initializing = true;

        #region generator_data_objects
        /// <summary>
        /// One data object per board, left null when the board is not active. Every later access is
        /// guarded by a null check, and STORED on these objects drives check-box locking, the
        /// choice of start test and the button state.
        /// </summary>
        public VG_CalibrationData vg1Data = null;
        public VG_CalibrationData vg2Data = null;
        public VG_CalibrationData vg3Data = null;
        public VG_CalibrationData vg4Data = null;
        public CG_CalibrationData cg1Data = null;
        public CG_CalibrationData cg2Data = null;
        public CG_CalibrationData cg3Data = null;
        public IO_VM_CalibrationData ioVMData = null;
        public IO_AM_LowRange_CalibrationData ioAMLowRangeData = null;
        public IO_AM_HiRange_CalibrationData ioAMHiRangeData = null;
        #endregion generator_data_objects

        /// <summary>
        /// Data object of the selected tab. setupCurrentControl assigns it before creating or
        /// reusing a control, and the control's InitializeData, the STORED checks and
        /// StoreToXMLFile all read it.
        /// </summary>
        private CalibrationData currentGen = null;
        /// <summary>
        /// Of the three current*Control fields, InitializeTestView leaves at most one non-null, and
        /// methods that act on "the current control" take the first non-null one.
        /// </summary>
        public CalibrationControlGenerator currentGenControl = null;
        public CalibrationControlVM currentVMControl = null;
        public CalibrationControlAM currentAmControl = null;
        /// <summary>
        /// Created near the end of the constructor, after the connect view's other setup. Many
        /// handlers dereference it without a null check, so they rely on the constructor having
        /// finished.
        /// </summary>
        public DigitalMultiMeter theDMM = null;
        /// <summary>
        /// Non-null only during or after an automatic run. Setting it to null, or AUTO_STOPPED
        /// being true, makes the form treat the session as manual for button handling.
        /// </summary>
        public AUTO_TEST autoTest = null;
        public SessionCal session;
        /// <summary>
        /// Setups read from the device by SaveSetup and used by RestoreSetup on exit to put the
        /// auto-calibration flags back.
        /// </summary>
        private string reportFile = null;
        // user definable setup
        private SverkerDLL.AMPMETER_SETUP ampMeterSetup;
        private SverkerDLL.VOLTMETER_SETUP voltMeterSetup;
        private SverkerDLL.SUPPLY_SETUP supplySetup;
        public int tempIndex = 0;
        /// <summary>
        /// Writes every stored calibration and supplies the date, time and saved flag used for the
        /// USB export. It must exist before the first UsbConnectionUpdated call, which reads
        /// CALIBRATION_SAVED.
        /// </summary>
        private XMLFileCalibration xmlFile;
        /// <summary>
        /// Set by CalibrationStored and cleared after a TSV export. While it is set,
        /// exitButton_Click asks before closing.
        /// </summary>
        private bool CalibrationFileToBeSaved = false;

        /// <summary>
        /// State machine for the buttons (unselected, selected, started, calibrated, stopped) and
        /// for auto versus manual mode. setupButtonState maps it to button visibility.
        /// </summary>
        public RunStateCalibration RunState;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabPage tabPageU1;
        private System.Windows.Forms.TabPage tabPageU2;
        private System.Windows.Forms.TabPage tabPageU3;
        private System.Windows.Forms.TabPage tabPageU4;
        private System.Windows.Forms.TabPage tabPageI1;
        private System.Windows.Forms.TabPage tabPageI2;
        private System.Windows.Forms.TabPage tabPageI3;
        private System.Windows.Forms.TabPage tabPageVM;
        private System.Windows.Forms.TabPage tabPageAMLowRange;
        private System.Windows.Forms.TabPage tabPageAMHiRange;
        /// <summary>
        /// Holds one tab per possible test, in designer order U1–U4, I1–I3, VM, AM Low, AM Hi.
        /// Removal in deactivateTestObjects keeps that order, which InitTestList relies on for
        /// numbering.
        /// </summary>
        public System.Windows.Forms.TabControl tabPageMain;
        public SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 closeButton;
        public SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 exitButton;
        public System.Windows.Forms.Panel panelConnectDMM;
        public SuperSverker.hmi.controls.BigKeyboardTextBox textBoxIPAddress;
        private System.Windows.Forms.Label labelAddress;
        public System.Windows.Forms.Label labelConnectInfo;
        public System.Windows.Forms.Label FormHeader;
        public ImageContainer.StateImageButton buttonStartStopTest;
        public ImageContainer.ImageButton imageButtonSave;
        private System.Windows.Forms.Label labelPort;
        public SuperSverker.hmi.controls.BigKeyboardTextBox textBoxPort;
        public SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50 confirm_110x501_startTest;
        private System.Windows.Forms.Panel panelAutoSelected;
        public System.Windows.Forms.Label labelAutoTestHeader;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.CheckBox checkBoxAutoAMLowRange;
        private System.Windows.Forms.CheckBox checkBoxAutoAMHiRange;
        private System.Windows.Forms.CheckBox checkBoxAutoVM;
        private System.Windows.Forms.CheckBox checkBoxAutoVG2;
        private System.Windows.Forms.CheckBox checkBoxAutoVG3;
        private System.Windows.Forms.CheckBox checkBoxAutoVG4;
        private System.Windows.Forms.CheckBox checkBoxAutoCG1;
        private System.Windows.Forms.CheckBox checkBoxAutoCG2;
        private System.Windows.Forms.CheckBox checkBoxAutoCG3;
        private System.Windows.Forms.CheckBox checkBoxAutoVG1;
        private System.Windows.Forms.Panel panelManuel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private ImageContainer.StateImageButton buttonSelectTest;
        public ImageContainer.StateImageButton stateImageButtonVG1;
        public ImageContainer.StateImageButton stateImageButtonConnect;

        /// <summary>
        /// The order matters here. The data objects and xmlFile must exist before the tabs are
        /// pruned and numbered, SaveSetup must run before RestoreSetup can ever be called, and
        /// theDMM is created only after UsbConnectionUpdated, just before InitConnectView uses it.
        /// </summary>
        public SverkerCalibrationForm(string title)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Resets the worksheets before SaveSetup reads the supply setup. At that point U4 is
            // skipped if the supply is still on.
            ResetWorkSheet();
            RunState = new RunStateCalibration();
            serialNumber = Utilities.GetSystemSerialNumber();
            // A null serial number is left as null; only an empty string is replaced.
            if (serialNumber != null && serialNumber.Equals(""))
            {
                serialNumber = "EmptySN";
            }

            List<SverkerDLL.GeneratorBase> generatorList = SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators();
            // Emergency messages are enabled for exactly the generators that are then listed as
            // active boards below.
            SverkerDLL.CANOpen.CanOpenManager.Instance.EnableEmergency(true, generatorList);

            // Setup
            textBoxPort.Text = DigitalMultiMeter.DEFAULT_PORT.ToString();
            imageButtonSave.Enabled = false;
            // Keeps tab-change events inert until the tabs are pruned and numbered.
            Initializing = true;

            // Generators and other devices can respond with emergency messages
            foreach (SverkerDLL.GeneratorBase board in generatorList)
            {
                activeBoardNameList.Add(board.NAME);
            }

            // "IO" is always present, so the three IO data objects below are always created.
            // deactivateTestObjects may null them again when no matching generator group exists.
            activeBoardNameList.Add("IO");
            #region data_and_control_for_generator_boards
            if (activeBoardNameList.Contains("U1"))
            {
                vg1Data = new VG_CalibrationData("U1");
            }
            if (activeBoardNameList.Contains("U2"))
            {
                vg2Data = new VG_CalibrationData("U2");
            }
            if (activeBoardNameList.Contains("U3"))
            {
                vg3Data = new VG_CalibrationData("U3");
            }
            if (activeBoardNameList.Contains("U4"))
            {
                vg4Data = new VG_CalibrationData("U4");
            }
            if (activeBoardNameList.Contains("I1"))
            {
                cg1Data = new CG_CalibrationData("I1");
            }
            if (activeBoardNameList.Contains("I2"))
            {
                cg2Data = new CG_CalibrationData("I2");
            }

            if (activeBoardNameList.Contains("I3"))
            {
                cg3Data = new CG_CalibrationData("I3");
            }
            #endregion data_and_contol_generator_boards

            #region data_and_control_for_AM_and_VM_boards
            // Each IO object receives the full active-board list as well as its own name.
            ioVMData = new IO_VM_CalibrationData("IO",activeBoardNameList); 	// create data object
            ioAMLowRangeData = new IO_AM_LowRange_CalibrationData("IO",activeBoardNameList); 	// create data object
            ioAMHiRangeData = new IO_AM_HiRange_CalibrationData("IO",activeBoardNameList); 	// create data object
            #endregion data_and_contol_AM_VM_boards

            // Created before any call that reaches UsbConnectionUpdated, which reads
            // CALIBRATION_SAVED from it.
            xmlFile = new XMLFileCalibration(serialNumber, this);
            // Must run before InitTestList, so that the numbering covers only the tabs that
            // remain. For example, with U3 and I2 absent the tabs are U1, U2, U4, I1, I3, VM, AM
            // Low, AM Hi, and U4 gets number 2.
            deactivateTestObjects();
            InitTestList();
            deactivateGeneration();
            session = new SessionCal();
            // The session receives the form itself and is closed again in exitButton_Click.
            session.Init(this);

            confirm_110x501_startTest.Visible  = true;
            SetTranslation();
            // Starts with the manual panel showing; the auto panel appears only once
            // SetIsConnected reports CONNECTED.
            EnableAutoTestSelectionPanel(false);
            this.closeButton.Visible = true;
            this.FormHeader.Text = title;
			
            // Initializing is cleared before SelectedIndex is set to -1, so the change handler may
            // run. It sets selectedTest to -1, and InitializeTestView then returns at once on -1.
            Initializing = false;
            tabPageMain.Visible  = false;
            tabPageMain.SelectedIndex = -1;
            // Set after the tab reset so the constructor leaves test 0 as the recorded selection.
            selectedTest = 0;

            // These subscriptions are removed in Dispose; both handlers only refresh the save
            // button's enabled state.
            SuperSverker.USBWatcher.Instance.UsbConnectedEvent += new EventHandler<UsbNotification>(USBWatcher_UsbConnectedEvent);
            SuperSverker.USBWatcher.Instance.UsbDisconnectedEvent += new EventHandler<UsbNotification>(USBWatcher_UsbDisconnectedEvent);

            // Reads and stores the meter and supply setup before any calibration can change it.
            SaveSetup();
            UsbConnectionUpdated();
            this.panelConnectDMM.Visible = true ;
            // The meter needs the form in order to report back through SetIsConnected,
            // UpdateIpAndPort and the other public methods.
            theDMM = new DigitalMultiMeter(this);
            InitConnectView();

            this.Refresh();
            System.Threading.Thread.Sleep(500); // Let GUI initiate before moving on 
        }
      
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Besides disposing the designer components, this unsubscribes from the USB watcher,
            // so a closed form is no longer called on USB changes.
            if (components != null) 
            {
                components.Dispose();
            }

            // Just for clean-up
            SuperSverker.USBWatcher.Instance.UsbConnectedEvent -= new EventHandler<UsbNotification>(USBWatcher_UsbConnectedEvent);
            SuperSverker.USBWatcher.Instance.UsbDisconnectedEvent -= new EventHandler<UsbNotification>(USBWatcher_UsbDisconnectedEvent);
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SverkerCalibrationForm));
            this.FormHeader = new System.Windows.Forms.Label();
            this.tabPageMain = new System.Windows.Forms.TabControl();
            this.tabPageU1 = new System.Windows.Forms.TabPage();
            this.tabPageU2 = new System.Windows.Forms.TabPage();
            this.tabPageU3 = new System.Windows.Forms.TabPage();
            this.tabPageU4 = new System.Windows.Forms.TabPage();
            this.tabPageI1 = new System.Windows.Forms.TabPage();
            this.tabPageI2 = new System.Windows.Forms.TabPage();
            this.tabPageI3 = new System.Windows.Forms.TabPage();
            this.tabPageVM = new System.Windows.Forms.TabPage();
            this.tabPageAMLowRange = new System.Windows.Forms.TabPage();
            this.tabPageAMHiRange = new System.Windows.Forms.TabPage();
            this.panelConnectDMM = new System.Windows.Forms.Panel();
            this.panelManuel = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelAutoSelected = new System.Windows.Forms.Panel();
            this.stateImageButtonVG1 = new ImageContainer.StateImageButton();
            this.labelAutoTestHeader = new System.Windows.Forms.Label();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.checkBoxAutoAMLowRange = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoAMHiRange = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoVM = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoVG2 = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoVG3 = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoVG4 = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoCG1 = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoCG2 = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoCG3 = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoVG1 = new System.Windows.Forms.CheckBox();
            this.stateImageButtonConnect = new ImageContainer.StateImageButton();
            this.confirm_110x501_startTest = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.labelPort = new System.Windows.Forms.Label();
            this.textBoxPort = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.imageButtonSave = new ImageContainer.ImageButton();
            this.exitButton = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.textBoxIPAddress = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.labelAddress = new System.Windows.Forms.Label();
            this.labelConnectInfo = new System.Windows.Forms.Label();
            this.closeButton = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.buttonStartStopTest = new ImageContainer.StateImageButton();
            this.buttonSelectTest = new ImageContainer.StateImageButton();
            this.tabPageMain.SuspendLayout();
            this.panelConnectDMM.SuspendLayout();
            this.panelManuel.SuspendLayout();
            this.panelAutoSelected.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stateImageButtonVG1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stateImageButtonConnect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageButtonSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonStartStopTest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonSelectTest)).BeginInit();
            this.SuspendLayout();
            // 
            // FormHeader
            // 
            this.FormHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.FormHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.FormHeader.ForeColor = System.Drawing.Color.White;
            this.FormHeader.Location = new System.Drawing.Point(0, 0);
            this.FormHeader.Name = "FormHeader";
            this.FormHeader.Size = new System.Drawing.Size(640, 25);
            this.FormHeader.Text = "Calibration";
            // 
            // tabPageMain
            // 
            this.tabPageMain.Controls.Add(this.tabPageU1);
            this.tabPageMain.Controls.Add(this.tabPageU2);
            this.tabPageMain.Controls.Add(this.tabPageU3);
            this.tabPageMain.Controls.Add(this.tabPageU4);
            this.tabPageMain.Controls.Add(this.tabPageI1);
            this.tabPageMain.Controls.Add(this.tabPageI2);
            this.tabPageMain.Controls.Add(this.tabPageI3);
            this.tabPageMain.Controls.Add(this.tabPageVM);
            this.tabPageMain.Controls.Add(this.tabPageAMLowRange);
            this.tabPageMain.Controls.Add(this.tabPageAMHiRange);
            this.tabPageMain.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.tabPageMain.Location = new System.Drawing.Point(0, 25);
            this.tabPageMain.Name = "tabPageMain";
            this.tabPageMain.SelectedIndex = 0;
            this.tabPageMain.Size = new System.Drawing.Size(640, 385);
            this.tabPageMain.TabIndex = 60;
            this.tabPageMain.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageU1
            // 
            this.tabPageU1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageU1.Location = new System.Drawing.Point(4, 32);
            this.tabPageU1.Name = "tabPageU1";
            this.tabPageU1.Size = new System.Drawing.Size(632, 349);
            this.tabPageU1.Text = "U1  ";
            // 
            // tabPageU2
            // 
            this.tabPageU2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageU2.Location = new System.Drawing.Point(4, 32);
            this.tabPageU2.Name = "tabPageU2";
            this.tabPageU2.Size = new System.Drawing.Size(632, 349);
            this.tabPageU2.Text = "U2  ";
            // 
            // tabPageU3
            // 
            this.tabPageU3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageU3.Location = new System.Drawing.Point(4, 32);
            this.tabPageU3.Name = "tabPageU3";
            this.tabPageU3.Size = new System.Drawing.Size(632, 349);
            this.tabPageU3.Text = "U3  ";
            // 
            // tabPageU4
            // 
            this.tabPageU4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageU4.Location = new System.Drawing.Point(4, 32);
            this.tabPageU4.Name = "tabPageU4";
            this.tabPageU4.Size = new System.Drawing.Size(632, 349);
            this.tabPageU4.Text = "U4  ";
            // 
            // tabPageI1
            // 
            this.tabPageI1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageI1.Location = new System.Drawing.Point(4, 32);
            this.tabPageI1.Name = "tabPageI1";
            this.tabPageI1.Size = new System.Drawing.Size(632, 349);
            this.tabPageI1.Text = "I1  ";
            // 
            // tabPageI2
            // 
            this.tabPageI2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageI2.Location = new System.Drawing.Point(4, 32);
            this.tabPageI2.Name = "tabPageI2";
            this.tabPageI2.Size = new System.Drawing.Size(632, 349);
            this.tabPageI2.Text = "I2  ";
            // 
            // tabPageI3
            // 
            this.tabPageI3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageI3.Location = new System.Drawing.Point(4, 32);
            this.tabPageI3.Name = "tabPageI3";
            this.tabPageI3.Size = new System.Drawing.Size(632, 349);
            this.tabPageI3.Text = "I3  ";
            // 
            // tabPageVM
            // 
            this.tabPageVM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageVM.Location = new System.Drawing.Point(4, 32);
            this.tabPageVM.Name = "tabPageVM";
            this.tabPageVM.Size = new System.Drawing.Size(632, 349);
            this.tabPageVM.Text = "VM  ";
            // 
            // tabPageAMLowRange
            // 
            this.tabPageAMLowRange.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageAMLowRange.Location = new System.Drawing.Point(4, 32);
            this.tabPageAMLowRange.Name = "tabPageAMLowRange";
            this.tabPageAMLowRange.Size = new System.Drawing.Size(632, 349);
            this.tabPageAMLowRange.Text = "AM Low  ";
            // 
            // tabPageAMHiRange
            // 
            this.tabPageAMHiRange.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.tabPageAMHiRange.Location = new System.Drawing.Point(4, 32);
            this.tabPageAMHiRange.Name = "tabPageAMHiRange";
            this.tabPageAMHiRange.Size = new System.Drawing.Size(632, 349);
            this.tabPageAMHiRange.Text = "AM Hi  ";
            // 
            // panelConnectDMM
            // 
            this.panelConnectDMM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelConnectDMM.Controls.Add(this.panelManuel);
            this.panelConnectDMM.Controls.Add(this.panelAutoSelected);
            this.panelConnectDMM.Controls.Add(this.stateImageButtonConnect);
            this.panelConnectDMM.Controls.Add(this.confirm_110x501_startTest);
            this.panelConnectDMM.Controls.Add(this.labelPort);
            this.panelConnectDMM.Controls.Add(this.textBoxPort);
            this.panelConnectDMM.Controls.Add(this.imageButtonSave);
            this.panelConnectDMM.Controls.Add(this.exitButton);
            this.panelConnectDMM.Controls.Add(this.textBoxIPAddress);
            this.panelConnectDMM.Controls.Add(this.labelAddress);
            this.panelConnectDMM.Controls.Add(this.labelConnectInfo);
            this.panelConnectDMM.Location = new System.Drawing.Point(0, 26);
            this.panelConnectDMM.Name = "panelConnectDMM";
            this.panelConnectDMM.Size = new System.Drawing.Size(640, 451);
            // 
            // panelManuel
            // 
            this.panelManuel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelManuel.Controls.Add(this.pictureBox2);
            this.panelManuel.Controls.Add(this.pictureBox1);
            this.panelManuel.Controls.Add(this.label2);
            this.panelManuel.Controls.Add(this.label1);
            this.panelManuel.Location = new System.Drawing.Point(0, 102);
            this.panelManuel.Name = "panelManuel";
            this.panelManuel.Size = new System.Drawing.Size(640, 275);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(433, 5);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(150, 50);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(433, 218);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 50);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(142, 206);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(285, 31);
            this.label2.Text = "Manual mode";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(142, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(285, 31);
            this.label1.Text = "Automatic mode";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelAutoSelected
            // 
            this.panelAutoSelected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelAutoSelected.Controls.Add(this.stateImageButtonVG1);
            this.panelAutoSelected.Controls.Add(this.labelAutoTestHeader);
            this.panelAutoSelected.Controls.Add(this.buttonSelect);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoAMLowRange);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoAMHiRange);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoVM);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoVG2);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoVG3);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoVG4);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoCG1);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoCG2);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoCG3);
            this.panelAutoSelected.Controls.Add(this.checkBoxAutoVG1);
            this.panelAutoSelected.Location = new System.Drawing.Point(0, 120);
            this.panelAutoSelected.Name = "panelAutoSelected";
            this.panelAutoSelected.Size = new System.Drawing.Size(640, 247);
            this.panelAutoSelected.Visible = false;
            // 
            // stateImageButtonVG1
            // 
            this.stateImageButtonVG1.CurrentState = 0;
            this.stateImageButtonVG1.ImageFile = "Check-box_30x30.bmp";
            this.stateImageButtonVG1.Location = new System.Drawing.Point(200, 200);
            this.stateImageButtonVG1.Name = "stateImageButtonVG1";
            this.stateImageButtonVG1.Size = new System.Drawing.Size(30, 30);
            this.stateImageButtonVG1.Visible = false;
            // 
            // labelAutoTestHeader
            // 
            this.labelAutoTestHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelAutoTestHeader.Location = new System.Drawing.Point(131, 24);
            this.labelAutoTestHeader.Name = "labelAutoTestHeader";
            this.labelAutoTestHeader.Size = new System.Drawing.Size(496, 24);
            this.labelAutoTestHeader.Text = "Connecting measurement equipment";
            // 
            // buttonSelect
            // 
            this.buttonSelect.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.buttonSelect.Location = new System.Drawing.Point(15, 13);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(110, 50);
            this.buttonSelect.TabIndex = 26;
            this.buttonSelect.Tag = "2";
            this.buttonSelect.Text = "Unselect All";
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // checkBoxAutoAMLowRange
            // 
            this.checkBoxAutoAMLowRange.Checked = true;
            this.checkBoxAutoAMLowRange.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoAMLowRange.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoAMLowRange.Location = new System.Drawing.Point(375, 120);
            this.checkBoxAutoAMLowRange.Name = "checkBoxAutoAMLowRange";
            this.checkBoxAutoAMLowRange.Size = new System.Drawing.Size(111, 30);
            this.checkBoxAutoAMLowRange.TabIndex = 25;
            this.checkBoxAutoAMLowRange.Text = "AM Low";
            // 
            // checkBoxAutoAMHiRange
            // 
            this.checkBoxAutoAMHiRange.Checked = true;
            this.checkBoxAutoAMHiRange.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoAMHiRange.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoAMHiRange.Location = new System.Drawing.Point(375, 160);
            this.checkBoxAutoAMHiRange.Name = "checkBoxAutoAMHiRange";
            this.checkBoxAutoAMHiRange.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoAMHiRange.TabIndex = 24;
            this.checkBoxAutoAMHiRange.Text = "AM Hi";
            // 
            // checkBoxAutoVM
            // 
            this.checkBoxAutoVM.Checked = true;
            this.checkBoxAutoVM.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoVM.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoVM.Location = new System.Drawing.Point(375, 80);
            this.checkBoxAutoVM.Name = "checkBoxAutoVM";
            this.checkBoxAutoVM.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoVM.TabIndex = 23;
            this.checkBoxAutoVM.Text = "VM";
            // 
            // checkBoxAutoVG2
            // 
            this.checkBoxAutoVG2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoVG2.Location = new System.Drawing.Point(25, 120);
            this.checkBoxAutoVG2.Name = "checkBoxAutoVG2";
            this.checkBoxAutoVG2.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoVG2.TabIndex = 22;
            this.checkBoxAutoVG2.Text = "VG2";
            // 
            // checkBoxAutoVG3
            // 
            this.checkBoxAutoVG3.Checked = true;
            this.checkBoxAutoVG3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoVG3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoVG3.Location = new System.Drawing.Point(25, 160);
            this.checkBoxAutoVG3.Name = "checkBoxAutoVG3";
            this.checkBoxAutoVG3.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoVG3.TabIndex = 21;
            this.checkBoxAutoVG3.Text = "VG3";
            // 
            // checkBoxAutoVG4
            // 
            this.checkBoxAutoVG4.Checked = true;
            this.checkBoxAutoVG4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoVG4.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoVG4.Location = new System.Drawing.Point(25, 200);
            this.checkBoxAutoVG4.Name = "checkBoxAutoVG4";
            this.checkBoxAutoVG4.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoVG4.TabIndex = 20;
            this.checkBoxAutoVG4.Text = "VG4";
            // 
            // checkBoxAutoCG1
            // 
            this.checkBoxAutoCG1.Checked = true;
            this.checkBoxAutoCG1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoCG1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoCG1.Location = new System.Drawing.Point(200, 80);
            this.checkBoxAutoCG1.Name = "checkBoxAutoCG1";
            this.checkBoxAutoCG1.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoCG1.TabIndex = 19;
            this.checkBoxAutoCG1.Text = "CG1";
            // 
            // checkBoxAutoCG2
            // 
            this.checkBoxAutoCG2.Checked = true;
            this.checkBoxAutoCG2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoCG2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoCG2.Location = new System.Drawing.Point(200, 120);
            this.checkBoxAutoCG2.Name = "checkBoxAutoCG2";
            this.checkBoxAutoCG2.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoCG2.TabIndex = 18;
            this.checkBoxAutoCG2.Text = "CG2";
            // 
            // checkBoxAutoCG3
            // 
            this.checkBoxAutoCG3.Checked = true;
            this.checkBoxAutoCG3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoCG3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoCG3.Location = new System.Drawing.Point(200, 160);
            this.checkBoxAutoCG3.Name = "checkBoxAutoCG3";
            this.checkBoxAutoCG3.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoCG3.TabIndex = 17;
            this.checkBoxAutoCG3.Text = "CG3";
            // 
            // checkBoxAutoVG1
            // 
            this.checkBoxAutoVG1.Checked = true;
            this.checkBoxAutoVG1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAutoVG1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.checkBoxAutoVG1.Location = new System.Drawing.Point(25, 80);
            this.checkBoxAutoVG1.Name = "checkBoxAutoVG1";
            this.checkBoxAutoVG1.Size = new System.Drawing.Size(100, 30);
            this.checkBoxAutoVG1.TabIndex = 16;
            this.checkBoxAutoVG1.Text = "VG1";
            // 
            // stateImageButtonConnect
            // 
            this.stateImageButtonConnect.CurrentState = 0;
            this.stateImageButtonConnect.ImageFile = "Network-Connecting_110x50.bmp";
            this.stateImageButtonConnect.Location = new System.Drawing.Point(517, 40);
            this.stateImageButtonConnect.Name = "stateImageButtonConnect";
            this.stateImageButtonConnect.Size = new System.Drawing.Size(110, 50);
            this.stateImageButtonConnect.Click += new System.EventHandler(this.buttonStartStopSearch_Click);
            // 
            // confirm_110x501_startTest
            // 
            this.confirm_110x501_startTest.Location = new System.Drawing.Point(517, 387);
            this.confirm_110x501_startTest.Name = "confirm_110x501_startTest";
            this.confirm_110x501_startTest.Size = new System.Drawing.Size(110, 50);
            this.confirm_110x501_startTest.TabIndex = 79;
            this.confirm_110x501_startTest.Click += new System.EventHandler(this.buttonStartTest_Click);
            // 
            // labelPort
            // 
            this.labelPort.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelPort.Location = new System.Drawing.Point(25, 75);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(163, 24);
            this.labelPort.Text = "Port number";
            // 
            // textBoxPort
            // 
            this.textBoxPort.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.textBoxPort.Location = new System.Drawing.Point(199, 73);
            this.textBoxPort.MaxLength = 20;
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(238, 26);
            this.textBoxPort.TabIndex = 74;
            // 
            // imageButtonSave
            // 
            this.imageButtonSave.ImageFile = "Save-to-USB_110x50.bmp";
            this.imageButtonSave.Location = new System.Drawing.Point(260, 387);
            this.imageButtonSave.Name = "imageButtonSave";
            this.imageButtonSave.Size = new System.Drawing.Size(110, 50);
            this.imageButtonSave.Click += new System.EventHandler(this.imageButtonSave_Click);
            // 
            // exitButton
            // 
            this.exitButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.exitButton.Location = new System.Drawing.Point(15, 387);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(110, 50);
            this.exitButton.TabIndex = 41;
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // textBoxIPAddress
            // 
            this.textBoxIPAddress.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.textBoxIPAddress.Location = new System.Drawing.Point(199, 40);
            this.textBoxIPAddress.MaxLength = 20;
            this.textBoxIPAddress.Name = "textBoxIPAddress";
            this.textBoxIPAddress.Size = new System.Drawing.Size(238, 26);
            this.textBoxIPAddress.TabIndex = 25;
            // 
            // labelAddress
            // 
            this.labelAddress.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelAddress.Location = new System.Drawing.Point(25, 42);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(163, 24);
            this.labelAddress.Text = "IP Address:";
            // 
            // labelConnectInfo
            // 
            this.labelConnectInfo.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.labelConnectInfo.Location = new System.Drawing.Point(25, 7);
            this.labelConnectInfo.Name = "labelConnectInfo";
            this.labelConnectInfo.Size = new System.Drawing.Size(602, 24);
            this.labelConnectInfo.Text = "Connecting measurement equipment";
            // 
            // closeButton
            // 
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.closeButton.Location = new System.Drawing.Point(15, 419);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(110, 50);
            this.closeButton.TabIndex = 41;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // buttonStartStopTest
            // 
            this.buttonStartStopTest.CurrentState = 0;
            this.buttonStartStopTest.ImageFile = "Run-Stop_120x55.bmp";
            this.buttonStartStopTest.Location = new System.Drawing.Point(260, 417);
            this.buttonStartStopTest.Name = "buttonStartStopTest";
            this.buttonStartStopTest.Size = new System.Drawing.Size(120, 55);
            this.buttonStartStopTest.Visible = false;
            this.buttonStartStopTest.Click += new System.EventHandler(this.buttonStartStopTest_Click);
            // 
            // buttonSelectTest
            // 
            this.buttonSelectTest.CurrentState = 0;
            this.buttonSelectTest.ImageFile = "Confirm_110x50.bmp";
            this.buttonSelectTest.Location = new System.Drawing.Point(265, 419);
            this.buttonSelectTest.Name = "buttonSelectTest";
            this.buttonSelectTest.Size = new System.Drawing.Size(110, 50);
            this.buttonSelectTest.Click += new System.EventHandler(this.buttonSelectTest_Click);
            // 
            // SverkerCalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.panelConnectDMM);
            this.Controls.Add(this.buttonSelectTest);
            this.Controls.Add(this.tabPageMain);
            this.Controls.Add(this.FormHeader);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.buttonStartStopTest);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SverkerCalibrationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.tabPageMain.ResumeLayout(false);
            this.panelConnectDMM.ResumeLayout(false);
            this.panelManuel.ResumeLayout(false);
            this.panelAutoSelected.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stateImageButtonVG1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stateImageButtonConnect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageButtonSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonStartStopTest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonSelectTest)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code

        /// <summary>
        /// For every numbered tab, adds a new generator-type control, including on the VM and AM
        /// tabs. The selection path uses setupCurrentControl instead, which creates VM and AM
        /// controls for those tabs.
        /// </summary>
        private void CreateControls(object param)
        {
            if (activeTests.ContainsKey(tabPageU1.Name))
            {
                CalibrationControlGenerator controlVG1 = CreateGenControl(tabPageU1);
                tabPageU1.Controls.Add(controlVG1);
            }
            if (activeTests.ContainsKey(tabPageU2.Name))
            {
                CalibrationControlGenerator controlVG2 = CreateGenControl(tabPageU2);
                tabPageU2.Controls.Add(controlVG2);
            }
            if (activeTests.ContainsKey(tabPageU3.Name))
            {
                CalibrationControlGenerator controlVG3 = CreateGenControl(tabPageU3);
                tabPageU3.Controls.Add(controlVG3);
            }
            if (activeTests.ContainsKey(tabPageU4.Name))
            {
                CalibrationControlGenerator controlVG4 = CreateGenControl(tabPageU4);
                tabPageU4.Controls.Add(controlVG4);
            }
            if (activeTests.ContainsKey(tabPageI1.Name))
            {
                CalibrationControlGenerator controlCG1 = CreateGenControl(tabPageI1);
                tabPageI1.Controls.Add(controlCG1);
            }
            if (activeTests.ContainsKey(tabPageI2.Name))
            {
                CalibrationControlGenerator controlCG2 = CreateGenControl(tabPageI2);
                tabPageI2.Controls.Add(controlCG2);
            }
            if (activeTests.ContainsKey(tabPageI3.Name))
            {
                CalibrationControlGenerator controlCG3 = CreateGenControl(tabPageI3);
                tabPageI3.Controls.Add(controlCG3);
            }
            if (activeTests.ContainsKey(tabPageVM.Name))
            {
                CalibrationControlGenerator controlVM = CreateGenControl(tabPageVM);
                tabPageVM.Controls.Add(controlVM);
            }
            if (activeTests.ContainsKey(tabPageAMLowRange.Name))
            {
                CalibrationControlGenerator controlAmLowRange = CreateGenControl(tabPageAMLowRange);
                tabPageAMLowRange.Controls.Add(controlAmLowRange);
            }
            if (activeTests.ContainsKey(tabPageAMHiRange.Name))
            {
                CalibrationControlGenerator controlAmHiRange = CreateGenControl(tabPageAMHiRange);
                tabPageAMHiRange.Controls.Add(controlAmHiRange);
            }
        }

        /// <summary>
        /// Can be called from another thread. In that case it re-enters itself on the UI thread
        /// through the cached delegate and returns. An empty or null address greys out both text
        /// boxes, while any non-empty address enables them.
        /// </summary>
        public void UpdateIpAndPort(String ipAddress, String portNumber)
        {
            if (this.InvokeRequired)
            {
                updIpPnum = UpdateIpAndPort;
                this.Invoke(updIpPnum, new object[] { ipAddress, portNumber });
                return;
            }

            textBoxIPAddress.Text = ipAddress;
            textBoxPort.Text = portNumber;
            if (ipAddress != null && !ipAddress.Equals(""))
            {
                textBoxIPAddress.Enabled = true;
                textBoxPort.Enabled = true;
            }
            else
            {
                textBoxIPAddress.Enabled = false;
                textBoxPort.Enabled = false;
            }
        }

        /// <summary>
        /// True when any of the three current controls reports a running test. Null controls count
        /// as not running.
        /// </summary>
        public bool TestRunning()
        {
            if ((currentGenControl != null && currentGenControl.TestRunning) ||
                null != currentVMControl && currentVMControl.TestRunning ||
                null != currentAmControl && currentAmControl.TestRunning)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hides the auto-selection panel, which also clears the boxes through checkAll(false). It
        /// switches to the unavailable state only if no test is running, so an active measurement
        /// keeps its view.
        /// </summary>
        public void DisableConnectedMode()
        {
            this.InvokeIfRequired(e => {
                EnableAutoTestSelectionPanel(false);
                if (!TestRunning()) SetIsConnected(NETWORK_CONNECTION.NETWORK_UNAVAILABLE);
            });
        }

        /// <summary>
        /// Thread-safe wrapper: the actual change is done by setConnectButtonState inside the
        /// InvokeIfRequired callback.
        /// </summary>
        public void SetConnectButtonState(bool enabled, int state)
        {
            this.InvokeIfRequired(e => {
                setConnectButtonState(enabled, state);

            });
        }

        private void setConnectButtonState(bool enabled, int state)
        {
            stateImageButtonConnect.Enabled = enabled;
            stateImageButtonConnect.CurrentState = state;
        }

        /// <summary>
        /// NetworkConnection is assigned before the thread check, so the connect button sees the
        /// new state even while the UI update waits in Invoke. NOT_CONNECTED reopens address entry,
        /// CONNECTED hides the connect button and opens the auto panel, and any other state keeps
        /// the connect button but locks address and port.
        /// </summary>
        public void SetIsConnected(NETWORK_CONNECTION connectState)
        {
            this.NetworkConnection = connectState;
            if (this.InvokeRequired)
            {
                setIsCon = SetIsConnected;
                this.Invoke(setIsCon, new object[] { connectState });
                return;
            }
            if (connectState == NETWORK_CONNECTION.NOT_CONNECTED)
            {
                stateImageButtonConnect.Visible = true;
                stateImageButtonConnect.Enabled = true;
                textBoxIPAddress.Enabled = true;
                textBoxPort.Enabled = true;
                labelConnectInfo.Text = Languages.Translate.T("Measurement equipment not connected");

                confirm_110x501_startTest.Visible = true;
                // Clearing the Tag removes the "FALSE" marker set while connecting, so
                // UsbConnectionUpdated can enable the save button again.
                this.imageButtonSave.Tag = "";
                this.exitButton.Enabled = true;
                UsbConnectionUpdated();
                // State 0 returns the connect button to its idle image, so the next click starts a
                // new search.
                stateImageButtonConnect.CurrentState = 0;
            }
            else if (connectState == NETWORK_CONNECTION.CONNECTED)
            {
                labelConnectInfo.Text = Languages.Translate.T("Connected to measurement equipment");
                stateImageButtonConnect.Visible = false;

                confirm_110x501_startTest.Visible = true;
                this.imageButtonSave.Tag = "";
                this.exitButton.Enabled = true;
                // Auto selection is offered only with a live meter; the panel opens with every
                // unstored board ticked.
                EnableAutoTestSelectionPanel(true);
                UsbConnectionUpdated();
            }
            else
            {
                stateImageButtonConnect.Visible = true;
                stateImageButtonConnect.Enabled = true;
                // Without a network the address and port cannot be edited, but the connect button
                // stays active so that its click can show the network hint image.
                textBoxIPAddress.Enabled = false;
                textBoxPort.Enabled = false;
                labelConnectInfo.Text = Languages.Translate.T("Measurement equipment not connected");
                confirm_110x501_startTest.Visible = true;
                this.exitButton.Enabled = true;
                this.imageButtonSave.Tag = "";
                UsbConnectionUpdated();
                stateImageButtonConnect.CurrentState = 0;
            }
            this.Refresh();
        }

        /// <summary>
        /// Swaps the manual-mode panel for the auto-selection panel. buttonSelect's Tag records
        /// what its next click does: "2" means unselect all and "1" means select all. The boxes are
        /// ticked or cleared to match, and boxes of stored boards are always locked and cleared.
        /// </summary>
        public void EnableAutoTestSelectionPanel(bool enable)
        {
            if (enable)
            {
                panelManuel.Visible = false;
                panelAutoSelected.Visible = true;
                panelAutoSelected.Enabled = true;
                buttonSelect.Tag = "2";
                buttonSelect.Text = Languages.Translate.T("Unselect All");
                checkAll(true);
            }
            else
            {
                panelManuel.Visible = true;
                panelAutoSelected.Visible = false;
                panelAutoSelected.Enabled = false;
                buttonSelect.Tag = "1";
                buttonSelect.Text = Languages.Translate.T("Select All");
                checkAll(false);
            }
        }

        /// <summary>
        /// Gives each tab still in tabPageMain a consecutive number in designer order. Since
        /// removed tabs are skipped, each number equals the tab's index, and
        /// tabPageMain.SelectedIndex can be set straight from a test number.
        /// </summary>
        private void InitTestList()
        {
            int testNr = 0;
            if (this.tabPageMain.Controls.Contains(this.tabPageU1))
                activeTests.Add(tabPageU1.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageU2))
                activeTests.Add(tabPageU2.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageU3))
                activeTests.Add(tabPageU3.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageU4))
                activeTests.Add(tabPageU4.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageI1))
                activeTests.Add(tabPageI1.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageI2))
                activeTests.Add(tabPageI2.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageI3))
                activeTests.Add(tabPageI3.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageVM))
                activeTests.Add(tabPageVM.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageAMLowRange))
                activeTests.Add(tabPageAMLowRange.Name, testNr++);
            if (this.tabPageMain.Controls.Contains(this.tabPageAMHiRange))
                activeTests.Add(tabPageAMHiRange.Name, testNr++);
        }

        /// <summary>
        /// Resets the connect panel's buttons and then picks the connection state from whether the
        /// meter has an IP address: none means the network is unavailable, otherwise it is not
        /// connected yet.
        /// </summary>
        private void InitConnectView()
        {
            this.imageButtonSave.Tag = "";
            this.exitButton.Enabled = true;
            this.closeButton.Visible = true;
            this.confirm_110x501_startTest.Visible = true;

            UsbConnectionUpdated();
            if (theDMM != null)
            {
                // Checked only when theDMM exists; during construction it has been created just
                // before this call.
                if (theDMM.GetIpAddress() == null)
                {
                    SetIsConnected(NETWORK_CONNECTION.NETWORK_UNAVAILABLE);
                }
                else
                {
                    SetIsConnected(NETWORK_CONNECTION.NOT_CONNECTED);
                }
            }
        }

        /// <summary>
        /// Replaces the designer's English texts with translated ones. Port and header labels get
        /// different wording here from the designer defaults.
        /// </summary>
        private void SetTranslation()
        {
            this.buttonSelect.Text = Languages.Translate.T("Unselect All");
            this.labelConnectInfo.Text = Languages.Translate.T("Measurement equipment not connected");
            this.labelAddress.Text = Languages.Translate.T("IP Address:");
            this.labelPort.Text = Languages.Translate.T("TCP Port");
            this.labelAutoTestHeader.Text = Languages.Translate.T("Auto-calibrate selected items");
        }

        /// <summary>
        /// Marshals onto the UI thread like UpdateIpAndPort. When restartCtrl is true, only the
        /// first non-null control is restarted, checked in the order generator, AM, VM. The form
        /// then always returns to the unselected state with buttons shown.
        /// </summary>
        public void RestartTest(bool restartCtrl)
        {
            if (this.InvokeRequired)
            {
                restart = RestartTest;
                this.Invoke(restart, new object[] { restartCtrl });
                return;
            }

            if (restartCtrl)
            {
                if (null != currentGenControl)
                {
                    currentGenControl.RestartTest();
                }
                else if (null != currentAmControl)
                {
                    currentAmControl.RestartTest();
                }
                else if (null != currentVMControl)
                {
                    currentVMControl.RestartTest();
                }
            }
            RunState.Unselected();
            setupButtonState(true);
        }

        /// <summary>
        /// Ends the current run and returns to the connect view. The meter link is closed if open,
        /// and InitConnectView then decides between the unavailable and not-connected states.
        /// </summary>
        public void StopTest()
        {
            if (this.InvokeRequired)
            {
                stopTst = StopTest;
                this.Invoke(stopTst, new object[] { });
                return;
            }
            // CloseButtonClick clears the running flags, stops any auto run and hides the tabs
            // before the panels are reset below.
            CloseButtonClick();
            this.panelConnectDMM.Enabled = true;
            this.panelAutoSelected.Visible = false;
            this.panelManuel.Visible = true;
            this.stateImageButtonConnect.Visible = true;
            if (theDMM.CONNECTED)
                theDMM.Close();
            this.InitConnectView();
        }

        /// <summary>
        /// Closes every existing control but keeps the references, unlike InitializeTestView, which
        /// also nulls them.
        /// </summary>
        public void CloseCtrl()
        {
            if(currentGenControl != null)
            {
                currentGenControl.CloseCtrl();
            }
            if(currentVMControl != null)
            {
                currentVMControl.CloseCtrl();
            }
            if(currentAmControl != null)
            {
                currentAmControl.CloseCtrl();
            }


        }

        /// <summary>
        /// Called when a control has stored a calibration. It marks a report as pending, writes
        /// currentGen to the XML file and tells any auto run to move to its next test.
        /// </summary>
        public void CalibrationStored()
        {
            this.CalibrationFileToBeSaved = true;
            StoreToXMLFile(currentGen);
            // Stays true when there is no auto run or the auto run has stopped. Only then does the
            // form switch to manual, calibrated state with buttons shown.
            bool autoFinished = true;
            this.Invalidate();
            this.Refresh();
            if (autoTest != null)
            {
                // Set even when the auto run has already stopped.
                autoTest.NEXT_TEST = true;
                if (!autoTest.AUTO_STOPPED)
                    autoFinished = false;
            }
            if (autoFinished)
            {
                RunState.InitManual();
                RunState.Calibrated();
                setupButtonState(true);
            }
        }

        /// <summary>
        /// Reuses the first CalibrationControlAM already on the tab, or creates and adds one, and
        /// binds it to currentGen. The caller must set currentGen first, because its STORED flag is
        /// read below.
        /// </summary>
        public void setupAMControl(System.Windows.Forms.TabPage tabPage)
        {
            bool found = false;
            if (tabPage.Controls.Count > 0)
            {
                foreach (object obj in tabPage.Controls)
                {
                    if (obj is CalibrationControlAM)
                    {
                        found = true;
                        currentAmControl = (CalibrationControlAM)obj;
                        currentAmControl.InitializeData(currentGen, serialNumber);
                        break;
                    }
                }
            }
            if (!found)
            {
                CalibrationControlAM controlAM = CreateAMControl(tabPage);
                tabPage.Controls.Add(controlAM);
                this.currentAmControl = controlAM;
                this.currentAmControl.InitializeData(currentGen, serialNumber);
            }
            // Manual entry is chosen only when there is no meter and nothing stored. For example,
            // disconnected and unstored gives manual mode on, but the manual panel is disabled
            // because it follows CONNECTED. Once started, InitializeManualMode enables that panel.
            bool manualMode = !theDMM.CONNECTED && !currentGen.STORED;
            currentAmControl.enableManualMode(manualMode);
            currentAmControl.panelManually.Enabled = theDMM.CONNECTED;
            currentAmControl.Visible = true;
        }

        /// <summary>
        /// Same reuse-or-create pattern as setupAMControl, for the voltmeter tab; currentGen must
        /// already point at ioVMData.
        /// </summary>
        public void setupVMControl(System.Windows.Forms.TabPage tabPage)
        {
            bool found = false;
            if (tabPage.Controls.Count > 0)
            {
                foreach (object obj in tabPage.Controls)
                {
                    if (obj is CalibrationControlVM)
                    {
                        found = true;
                        currentVMControl = (CalibrationControlVM)obj;
                        currentVMControl.InitializeData(currentGen, serialNumber);
                        break;
                    }
                }
            }
            if (!found)
            {
                var controlVM = CreateVMControl(tabPage);
                tabPage.Controls.Add(controlVM);
                currentVMControl = controlVM;
                currentVMControl.InitializeData(currentGen, serialNumber);
            }
            bool manualMode = !theDMM.CONNECTED && !currentGen.STORED;
            currentVMControl.enableManualMode(manualMode);
            currentVMControl.panelManually.Enabled = theDMM.CONNECTED;
            currentVMControl.Visible = true;
        }

        /// <summary>
        /// Same pattern for the generator tabs U1–U4 and I1–I3. A control created earlier by
        /// CreateControls is picked up by the type test.
        /// </summary>
        public void setupCurrentGenControl(System.Windows.Forms.TabPage tabPage)
        {
            bool found = false;
            if (tabPage.Controls.Count > 0)
            {
                foreach (object obj in tabPage.Controls)
                {
                    if (obj is CalibrationControlGenerator)
                    {
                        found = true;
                        currentGenControl = (CalibrationControlGenerator)obj;
                        currentGenControl.InitializeData(currentGen, serialNumber);
                        break;
                    }
                }
            }
            if (!found)
            {
                var controlGen = CreateGenControl(tabPage);
                tabPage.Controls.Add(controlGen);
                currentGenControl = controlGen;
                currentGenControl.InitializeData(currentGen, serialNumber);
            }
            bool manualMode = !theDMM.CONNECTED && !currentGen.STORED;
            currentGenControl.enableManualMode(manualMode);
            currentGenControl.panelManually.Enabled = theDMM.CONNECTED;
            currentGenControl.Visible = true;
        }

        /// <summary>
        /// Closes and clears every current control so that only the new tab's control is current,
        /// then builds it. -1 leaves the existing controls untouched.
        /// </summary>
        private void InitializeTestView(int test)
        {
            if (test == -1) return;
            if (null != currentGenControl)
            {
                currentGenControl.CloseCtrl();
                currentGenControl = null;
            }
            if (null != currentVMControl)
            {
                currentVMControl.CloseCtrl();
                currentVMControl = null;
            }
            if (null != currentAmControl)
            {
                currentAmControl.CloseCtrl();
                currentAmControl = null;
            }
            setupCurrentControl(test);
            
            // Buttons are shown when no auto run is active; a stored board starts in the
            // calibrated state. During an active auto run the buttons stay hidden and AUTO_TEST
            // drives the flow.
            if (autoTest == null || (autoTest != null && autoTest.AUTO_STOPPED))
            {
                if (currentGen.STORED)
                {
                    RunState.Calibrated();
                }
                setupButtonState(true);
            }
            else if (!autoTest.AUTO_STOPPED || autoTest.CONTINUE_TEST)
            {
                setupButtonState(false);
            }
            this.Refresh();
			
        }
        /// <summary>
        /// Maps RunState to the close, select and start/stop buttons. Passing false hides all three
        /// whatever the state. The save button is refreshed only when at least one data object is
        /// already stored.
        /// </summary>
        public void setupButtonState(bool displayButtons)
        {
			// True if any present board, including the IO ranges, has a stored calibration.
			bool dataStored = ((vg1Data != null && vg1Data.STORED) ||
			                   (vg2Data != null && vg2Data.STORED) ||
			                   (vg3Data != null && vg3Data.STORED) ||
			                   (vg4Data != null && vg4Data.STORED) ||
			                   (cg1Data != null && cg1Data.STORED) ||
			                   (cg2Data != null && cg2Data.STORED) ||
			                   (cg3Data != null && cg3Data.STORED) ||
			                   (ioVMData != null && ioVMData.STORED) ||
			                   (ioAMLowRangeData != null && ioAMLowRangeData.STORED) ||
			                   (ioAMHiRangeData != null && ioAMHiRangeData.STORED))? true : false;
        
            if (displayButtons)
            {
                // Calibrated or stopped shows only the close button.
                if ((RunState.IsCalibrateState() || RunState.IsStopped()))
                {
					this.closeButton.Visible = true;
                    this.closeButton.Enabled = true;
					this.buttonSelectTest.Visible = false;
					this.buttonStartStopTest.Visible = false;
                }
                else if (RunState.IsUnselected())
                {
					this.closeButton.Visible = true;
                    this.closeButton.Enabled = true;
					this.buttonSelectTest.Visible = true;
					this.buttonSelectTest.Enabled = true;
					this.buttonStartStopTest.Visible = false;
                }
                else if (RunState.IsSelected())
                {
					this.closeButton.Visible = true;
                    this.closeButton.Enabled = true;
					this.buttonSelectTest.Visible = false;
					this.buttonStartStopTest.Visible = true;
					this.buttonStartStopTest.Enabled = true;
					// State 0 of the start/stop button means its next click starts the test.
					this.buttonStartStopTest.CurrentState = 0;
                }
                else if (RunState.IsStarted())
                {

                    // While a test runs, close is hidden and the start/stop button shows its stop
                    // image (state 1).
                    this.closeButton.Visible = false;
					this.buttonSelectTest.Visible = false;
					this.buttonStartStopTest.Visible = true;
					this.buttonStartStopTest.CurrentState = 1;
					this.Refresh();
                }

            }
            else
            {
                this.closeButton.Visible = false;
                this.buttonSelectTest.Visible = false;
                this.buttonStartStopTest.Visible = false;
            }
            if(dataStored)
                UsbConnectionUpdated();
        }

        /// <summary>
        /// Turns a test number into a tab through a reverse lookup in activeTests, then a search of
        /// tabPageMain by Name. It returns silently if either step finds nothing, so an unknown
        /// number leaves currentGen unchanged.
        /// </summary>
        private void setupCurrentControl(int test)
        {
            string controlName = null;
            foreach (var pair in activeTests)
            {
                if (pair.Value.Equals(test))
                {
                    controlName = pair.Key;
                    break;
                }
            }

            if (null == controlName)
                return;

            Control tabPage = null;
            foreach (Control control in this.tabPageMain.Controls)
            {
                if (control.Name.Equals(controlName))
                {
                    tabPage = control;
                    break;
                }
            }
            if (null == tabPage)
                return;

            // The tab decides both the data object and the control type. The two AM tabs share the
            // AM control type, but each tab gets its own instance.
            if (tabPage.Name.Equals("tabPageU1"))
            {
                currentGen = vg1Data;
                setupCurrentGenControl(tabPageU1);
            }
            else if (tabPage.Name.Equals("tabPageU2"))
            {
                currentGen = vg2Data;
                setupCurrentGenControl(tabPageU2);
            }
            else if (tabPage.Name.Equals("tabPageU3"))
            {
                currentGen = vg3Data;
                setupCurrentGenControl(tabPageU3);
            }
            else if (tabPage.Name.Equals("tabPageU4"))
            {
                currentGen = vg4Data;
                setupCurrentGenControl(tabPageU4);
            }
            else if (tabPage.Name.Equals("tabPageI1"))
            {
                currentGen = cg1Data;
                setupCurrentGenControl(tabPageI1);
            }
            else if (tabPage.Name.Equals("tabPageI2"))
            {
                currentGen = cg2Data;
                setupCurrentGenControl(tabPageI2);
            }
            else if (tabPage.Name.Equals("tabPageI3"))
            {
                currentGen = cg3Data;
                setupCurrentGenControl(tabPageI3);
            }
			else if (tabPage.Name.Equals("tabPageVM"))
            {
                currentGen = ioVMData;
                setupVMControl(tabPageVM);
            }
			else if (tabPage.Name.Equals("tabPageAMLowRange"))
            {
                currentGen = ioAMLowRangeData;
                setupAMControl(tabPageAMLowRange);
            }
			else if (tabPage.Name.Equals("tabPageAMHiRange"))
            {
                currentGen = ioAMHiRangeData;
                setupAMControl(tabPageAMHiRange);
            }
        }
        
        /// <summary>
        /// The three factories differ only in type and Name. Each control fills the tab area at its
        /// origin and keeps a reference to the form, the session and its tab.
        /// </summary>
        private CalibrationControlGenerator CreateGenControl(System.Windows.Forms.TabPage tab)
        {
            return new CalibrationControlGenerator(this, session, tab)
            {
                Location = new System.Drawing.Point(0, 0),
                Name = "GenControl",
                Size = new System.Drawing.Size(640, 352),
                TabIndex = 0
            };
        }

        private CalibrationControlVM CreateVMControl(System.Windows.Forms.TabPage tab)
        {
            return new CalibrationControlVM(this, session, tab)
            {
                Location = new System.Drawing.Point(0, 0),
                Name = "VM",
                Size = new System.Drawing.Size(640, 352),
                TabIndex = 0
            };
        }

        private CalibrationControlAM CreateAMControl(System.Windows.Forms.TabPage tab)
        {
            return new CalibrationControlAM(this, session, tab)
            {
                Location = new System.Drawing.Point(0, 0),
                Name = "AM",
                Size = new System.Drawing.Size(640, 352),
                TabIndex = 0
            };
        }

        /// <summary>
        /// Collects the numbers of ticked tests in U1…AM Hi order. Since numbers were assigned in
        /// that order, the list is ascending. A ticked box whose tab was removed adds nothing,
        /// because TryGetValue fails.
        /// </summary>
        private List<int> getTests()
        {
            List<int> tests = new List<int>();
            int num = 0;
            if (this.checkBoxAutoVG1.Checked)
            {
                if (activeTests.TryGetValue(tabPageU1.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoVG2.Checked)
            {
                if (activeTests.TryGetValue(tabPageU2.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoVG3.Checked)
            {
                if (activeTests.TryGetValue(tabPageU3.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoVG4.Checked)
            {
                if (activeTests.TryGetValue(tabPageU4.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoCG1.Checked)
            {
                if (activeTests.TryGetValue(tabPageI1.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoCG2.Checked)
            {
                if (activeTests.TryGetValue(tabPageI2.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoCG3.Checked)
            {
                if (activeTests.TryGetValue(tabPageI3.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoVM.Checked)
            {
                if (activeTests.TryGetValue(tabPageVM.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoAMLowRange.Checked)
            {
                if (activeTests.TryGetValue(tabPageAMLowRange.Name, out num))
                    tests.Add(num);
            }
            if (checkBoxAutoAMHiRange.Checked)
            {
                if (activeTests.TryGetValue(tabPageAMHiRange.Name, out num))
                    tests.Add(num);
            }
            return tests;
        }

        /// <summary>
        /// Boards with stored data are always disabled and unticked. All others, including boards
        /// whose data is null, are enabled and set to isChecked.
        /// </summary>
        public void checkAll(bool isChecked)
        {
            if (null != vg1Data && vg1Data.STORED)
            {
                checkBoxAutoVG1.Enabled = false;
                checkBoxAutoVG1.Checked = false;
            }
            else
            {
                checkBoxAutoVG1.Enabled = true;
                checkBoxAutoVG1.Checked = isChecked;
            }

            if (null != vg2Data && vg2Data.STORED)
            {
                checkBoxAutoVG2.Enabled = false;
                checkBoxAutoVG2.Checked = false;
            }
            else
            {
                checkBoxAutoVG2.Enabled = true;
                checkBoxAutoVG2.Checked = isChecked;
            }

            if (null != vg3Data && vg3Data.STORED)
            {
                checkBoxAutoVG3.Enabled = false;
                checkBoxAutoVG3.Checked = false;
            }
            else
            {
                checkBoxAutoVG3.Enabled = true;
                checkBoxAutoVG3.Checked = isChecked;
            }

            if (null != vg4Data && vg4Data.STORED)
            {
                checkBoxAutoVG4.Enabled = false;
                checkBoxAutoVG4.Checked = false;
            }
            else
            {
                checkBoxAutoVG4.Enabled = true;
                checkBoxAutoVG4.Checked = isChecked;
            }

            if (null != cg1Data && cg1Data.STORED)
            {
                checkBoxAutoCG1.Enabled = false;
                checkBoxAutoCG1.Checked = false;
            }
            else
            {
                checkBoxAutoCG1.Enabled = true;
                checkBoxAutoCG1.Checked = isChecked;
            }

            if (null != cg2Data && cg2Data.STORED)
            {
                checkBoxAutoCG2.Enabled = false;
                checkBoxAutoCG2.Checked = false;
            }
            else
            {
                checkBoxAutoCG2.Enabled = true;
                checkBoxAutoCG2.Checked = isChecked;
            }

            if (null != cg3Data && cg3Data.STORED)
            {
                checkBoxAutoCG3.Enabled = false;
                checkBoxAutoCG3.Checked = false;
            }
            else
            {
                checkBoxAutoCG3.Enabled = true;
                checkBoxAutoCG3.Checked = isChecked;
            }

            if (null != ioVMData && ioVMData.STORED)
            {
                checkBoxAutoVM.Enabled = false;
                checkBoxAutoVM.Checked = false;
            }
            else
            {
                checkBoxAutoVM.Enabled = true;
                checkBoxAutoVM.Checked = isChecked;
            }

            if (null != ioAMLowRangeData && ioAMLowRangeData.STORED)
            {
                checkBoxAutoAMLowRange.Enabled = false;
                checkBoxAutoAMLowRange.Checked = false;
            }
            else
            {
                checkBoxAutoAMLowRange.Enabled = true;
                checkBoxAutoAMLowRange.Checked = isChecked;
            }

            if (null != ioAMHiRangeData && ioAMHiRangeData.STORED)
            {
                checkBoxAutoAMHiRange.Enabled = false;
                checkBoxAutoAMHiRange.Checked = false;
            }
            else
            {
                checkBoxAutoAMHiRange.Enabled = true;
                checkBoxAutoAMHiRange.Checked = isChecked;
            }




        }
		
        /// <summary>
        /// Marks a tab's caption with the last result. Trailing spaces and any earlier + or - are
        /// trimmed first, so "U1  " passed becomes "U1+", and a later failure turns it into "U1-".
        /// </summary>
        public void SET_PASS_FAIL(bool passed , System.Windows.Forms.TabPage currentTab)
        {
            char[] trim = new char[] {' ', '+', '-'};
            string tabText = currentTab.Text.TrimEnd(trim);
            tabText = passed ? tabText + "+" : tabText + "-";
            currentTab.Text = tabText;
        }
		
        #region user_input
        /// <summary>
        /// Ignored while Initializing. In auto mode the tab is marked selected and the buttons
        /// hidden. In manual mode it returns to unselected with the select button shown, and then
        /// the view is built.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (Initializing)
                return;
            selectedTest = tabPageMain.SelectedIndex;

            if (RunState.IS_AUTO)
            {
                RunState.Selected();
                setupButtonState(false);
            }
            else
            {
                RunState.Unselected();
                setupButtonState(true);
            }
            InitializeTestView(selectedTest);
        }

        /// <summary>
        /// When a report is pending, OK in the dialog cancels the exit so that the user can save
        /// first. Any other answer proceeds. Exiting stops the meter threads, closes controls,
        /// switches generation off, ends the session and restores the device setup.
        /// </summary>
        private void exitButton_Click(object sender, System.EventArgs e)
        {
            bool exit = true;
            if (CalibrationFileToBeSaved)
            {
                string message = Languages.Translate.T("There exists a new Calibration report. \nDo YOU want to write it to an USB-stick before exit?");
                using (MsgBox form = new MsgBox(message, Languages.Translate.T("Calibration report exists"), true))
                {
                    form.ShowDialog();
                    if (form.DialogResult == DialogResult.OK)
                    {
                        exit = false;
                    }
                }
            }
            if (exit)
            {
                theDMM.StopConnectThread();
                theDMM.StopSuperVision();
                if (null != this.currentGenControl)
                {
                    currentGenControl.CloseCtrl();
                }
                if (null != this.currentVMControl)
                {
                    currentVMControl.CloseCtrl();
                }
                if (null != this.currentAmControl)
                {
                    currentAmControl.CloseCtrl();
                }
                if (currentGen != null)
                {
                    // Checked through currentGen, so generation is switched off only if a test
                    // view was ever built.
                    deactivateGeneration();
                }
                if (null != autoTest)
                {
                    autoTest.StopAutoTest();
                    autoTest = null;
                }
                session.CloseTestSession();

                // Uses the setups read in SaveSetup, so that read must have happened in the
                // constructor.
                RestoreSetup();

                // Threads still registered at this point are only written to the console; the form
                // closes regardless.
                int threadCount = ThreadRegistartion.GetNrOfThreads();
                if (threadCount > 0)
                {
                    System.Console.WriteLine("!!!!!!! Number of active threads = " + threadCount);
                    Dictionary<object, string> thList = ThreadRegistartion.GetThreadList();
                    foreach (var pair in thList)
                    {
                        System.Console.WriteLine("!!!!!!!!!! ThreadName: " + pair.Value + ", ThreadId: " + pair.Key);
                    }
                }
                this.Close();
            }
        }
		
        private void closeButton_Click(object sender, System.EventArgs e)
        {
            CloseButtonClick();
        }

        /// <summary>
        /// Stops whatever is running and returns to the connect panel. The address stays locked
        /// while the meter is connected, and boxes for stored boards are locked unticked so they
        /// are not recalibrated automatically.
        /// </summary>
        private void CloseButtonClick()
        {
            if (null != currentGenControl)
            {
                currentGenControl.TestRunning = false;
            }

            if (null != currentAmControl)
            {
                currentAmControl.TestRunning = false;
            }

            if (null != currentVMControl)
            {
                currentVMControl.TestRunning = false;
            }

            if (null != autoTest)
            {
                autoTest.StopAutoTest();
                autoTest = null;
            }

            this.panelConnectDMM.Visible = true;
            if (theDMM.CONNECTED)
            {
                textBoxIPAddress.Enabled = false;
                textBoxPort.Enabled = false;
                this.stateImageButtonConnect.Enabled = false;
            }
            this.tabPageMain.Visible = false;

            this.confirm_110x501_startTest.Visible = true;
            if (null != vg1Data && vg1Data.STORED)
            {
                this.checkBoxAutoVG1.Checked = false;
                this.checkBoxAutoVG1.Enabled = false;
            }
            if (null != vg2Data && vg2Data.STORED)
            {
                this.checkBoxAutoVG2.Checked = false;
                this.checkBoxAutoVG2.Enabled = false;
            }
            if (null != vg3Data && vg3Data.STORED)
            {
                this.checkBoxAutoVG3.Checked = false;
                this.checkBoxAutoVG3.Enabled = false;
            }
            if (null != vg4Data && vg4Data.STORED)
            {
                this.checkBoxAutoVG4.Checked = false;
                this.checkBoxAutoVG4.Enabled = false;
            }
            if (null != cg1Data && cg1Data.STORED)
            {
                this.checkBoxAutoCG1.Checked = false;
                this.checkBoxAutoCG1.Enabled = false;
            }
            if (null != cg2Data && cg2Data.STORED)
            {
                this.checkBoxAutoCG2.Checked = false;
                this.checkBoxAutoCG2.Enabled = false;
            }
            if (null != cg3Data && cg3Data.STORED)
            {
                this.checkBoxAutoCG3.Checked = false;
                this.checkBoxAutoCG3.Enabled = false;
            }
            if (null != ioVMData && ioVMData.STORED)
            {
                this.checkBoxAutoVM.Checked = false;
                this.checkBoxAutoVM.Enabled = false;
            }
            if (null != ioAMLowRangeData && ioAMLowRangeData.STORED)
            {
                this.checkBoxAutoAMLowRange.Checked = false;
                this.checkBoxAutoAMLowRange.Enabled = false;
            }
            if (null != ioAMHiRangeData && ioAMHiRangeData.STORED)
            {
                this.checkBoxAutoAMHiRange.Checked = false;
                this.checkBoxAutoAMHiRange.Enabled = false;
            }

            // A meter without an IP address forces the unavailable state, marks the meter
            // disconnected and hides the auto panel.
            if (theDMM.GetIpAddress() == null)
            {
                SetIsConnected(NETWORK_CONNECTION.NETWORK_UNAVAILABLE);
                theDMM.CONNECTED = false;
                DisableConnectedMode();
            }
        }

        private void deactivateTestObjects()
        {
            if (!activeBoardNameList.Contains("U1"))
            {
                this.checkBoxAutoVG1.Checked = false;
                this.checkBoxAutoVG1.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageU1));
                vg1Data = null;
            }
            if (!activeBoardNameList.Contains("U2"))
            {
                this.checkBoxAutoVG2.Checked = false;
                this.checkBoxAutoVG2.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageU2));
                vg2Data = null;
            }
            if (!activeBoardNameList.Contains("U3"))
            {
                this.checkBoxAutoVG3.Checked = false;
                this.checkBoxAutoVG3.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageU3));
                vg3Data = null;
            }
            if (!activeBoardNameList.Contains("U4"))
            {
                this.checkBoxAutoVG4.Checked = false;
                this.checkBoxAutoVG4.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageU4));
                vg4Data = null;
            }
            if (!activeBoardNameList.Contains("I1"))
            {
                this.checkBoxAutoCG1.Checked = false;
                this.checkBoxAutoCG1.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageI1));
                cg1Data = null;
            }
            if (!activeBoardNameList.Contains("I2"))
            {
                this.checkBoxAutoCG2.Checked = false;
                this.checkBoxAutoCG2.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageI2));
                cg2Data = null;
            }
            if (!activeBoardNameList.Contains("I3"))
            {
                this.checkBoxAutoCG3.Checked = false;
                this.checkBoxAutoCG3.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageI3));
                cg3Data = null;
            }
			if (!activeBoardNameList.Contains("U1") &&
			    !activeBoardNameList.Contains("U2") &&
			    !activeBoardNameList.Contains("U3") &&
			    !activeBoardNameList.Contains("U4"))
			{
				this.checkBoxAutoAMLowRange.Checked = false;
                this.checkBoxAutoAMLowRange.Enabled = false;
                this.checkBoxAutoVM.Checked = false;
                this.checkBoxAutoVM.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageAMLowRange));
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageVM));
				ioAMLowRangeData = null;
				ioVMData = null;
			}
			if (!activeBoardNameList.Contains("I1") &&
			    !activeBoardNameList.Contains("I2") &&
			    !activeBoardNameList.Contains("I3"))
			{
				this.checkBoxAutoAMHiRange.Checked = false;
                this.checkBoxAutoAMHiRange.Enabled = false;
                this.tabPageMain.Controls.RemoveAt(this.tabPageMain.Controls.IndexOf(this.tabPageAMHiRange));
				ioAMHiRangeData = null;
			}
        }
		
        /// <summary>
        /// Switches off output on every present VG and CG board. The IO data objects are not
        /// included.
        /// </summary>
        public void deactivateGeneration()
        {
            if (null != vg1Data)
            {
                vg1Data.deactivateGeneration();
            }
            if (null != vg2Data)
            {
                vg2Data.deactivateGeneration();
            }
            if (null != vg3Data)
            {
                vg3Data.deactivateGeneration();
            }
            if (null != vg4Data)
            {
                vg4Data.deactivateGeneration();
            }
            if (null != cg1Data)
            {
                cg1Data.deactivateGeneration();
            }
            if (null != cg2Data)
            {
                cg2Data.deactivateGeneration();
            }
            if (null != cg3Data)
            {
                cg3Data.deactivateGeneration();
            }
        }

        /// <summary>
        /// Flips between select-all and unselect-all using the Tag values set in
        /// EnableAutoTestSelectionPanel.
        /// </summary>
        private void buttonSelect_Click(object sender, System.EventArgs e)
        {
            if (this.buttonSelect.Tag == "1")
            {
                this.buttonSelect.Tag = "2";
                this.buttonSelect.Text = Languages.Translate.T("Unselect All");
                checkAll(true);
            }
            else
            {
                this.buttonSelect.Tag = "1";
                this.buttonSelect.Text = Languages.Translate.T("Select All");
                checkAll(false);
            }
        }

        /// <summary>
        /// State 1 of the connect button means a search is requested, and any other state stops the
        /// connect attempt. A missing network or a rejected port shows a hint or an error and
        /// returns the button to 0. An accepted IP starts the connection and locks the panel until
        /// SetIsConnected reports back.
        /// </summary>
        private void buttonStartStopSearch_Click(object sender, System.EventArgs e)
        {
            int state = this.stateImageButtonConnect.CurrentState;
            if (state.Equals(1))
            {
                if(NetworkConnection == NETWORK_CONNECTION.NETWORK_UNAVAILABLE)
                {
                    string imageFile = "SVERKER-900_Cal_Network.jpg";
                    string imageText = Languages.Translate.T("Connect Sverker900 and measurement equipment to a network");
                    ImageBox.Show(imageFile, imageText);
                    stateImageButtonConnect.CurrentState = 0;
                }
                else if (!theDMM.SetPort(this.textBoxPort.Text))
                {
                    MsgBox.Show(Languages.Translate.T("Illegal TCP port number"), Languages.Translate.T("TCP Port Error"));
                    // Restores the meter's default port in the text box after an invalid entry.
                    this.textBoxPort.Text = theDMM.DEFAULT_IP_PORT_NUM.ToString();
                    stateImageButtonConnect.CurrentState = 0;
                }
                else if (theDMM.SetIPAddress(this.textBoxIPAddress.Text))
                {
                    string imageFile = "SVERKER-900_Cal_Network.jpg";
                    string imageText = Languages.Translate.T("Connect Sverker900 and measurement equipment to a network");
                    ImageBox.Show(imageFile, imageText);
                    labelConnectInfo.Text = Languages.Translate.T("Connecting measurement equipment");
                    theDMM.InitDMMConnect(false);
                    
                    textBoxIPAddress.Enabled = false;
                    textBoxPort.Enabled = false;
                    this.confirm_110x501_startTest.Visible = false;
                    imageButtonSave.Enabled = false;
                    // "FALSE" keeps UsbConnectionUpdated from enabling the save button while the
                    // connection is being made.
                    this.imageButtonSave.Tag = "FALSE";
                    this.exitButton.Enabled = false;
                    this.closeButton.Visible = false;
                }
                else
                {
                    stateImageButtonConnect.CurrentState = 0;
                }
                this.Refresh();
            }
            else
            {
                stateImageButtonConnect.CurrentState = 0;
                theDMM.StopConnect();
            }
        }

        /// <summary>
        /// With at least one ticked test, an AUTO_TEST run is created on the tab control and starts
        /// at the lowest ticked test. With none, manual mode starts at GetStartTest's choice.
        /// </summary>
        private void buttonStartTest_Click(object sender, System.EventArgs e)
        {
            this.panelConnectDMM.Visible = false;
            this.tabPageMain.Visible = false;

            List<int> testsList = getTests();
            
            if(testsList != null && testsList.Count > 0) 
            {
                RunState.InitAuto();
                autoTest = new AUTO_TEST(this.tabPageMain , this);
                autoTest.enableAutoTest(testsList);
                setupButtonState(false);
                    // The first selected test is chosen by setting SelectedIndex, with tab change
                    // handling held off, and tabControl1_SelectedIndexChanged then builds its test
                    // view: the change event comes neither for a tab already selected nor, under
                    // Mono, while tabPageMain is hidden.
                    selectedTest = testsList.ElementAt(0);
                    Initializing = true;
                    tabPageMain.SelectedIndex = selectedTest;
                    Initializing = false;
                    tabControl1_SelectedIndexChanged(tabPageMain, EventArgs.Empty);
                    
            }
            else
            {
                RunState.InitManual();
                this.tabPageMain.Enabled = true;
                selectedTest = GetStartTest();
                // In manual mode the change handler runs only if the index actually changes; it
                // then puts RunState into unselected, and setupButtonState follows.
                tabPageMain.SelectedIndex = selectedTest;
                setupButtonState(true);
            }
            this.confirm_110x501_startTest.Visible = false;
            this.tabPageMain.Visible = true;
            this.Refresh();
        }

        /// <summary>
        /// Returns the number of the first present board, in U1…AM Hi order, whose calibration is
        /// not stored. If every present board is stored, short-circuiting leaves startTest at -1,
        /// and the value of activeTests.ElementAt(0) is used. With no tests at all it returns -1.
        /// </summary>
        private int GetStartTest()
        {
            int startTest = -1;
            if (null != activeTests && activeTests.Count() > 0)
            {
                if (null != vg1Data && !vg1Data.STORED &&
                    activeTests.TryGetValue(tabPageU1.Name, out startTest))
                {
                    return startTest;
                }

                if (null != vg2Data && !vg2Data.STORED &&
                    activeTests.TryGetValue(tabPageU2.Name, out startTest))
                {
                    return startTest;
                }

                if (null != vg3Data && !vg3Data.STORED &&
                    activeTests.TryGetValue(tabPageU3.Name, out startTest))
                {
                    return startTest;
                }

                if (null != vg4Data && !vg4Data.STORED &&
                    activeTests.TryGetValue(tabPageU4.Name, out startTest))
                {
                    return startTest;
                }

                if (null != cg1Data && !cg1Data.STORED &&
                    activeTests.TryGetValue(tabPageI1.Name, out startTest))
                {
                    return startTest;
                }

                if (null != cg2Data && !cg2Data.STORED &&
                    activeTests.TryGetValue(tabPageI2.Name, out startTest))
                {
                    return startTest;
                }

                if (null != cg3Data && !cg3Data.STORED &&
                    activeTests.TryGetValue(tabPageI3.Name, out startTest))
                {
                    return startTest;
                }

                if (null != ioVMData && !ioVMData.STORED &&
                    activeTests.TryGetValue(tabPageVM.Name, out startTest))
                {
                    return startTest;
                }

                if (null != ioAMLowRangeData && !ioAMLowRangeData.STORED &&
                    activeTests.TryGetValue(tabPageAMLowRange.Name, out startTest))
                {
                    return startTest;
                }

                if (null != ioAMHiRangeData && !ioAMHiRangeData.STORED &&
                    activeTests.TryGetValue(tabPageAMHiRange.Name, out startTest))
                {
                    return startTest;
                }

                if (startTest == -1)
                {
                    startTest = activeTests.ElementAt(0).Value;
                }
                return startTest;

            }

            return -1;
        }

        private void textBoxIPAddress_TextChanged(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        private void StoreToXMLFile(CalibrationData data)
        {
            xmlFile.StoreToFile(data);
        }

        /// <summary>
        /// Reads the amp meter, voltmeter and supply setups and keeps them for RestoreSetup. The
        /// code pairs auto-calibrate channel 2 with the amp meter setup and channel 1 with the
        /// voltmeter setup, and switches both off. A supply that is on is switched off and written
        /// back.
        /// </summary>
        public void SaveSetup()
        {
            this.ampMeterSetup = new SverkerDLL.AMPMETER_SETUP();
            this.ampMeterSetup.Reg2val();

            SverkerDLL.CANOpen.CanbusManager.Instance.StartStopVAMAutoCallibrate(2, false);

            this.voltMeterSetup = new SverkerDLL.VOLTMETER_SETUP();
            this.voltMeterSetup.Reg2val();
            SverkerDLL.CANOpen.CanbusManager.Instance.StartStopVAMAutoCallibrate(1, false);

            this.supplySetup = new SverkerDLL.SUPPLY_SETUP();
            this.supplySetup.Reg2val();

            if (supplySetup.OnOff)
            {
                supplySetup.OnOff = false;
                supplySetup.Save2Reg();
            }
        }

        // Restore setup to original when leaving Calibrate
        public void RestoreSetup()
        {
            // Puts back each meter's auto-calibrate flag from the setup saved at start, and resets
            // micro resolution and the amp meter range.
            SverkerDLL.CANOpen.CanOpenManager.Instance.SetVoltMeterRange();
            SverkerDLL.CANOpen.CanbusManager.Instance.StartStopVAMAutoCallibrate(1, (this.voltMeterSetup.CALIBRATION_Auto_OnOff != 0));
            EnableMicroResolution(false);
            SverkerDLL.CANOpen.CanOpenManager.Instance.SetAmpereMeterRange(0);
            SverkerDLL.CANOpen.CanbusManager.Instance.StartStopVAMAutoCallibrate(2, (this.ampMeterSetup.CALIBRATION_Auto_OnOff != 0));
        }

        /// <summary>
        /// Sends a one-entry map to the IO board, setting key 3 to 1 or 0.
        /// </summary>
        public void EnableMicroResolution(bool enable)
        {
            uint enableUInt = enable ? 1u : 0u;
            SverkerDLL.CANOpen.CanOpenManager.Instance.SetVamMicroResolution(
                "IO", new Dictionary<uint, uint>()
                {
                    {3, enableUInt},
                });
        }

        /// <summary>
        /// Both USB handlers just refresh the save button on the UI thread.
        /// </summary>
        private void USBWatcher_UsbConnectedEvent(object sender, UsbNotification e)
        {
            this.InvokeIfRequired(x => {
                this.UsbConnectionUpdated();
            });
        }

        private void USBWatcher_UsbDisconnectedEvent(object sender, UsbNotification e)
        {
            this.InvokeIfRequired(x => {
                this.UsbConnectionUpdated();
            });
        }

        public void UsbConnectionUpdated()
        {
            // Save is possible only with a USB stick present, a calibration saved to the XML file,
            // and no "FALSE" marker from a running connection.
            imageButtonSave.Enabled = (SuperSverker.USBWatcher.Instance.IsUsbConnected && xmlFile.CALIBRATION_SAVED && (this.imageButtonSave.Tag != "FALSE"));
        }

        /// <summary>
        /// Copies the report into the USB report folder and adds the calibration date and time
        /// before the extension. For example, "dir\report.tsv" with date d and time t becomes
        /// "report_d_t.tsv". An existing file is overwritten, and a failed copy shows an error and
        /// returns.
        /// </summary>
        private void SaveToUsb(string pathFileToSave)
        {
            string date = xmlFile.CALIBRATION_DATE;
            string time = xmlFile.CALIBRATION_TIME;
            string dt = date + "_" + time;
            string path = SuperSverker.USBWatcher.Instance.GetUsbReportPath;
            int idx = pathFileToSave.LastIndexOf("\\");
            string file = pathFileToSave.Substring(idx + 1);
            idx = file.LastIndexOf('.');
            string extension = file.Substring(idx + 1);
            string file1 = file.Substring(0, idx);
            file = file1 + "_" + dt + "." + extension;
            path = path + "\\" + file;
            
            try
            {
                File.Copy(pathFileToSave, path, true);
            }
            catch
            {
                MsgBox.Show(Languages.Translate.T("Failed to write report to USB-stick"), Languages.Translate.T("Error"));
                return;
            }

            MsgBox.Show(file + " " + Languages.Translate.T("written to the USB-stick"), Languages.Translate.T("File written"));
        }

        /// <summary>
        /// Builds the selected test's view and then shows its connection image, which also moves
        /// RunState to selected.
        /// </summary>
        private void selectTestClick()
        {
            InitializeTestView(selectedTest);
            this.DisplayConnectionImage();
        }
        
        private void buttonSelectTest_Click(object sender, EventArgs e)
        {
            selectTestClick();
        }

        /// <summary>
        /// State 0 means the button was pressed in its stop image: the test is abandoned and output
        /// switched off. Otherwise the test starts. A stored board goes straight to calibrated, no
        /// meter means manual entry, and a failed meter measurement returns to the connect view.
        /// </summary>
        private void buttonStartStopTest_Click(object sender, EventArgs e)
        {
            
            ImageContainer.StateImageButton button = (ImageContainer.StateImageButton)sender;
            if(button.CurrentState == 0)
            {
                RunState.Unselected();
                setupButtonState(true);
                if (null != this.currentGenControl)
                {
                    currentGenControl.panelManually.Enabled = false;
                    currentGenControl.CloseCtrl();
                }
                if (null != this.currentVMControl)
                {
                    currentVMControl.panelManually.Enabled = false;
                    currentVMControl.CloseCtrl();
                }
                if (null != this.currentAmControl)
                {
                    currentAmControl.panelManually.Enabled = false;
                    currentAmControl.CloseCtrl();
                }
                if (currentGen != null)
                {
                    deactivateGeneration();
                }
            }
            else
            {
                RunState.Started();
                setupButtonState(true);

                if (currentGen.STORED)
                {
                    RunState.Calibrated();
                    setupButtonState(true);
                }
                else
                {
                    setupButtonState(true);
                    if (!theDMM.CONNECTED)
                    {
                        InitializeManualMode();
                    }
                    else
                    {
                        if (!StartMeasurement())
                        {
                            // Same fallback as StopTest, plus resetting the connect button so that
                            // a new search can be started.
                            CloseButtonClick();
                            this.panelConnectDMM.Enabled = true;
                            this.panelAutoSelected.Visible = false;
                            this.panelManuel.Visible = true;
                            this.stateImageButtonConnect.Visible = true;
                            this.stateImageButtonConnect.CurrentState = 0;
                            if (theDMM.CONNECTED)
                                theDMM.Close();
                            this.InitConnectView();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first non-null control shows its image, checked in the order generator, VM, AM.
        /// The form then moves to the selected state with the start button visible.
        /// </summary>
        public void DisplayConnectionImage()
        {
            if (null != currentGenControl)
            {
                this.currentGenControl.DisplayConnectionImage();
            }
            else if (null != currentVMControl)
            {
                this.currentVMControl.DisplayConnectionImage();
            }
            else if (null != currentAmControl)
            {
                this.currentAmControl.DisplayConnectionImage();
            }
            RunState.Selected();
            setupButtonState(true);

        }

        /// <summary>
        /// Delegates to the first non-null control; with none it returns false.
        /// </summary>
        private bool StartMeasurement()
        {
            if (null != currentGenControl)
            {
                return this.currentGenControl.StartMeasurement();
            }
            if (null != currentVMControl)
            {
                return this.currentVMControl.StartMeasurement();
            }

            return (null != currentAmControl && currentAmControl.StartMeasurement());
        }
		
        /// <summary>
        /// Resets the worksheet of every active generator. U4 is skipped only while the supply is
        /// on.
        /// </summary>
        private void ResetWorkSheet()
        {
            SverkerDLL.SUPPLY_SETUP supplySetup;
            supplySetup = new SverkerDLL.SUPPLY_SETUP();
            supplySetup.Reg2val();

            List<SverkerDLL.GeneratorBase> generatorList = SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators();
            foreach (SverkerDLL.GeneratorBase board in generatorList)
            {
                if (!board.NAME.Equals("U4") || !supplySetup.OnOff)
                {
                    SverkerDLL.CANOpen.CanOpenManager.Instance.ResetWorksheet(board.NAME);
                }
            }
        }

        /// <summary>
        /// Enables manual entry on the first non-null control, focuses and selects its value box
        /// and starts its measurement. The result of that start is not checked.
        /// </summary>
        private void InitializeManualMode()
        {
            if (null != currentGenControl)
            {
                this.currentGenControl.panelManually.Enabled = true;
                this.currentGenControl.textBoxManualValue.Focus();
                this.currentGenControl.textBoxManualValue.SelectAll();
                this.currentGenControl.StartMeasurement();
            }
            else if (null != currentVMControl)
            {
                this.currentVMControl.panelManually.Enabled = true;
                this.currentVMControl.textBoxManualValue.Focus();
                this.currentVMControl.textBoxManualValue.SelectAll();
                this.currentVMControl.StartMeasurement();
            }
            else if (null != currentAmControl)
            {
                this.currentAmControl.panelManually.Enabled = true;
                this.currentAmControl.textBoxManualValue.Focus();
                this.currentAmControl.textBoxManualValue.SelectAll();
                this.currentAmControl.StartMeasurement();
            }
        }
        #endregion user_input

        /// <summary>
        /// Exports the XML calibration as a TSV file. Only when a path comes back is it copied to
        /// USB and the pending-report flag cleared.
        /// </summary>
        private void imageButtonSave_Click(object sender, EventArgs e)
        {
            TSV_File tsvFile = new TSV_File(this.xmlFile);
            string storedPath = tsvFile.SaveDataToTsvFile();
            if (storedPath != null)
            {
                this.SaveToUsb(storedPath);
                CalibrationFileToBeSaved = false;
            }
        }

        /// <summary>
        /// The multimeter's search reports COMPLETE when the meter answered, INCOMPLETE when it
        /// did not (the address may be edited and retried), and COMPUTER_NOT_AVAILABLE when this
        /// instrument has no network address.
        /// </summary>
        public enum NETWORK_CONNECTION { NOT_CONNECTED, CONNECTED, NETWORK_UNAVAILABLE,
            COMPLETE = CONNECTED, INCOMPLETE = NOT_CONNECTED, COMPUTER_NOT_AVAILABLE = NETWORK_UNAVAILABLE };
        /// <summary>
        /// These delegate types let UpdateIpAndPort, SetIsConnected, RestartTest and StopTest call
        /// themselves again through Invoke when reached from another thread.
        /// </summary>
        public delegate void UP_IP_PNUM(string ipAddress, string portNum);
        public delegate void SET_IS_CONNECTED(NETWORK_CONNECTION connectState);
        public delegate void RESTART(bool restartCtrl);
        public delegate void STOP();
        /// <summary>
        /// Starts as unavailable; SetIsConnected updates it, and the connect button reads it to
        /// decide whether to show the network hint.
        /// </summary>
        private NETWORK_CONNECTION NetworkConnection = NETWORK_CONNECTION.NETWORK_UNAVAILABLE;
        /// <summary>
        /// Cached delegate instances, reassigned each time before Invoke.
        /// </summary>
        UP_IP_PNUM updIpPnum;
        SET_IS_CONNECTED setIsCon;
        RESTART restart;
        STOP stopTst;
    }
}
