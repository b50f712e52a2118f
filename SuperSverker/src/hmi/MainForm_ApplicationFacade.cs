/*
 * Runs the instrument's main screen: a bottom strip holding the MENU button and the measurement
 * view, and a menu panel that shows one application or setup screen at a time. Applications built
 * by ApplicationFactory are wired up in InitiateListenersAndShow, and their button presses fill
 * the shared DataPackage, which worker threads pass to the IController stored by
 * RegisterControllerListener. Controller messages come back through ProcessMessageToGui, which
 * moves them to the UI thread, handles CAN errors and supply state here, and passes the rest to
 * the active application. Two form timers run alongside: one sends a CANopen heartbeat and one
 * offers generator calibration at growing intervals. RegisterControllerListener and
 * CreateMeasurementField must run before CreateWorkingField and before the form loads, because the
 * handlers use controller and measureView without null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Resources;

using ImageContainer;

using Languages;

using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.tab;
using DisableConfirmation = SuperSverker.hmi.controls.buttons.DisableConfirmation;

using SuperSverker.logic;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools.Keypad.Type;
using SuperSverker.Messages;
using Halloween;

namespace SuperSverker.hmi
{
    /// <summary>
    /// Main Form for Sverker 900, this is a facade to cover the complex structures under GUI and PC interface 
    /// 
    /// 
    /// </summary>
    public class MainForm_ApplicationFacade : Form, IViewFacade
    {
        #region Fields
        /// <summary>
        /// Calibration timer interval in milliseconds (one minute). It is also the step by which
        /// the interval grows after each successful calibration.
        /// </summary>
        private const int CALIBRATE_OFFSET = 60000;
        /// <summary>
        /// Retry interval in milliseconds used after a tick lands while a test is running or after
        /// a failed calibration.
        /// </summary>
        private const int CALIBRATE_OFFSET_FAIL = 5000;
        /// <summary>
        /// 15 × 60000 = 900000 ms. Once the summed calibration intervals reach this value, the
        /// interval stops growing.
        /// </summary>
        private const int MIN_STARTUP_TIME = 15 * CALIBRATE_OFFSET;
        /// <summary>
        /// Key code that KeyUpEventListener turns into controller.PrepareDeviceExit(true).
        /// </summary>
        private const Keys KEY_DEVICE_EXIT = (Keys)146;
        /// <summary>
        /// Set by RegisterControllerListener and null until then. Most handlers below use it
        /// directly, so it must be registered before any of them can fire.
        /// </summary>
        private IController controller = null;
        private ResourceManager resourceManager;

        /// <summary>
        /// The application whose screen InitiateListenersAndShow placed in panel_menu last. Knob
        /// and key callbacks go to it, and events from any other IMenuView are ignored by comparing
        /// the sender with it.
        /// </summary>
        private IMenuView activeApplication;
        /// <summary>
        /// Singleton set in CreateMeasurementField. Its Height is used to centre dialogs above the
        /// measurement strip, and its app_running flag is raised on "ON" and cleared on
        /// GenerationEnd.
        /// </summary>
        private Application_MeasureView measureView;
        /// <summary>
        /// Built anew on every MENU press for the application that was active at that moment.
        /// </summary>
        private Application_AdvancedMenu advancedMenu;
        /// <summary>
        /// Non-null only while ShowDcOutput's keypad dialog is open, so Thread_ProcessConfigAction
        /// can report the supply result back to the keypad.
        /// </summary>
        private GenericToolsForm<hmi.tools.Keypad.KeypadUi> formDCOut = null;
        private GenericToolsForm<hmi.tools.BiConfigNew> formBinary = null;
        /// <summary>
        /// Shared request object read by the worker threads. User action presses replace it, while
        /// config actions and supply shut-offs reuse it or create it when it is null.
        /// </summary>
        private DataPackage package = null;

        /*Calibrate screen*/
        private WaitScreen calibrateScreen = null;
        /// <summary>
        /// Created and started in OnLoad. Its Tick runs CalibrateDialog.
        /// </summary>
        private System.Windows.Forms.Timer calibrateTimer = null;
        /// <summary>
        /// Interval used after a successful calibration. It starts at 60000 and grows by 60000 per
        /// success until the growth limit is reached.
        /// </summary>
        private int calibrateOffset = CALIBRATE_OFFSET;
        /// <summary>
        /// Running sum of the timer intervals counted while the interval was still growing,
        /// compared against MIN_STARTUP_TIME.
        /// </summary>
        private int totalCalibrateTime = 0;
        private String fileBrowserPath = "";
        /// <summary>
        /// Result of the last CalibrateGenerators call, written by the WaitScreen event.
        /// CalibrateDialog reads it after the dialog closes, and false makes the next attempt come
        /// after 5 s.
        /// </summary>
        private bool calibrateResponse = true;
        /// <summary>
        /// Mirrors the ammeter's CALIBRATION_Auto_OnOff setting. When both this flag and
        /// voltCalibration are false, timer ticks do nothing.
        /// </summary>
        private bool ampCalibration = true;
        /// <summary>
        /// Mirrors the voltmeter's CALIBRATION_Auto_OnOff setting and is refreshed whenever the
        /// voltmeter popup closes (key up of F23).
        /// </summary>
        private bool voltCalibration = true;
        /// <summary>
        /// Application object returned by ApplicationFactory. AdvancedMenuChoise sets it to null
        /// for choices that are not applications, while activeApplication keeps the previous
        /// object.
        /// </summary>
        IMenuView currentMenuApplication = null;
        /// <summary>
        /// Supply settings held in the registry. Reg2val is called before each use because other
        /// screens and threads save new values.
        /// </summary>
        SUPPLY_SETUP supplySetup = new SUPPLY_SETUP();
        /// <summary>
        /// Copied from the advanced menu each time MENU is pressed, and handed to SystemSetup.
        /// </summary>
        public bool Licensed = false;

        /// <summary>
        /// Raised by ProcessErrorMsgDC after a CAN error has forced the supply off.
        /// </summary>
        public EventHandler DCEventHandler = null;

        /// <summary>
        /// Static so the static SaveTest and OpenTest share it. OpenTest sets it after loading a
        /// recording, so the next quick save keeps that recording's name and comment, and every
        /// completed save clears it again.
        /// </summary>
        private static bool includeNameWhenQuickSaving = false;

        /// <summary>
        /// Ticks every SystemSettings.HEARTBEAT_TIME ms between OnLoad and OnClosed.
        /// </summary>
        private System.Windows.Forms.Timer _heartbeatTimer;

        private IContainer components = null;
        private System.Windows.Forms.Panel panel_bottom;
        private System.Windows.Forms.Panel panel_menu;
        private System.Windows.Forms.Panel panel_measure;
        private System.Windows.Forms.Panel panel_menubutton;
        private SuperSverker.hmi.controls.buttons.DisableConfirmation.MenuButton button_navigate;
        #endregion

        #region Constructor / Deconstructor

        /// <summary>
        /// Order matters here: supply settings are loaded first, then the designer builds the
        /// controls, and only then SetScreenDimensions resizes panel_bottom and panel_menu, which
        /// would be null earlier.
        /// </summary>
        public MainForm_ApplicationFacade()
        {
            package = new DataPackage();

            // Fills supplySetup from the registry so its values are ready before any screen reads
            // them.
            supplySetup.Reg2val();

            Utilities.checkBISetup();
            InitializeComponent();

            SetScreenDimensions();

            // KeyPreview lets the form's key handlers see knob and function keys before whichever
            // child control has focus.
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(this.RotationKnobEventListener);
            this.KeyUp += new KeyEventHandler(this.KeyUpEventListener);
            // Starts the USB watcher singleton while the form is being built.
            USBWatcher.Instance.Init();
            // The heartbeat timer is only created here. It is enabled in OnLoad and stopped and
            // disposed in OnClosed.
            _heartbeatTimer = new System.Windows.Forms.Timer();
            _heartbeatTimer.Interval = (int)(SystemSettings.HEARTBEAT_TIME);
            _heartbeatTimer.Tick += new EventHandler(HeartbeatTimer_Tick);
        }

        /// <summary>
        /// Each tick sends one heartbeat with fixed arguments through the CanOpenManager singleton.
        /// It runs on the UI thread, like every Windows Forms timer tick.
        /// </summary>
        private void HeartbeatTimer_Tick(object sender, EventArgs e)
        {

            CanOpenManager.Instance.SendHeartbeat(1905, (byte)5);

        }

        /// <summary>
        /// Starts the heartbeat and the calibration timer once the form loads. The first
        /// calibration offer comes 60 s later.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _heartbeatTimer.Enabled = true;
            // The automatic generator calibration follows the meters' stored auto-calibration
            // settings from the start, as it does after their setup screens close.
            configureVoltAutoCalibration();
            // Both calibration flags are read before the timer is enabled, so the first tick
            // already honours the stored settings.
            configureAmpAutoCalibration();
            // CalibrateDialog changes the interval and Enabled of this timer on each tick.
            calibrateTimer = new System.Windows.Forms.Timer();
            calibrateTimer.Interval = CALIBRATE_OFFSET;
            calibrateTimer.Tick += new EventHandler(CalibrateDialog);
            calibrateTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the heartbeat before disposing its timer, so no tick runs against a disposed
        /// object.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            _heartbeatTimer.Enabled = false;
            _heartbeatTimer.Dispose();
        }

        /// <summary>
        /// Prefixes each entry with the class name and then writes the whole log to the file on
        /// SDMemory, so every call also flushes the log to the file.
        /// </summary>
        private void WriteToLog(string logString)
        {
            Logger.LoggW("MainForm_ApplicationFacade:: " + logString);
            Logger.Write2file("\\SDMemory\\Logs\\SSLogFile.txt");
        }

        /// <summary>
        /// Splits the effective screen height into a measurement strip of one eighth and a menu
        /// area with the rest, and stores both heights in HMISettings for later dialog placement.
        /// For example, 480 gives 480 / 8 = 60 and 480 − 60 = 420, which matches the designer
        /// layout.
        /// </summary>
        private void SetScreenDimensions()
        {

            this.ClientSize = new Size(HMISettings.effective_screenwidth, HMISettings.effective_screenheight);

            HMISettings.measureField_height = HMISettings.effective_screenheight / 8;
            HMISettings.menuField_height = HMISettings.effective_screenheight - HMISettings.measureField_height;

            this.panel_bottom.Size = new Size(HMISettings.effective_screenwidth, HMISettings.measureField_height);
            this.panel_menu.Size = new Size(HMISettings.effective_screenwidth, HMISettings.menuField_height);
            this.Refresh();
        }
        #endregion

        #region GUI Event Listeners

        /// <summary>
        /// Handles the system buttons of the current application. The BI timing mode is refreshed
        /// first. While a test runs, only the VDC button gets through, and the other buttons are
        /// limited to one popup at a time by the NrPopUpWnds counter.
        /// </summary>
        private void EventListener_SystemButtons(object sender, EventArgs args)
        {
            SverkerDLL.SYSTEM_SETTINGS system_settings = new SverkerDLL.SYSTEM_SETTINGS();
            system_settings.Reg2val(@"SOFTWARE\Sverker900");
            bool ExpertModeEnabled = system_settings.EXPERT_MODE_ON_OFF == 1;
            // Default BI registry key of the application. The sequencer reads the settings of
            // sequencer step 1 instead.
            string regKey = currentMenuApplication.REG_KEY_APP + "\\BiSettings";
            if (currentMenuApplication is Application_Sequencer)
            {
                regKey = currentMenuApplication.REG_KEY_APP + "\\Sequencer\\1";
            }
            // The timing mode is re-read before the running check, so even a VDC press during a
            // test refreshes it.
            currentMenuApplication.TimingMode_BI = Utilities.GetTimingMode(regKey);

            // While the device is running, only the DC/AC supply button may act, because it
            // changes the supply and not the test setup.
            if (controller.IsRunningStateActive() && !(sender is DisableConfirmation.VDCButton))
            {
                return;
            }

            if (sender is DisableConfirmation.VDCButton)
            {

                // Re-reads the supply settings because the worker thread may have saved new values
                // since the last read.
                supplySetup.Reg2val();

                // The title follows the supply type stored in the registry: DC or AC.
                string title = supplySetup.IsDCSupply ? Translate.T("DC out (V)") : Translate.T("AC out (V)");

                // The registry holds the voltage in thousandths of a volt, so 12500 is shown as
                // "12.5". Convert.ToString formats the number with the current culture. Results
                // come back through EventListener_SystemConfigButton.
                new ModlessDC((uint)this.Handle,
                    title, new VdcType(), Convert.ToString(Convert.ToDouble(supplySetup.Voltage) / 1000), EventListener_SystemConfigButton, this);
                return;

            }

            // IncNrPopUpWnds returns the new count, so 1 means no other popup is open. Any other
            // value undoes this increment and returns.
            int nrTests = NrPopUpWnds.Instance.IncNrPopUpWnds(1);
            if (nrTests != 1)
            {
                //Only allow to start one pop-up window at a time in SS
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                return;
            }

            // Maps the active application type to the four-letter code that TestManagerView and
            // ApplicationFactory use. Any other type throws.
            if (sender is DisableConfirmation.OpenTestButton || sender is DisableConfirmation.OpenTestButton_94_50)
            {
                string app = "";
                if (activeApplication is Application_MainMenu)
                    app = "MAIN";
                else if (activeApplication is Application_PrefaultMenu)
                    app = "PR_F";
                else if (activeApplication is Application_RampingMenu)
                    app = "RAMP";
                else if (activeApplication is Application_Sequencer)
                    app = "SEQR";
                else if (activeApplication is Application_CTMagnetization)
                    app = "CT_M";
                else throw new Exception("No such Application");
                // The meters and the DC button state are refreshed only when a recording was
                // actually loaded.
                if (OpenTest(app, MC.Session))
                {
                    measureView.ConfigureAmpMeter();
                    measureView.ConfigureVoltMeter();
                    UpdateDcButtonStatus();

                }

                (activeApplication as BaseApplicationPanel).SetQuickSaveMode(REPORT_SETUP.quickSave);
            }
            else if (sender is DisableConfirmation.SaveTestButton || sender is DisableConfirmation.SaveTestButton_94_50)
            {
                // The sequencer's shut-down callback runs before its settings and results are
                // gathered by SaveTest.
                if (activeApplication is Application_Sequencer)
                {
                    (activeApplication as Application_Sequencer).Callback_ApplicationShuttDown();
                }
                SaveTest(MC.Session);
            }
            else if (sender is DisableConfirmation.BiConfigButton || sender is DisableConfirmation.BiConfigButton_94_50)
            {
                // Builds a registry path relative to the application's root, for example
                // APP\MAIN\BiSettings for the main menu.
                string internalRegKey = @"APP\";

                if (activeApplication is Application_MainMenu)
                    internalRegKey += "MAIN";
                else if (activeApplication is Application_PrefaultMenu)
                    internalRegKey += "PREFAULT";
                else if (activeApplication is Application_RampingMenu)
                    internalRegKey += "RAMPING";
                else if (activeApplication is Application_Sequencer)
                {
                    // Stores the sequencer's current BI state before the overview reads it from
                    // the registry.
                    currentMenuApplication.SaveBISettingCurrentState();

                    internalRegKey += "SEQUENCER";
                    string s = internalRegKey + @"\Sequencer";
                    // This is a verbatim string, so the key contains one literal backslash
                    // before the digit 1.
                    internalRegKey = s + @"\" + 1;

                    // Uses the step-1 sequencer key in worksheet mode, as opposed to the plain
                    // BiSettings key used by the other applications.
                    SuperSverker.logic.BiSetupWrapper biSettingsSeq = new BiSetupWrapper(internalRegKey, BI_SETUP_MODE.BiWorkSheet);


                    // Any exception from the overview or the save is replaced by a generic
                    // exception carrying a fixed message.
                    try
                    {
                        // ShowOverview gets OpenBiConfig as the callback that opens one input's
                        // dialog, and returns true when the edited settings should be kept.
                        if (SuperSverker.hmi.tools.Bi.BiOverviewHandler.ShowOverview(biSettingsSeq,
                                                                 ExpertModeEnabled,
                                                                 currentMenuApplication.TimingMode_BI,
                                                                 OpenBiConfig))
                        {
                            // Writes the edited settings under the timing mode that was read at
                            // the top of this handler.
                            biSettingsSeq.SaveToRegistry(currentMenuApplication.TimingMode_BI);

                            // With expert mode on and timing mode 2, the application also
                            // refreshes its BI states from the sequencer key s, which has no step
                            // suffix.
                            if (ExpertModeEnabled && currentMenuApplication.TimingMode_BI == 2)
                            {
                                currentMenuApplication.UpdateBISettingsStates(s);
                            }
                        }
                    }
                    catch
                    {
                        throw new Exception("MainForm_ApplicationFacade: Sequencer BI-Configuration");
                    }

                    // The sequencer branch returns early, so it releases its popup slot here
                    // instead of at the end of the method.
                    NrPopUpWnds.Instance.IncNrPopUpWnds(-1);

                    return;
                }
                else throw new Exception("No such Application");

                // For the other three applications the key becomes, for example,
                // APP\PREFAULT\BiSettings.
                internalRegKey += "\\BiSettings";

                SuperSverker.logic.BiSetupWrapper biSettings = new BiSetupWrapper(internalRegKey);

                if (SuperSverker.hmi.tools.Bi.BiOverviewHandler.ShowOverview(biSettings,
                                                         ExpertModeEnabled,
                                                         currentMenuApplication.TimingMode_BI,
                                                         OpenBiConfig))
                {
                    // After saving, two hardware updates follow: ApplyBiTimingToHw reads the
                    // main-menu BI settings, and then SetBiVoltandModefromReg reads the
                    // application's own key.
                    biSettings.SaveToRegistry(currentMenuApplication.TimingMode_BI);

                    ApplyBiTimingToHw();
                    CanOpenManager.Instance.SetBiVoltandModefromReg(internalRegKey);
                }
            }
            // Releases the popup slot taken above for the open, save and main BI paths.
            NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }

        /// <summary>
        /// Reads the main menu's BI settings from the absolute registry path, whatever application
        /// is active, and sends their voltage and filter mode over CANopen.
        /// </summary>
        private void ApplyBiTimingToHw()
        {
            string RegisterMainMenuPath = @"SOFTWARE\Sverker900\APP\MAIN";
            SverkerDLL.BI_SETUP TimingBISettings = new BI_SETUP();
            TimingBISettings.Reg2val(RegisterMainMenuPath + @"\" + "BiSettings");

            CanOpenManager.Instance.SetBiVoltFilterMode(TimingBISettings);
        }



        /// <summary>
        /// Static so that the impedance program can reuse it with its own recorder. It makes sure a
        /// storage is chosen, decides between saving results or settings only, sets the name and
        /// comment, shows the editor unless quick save is on, and keeps a "saving" form visible for
        /// at least 2 s while the record is stored.
        /// </summary>
        public static void SaveTest(SuperSverker.logic.Report.IRecorder recorder)
        {
            // Without a chosen storage, the user picks one first. If none is chosen when the list
            // closes, nothing is saved.
            if (SuperSverker.logic.Report.AlbumMgr.Storage == null)
            {
                using (GenericToolsForm<ReportListView> tmp = new GenericToolsForm<ReportListView>(new ReportListView(ReportListView.Mode.STORAGE, Translate.T("SELECT TEST FILE FOR STORAGE")), ScreenPositions.CenterOfScreen))
                {
                    tmp.ShowDialog();
                }

                if (SuperSverker.logic.Report.AlbumMgr.Storage == null)
                {
                    return;
                }
            }

            // Two separate recordings: one filled with the current results, the other with the
            // current settings only.
            SuperSverker.logic.Report.Recording testAndSettingsData = new SuperSverker.logic.Report.Recording();
            SuperSverker.logic.Report.Recording testAndSettingsSettings = new SuperSverker.logic.Report.Recording();
            recorder.BaseSaveRecording(testAndSettingsData);
            recorder.BaseSaveSettings(testAndSettingsSettings);
            // When results exist but were made with settings that differ from the current ones,
            // the user chooses. Cancel aborts, Yes saves the settings only, and any other answer
            // saves the test. Without results, only the settings are saved.
            if (testAndSettingsData.HasResult || testAndSettingsData.HasEventResult)
            {
                if (!testAndSettingsData.RecSettings.Equals(testAndSettingsSettings.RecSettings))
                {
                    TestOrSettingsForm tos = new TestOrSettingsForm();
                    tos.ShowDialog();
                    if (tos.DialogResult == DialogResult.Cancel) return;
                    if (tos.DialogResult == DialogResult.Yes) testAndSettingsData = testAndSettingsSettings; // Save settings
                    // Else: Save test
                }
            }
            else
            {
                testAndSettingsData = testAndSettingsSettings;
            }

            // The previous name and comment are carried over unless this is a quick save that did
            // not follow an OpenTest. For example, a quick save after opening test "A" keeps the
            // name "A".
            if (includeNameWhenQuickSaving || !REPORT_SETUP.quickSave)
            {
                if (SuperSverker.logic.Report.AlbumMgr.PrevTestName != null)
                {
                    testAndSettingsData.Name = SuperSverker.logic.Report.AlbumMgr.PrevTestName;
                }

                if (SuperSverker.logic.Report.AlbumMgr.PrevTestComment != null)
                {
                    testAndSettingsData.Comment = SuperSverker.logic.Report.AlbumMgr.PrevTestComment;
                }
            }

            // Quick save skips the editor and acts as if OK had been pressed.
            DialogResult res;
            if (REPORT_SETUP.quickSave)
            {
                res = DialogResult.OK;
            }
            else
            {
                using (GenericToolsForm<RecordingEditor> tmp = new GenericToolsForm<RecordingEditor>(new RecordingEditor(testAndSettingsData, SuperSverker.logic.Report.AlbumMgr.Storage), ScreenPositions.CenterOfScreen))
                {
                    res = tmp.ShowDialog();
                }
            }
            if (res == DialogResult.OK)
            {
                // The form is shown topmost and painted with Update before the blocking store
                // call, because this method runs on the UI thread and nothing else repaints it
                // meanwhile.
                SavingTest savingForm = new SavingTest(testAndSettingsData);

                // Remembered so the next save proposes the same name and comment.
                SuperSverker.logic.Report.AlbumMgr.PrevTestName = testAndSettingsData.Name;
                SuperSverker.logic.Report.AlbumMgr.PrevTestComment = testAndSettingsData.Comment;

                savingForm.Show();
                savingForm.TopMost = true;
                savingForm.Update();

                // Cleared after each save, so a following quick save keeps the old name only after
                // another OpenTest.
                includeNameWhenQuickSaving = false;

                // The clock starts before AddRecToStorage. A store that takes 500 ms is followed
                // by about 1500 ms of sleeping, and a store longer than 2000 ms adds no wait.
                int t = Environment.TickCount;
                SuperSverker.logic.Report.AlbumMgr.AddRecToStorage(testAndSettingsData);
                while (Environment.TickCount - t < 2000)
                {
                    Thread.Sleep(100);
                }
                savingForm.Close();

                // The recorder is told only when the stored recording carries results, not when
                // the settings alone were saved.
                if (testAndSettingsData.HasResult)
                {
                    recorder.RecordingHasBeenSaved();
                }
            }
            else if (res == DialogResult.Cancel) return;
        }

        /// <summary>
        /// Shows the test manager for one application code. LoadedRecording is cleared first, so a
        /// non-null value afterwards was picked in this dialog. Returns true only when a recording
        /// was passed to the recorder, and any exception is written to the trace and turned into
        /// false.
        /// </summary>
        public static bool OpenTest(string application, SuperSverker.logic.Report.IRecorder recorder)
        {
            try
            {
                using (GenericToolsForm<TestManagerView> tmp = new GenericToolsForm<TestManagerView>(new TestManagerView(application), ScreenPositions.CenterOfScreen))
                {
                    SuperSverker.logic.Report.AlbumMgr.LoadedRecording = null;
                    tmp.ShowDialog();

                    if (SuperSverker.logic.Report.AlbumMgr.LoadedRecording != null)
                    {
                        // Keeps the loaded name and comment as defaults for the next SaveTest.
                        SuperSverker.logic.Report.AlbumMgr.PrevTestName = SuperSverker.logic.Report.AlbumMgr.LoadedRecording.Name;
                        SuperSverker.logic.Report.AlbumMgr.PrevTestComment = SuperSverker.logic.Report.AlbumMgr.LoadedRecording.Comment;

                        recorder.LoadRecording(SuperSverker.logic.Report.AlbumMgr.LoadedRecording);
                        // Lets the next quick save keep the loaded recording's name and comment.
                        includeNameWhenQuickSaving = true;

                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(typeof(MainForm_ApplicationFacade) + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Callback for BiOverviewHandler.ShowOverview: opens one binary input's configuration
        /// modally.
        /// </summary>
        private void OpenBiConfig(BiSetupWrapper biSetupWrapper, BinaryInputType type, bool ExpertModeEnabled, int TimingMode_BI)
        {
            using (GenericToolsForm<BiConfigNew> tmp = new GenericToolsForm<BiConfigNew>(new BiConfigNew(
                    new BiConfigLogic(biSetupWrapper, type, true, ExpertModeEnabled, TimingMode_BI))))
            {
                //Solving Windows CE BUG
                int _x = (HMISettings.effective_screenwidth - tmp.Width) / 2;
                // Centred horizontally on the screen and vertically within the menu area above the
                // measurement strip. With a width of 640 and a dialog 400 wide, _x = 120.
                int _y = (HMISettings.menuField_height - tmp.Height) / 2;
                tmp.Location = new Point(_x, _y);
                tmp.ShowDialog();
            }
        }

        /// <summary>
        /// Key-down handler for the rotary knob. Enter confirms, F22 opens the popup (key up closes
        /// it), and any other key is turned by Knob.Value into a signed step, where 0 means the key
        /// is not a knob step. Every key is marked handled.
        /// </summary>
        void RotationKnobEventListener(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    activeApplication.Callback_ConfirmUserKnob(null);
                    break;

                case Keys.F22: //Open popup
                    activeApplication.PopupIsActive(true);
                    break;

                default:
                    int val = GardeRix.logic.Knob.Value(e.KeyCode);
                    if (val != 0)
                    {
                        activeApplication.Callback_UserKnobTurned(val);
                    }
                    break;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Any non-zero CALIBRATION_Auto_OnOff value turns automatic voltage calibration on, and 0
        /// turns it off.
        /// </summary>
        private void configureVoltAutoCalibration()
        {
            VOLTMETER_SETUP volt = new VOLTMETER_SETUP();
            volt.Reg2val();
            if (volt.CALIBRATION_Auto_OnOff == 0)
            {
                voltCalibration = false;
            }
            else
            {
                voltCalibration = true;
            }
        }
        /// <summary>
        /// Same rule for the ammeter: 0 turns automatic current calibration off, and any other
        /// value turns it on.
        /// </summary>
        private void configureAmpAutoCalibration()
        {
            AMPMETER_SETUP amp = new AMPMETER_SETUP();
            amp.Reg2val();
            if (amp.CALIBRATION_Auto_OnOff == 0)
            {
                ampCalibration = false;
            }
            else
            {
                ampCalibration = true;
            }
        }

        /// <summary>
        /// Key-up handler. F23 and F24 come after the voltmeter or ammeter popup closes: the meter
        /// is reconfigured and its auto-calibration flag re-read, so the next calibration tick uses
        /// the new setting.
        /// </summary>
        void KeyUpEventListener(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F22: //Open/close popup
                    activeApplication.PopupIsActive(false);
                    break;

                case Keys.F23:
                    measureView.ConfigureVoltMeter();
                    configureVoltAutoCalibration();
                    // The pop-up is closed only when an application screen is showing rather
                    // than the advanced menu (the pop-up itself disabled the menu button).
                    if (!panel_menu.Controls.Contains(advancedMenu))
                    {
                        activeApplication.PopupIsActive(false);
                    }
                    break;

                case Keys.F24:
                    measureView.ConfigureAmpMeter();
                    configureAmpAutoCalibration();
                    if (!panel_menu.Controls.Contains(advancedMenu))
                    {
                        activeApplication.PopupIsActive(false);
                    }
                    break;
                // Unlike the menu's Exit choice, this passes true and does not call
                // Application.Exit here.
                case KEY_DEVICE_EXIT:
                    controller.PrepareDeviceExit(true);
                    break;

                default:
                    e.Handled = true;
                    break;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Raised by the WaitScreen. It stores the calibration result for CalibrateDialog, which
        /// reads it after ShowDialog returns.
        /// </summary>
        private void EventListener_CalibrateEvent(object sender, EventArgs args)
        {
            calibrateResponse = controller.CalibrateGenerators(ampCalibration, voltCalibration);
        }

        /// <summary>
        /// Tick handler. While a test runs, it only sets the interval to 5 s and leaves the timer
        /// running. With both flags off, the tick is ignored. Otherwise the timer is stopped during
        /// the modal dialog. A failure retries after 5 s, and each success lengthens the interval.
        /// With no failures, the intervals go 60, 120, 180, 240, 300 and then stay at 360 s, once
        /// the summed total reaches 900000 ms.
        /// </summary>
        private void CalibrateDialog(object sender, EventArgs args)
        {

            if (controller.IsRunningStateActive())
            {
                calibrateTimer.Interval = CALIBRATE_OFFSET_FAIL;
                // Marks the attempt as failed, so a later tick does not take the success path on a
                // stale true.
                calibrateResponse = false;
                return;
            }

            if (!ampCalibration && !voltCalibration)
            {
                return;
            }

            // The timer is disabled here while the calibration dialog is shown.
            calibrateTimer.Enabled = false;

            // The WaitScreen's event runs the actual calibration through
            // EventListener_CalibrateEvent.
            calibrateScreen = new WaitScreen("CALIBRATE GENERATORS");
            calibrateScreen.CalibrateEventHandler += new EventHandler(this.EventListener_CalibrateEvent);

            // Centred horizontally, and vertically within the area above the measurement view.
            calibrateScreen.Location = new Point((HMISettings.effective_screenwidth - calibrateScreen.Width) / 2,
                    (HMISettings.effective_screenheight - measureView.Height - calibrateScreen.Height) / 2);
            calibrateScreen.ShowDialog();

            // If the WaitScreen closes without raising its event, the previous value of
            // calibrateResponse decides this branch.
            if (!calibrateResponse)
            {
                calibrateTimer.Interval = CALIBRATE_OFFSET_FAIL;
                calibrateTimer.Enabled = true;
                return;
            }

            // Growth uses the interval that just elapsed. After a 5000 ms retry succeeds, the
            // total increases by 5000, not by the full step.
            if (this.totalCalibrateTime < MIN_STARTUP_TIME)
            {
                calibrateOffset += CALIBRATE_OFFSET;
                totalCalibrateTime += calibrateTimer.Interval;
            }
            calibrateTimer.Interval = calibrateOffset;
            calibrateTimer.Enabled = true;
        }

        /// <summary>
        /// Returns false to refuse a generator selection only when it comes from the active
        /// application while a test runs. Selections from any other menu are allowed.
        /// </summary>
        private bool EventListener_GeneratorSelectedEvent(object sender, GeneratorSelectedEventArgs evt)
        {
            IMenuView sourceMenu = (IMenuView)sender;
            if (activeApplication.Equals(sourceMenu))
            {
                if (controller.IsRunningStateActive())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Receives supply changes from ModlessDC and from the DC keypad. It reuses the shared
        /// package, or creates one if it is null, and hands it to a worker thread so the controller
        /// call does not block the UI.
        /// </summary>
        private void EventListener_SystemConfigButton(object sender, UserActionEventArgs evt)
        {
            if (package == null)
            {
                package = new DataPackage();
            }

            package.GeneratorMode = evt.GeneratorViewer; // Check DataPackage.cs
            package.ApplicationName = evt.ApplicationName;
            package.UserAction = evt.Type;
            package.ActionType = (string)evt.ActionType;
            package.ActionState = (string)evt.ActionState;
            package.ActionValue = evt.ActionValue;
            package.ConfirmAction = evt.ConfirmAction;
            // A new thread per request. The result comes back through Thread_ProcessConfigAction.
            Thread thread = new Thread(new ThreadStart(Thread_ProcessConfigAction));
            thread.Start();
        }

        /// <summary>
        /// Accepts actions only from the active application. A fresh package is built per press and
        /// processed on a worker thread.
        /// </summary>
        private void EventListener_UserActionButton(object sender, UserActionEventArgs evt)
        {
            IMenuView sourceMenu = (IMenuView)sender;
            if (activeApplication.Equals(sourceMenu))
            {
                package = new DataPackage();
                package.GeneratorMode = evt.GeneratorViewer; // Check DataPackage.cs
                package.ApplicationName = evt.ApplicationName;
                package.UserAction = evt.Type;
                package.ActionType = (string)evt.ActionType;
                package.ActionState = (string)evt.ActionState;
                package.ActionValue = evt.ActionValue;
                package.ConfirmAction = evt.ConfirmAction;

                // Marks the measurement view as running. ProcessMessageToGui clears the flag again
                // on GenerationEnd.
                if (evt.Type == "ON")
                {
                    measureView.app_running = 1;
                }

                Thread thread = new Thread(new ThreadStart(Thread_ProcessUserActionButton));
                thread.Start();
            }
        }

        /// <summary>
        /// Runs on the worker thread and sends the package to the controller. When the action asks
        /// for confirmation, the active application's callback is called from this same thread with
        /// the result.
        /// </summary>
        private void Thread_ProcessUserActionButton()
        {
            bool success = false;
            if (package != null)
            {
                if (controller.UserActionButtonPress(package))
                {
                    success = true;
                }
                else
                {
                    success = false;
                }

                if (package.ConfirmAction)
                {
                    activeApplication.Callback_ActionButtonConfirmed(success);
                }
            }
        }

        /// <summary>
        /// Worker-thread handler for config actions. For SUPPLY, the current on/off state is copied
        /// into GeneratorMode before sending. Afterwards the keypad (if open) gets the result, the
        /// requested state and voltage are saved, and the DC button text is refreshed. Any other
        /// application name is only sent to the controller.
        /// </summary>
        private void Thread_ProcessConfigAction()
        {
            bool success = false;
            if (package != null)
            {
                if (package.ApplicationName.Equals("SUPPLY"))
                {
                    supplySetup.Reg2val();
                    if (supplySetup.OnOff)
                    {
                        package.GeneratorMode = "ON"; // Check DataPackage.cs
                    }
                    else
                    {
                        package.GeneratorMode = "OFF"; // Check DataPackage.cs
                    }
                }
                if (controller.UserActionButtonPress(package))
                {
                    success = true;
                }
                else
                {
                    success = false;
                }
                if (package.ApplicationName.Equals("SUPPLY"))
                {

                    if (formDCOut != null)
                    {
                        formDCOut.Child.DcActionConfirmed(success);
                    }

                    string state = (string)package.ActionState;
                    // The unboxing cast needs ActionValue to hold a double, in volts.
                    double voltSetpoint = (double)package.ActionValue;

                    supplySetup.Reg2val();

                    if (state == "ON")
                    {
                        supplySetup.OnOff = true;
                    }
                    else
                    {
                        supplySetup.OnOff = false;
                    }
                    // Stored in thousandths of a volt: 12.5 V becomes 12500.
                    supplySetup.Voltage = Convert.ToUInt32(voltSetpoint * 1000);
                    supplySetup.Save2Reg();

                    if (activeApplication != null)
                    {
                        supplySetup.Reg2val();
                        // Read back from the registry and rounded to two decimals for display, so
                        // 12340 becomes 12.34.
                        double VoltTemp = Math.Round(Convert.ToDouble(supplySetup.Voltage) / 1000, 2);
                        string OnOffTemp = supplySetup.OnOff ? "ON" : "OFF";
                        string DcAcSupplyType = supplySetup.IsDCSupply ? "VDC" : "VAC";
                        activeApplication.Callback_UpdateDCButtonText(VoltTemp, OnOffTemp, DcAcSupplyType);
                    }
                }
            }
        }

        /// <summary>
        /// MENU button. It does nothing while a test runs. Otherwise it shuts the active
        /// application down, shows a new advanced menu in its place, and disables MENU until an
        /// application or setup screen re-enables it.
        /// </summary>
        private void EventListener_NavigateButton(object sender, EventArgs evt)
        {
            if (controller.IsRunningStateActive())
            {
                return;
            }

            activeApplication.Callback_ApplicationShuttDown();

            advancedMenu = new Application_AdvancedMenu(activeApplication);
            advancedMenu.AdvancedMenuAction = this.AdvancedMenuChoise;
            advancedMenu.Dock = DockStyle.Fill;
            Licensed = advancedMenu.Licenced;
            button_navigate.Enabled = false;

            //Remove prev menu
            if (panel_menu.Controls.Count > 0)
            {
                // panel_menu holds one screen at a time, so the old one is removed at index 0
                // before the new one is added.
                panel_menu.Controls.RemoveAt(0);
            }
            panel_menu.Controls.Add(advancedMenu);
        }

        /// <summary>
        /// Wires a loaded application into the form and shows it. Handlers are registered before it
        /// is added to the panel, activeApplication is set before ApplicationLoaded and Initialize
        /// run, and the DC button is then set from the registry and from the U4 status. Null
        /// throws.
        /// </summary>
        private void InitiateListenersAndShow(IMenuView menuApplication)
        {
            if (menuApplication != null)
            {
                menuApplication.RegisterFacadeOwner(this);
                menuApplication.RegisterListener_SystemConfigButtons(EventListener_SystemButtons);

                menuApplication.UserActionEvent += new UserActionEventHandler(EventListener_UserActionButton);
                menuApplication.GeneratorSelectedEvent += new GeneratorSelectedEventHandler(EventListener_GeneratorSelectedEvent);
                //Remove prev menu
                if (panel_menu.Controls.Count > 0)
                {
                    panel_menu.Controls.RemoveAt(0);
                }

                panel_menu.Controls.Add(menuApplication.MySelf);

                activeApplication = menuApplication;
                // ProcessMessageToGui forwards messages only once this action is set.
                activeApplication.MessageToGuiAction = ((BaseApplicationPanel)activeApplication).ProcessMessageToGui;

                // Session messages from the application go on to the controller.
                activeApplication.MessageToSessionAction = ProcessMessageToSession;
                // Re-enables MENU, which EventListener_NavigateButton disabled.
                button_navigate.Enabled = true;
                activeApplication.ApplicationLoaded();
                activeApplication.Initialize();
                supplySetup.Reg2val();
                // Registry thousandths converted to volts and rounded, for example 5000 becomes 5.
                double VoltTemp = Math.Round(Convert.ToDouble(supplySetup.Voltage) / 1000, 2);
                string OnOffTemp = supplySetup.OnOff ? "ON" : "OFF";
                string DcAcSupplyType = supplySetup.IsDCSupply ? "VDC" : "VAC";
                activeApplication.Callback_UpdateDCButtonText(VoltTemp, OnOffTemp, DcAcSupplyType);
                UpdateDcButtonStatus();

                (activeApplication as BaseApplicationPanel).SetQuickSaveMode(REPORT_SETUP.quickSave);
            }
            else
            {
                throw new Exception("CurrentMenuApplication is NULL");
            }
        }

        /// <summary>
        /// The DC button is enabled only when the controller reports status 0 for "U4".
        /// </summary>
        private void UpdateDcButtonStatus()
        {
            ((BaseApplicationPanel)activeApplication).DCButtonEnabled = controller.GetDeviceStatus("U4") == 0;
        }

        /// <summary>
        /// Opens the DC output keypad, but only when U4's status is 0. Statuses 1, 2 and 4 get
        /// their own messages, and any other non-zero status gets the generic one. formDCOut stays
        /// set while the dialog is open, so the worker thread can report back to it.
        /// </summary>
        private void ShowDcOutput()
        {
            var status = controller.GetDeviceStatus("U4");
            if (status != 0)
            {
                var errMsg = "Uknown error";
                if (status == 1u)
                    errMsg = Translate.T("U4 is not available");
                if (status == 2u)
                    errMsg = Translate.T("U4 is not active");
                if (status == 4u)
                    errMsg = Translate.T("U4 is not configured as supply");
                MessageBox.Show(errMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                return;
            }

            supplySetup.Reg2val();
            // The keypad starts at the stored voltage in volts, for example 12000 becomes "12".
            formDCOut = new GenericToolsForm<KeypadUi>(new KeypadUi(Translate.T("DC out (V)"), new VdcType(), Convert.ToString(Convert.ToDouble(supplySetup.Voltage) / 1000)));
            using (var tmp = formDCOut)
            {
                tmp.Child.ConfigureDcOutputEvent += new UserActionEventHandler(EventListener_SystemConfigButton);

                //Solving Windows CE BUG
                int _x = (HMISettings.effective_screenwidth - formDCOut.Width) / 2;
                // Centred horizontally and vertically above the measurement view.
                int _y = (HMISettings.effective_screenheight - measureView.Height - formDCOut.Height) / 2;
                formDCOut.Location = new Point(_x, _y);
                formDCOut.ShowDialog();
                // Cleared when the dialog closes, so Thread_ProcessConfigAction no longer reports
                // to it.
                formDCOut = null;
            }
        }

        /// <summary>
        /// Shows the stored test files in management mode.
        /// </summary>
        private void ShowReportManagement()
        {
            using (GenericToolsForm<ReportListView> tmp = new GenericToolsForm<ReportListView>(new ReportListView(ReportListView.Mode.MANAGEMENT, Translate.T("TEST FILE MANAGEMENT")), ScreenPositions.CenterOfScreen))
            {
                tmp.ShowDialog();
            }
        }

        /// <summary>
        /// Shows the test files on the USB stick in import mode.
        /// </summary>
        private void ShowUsbReports()
        {
            using (GenericToolsForm<ReportListView> tmp = new GenericToolsForm<ReportListView>(new ReportListView(ReportListView.Mode.IMPORT, Translate.T("TEST FILES ON USB")), ScreenPositions.CenterOfScreen))
            {
                tmp.ShowDialog();
            }
        }

        private void ShowFileBrowser()
        {

        }

        /// <summary>
        /// Replaces the menu area with the system setup screen. MENU is enabled again so the user
        /// can leave it through the advanced menu.
        /// </summary>
        private void ShowSystemConfig()
        {
            SystemSetup systemSetup = new SystemSetup(controller, Licensed);
            systemSetup.Dock = DockStyle.Fill;

            this.button_navigate.Enabled = true;

            //Remove prev menu
            if (panel_menu.Controls.Count > 0)
            {
                panel_menu.Controls.RemoveAt(0);
            }

            panel_menu.Controls.Add(systemSetup);

        }

        /// <summary>
        /// Offers a generator calibration on demand, with the same dialog and handler as the timer
        /// path, without changing the timer interval.
        /// </summary>
        private void ShowCalibrationGen()
        {

            calibrateScreen = new WaitScreen("CALIBRATE GENERATORS");
            calibrateScreen.CalibrateEventHandler += new EventHandler(this.EventListener_CalibrateEvent);
            calibrateScreen.Location = new Point((HMISettings.effective_screenwidth - calibrateScreen.Width) / 2,
                                                    (HMISettings.effective_screenheight - measureView.Height - calibrateScreen.Height) / 2);
            calibrateScreen.ShowDialog();

        }

        /// <summary>
        /// Builds the voltage and current tabs of the generator connection setup. A tab is skipped
        /// with a message when any of U1–U3 (or I1–I3) reports status 1. After the dialog, the U4
        /// supply settings are brought into line with the new generator setup.
        /// </summary>
        private void ShowConfigUI()
        {
            List<TabItemToViewLinker> tabItemsList = new List<TabItemToViewLinker>();
            bool availableU = checkAvailableU();
            bool availableI = checkAvailableI();

            if (availableU)
            {
                tabItemsList.Add(new TabItemToViewLinker(new TabImageButton("U_110x110.bmp"), new GeneratorSetupConnectionVoltage(), true));
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("U cannot be configured!", "Sverker900");
            }

            if (availableI)
            {
                tabItemsList.Add(new TabItemToViewLinker(new TabImageButton("I_110x110.bmp"), new GeneratorSetupConnectionCurrent(), true));
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("I cannot be configured!", "Sverker900");
            }

            if (tabItemsList.Count > 0)
            {
                using (GenericToolsForm<TabUserControl> tmp = new GenericToolsForm<TabUserControl>(new TabUserControl(tabItemsList, new GeneratorSetupCommon("", "", false)), ScreenPositions.CenterOfScreen))
                {
                    tmp.ShowDialog();
                }
                supplySetup.Reg2val();
                GENERATOR_SETUP generatorSetupNewC = new GENERATOR_SETUP();
                CanOpenManager generatorComm = CanOpenManager.Instance;

                // U4's generator setup decides the supply mode, and the mode is pushed to hardware
                // only when U4 is enabled.
                generatorSetupNewC.Reg2val("U4");
                if (generatorSetupNewC.isEnabled == 1)
                {
                    generatorComm.SetSupplyMode("U4", generatorSetupNewC.isSupply, !generatorSetupNewC.isAc);
                }
                // Mismatched when the generator is AC while the supply is marked DC, or DC while
                // the supply is marked AC. In that case the worksheet is reset and IsDCSupply is
                // flipped to match.
                bool settingNotAligned = (generatorSetupNewC.isAc == supplySetup.IsDCSupply);
                if (settingNotAligned)
                {
                    generatorComm.ResetWorksheet("U4");
                    supplySetup.IsDCSupply = !supplySetup.IsDCSupply;
                    supplySetup.Save2Reg();
                }
                // The supply is switched off when U4 is no longer a supply but was on, or when the
                // AC/DC type has just changed. The change is saved and a SUPPLY OFF write is sent
                // to the controller.
                if (((!generatorSetupNewC.isSupply) && supplySetup.OnOff) || settingNotAligned)
                {
                    // no longer legal supply, make sure it's off
                    supplySetup.OnOff = false;
                    supplySetup.Save2Reg();

                    if (package == null)
                    {
                        package = new DataPackage();
                    }
                    package.UserAction = "SUPPLY";
                    package.ActionValue = 0.0;
                    package.ActionState = "OFF";
                    package.ActionType = "WRITE";

                    controller.UserActionButtonPress(package);
                }
            }
        }

        /// <summary>
        /// Handles an advanced menu choice behind the GUI blocker. The current session is closed
        /// first, and the application choices load through ApplicationFactory. The other choices
        /// store a delegate that runs after ShowBlocker returns, so their dialogs open after
        /// CloseBlocker. The overcurrent check follows unless the choice was CT_M.
        /// </summary>
        private void AdvancedMenuChoise(string name)
        {
            System.Action startCustomProgram = null;
            bool showOCDisableMsg = false;
            tools.GuiBlocker.ShowBlocker(() =>
                                             {
                                                 // Every application here is loaded with
                                                 // configuration set 1.
                                                 uint uConfigSetNr = 1;
                                                 if (currentMenuApplication != null)
                                                 {
                                                     currentMenuApplication.MessageToSessionAction(
                                                         new Messages.ToSession.CloseSessionCommand());
                                                 }
                                                 else
                                                 {
                                                     WriteToLog("AdvancedMenuChoise: Current application is not closed!!! ");
                                                 }

                                                 var oldApp = currentMenuApplication;
                                                 // Stays null for any choice that does not load an
                                                 // application, unless the CCM check below restores
                                                 // the old object.
                                                 currentMenuApplication = null;

                                                 WriteToLog("AdvancedMenuChoise: " + name);

                                                 switch (name)
                                                 {
                                                     case "CT_M":
                                                     case "MAIN":
                                                         // MAIN and CT_M load only when
                                                         // CheckCCMConfigurations passes. Otherwise the
                                                         // previous application object becomes current again
                                                         // and the advanced menu stays on screen.
                                                         if (CheckCCMConfigurations())
                                                         {
                                                             currentMenuApplication = ApplicationFactory.LoadApplication(name, uConfigSetNr);
                                                             if (currentMenuApplication != null)
                                                             {
                                                                 InitiateListenersAndShow(currentMenuApplication);
                                                             }

                                                             showOCDisableMsg = true;
                                                         }
                                                         else
                                                             currentMenuApplication = oldApp;
                                                         break;

                                                     case "PR_F":
                                                     case "RAMP":
                                                     case "SEQR":
                                                         currentMenuApplication = ApplicationFactory.LoadApplication(name, uConfigSetNr);
                                                         if (currentMenuApplication != null)
                                                         {
                                                             InitiateListenersAndShow(currentMenuApplication);
                                                         }

                                                         showOCDisableMsg = true;
                                                         break;

                                                     // The impedance program bypasses the normal
                                                     // application path. It suspends the CAN bus manager
                                                     // and the state machine, opens its own form with a
                                                     // new HAL, routes Open and Save to the static
                                                     // OpenTest and SaveTest through an
                                                     // ImpedanceRecorder, and resumes both when the form
                                                     // closes.
                                                     case "IMPE":
                                                         advancedMenu.SetImpedanceActive();
                                                         startCustomProgram =
                                                             () =>
                                                                 {
                                                                     CanbusManager.Suspended = TheStateMachine.Suspended =
                                                                                               true;

                                                                     ISverkerHal hal = new SverkerDLL.SverkerHal();
                                                                     var form =
                                                                         new SuperSverker.hmi.applications.
                                                                             Application_Impedance(hal,
                                                                                                   new
                                                                                                       RegistryMachineConfig(),
                                                                                                   new
                                                                                                       RegistrySystemSettings(),
                                                                                                   VoltAmpereMeter.
                                                                                                       Instance.
                                                                                                       VAMMicroResolution,
                                                                                                   REPORT_SETUP.
                                                                                                       quickSave);
                                                                     var recorder = new ImpedanceRecorder(form.Session);
                                                                     form.openButton.Click +=
                                                                         (sender, e) =>
                                                                             {
                                                                                 OpenTest("IMPE",
                                                                                          recorder);
                                                                                 form.setQuickSave(REPORT_SETUP.
                                                                                                       quickSave);
                                                                             };
                                                                     form.saveButton.Click +=
                                                                         (sender, e) => SaveTest(recorder);
                                                                     form.Closed += (sender, e) =>
                                                                                        {
                                                                                            hal.Close();
                                                                                            CanbusManager.Suspended =
                                                                                                TheStateMachine.Suspended
                                                                                                    = false;
                                                                                        };

                                                                     form.Show();
                                                                     TheStateMachine.PropertyIOModuleDirty = true;
                                                                 };

                                                         // In MCB mode, overcurrent tripping is switched off
                                                         // on the active generators and no OC question
                                                         // follows. Otherwise the usual OC check runs.
                                                         if (Utilities.CheckSetup_MCB_Mode())
                                                         {
                                                             List<GeneratorBase> gens = DeviceDatabase.Instance.GetActiveGenerators();
                                                             CanOpenManager.Instance.SetOCTrip(gens, false);
                                                             showOCDisableMsg = false;
                                                         }
                                                         else
                                                             showOCDisableMsg = true;
                                                         break;

                                                     case "DcOutput":
                                                         startCustomProgram = () => this.ShowDcOutput();
                                                         break;

                                                     case "FileBrowser":
                                                         startCustomProgram = () => this.ShowFileBrowser();
                                                         break;

                                                     case "ReportManagement":
                                                         startCustomProgram = () => this.ShowReportManagement();
                                                         break;

                                                     case "SystemConfig":
                                                         startCustomProgram = () => this.ShowSystemConfig();
                                                         break;

                                                     case "CalibrationGen":
                                                         startCustomProgram = () => this.ShowCalibrationGen();
                                                         break;

                                                     case "ConfigUI":
                                                         startCustomProgram = () => this.ShowConfigUI();
                                                         break;

                                                     // Writes the log to the file on SDMemory without
                                                     // leaving the menu.
                                                     case "FlushLog":
                                                         Logger.Write2file("\\SDMemory\\Logs\\SSLogFile.txt");
                                                         break;

                                                     // Passes false, unlike the exit key in
                                                     // KeyUpEventListener, and then ends the application.
                                                     case "Exit":
                                                         controller.PrepareDeviceExit(false);
                                                         Application.Exit();
                                                         break;

                                                     default:
                                                         break;
                                                 }
                                                 // Called inside the blocked action, so the blocker
                                                 // is closed before any stored delegate starts.
                                                 tools.GuiBlocker.CloseBlocker();
                                             });
            if (startCustomProgram != null)
            {
                startCustomProgram();
            }
            if (showOCDisableMsg)
            {
                if (name == "CT_M")
                    return;//Don't ask about disable OC
                Utilities.CheckSetup_OC();
            }
        }

        /// <summary>
        /// Checks that no sleeping CCM generator is configured, which do not work anyway
        /// </summary>
        private bool CheckCCMConfigurations()
        {
            // Fails when any active generator of type CG is in CCM1 or CCM2 mode. The check stops
            // at the first such generator.
            bool passed = true;
            List<SverkerDLL.GeneratorBase> generatorList = DeviceDatabase.Instance.GetActiveGenerators();

            foreach (GeneratorBase gen in generatorList)
            {
                if (gen.DEVICE_TYPE == SystemSettings.DEVICE_TYPE_CG)
                {
                    if (gen.MODE == GeneratorModeEnum.GENERATOR_MODE_CCM1)
                    {
                        passed = false;
                        break;
                    }
                    else if (gen.MODE == GeneratorModeEnum.GENERATOR_MODE_CCM2)
                    {
                        passed = false;
                        break;
                    }
                }
            }
            SverkerDLL.SYSTEM_SETTINGS set = new SYSTEM_SETTINGS();
            set.Reg2val(@"SOFTWARE\Sverker900");
            // A failure blocks loading only when CC mode is enabled and set to CCM_REF. In that
            // case an image shows the valid options and false is returned, and in every other case
            // true is returned.
            if ((!passed) && (set.CCModeEnabledDisabled == (uint)CCMEnable.Enabled) && (set.CCModeOnOff == (uint)CCMMode.CCM_REF))
            {
                Form_Image.Show(Languages.Translate.T("pLEASE RECONFIGURE GENERATORS AND CONNECTIONS ACCORDING TO FOLLOWING VALID OPTIONS FOR THIS INSTRUMENT"), ImageFactory.GetImage("Current-normal_600x200.bmp"));
                return false;
            }

            return true;
        }
        /// <summary>
        /// Reports U as unavailable when any of U1, U2 or U3 has status 1, the same code
        /// ShowDcOutput shows as "not available" for U4. Other non-zero statuses still count as
        /// available.
        /// </summary>
        private bool checkAvailableU()
        {
            if (controller.GetDeviceStatus("U1") == 1u)
            {
                return false;
            }
            else if (controller.GetDeviceStatus("U2") == 1u)
            {
                return false;
            }
            else if (controller.GetDeviceStatus("U3") == 1u)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same test for the current generators I1, I2 and I3.
        /// </summary>
        private bool checkAvailableI()
        {
            if (controller.GetDeviceStatus("I1") == 1u)
            {
                return false;
            }
            else if (controller.GetDeviceStatus("I2") == 1u)
            {
                return false;
            }
            else if (controller.GetDeviceStatus("I3") == 1u)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the controller and routes its GUI messages to ProcessMessageToGui. It must run
        /// before any handler, timer or CreateWorkingField uses controller.
        /// </summary>
        public void RegisterControllerListener(IController listener)
        {
            this.controller = listener;
            this.controller.MessageToGuiAction = this.ProcessMessageToGui;
        }

        /// <summary>
        /// Reaction to a CAN error: saves the supply as off, sends a SUPPLY OFF write with value 0,
        /// raises DCEventHandler, and shows 0 and OFF on the DC button.
        /// </summary>
        private void ProcessErrorMsgDC()
        {

            supplySetup.Reg2val();
            supplySetup.OnOff = false;
            supplySetup.Save2Reg();

            if (package == null)
            {
                package = new DataPackage();
            }

            string DcAcSupplyType = supplySetup.IsDCSupply ? "VDC" : "VAC";

            package.UserAction = "SUPPLY";
            package.ActionValue = 0.0;
            package.ActionState = "OFF";
            package.ActionType = "WRITE";
            controller.UserActionButtonPress(package);
            if (DCEventHandler != null)
            {
                DCEventHandler(this, new EventArgs());
            }
            activeApplication.Callback_UpdateDCButtonText(0, "OFF", DcAcSupplyType);

        }

        /// <summary>
        /// Entry point for controller messages. Nothing is forwarded until an active application
        /// with a GUI action exists. Calls from other threads are marshalled with Invoke, and there
        /// only CAN errors get special handling. On the UI thread, ApplicationRecalled also
        /// refreshes the DC button from the registry before being forwarded.
        /// </summary>
        public void ProcessMessageToGui(MessageToGui message)
        {
            if (activeApplication != null && activeApplication.MessageToGuiAction != null)
            {
                if (this.InvokeRequired)
                {
                    Action action =
                        () =>
                        {
                            // Only CanErrors messages of type ERROR shut the supply off. Other CAN
                            // errors go to the application.
                            if ((message is Messages.ToGui.CanErrors) &&
                                (((Messages.ToGui.CanErrors)message).CanError.ErrorType.Equals(CanErrorEventArgs.ERROR_TYPE.ERROR)))
                            {
                                this.ProcessErrorMsgDC();

                            }
                            else
                            {
                                this.activeApplication.MessageToGuiAction(message);
                            }
                        };
                    // Invoke blocks the calling thread until the UI thread has run the action.
                    this.Invoke(action);

                }
                else
                {
                    if ((message is Messages.ToGui.CanErrors) &&
                        (((Messages.ToGui.CanErrors)message).CanError.ErrorType.Equals(CanErrorEventArgs.ERROR_TYPE.ERROR)))
                    {
                        this.ProcessErrorMsgDC();
                    }
                    else if (message is Messages.ToGui.ApplicationRecalled)
                    {

                        // Update settings in gui
                        SUPPLY_SETUP setups = new SUPPLY_SETUP();
                        // A fresh SUPPLY_SETUP is read, because the recalled application may have
                        // changed the stored supply values.
                        setups.Reg2val();
                        double VoltTemp = Math.Round(Convert.ToDouble(setups.Voltage) / 1000, 2);
                        string OnOffTemp = setups.OnOff ? "ON" : "OFF";
                        string DcAcSupplyType = setups.IsDCSupply ? "VDC" : "VAC";
                        activeApplication.Callback_UpdateDCButtonText(VoltTemp, OnOffTemp, DcAcSupplyType);
                        this.activeApplication.MessageToGuiAction(message);
                    }
                    else
                    {
                        //Handle everything in background which is not handled in gui
                        this.activeApplication.MessageToGuiAction(message);
                    }

                }

            }

            //Needed to remove windows CE crash!! Trust me and never try this again!
            if (message is Messages.ToGui.GenerationEnd)
            {
                // Runs for GenerationEnd even when no application is active, and clears the flag
                // set when "ON" was pressed.
                measureView.app_running = 0;
            }
        }

        /// <summary>
        /// Forwards to the controller's session action. The message is dropped while no controller
        /// or action is registered.
        /// </summary>
        public void ProcessMessageToSession(MessageToSession message)
        {
            if (controller != null && controller.MessageToSessionAction != null)
            {
                controller.MessageToSessionAction(message);
            }
        }

        #endregion

        #region IViewFacade Members

        /// <summary>
        /// Loads and shows the MAIN application with configuration set 1 as the first screen. It
        /// needs the controller, because InitiateListenersAndShow reads the U4 status.
        /// </summary>
        public void CreateWorkingField()
        {
            String menu = "MAIN";
            uint uConfigSetNr = 1;
            currentMenuApplication = ApplicationFactory.LoadApplication(menu, uConfigSetNr);
            InitiateListenersAndShow(currentMenuApplication);
        }

        /// <summary>
        /// Places the measurement view singleton, sized to the measure panel's width and the bottom
        /// strip's height. It must run before dialogs are positioned, because they use
        /// measureView.Height.
        /// </summary>
        public void CreateMeasurementField()
        {
            measureView = Application_MeasureView.Instance;
            measureView.Create(panel_measure.Width, panel_bottom.Height);
            panel_measure.Controls.Add(measureView);
            measureView.Dock = DockStyle.Fill;
            measureView.ExtTimerBiSettings_MCBMode();
        }

        /// <summary>
        /// Passes the running-state query straight to the controller.
        /// </summary>
        public bool IsDeviceInRunningState()
        {
            return controller.IsRunningStateActive();
        }

        /// <summary>
        /// Passes the armed-running-state query straight to the controller.
        /// </summary>
        public bool IsDeviceInArmedRunningState()
        {
            return controller.IsRunningStateArmed();
        }

        /// <summary>
        /// Lets applications enable or disable the MENU button.
        /// </summary>
        public void SetNavigationButtonEnabled(bool edit)
        {
            this.button_navigate.Enabled = edit;
        }

        /// <summary>
        /// After an application reload, only the DC button's enabled state is refreshed from the U4
        /// status.
        /// </summary>
        public void ApplicationReloadedDoRefresh()
        {
            this.UpdateDcButtonStatus();
        }

        #endregion

        #region IDisposable Members reference here

        /// Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout for a 640×480 screen: a 60-pixel bottom strip with the 80-pixel MENU
        /// panel on the left and the measure panel filling the rest, above a menu panel that fills
        /// the remaining space. panel_bottom is added after panel_menu, so docking gives it the
        /// bottom edge before the Fill panel takes what is left. SetScreenDimensions later replaces
        /// these sizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_bottom = new System.Windows.Forms.Panel();
            this.panel_measure = new System.Windows.Forms.Panel();
            this.panel_menubutton = new System.Windows.Forms.Panel();
            this.button_navigate = new SuperSverker.hmi.controls.buttons.DisableConfirmation.MenuButton();
            this.panel_menu = new System.Windows.Forms.Panel();
            this.panel_bottom.SuspendLayout();
            this.panel_menubutton.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_bottom
            // 
            this.panel_bottom.Controls.Add(this.panel_measure);
            this.panel_bottom.Controls.Add(this.panel_menubutton);
            this.panel_bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_bottom.Location = new System.Drawing.Point(0, 420);
            this.panel_bottom.Name = "panel_bottom";
            this.panel_bottom.Size = new System.Drawing.Size(640, 60);
            // 
            // panel_measure
            // 
            this.panel_measure.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_measure.Location = new System.Drawing.Point(80, 0);
            this.panel_measure.Name = "panel_measure";
            this.panel_measure.Size = new System.Drawing.Size(560, 60);
            // 
            // panel_menubutton
            // 
            this.panel_menubutton.Controls.Add(this.button_navigate);
            this.panel_menubutton.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_menubutton.Location = new System.Drawing.Point(0, 0);
            this.panel_menubutton.Name = "panel_menubutton";
            this.panel_menubutton.Size = new System.Drawing.Size(80, 60);
            // 
            // button_navigate
            // 
            this.button_navigate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(240)))));
            this.button_navigate.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.button_navigate.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.button_navigate.Location = new System.Drawing.Point(3, 3);
            this.button_navigate.Name = "button_navigate";
            this.button_navigate.Size = new System.Drawing.Size(74, 54);
            this.button_navigate.TabIndex = 0;
            this.button_navigate.Text = "MENU";
            this.button_navigate.Click += new System.EventHandler(this.EventListener_NavigateButton);
            // 
            // panel_menu
            // 
            this.panel_menu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_menu.Location = new System.Drawing.Point(0, 0);
            this.panel_menu.Name = "panel_menu";
            this.panel_menu.Size = new System.Drawing.Size(640, 420);
            // 
            // MainForm_ApplicationFacade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.panel_menu);
            this.Controls.Add(this.panel_bottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm_ApplicationFacade";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MainForm_ApplicationFacade";
            this.panel_bottom.ResumeLayout(false);
            this.panel_menubutton.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

    }

}
