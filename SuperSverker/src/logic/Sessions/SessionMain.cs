/*
 * Runs the MAIN test session: it turns the selected mode (off, on-time, off-time, hold or on-time
 * hold) into a numbered list of machine states written to the registry, loads that list into the
 * state machine SM, and reacts to SM's callbacks. StartTestSession copies and zeroes worksheets,
 * snapshots settings into a Recording and starts SM. The trip, state-change, timeout and done
 * callbacks then update the trip panel, append rows to a TripLog and records to ResultRecording,
 * and post messages through MessageToGuiAction. currentState, tripResult, ResultRecording and the
 * hold counters are shared by all these paths, so a mode must be set before a test starts, and
 * trip-log columns must be defined before rows are added. Saving and loading recordings run the
 * other way: they restore timers, BI settings and the trip log from a file and replay the result
 * on the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;

using Languages;
using SuperSverker;
using SuperSverker.hmi;
using SuperSverker.Messages;
using SuperSverker.hmi.applications;
using SuperSverker.Messages.ToGui;
using SuperSverker.Messages.ToSession;
using System.Diagnostics;

namespace SuperSverker.logic.Sessions {
    /// <summary>
    /// Session for the MAIN application; one instance holds the current mode and the result of the
    /// latest test between the GUI messages and the state machine callbacks handled below.
    /// </summary>
    public class SessionMain : BaseSession {
        #region Constants
        /// <summary>
        /// Worksheet numbers used with the database: worksheet 1 holds the manual values;
        /// StartTestSession copies it into 2 and zeroes 3 in on-time mode. Only FAULT_INDEX and
        /// RAMPING_INDEX are used by name; elsewhere the same numbers appear as literals.
        /// </summary>
        internal class WorksheetIndex {
            public const int ZERO_INDEX = 0;
            public const int PREFAULT_INDEX = 1;
            public const int FAULT_INDEX = 2;
            public const int RAMPING_INDEX = 3;
        }

        /// <summary>
        /// The trip log shown in the GUI, together with the mode name it was built for; GetTripLog
        /// hands both out, and a null tripResult means there is no log to show.
        /// </summary>
        private class TripResult {
            public string stateName;
            public TripLog tripLog;
            public bool containsResult;

            /// <summary>
            /// Builds an empty log that shows row numbers; columns are added later by InitLog or
            /// InitLogOnTimeHold before any AddRow call.
            /// </summary>
            public TripResult(bool storableResult, String StateName) {
                stateName = StateName;
                containsResult = storableResult;
                tripLog = new TripLog("#");
            }

            /// <summary>
            /// Variant used for on/off-time event results, where the log carries a state column
            /// instead of row numbers.
            /// </summary>
            public TripResult(bool storableResult, bool displayRowNumber, bool isOnPlusTime, String StateName) {
                stateName = StateName;
                containsResult = storableResult;

                // With displayRowNumber false (the only way CreateResults_ON_OFF_TIME calls it)
                // the log hides row numbers and gets a label list for the states.
                if (displayRowNumber)
                    tripLog = new TripLog("#");
                else {
                    // The second TripLog argument turns row numbering off, so the state labels set
                    // just below take its place.
                    tripLog = new TripLog("#", false);
                    List<string> states;
                    if (isOnPlusTime)
                        states = new List<string>() { "", Translate.T("ON"), Translate.T("OD") };
                    else
                        states = new List<string>() { "", Translate.T("ON"), Translate.T("OFF") };

                    // The label list has a blank first entry and then ON, with OD as the third
                    // entry for on-plus-time results and OFF otherwise.
                    tripLog.CreateStateConvertionList(states);
                }
            }
        }

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE for this application: the state layouts go under
        /// its Main subkey, and the binary value AppTimers and the OnTimeHoldMaxTimerEnabled flag
        /// sit directly under it. Windows registry key names ignore case, so the "\MAIN" and
        /// "\Main" suffixes used below reach the same key.
        /// </summary>
        private const string DEVICE = @"SOFTWARE\Sverker900\APP\MAIN";

        #endregion

        #region Fields

        private string applicationName;
        private IDatabase dataBase;
        private CanOpenManager canopen;
        private AccessWrapperGpio gpio;
        private List<GeneratorBase> currentlyActiveDevices;
        private string current_generatorview;
        /// <summary>
        /// Current trip log; null after ResetLog, after a stop with no rows, or when the mode keeps
        /// no log, and StateMachineTrip then skips showing a result.
        /// </summary>
        private TripResult tripResult;
        /// <summary>
        /// Recording built for the running test; it receives machine config, settings, result
        /// records and event records, and SaveRecording copies them into the file being saved. It
        /// is null after construction and after LoadResult reloads a hold result, which blocks
        /// SaveRecording.
        /// </summary>
        private SuperSverker.logic.Report.Recording ResultRecording;
        /// <summary>
        /// Number of trips counted in hold and on-time hold mode; it is shown as "HOLD n" or
        /// "ON+TIME n" on stop and decides whether an on-time hold start reuses the log.
        /// </summary>
        private int HoldTripCounter;
        /// <summary>
        /// Counts hold-button presses in hold mode; SessionMessage(SetStateMessage) keeps it no
        /// more than one above HoldTripCounter, and the hold panel text shows it after the "#"
        /// prefix.
        /// </summary>
        private int HoldButtonpressedCounter;
        /// <summary>
        /// Mode string from HMISettings set by SetMachineState; almost every callback branches on
        /// it.
        /// </summary>
        private string currentState;
        /// <summary>
        /// True once a test has produced data worth saving; SaveRecording copies results only while
        /// it is set, and RecordingHasBeenSaved clears it.
        /// </summary>
        private bool testExecuted;
        /// <summary>
        /// Set by LoadRecording from whether the file carries a Version, and passed to
        /// LoadBiSettings.
        /// </summary>
        private bool NewRecordingFormat;
        /// <summary>
        /// TickCount taken when the test is stopped by hand; StateMachineDone subtracts
        /// StateChangeTickCounter from it to time the final STOP event.
        /// </summary>
        private int StopTickCounter;
        /// <summary>
        /// Marks the on-time hold log as stale (mode reselected or result saved), so the next
        /// StartTestSession rebuilds it through InitOnTimeHold instead of appending to it.
        /// </summary>
        private bool OnTimeHoldDataDirty;
        /// <summary>
        /// Set once the user settings ask for the residual voltage 3Uo; the row writers then append
        /// the residual voltage columns. No shown code sets it back to false.
        /// </summary>
        private bool Show3Uo;
        private BIEventHandler BIEventHndl;
        /// <summary>
        /// Static flag that StateMachineDone clears and sets again when an on/off-time run ends
        /// with a trip log in place.
        /// </summary>
        private static bool DONE;
        /// <summary>
        /// True unless a test is running; StartTestSession clears it and the stop paths set it, so
        /// StateMachineDone can tell a manual stop from a run that ended by itself.
        /// </summary>
        private bool manualStop = true;
        /// <summary>
        /// TickCount at the last state change; on/off-time event timing measures from it. It starts
        /// at construction time so a timeout before any state change still has a base.
        /// </summary>
        private int StateChangeTickCounter = System.Environment.TickCount;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the session and brings the hardware into a known idle state: worksheets are
        /// reset, the OFF layout is chosen, SM is created and loaded, CANopen broadcasting and trip
        /// features are set, and the boards are initialized. sessionStarted becomes true only at
        /// the end.
        /// </summary>
        public SessionMain(string applicationName, string generatorviewer) {
            testIsRunning = false;
            sessionStarted = false;

            this.applicationName = applicationName;
            current_generatorview = generatorviewer;

            dataBase = DeviceDatabase.Instance;
            canopen = CanOpenManager.Instance;
            gpio = AccessWrapperGpio.Instance;

            // Runs first because it fills currentlyActiveDevices, which SetMaxUsedWorksheets uses
            // on the next lines.
            ResetWorkSheet();

            int workSheetCnt = 3;
            canopen.SetMaxUsedWorksheets(currentlyActiveDevices, workSheetCnt);

            // Chooses the OFF mode before SM exists, so the layout that LoadFromReg reads below is
            // the single idle ON state.
            SetMachineState(HMISettings.MODE_OFF);

            // The 4 matches the largest layout written here, the four states of on-time hold.
            SM = new TheStateMachine(this, dataBase, 4);
            SM.LoadFromReg(DEVICE + @"\MAIN"); // Saved by setMachinestate
            BIEventHndl = new BIEventHandler();

            // Re-reads the active generators so the CANopen calls below work on the current list.
            currentlyActiveDevices = dataBase.GetActiveGenerators();
            // Starts with the binary output released and the global BI trip off, so nothing trips
            // before a test starts.
            canopen.WriteBinaryOutputState(false);
            canopen.EnableSynch(true);
            canopen.EnableEmergency(true, currentlyActiveDevices);
            canopen.EnableVAMBroadcasting(true);
            canopen.EnabelExtClockInputTrip(true);
            canopen.EnableTPDO6(true);
            canopen.SetGlobalBiTrip(false);
            canopen.SetBiVoltandModefromReg(@"APP\MAIN\BiSettings");
            canopen.EnableSystemStateRelayResponse(true);
            canopen.EnableBinaryTripBroadcasting(true);
            // The system-state relay response is enabled while the relay itself is switched off
            // for every active device.
            canopen.EnableSystemStateRelay(false ,currentlyActiveDevices);

            // Done after the CANopen setup so the worksheet written to board 1 at its end goes out
            // on a configured bus.
            InitializeBords();

            // No recording, log or executed test yet, so SaveRecording has nothing to store until
            // a test runs.
            ResultRecording = null;
            tripResult = null;
            testExecuted = false;
            sessionStarted = true;
        }
        /// <summary>
        /// Prepares worksheets and boards for this application: it applies expert-mode dependent
        /// harmonics and timing settings, sets up four worksheets, marks boards 1 to 4 connected,
        /// zeroes worksheet 2 and sends worksheet 1 to the hardware.
        /// </summary>
        private void InitializeBords() {
            List<string> generatorsToReset = new List<string>() { "U1", "U2", "U3", "U4", "I1", "I2", "I3" };
            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val(@"SOFTWARE\Sverker900");
            // Without expert mode the harmonics of U1-U4 and I1-I3 go back to defaults and timing
            // mode is switched off. With expert mode only timing mode is switched on.
            if(settings.EXPERT_MODE_ON_OFF == 0) {
                List<string> appNames = new List<string>() { "MAIN" };
                List<int> maxWsInAppList = new List<int>() { (int)HARMONICS_MODE.CYCLE };
                Utilities.SetHarmonicsDefault(generatorsToReset, appNames, maxWsInAppList);
                Utilities.EnableTimingMode(false, @"SOFTWARE\Sverker900\APP\MAIN\BiSettings", false);
            }
            else
                Utilities.EnableTimingMode(true, @"SOFTWARE\Sverker900\APP\MAIN\BiSettings", false);

            // Four worksheets are used, and the loop below marks boards 1 through 4 as connected
            // to match.
            uint workSheetCnt = 4;
            Utilities.InitializeWS(applicationName, workSheetCnt);
           

            List<uint> lstConnectedBoard = new List<uint>();
            for(uint i = 1; i <= workSheetCnt; i++) {
                lstConnectedBoard.Add(i);
            }
            // Worksheet 2 (the fault values) starts with zero RMS values so no earlier values
            // carry over.
            dataBase.SetRmsValuesToZero(2);
            dataBase.ConnectionDependentPrep(lstConnectedBoard);
            Utilities.SaveWSToRegistry(applicationName);
            // Writes worksheet 1, the manual values, to the boards after the worksheets have been
            // saved to the registry.
            dataBase.WriteWorksheetToBoard(1, true);
        }
        /// <summary>
        /// Resets the worksheet of each active generator and refreshes currentlyActiveDevices on
        /// the way.
        /// </summary>
        private void ResetWorkSheet() {
            SUPPLY_SETUP supplySettings = new SUPPLY_SETUP();
            supplySettings.Reg2val();

            currentlyActiveDevices = dataBase.GetActiveGenerators();
            foreach (GeneratorBase generator in currentlyActiveDevices) {
                // U4 is skipped only when the supply setting is on; with the supply off, U4 is
                // reset like the others.
                if (!generator.NAME.Equals("U4") || !supplySettings.OnOff)
                    canopen.ResetWorksheet(generator.NAME);
            }
        }

        /// <summary>
        /// Drops the trip log and tells the GUI to show "------" with a stopped, zeroed timer.
        /// </summary>
        public override void ResetLog() {
            tripResult = null;
            TripPanelUpdateEventArgs tripEventArgs = new TripPanelUpdateEventArgs();
            tripEventArgs.trip_panel_text = "------"; //"Trip ------";
            tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            tripEventArgs.timer_value = 0.0f;
            MessageToGuiAction(new TripPanelUpdate(tripEventArgs));
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Records the new mode and writes its state layout to the registry; SM reads that layout
        /// on the next LoadFromReg, which StartTestSession performs. The default branch writes the
        /// hold layout.
        /// </summary>
        public override void SetMachineState(string state, bool updateState) {

            currentState = state;

            if (state == HMISettings.MODE_OFF)
                SetOffState();
            else if (state == HMISettings.MODE_ONTIME)
                SetOnTimeState();
            else if (state == HMISettings.MODE_OFFTIME)
                SetOffTimeState();
            else if (state == HMISettings.MODE_ONTIME_HOLD) {
                // Selecting on-time hold always marks its data stale so the next start rebuilds
                // the log.
                OnTimeHoldDataDirty = true;
                // With updateState only the state layout is rewritten. Otherwise InitOnTimeHold
                // also creates a new recording and trip log and zeroes the trip counter.
                if (updateState)
                    SetOnTimeHold();
                else
                    InitOnTimeHold(true);
            }
            else
                SetHoldMachineStates();
        }
        /// <summary>
        /// After the base class handles the CAN error, on-time hold gets a fresh recording, log and
        /// layout, because the interrupted run may have left part of a result.
        /// </summary>
        public override void StateMachineCanError(P2pQueue.PdoQmsg CanErr, uint h_q, bool clearTripPanel) {
            base.StateMachineCanError(CanErr, h_q, clearTripPanel);
            if(currentState == HMISettings.MODE_ONTIME_HOLD)
                InitOnTimeHold(true);
        }
        /// <summary>
        /// Writes the on-time layout: state 1 is ON with BO set and an up-counting trip timer, and
        /// state 2 is the off-delay state built from the first AppTimers value.
        /// </summary>
        private void SetOnTimeState() {
            // Only the first AppTimers float is read here; it holds the off-delay time.
            float[] timers = new float[1];
            uint hKey = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(hKey, "AppTimers", timers);
            RegBinaryAccess.RegCloseKey(hKey);
            
            // The variable name says off, but this is the ON state (slot 1); a BI trip in it
            // advances SM, and 2100 is its time limit.
            MachineState offState = new MachineState(MachineState.STATE_TYPE.ON);
            offState.ON_TRIP    = MachineState.TRIP_TYPE.TRIP;
            offState.Property.start_trip_timer = true;
            offState.T_MODE     = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            offState.TripFormat = "Trip {0:F03}";
            offState.BO         = true;
            offState.M_TIME     = 2100.0f;
            offState.Property.last_state = false;
            // Saved before the zero-delay check below, so the last_state change made after this
            // line is not in the registry copy.
            offState.Save2Reg(DEVICE + @"\Main", 1);

            if (timers[0] == 0)
                offState.Property.last_state = true;
            // The off-delay state is written even when the delay is zero; its M_TIME then becomes
            // 0.
            CreateOffDelayState(timers[0]);
        }

        /// <summary>
        /// Writes state 2 as a down-counting off-delay with BO still set; it is the last state of
        /// the on-time layout.
        /// </summary>
        private void CreateOffDelayState(float offDelayTimers) {
            MachineState OffDelayState = new MachineState(MachineState.STATE_TYPE.OFF_DELAY);
            OffDelayState.Property.start_trip_timer = true;
            OffDelayState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
            OffDelayState.TripFormat = "OffD {0:F03}";
            OffDelayState.BO = true;

            // AppTimers holds the delay scaled by 1,000,000 against M_TIME, rounded to three
            // decimals: 1500000 gives 1.5, and 1234567 gives 1.235.
            double temp = Math.Round(Convert.ToDouble(offDelayTimers) / 1000000.0, 3);
            OffDelayState.M_TIME = (float)temp;
            OffDelayState.Property.last_state = true;
            OffDelayState.Save2Reg(DEVICE + @"\Main", 2);
        }

        /// <summary>
        /// Writes the off-time layout: state 1 is ON with BO set and trips ignored; state 2 is OFF
        /// with BO released and an up-counting trip timer.
        /// SessionMessage(MainOffTimeStopGeneratorStartTime) forces state 2 to start the timed
        /// part.
        /// </summary>
        private void SetOffTimeState() {
            uint state = 1; // ON state
            MachineState onState = new MachineState(MachineState.STATE_TYPE.ON);
            //state 1
            onState.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            onState.Property.start_trip_timer = false;
            onState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            onState.TripFormat = "------";
            onState.BO = true;
            onState.M_TIME = -1.0f;
            onState.Property.last_state = false;
            // The post-increment saves this state in slot 1 and leaves state at 2 for the OFF
            // state.
            onState.Save2Reg(DEVICE + @"\Main", state++);
            
            // construct OFF State
            //state 2
            MachineState offState = new MachineState(MachineState.STATE_TYPE.OFF);
            offState.ON_TRIP = MachineState.TRIP_TYPE.TRIP;
            offState.Property.start_trip_timer = true;
            offState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            offState.TripFormat = "Trip {0:F03}";
            offState.BO = false;
            offState.M_TIME = 2100.0f;
            offState.Property.last_state = true;
            offState.Save2Reg(DEVICE + @"\Main", state);
        }

        /// <summary>
        /// Writes the single-state idle layout: ON with BO set, trips ignored, no timer and no time
        /// limit (-1), marked as the last state.
        /// </summary>
        private void SetOffState() {
            uint state = 1; // ON State
            MachineState onState = new MachineState(MachineState.STATE_TYPE.ON);
            // construct ON State
            onState.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            onState.Property.start_trip_timer = false;
            onState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            onState.TripFormat = "------";
            onState.BO = true;
            onState.M_TIME = -1.0f;
            onState.Property.last_state = true;
            onState.Save2Reg(DEVICE + @"\Main", state);
        }

        /// <summary>
        /// Starts a fresh on-time hold result: a new recording, zero trips, and either a new log
        /// with its columns (isInit) or no log. It then snapshots config and settings and writes
        /// the four-state layout.
        /// </summary>
        private void InitOnTimeHold(bool isInit) {
            ResultRecording = new SuperSverker.logic.Report.Recording();
            HoldTripCounter = 0;
            if(isInit) {
                tripResult = new TripResult(true, currentState);
                InitLogOnTimeHold();
            }
            else
                tripResult = null;

            // The machine config is needed first, since settingsSave throws when the recording has
            // none.
            Utilities.SaveMachineConfig(ResultRecording);
            settingsSave(ResultRecording);
            // The rebuilt log is current now, so StartTestSession can keep appending until
            // something marks it stale again.
            OnTimeHoldDataDirty = false;

            // The layout goes to the registry last; StartTestSession loads it into SM right after
            // calling this method.
            SetOnTimeHold();
        }

        /// <summary>
        /// Writes the four-state on-time hold layout: 1 ON with trip and optional max time, 2 IDMT
        /// off-delay, 3 ON with BO off, 4 ON with BO off as last state. StateMachineStateChange
        /// forces state 3 after state 2, and StartTestSession starts SM at state 3.
        /// </summary>
        private void SetOnTimeHold() {
            float[] timers = new float[2];
            uint hKey = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(hKey, "AppTimers", timers);
            RegBinaryAccess.RegCloseKey(hKey);

            // CreateSubKey opens the key and creates it if it is missing, so a missing flag reads
            // as the default 0, which leaves the max timer off.
            RegistryKey settings = Registry.LocalMachine.CreateSubKey(DEVICE);
            var iOnTimeHoldMaxTimerEnabled = (int)settings.GetValue("OnTimeHoldMaxTimerEnabled", 0);
            settings.Close();

            uint state = 1; // ON state
            double temp = timers[1];
            // The second AppTimers value is the optional maximum ON time, scaled the same way as
            // the off-delay: 2000000 gives 2.0.
            temp = Math.Round(Convert.ToDouble(timers[1]) / 1000000.0, 3);
            //state 1 
            MachineState onState = new MachineState(MachineState.STATE_TYPE.ON);
            onState.ON_TRIP = MachineState.TRIP_TYPE.TRIP; //Next state
            onState.Property.start_trip_timer = true;
            onState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            onState.TripFormat = "Trip {0:F03}";
            onState.BO = true;
            // Only the stored flag 1 applies the max time; any other value keeps the 2100 limit
            // used by the other modes.
            if (iOnTimeHoldMaxTimerEnabled == 1) {
                onState.M_TIME = (float)(temp);
            } else {
                onState.M_TIME = 2100.0f;
            }
            onState.Property.last_state = false;
            onState.Save2Reg(DEVICE + @"\Main", state++);
            //state 2 (OD)
            temp = timers[0];
            // The off-delay here uses the IDMT state type; StateMachineStateChange checks this
            // type when state 2 is entered.
            MachineState OffDelayState = new MachineState(MachineState.STATE_TYPE.OFF_DELAY_IDMT);
            OffDelayState.Property.start_trip_timer = true;
            OffDelayState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
            OffDelayState.TripFormat = "OffD {0:F03}";
            OffDelayState.BO = true;
            temp = Math.Round(Convert.ToDouble(timers[0]) / 1000000.0, 3);
            OffDelayState.M_TIME = (float)temp;
            OffDelayState.Property.last_state = false;
            OffDelayState.Save2Reg(DEVICE + @"\Main", state++);
            //state 3 (ON)
            MachineState onState2ndConfig = new MachineState(MachineState.STATE_TYPE.ON);
            onState2ndConfig.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            onState2ndConfig.Property.start_trip_timer = false;
            onState2ndConfig.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            onState2ndConfig.TripFormat = "Trip {0:F03}";
            onState2ndConfig.BO = false;
            onState2ndConfig.M_TIME = -1.0f;
            onState2ndConfig.Property.last_state = false;
            onState2ndConfig.Save2Reg(DEVICE + @"\Main", state++);
            
            // construct OFF State
            //state 4
            MachineState offState = new MachineState(MachineState.STATE_TYPE.ON);

            // State 4 ignores trips, releases BO and ends the layout; StateMachineStateChange
            // skips its panel update once any trip has been counted.
            offState.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            offState.Property.start_trip_timer = false;
            offState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            offState.TripFormat = "-----";
            offState.BO = false;
            offState.M_TIME = -1.0f;
            offState.Property.last_state = true;

            offState.Save2Reg(DEVICE + @"\Main", state++);
        }

        /// <summary>
        /// Writes the three-state hold layout. State 1 waits with BO set and ignores trips. State 2
        /// arms the trip with a 2100 limit. State 3 holds after a trip with trips ignored. Each
        /// TripFormat carries a "#" that the hold handlers replace with the button count.
        /// </summary>
        private void SetHoldMachineStates() {
            uint state = 1; // ON State
            MachineState offState = new MachineState(MachineState.STATE_TYPE.ON);
            // ignore first stage.
            offState.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            offState.Property.start_trip_timer = false;
            offState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            offState.TripFormat = "HOLD #";
            offState.BO = true;
            offState.M_TIME = -1.0f;
            offState.Property.last_state = false;
            offState.Save2Reg(DEVICE + @"\Main", state++); // ON State

            // The same object variable is reused; each new MachineState is a fresh object saved
            // into the next slot.
            offState = new MachineState(MachineState.STATE_TYPE.ON);
            offState.ON_TRIP = MachineState.TRIP_TYPE.TRIP;
            offState.Property.start_trip_timer = false;
            offState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            offState.TripFormat = "TRIP HOLD #";
            offState.BO = true;
            offState.M_TIME = 2100.0f;
            offState.Property.last_state = false;
            offState.Save2Reg(DEVICE + @"\Main", state++); // ON state/Trip State

            offState = new MachineState(MachineState.STATE_TYPE.ON);
            //Ignore to make sure the ON State sets bo
            offState.ON_TRIP = MachineState.TRIP_TYPE.IGNORE; // "Trip" state
            // Unlike states 1 and 2, the last hold state starts the trip timer.
            offState.Property.start_trip_timer = true;
            offState.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            offState.TripFormat = "TRIP HOLD #"; // "Trip" manually +trip count
            offState.BO = true;
            offState.M_TIME = -1.0f;
            offState.Property.last_state = true;
            offState.Save2Reg(DEVICE + @"\Main", state++); // ON State
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Every GUI update of this session goes out through this delegate, so it must be set
        /// before any test or load call posts a message.
        /// </summary>
        public override Action<MessageToGui> MessageToGuiAction { get; set; }

        public override event TripPanelUpdateEventHandler TripPanelUpdateHandler;

        public override event EventHandler SystemErrorEventHandler;

        public override string SESSION_NAME {
            get { return applicationName; }
            set { applicationName = value; }
        }

        #endregion

        #region Inherited Methods
        /// <summary>
        /// Exits SM and reports success unconditionally.
        /// </summary>
        public override bool CloseTestSession() {
            SM.Exit();
            return true;
        }

        /// <summary>
        /// Loads the default values into worksheet 1, the manual worksheet the other worksheets are
        /// copied from.
        /// </summary>
        public override void LoadDefaultGeneratorSettings() {
            dataBase.LoadDefaultWorksheet(1);
        }

        /// <summary>
        /// Starts a test in the current mode. It prepares the recording and log, snapshots
        /// settings, loads the registry layout into SM, copies or zeroes worksheets, optionally
        /// turns on BI event logging and constant-cycle mode, and starts SM. The return value is
        /// always true.
        /// </summary>
        public override bool StartTestSession(string generatorView, string actionType) {
            DisplayErrorWarningMsgs = true;
            testIsRunning = true;
            bool AdvancedModeOn = false;
            // Cleared so StateMachineDone treats the end as automatic unless StopTestSession or
            // HoldRestored sets it again.
            manualStop = false;
            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val(@"SOFTWARE\Sverker900");
            // Expert mode decides further down whether BI events are logged in on-time and
            // off-time runs.
            if(settings.EXPERT_MODE_ON_OFF == (uint)Report.MachineConfig.EXPERTMODE.ON)
                AdvancedModeOn = true;

            // Modes other than on-time hold always get a fresh recording.
            if(!(currentState == HMISettings.MODE_ONTIME_HOLD))
                ResultRecording = new SuperSverker.logic.Report.Recording();
            else {
                // On-time hold keeps appending to the same log across starts, unless there is no
                // recording, the data is stale or no trip has been counted; in those cases it
                // starts over.
                if(ResultRecording == null || OnTimeHoldDataDirty || HoldTripCounter == 0)
                    InitOnTimeHold(true);
                else
                    SetOnTimeHold();
                OnTimeHoldDataDirty = false;
            }
            // Config and settings are snapshotted before the LoadFromReg below, so settingsSave
            // sees the SM states as they were loaded before this start.
            if(currentState == HMISettings.MODE_HOLD || currentState == HMISettings.MODE_OFFTIME || currentState == HMISettings.MODE_ONTIME) {
                Utilities.SaveMachineConfig(ResultRecording);
                settingsSave(ResultRecording);
            }
            // Hold starts a new log, on-time hold keeps its log, and the other modes drop theirs;
            // on/off-time logs are rebuilt from events when the run ends.
            if(currentState == HMISettings.MODE_HOLD)
                tripResult = new TripResult(true, currentState);
            else if(currentState != HMISettings.MODE_ONTIME_HOLD)
                tripResult = null;

            // Marks results as saveable even before a trip; StopTestSession and HoldRestored clear
            // it again for hold modes that end without rows.
            testExecuted = true;

            // The hold log columns are defined from the new tripResult before any trip row can
            // arrive, and both counters restart from zero.
            if(currentState == HMISettings.MODE_HOLD) {
                InitLog();
                HoldTripCounter = 0;
                HoldButtonpressedCounter = 0;
            }
            // Loads whichever layout SetMachineState or InitOnTimeHold last wrote to the registry.
            SM.LoadFromReg(DEVICE + @"\Main");

            // Hold copies the manual worksheet into worksheets 2 and 3 so the trip states output
            // the same values.
            if(currentState == HMISettings.MODE_HOLD) {
                for(uint i = 2; i <= 3; i++)
                    dataBase.CopyWorksheet(1, i, true, 7);
            }
            else if(currentState == HMISettings.MODE_ONTIME) {
                dataBase.CopyWorksheet(1, WorksheetIndex.FAULT_INDEX, true, 7); //now we copy the worksheet of manual contol.
                dataBase.SetRmsValuesToZero(WorksheetIndex.RAMPING_INDEX); /* During a value change in manual control the values may be chnged in ramping index
                                                                            * and are released from fmea when done, so the we nullify the ramping values.*/
            }
            else if(currentState == HMISettings.MODE_ONTIME_HOLD) {
                // Same preparation as on-time: copy the manual values to the fault worksheet and
                // zero the ramping worksheet.
                dataBase.CopyWorksheet(1, 2, true, 7);
                dataBase.SetRmsValuesToZero(3);
            }
            else if(currentState == HMISettings.MODE_OFFTIME) {
                // Off-time zeroes both worksheets 2 and 3, so only worksheet 1 carries values.
                dataBase.SetRmsValuesToZero(2);
                dataBase.SetRmsValuesToZero(3);
            }
            // Worksheet 1 is made current again after the copies.
            dataBase.SetCurrentWorksheet(1);

            // BI event logging is switched on only in expert mode and only for on-time or off-time
            // actions; StateMachineDone switches it off again.
            if(AdvancedModeOn) {
                if((actionType == HMISettings.MODE_ONTIME) || (actionType == HMISettings.MODE_OFFTIME)) {
                    EnableBIEventLogging(true);
                }
            }

            //set CC mode
            if(settings.CCModeEnabledDisabled == (uint)SYSTEM_SETTINGS.CONSTANT_CYCLE_AVAILABILITY.AVAILABLE
                && settings.CCModeOnOff == (uint)SYSTEM_SETTINGS.CONSTANT_CYCLE_ONOFF.ON) {
                // Constant-cycle mode is set on all active generators only when it is both
                // available and switched on in the system settings.
                List<GeneratorBase> genList = DeviceDatabase.Instance.GetActiveGenerators();
                CanOpenManager.Instance.SetCCMode(genList, true);
            }

            // On-time hold starts at state 3 of its four-state layout; every other mode starts at
            // state 1.
            if(currentState == HMISettings.MODE_ONTIME_HOLD)
                SM.Start(3); //iidmt
            else
                SM.Start(1);

            return true;
        }
        /// <summary>
        /// Turns BI event logging on or off through the BI settings key, and tells SM so its event
        /// container records events.
        /// </summary>
        public override void EnableBIEventLogging(bool enabled) {
            string reg_path = DEVICE + @"\BiSettings";
            BIEventHndl.EnabelBIEventLogging(enabled, reg_path);
            SM.BI_EVENT_ENABLED = enabled;
        }
        /// <summary>
        /// Starts the timed part of an off-time test by jumping straight to the OFF state.
        /// </summary>
        public override void SessionMessage(MainOffTimeStopGeneratorStartTime message) {
            SM.ForceState(2); // the second state 'OFF'
        }
        /// <summary>
        /// Moves SM by GUI request: -1 advances to the next state, any other number clears that
        /// state's trip source and forces it. The hold counters are then adjusted for hold-button
        /// presses.
        /// </summary>
        public override void SessionMessage(SetStateMessage message) {
            // Clearing trip_source before forcing matters because StateMachineStateChange rejects
            // changes while state 1 still has a trip source in non-hold modes.
            if (message.state == -1)
                SM.SetNextState();
            else {
                SM.States[message.state].Property.trip_source = 0;
                SM.ForceState(message.state);
            }
            // Going back to state 1 clamps the press count to the trip count: with 3 presses and 2
            // trips the count drops to 2.
            if (message.state == 1) {
                if (HoldButtonpressedCounter > HoldTripCounter) {
                    HoldButtonpressedCounter = HoldTripCounter;
                }
            }
            else if(message.state == 2) {
                // Entering state 2 counts a press only when presses equal trips, so repeated
                // presses before a trip count once: 2 trips and 2 presses give 3, and a further
                // press still gives 3.
                if(HoldButtonpressedCounter == HoldTripCounter)
                    ++HoldButtonpressedCounter;
            }

        }
        /// <summary>
        /// Same state move as SetStateMessage, without touching the hold counters.
        /// </summary>
        public override void SessionMessage(SetArmedStateFromActiveStateMessage message) {
            if (message.state == -1)
                SM.SetNextState();
            else {
                SM.States[message.state].Property.trip_source = 0;
		        SM.ForceState(message.state);
            }
        }
        /// <summary>
        /// Same state move as SetStateMessage, without touching the hold counters.
        /// </summary>
        public override void SessionMessage(SetActiveStateFromArmedStateMessage message) {
            if (message.state == -1)
                SM.SetNextState();
            else {
                SM.States[message.state].Property.trip_source = 0;
		        SM.ForceState(message.state);
            }
        }

        /// <summary>
        /// Shows a reloaded hold result as if the test had just stopped. It builds the same stop
        /// message and panel text as StopTestSession without stopping SM or taking a stop time.
        /// </summary>
        private void HoldRestored() {
            manualStop = true;
            TripPanelUpdateEventArgs tripEventArgs = new TripPanelUpdateEventArgs();
            // With at least one counted trip in a hold mode the panel reads "HOLD n" or "ON+TIME
            // n", for example "HOLD 4"; otherwise "STOPPED".
            if(HoldTripCounter > 0 && (currentState == HMISettings.MODE_HOLD || currentState == HMISettings.MODE_ONTIME_HOLD))
                tripEventArgs.trip_panel_text = (currentState == HMISettings.MODE_HOLD? "HOLD ":"ON+TIME ") + Convert.ToString(HoldTripCounter);
            else
                tripEventArgs.trip_panel_text = "STOPPED";
            tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            SessionStopped message = new SessionStopped();
            message.TPe = tripEventArgs;
            message.genResult = null;

            // Hold modes send the trip log along if it has rows. Without rows, a blank recording
            // with current settings replaces the result and testExecuted is cleared, so an empty
            // run is not saved as a result.
            if(currentState == HMISettings.MODE_HOLD || currentState == HMISettings.MODE_ONTIME_HOLD) {
                if(tripResult != null && tripResult.tripLog != null && tripResult.tripLog.Count > 0)
                    message.genResult = tripResult.tripLog;
                else {
                    ResultRecording = new SuperSverker.logic.Report.Recording();
                    Utilities.SaveMachineConfig(ResultRecording);
                    settingsSave(ResultRecording);
                    testExecuted = false;
                }
            }

            MessageToGuiAction(message);
            MessageToGuiAction(new TripPanelUpdate(tripEventArgs));

        }

        /// <summary>
        /// Stops SM, records the stop tick for StateMachineDone and sends a stop message and a
        /// panel update to the GUI. The hold and on-time hold handling matches HoldRestored.
        /// </summary>
        public override bool StopTestSession() {
            // SM is stopped before manualStop is set and the tick is taken; StateMachineDone uses
            // both to time the STOP event.
            SM.Stop(0);
            manualStop = true;
            StopTickCounter = System.Environment.TickCount;       
            TripPanelUpdateEventArgs tripEventArgs = new TripPanelUpdateEventArgs();
            if(HoldTripCounter > 0 && (currentState == HMISettings.MODE_HOLD || currentState == HMISettings.MODE_ONTIME_HOLD))
                tripEventArgs.trip_panel_text = (currentState == HMISettings.MODE_HOLD? "HOLD ":"ON+TIME ") + Convert.ToString(HoldTripCounter);
            else
                tripEventArgs.trip_panel_text = "STOPPED";
            tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            SessionStopped message = new SessionStopped();            
            message.TPe = tripEventArgs;
            message.genResult = null;

            if(currentState == HMISettings.MODE_HOLD || currentState == HMISettings.MODE_ONTIME_HOLD) {
                if(tripResult != null && tripResult.tripLog != null && tripResult.tripLog.Count > 0)
                    message.genResult = tripResult.tripLog;
                else {
                    ResultRecording = new SuperSverker.logic.Report.Recording();
                    Utilities.SaveMachineConfig(ResultRecording);
                    settingsSave(ResultRecording);
                    testExecuted = false;
                }                
            }

            // On-time and off-time runs with no counted trip show "STOPPED" and the elapsed
            // seconds from TripTimePanel with two decimals, as a non-blinking trip display.
            if((HoldTripCounter == 0 && currentState == HMISettings.MODE_OFFTIME) || (HoldTripCounter == 0 && currentState == HMISettings.MODE_ONTIME)) {
                tripEventArgs.trip_panel_text = "STOPPED"+ "\n" + "{0:F02} s";
                tripEventArgs.timer_value = TripTimePanel.timer_value;
                tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
            }

            MessageToGuiAction(message);
            MessageToGuiAction(new TripPanelUpdate(tripEventArgs));
            return true;
        }

        /// <summary>
        /// Always reads from worksheet 1, the manual values, whatever worksheet was current before.
        /// </summary>
        public override void ReadGeneratorValues(string generatorView, object generatorValues) {
            dataBase.SetCurrentWorksheet(1);
            dataBase.ReadGeneratorValues(generatorView, generatorValues);
        }

        /// <summary>
        /// Logs a timeout as a BI event for the on/off-time reports. Off-time stores a STOP event
        /// timed from the last state change: 250 ticks give 250000. On-time stores a TIMEOUT event
        /// with the state's pdo_time scaled by 1,000,000: 1.5 gives 1500000.
        /// </summary>
        public override void StateMachine_StateTimeout(int state, uint biStatus) {
            if(currentState == HMISettings.MODE_OFFTIME) {

                int tick = System.Environment.TickCount;
                // Both ticks come from Environment.TickCount, so the difference is milliseconds;
                // multiplying by 1000 gives the scale the event container stores.
                uint tickDiff = Convert.ToUInt32(tick - StateChangeTickCounter);
                SM.EventContainer.StoreEvent(state, 0, tickDiff * 1000, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.STOP);
            }
            else if(currentState == HMISettings.MODE_ONTIME) {
                uint timeout = Convert.ToUInt32(SM.States[state].Property.pdo_time *1000000);
                SM.EventContainer.StoreEvent(state, 0, timeout, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT);
            }
        }

        /// <summary>
        /// Ends a run. BI logging is switched off and testIsRunning cleared. On-time or off-time
        /// runs with events are turned into event records and a state-labelled trip log. An on-time
        /// trip found in state 2 is redisplayed. A GenerationEnd message always goes to the GUI.
        /// </summary>
        public override void StateMachineDone(int state_nr, uint biStatus) {
            DONE = false;            
            bool evLogEnabled = SM.BI_EVENT_ENABLED;
            // The logging flag is read before being switched off, so the event check below still
            // knows whether events were being recorded.
            EnableBIEventLogging(false);
            testIsRunning = false;
            GenerationEnd message = new GenerationEnd();
            if((currentState == HMISettings.MODE_ONTIME || currentState == HMISettings.MODE_OFFTIME)) {
                if(tripResult != null && tripResult.tripLog != null)
                    DONE = true;
                // Event results are built only when logging was on and at least one event was
                // stored.
                if((evLogEnabled) && SM.EventContainer.CONTAINS_EVENT) {
                    // A manual stop adds a closing STOP event timed from the last state change to
                    // the stop tick, and starts a new version 2 recording for the event result,
                    // marked as executed.
                    if(manualStop) {
                        uint tickDiff = Convert.ToUInt32(StopTickCounter - StateChangeTickCounter);
                        SM.EventContainer.StoreEvent(state_nr, 0, tickDiff * 1000, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.STOP);
                        //New recording with new logging                        
                        ResultRecording = new SuperSverker.logic.Report.Recording();
                        ResultRecording.Version = 2;
                        Utilities.SaveMachineConfig(ResultRecording);
                        settingsSave(ResultRecording);
                        testExecuted = true;
                    }
                    else if(currentState == HMISettings.MODE_ONTIME && (SM.States[state_nr].Property.pdo_time > 0) && !SM.EventContainer.StateContainsTrip(state_nr)) {
                            // An on-time run that ended by itself in a state with a positive time
                            // limit and no trip gets a TIMEOUT event for the full limit, pdo_time
                            // scaled by 1,000,000.
                            SM.EventContainer.StoreEvent(state_nr, 0, Convert.ToUInt32(SM.States[state_nr].Property.pdo_time * 1000 * 1000), biStatus, BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT);                       
                    }
                    // The event list is filtered before it is turned into records;
                    // CreateResults_ON_OFF_TIME then replaces tripResult with a log built from the
                    // recording.
                    SM.FilterEventList();
                    resultSave_ON_OFF_TIME_(ResultRecording);
                    CreateResults_ON_OFF_TIME(ResultRecording, currentState == HMISettings.MODE_ONTIME);                    
                    if((tripResult != null) && (tripResult.tripLog != null))
                        message.genResult = tripResult.tripLog;
                }
                // An on-time run ending in state 2 redisplays the first result record's trip when
                // it has a tripping BI and a positive time.
                if(currentState == HMISettings.MODE_ONTIME && state_nr == 2) {
                    if(ResultRecording.HasResult && ResultRecording.Result.Records.Count > 0 && (!ResultRecording.Result.Records[0].TrippingBi.IsNullOrEmpty())) {
                        if(ResultRecording.Result.Records[0].Time > 0 && ResultRecording.Result.Records[0].Time.HasValue) {
                            //add trip info to panel
                            string tripText = "------";

                            TripPanelUpdateEventArgs tripEventArgs = new TripPanelUpdateEventArgs();
                            tripText = "TRIP[" + ResultRecording.Result.Records[0].TrippingBi + "] ";
                            tripEventArgs.trip_panel_text = tripText + "{0:F03} s";
                            // Record times are stored in thousandths of the panel's seconds: 1234
                            // gives 1.234 s.
                            tripEventArgs.timer_value = (float)Math.Round(Convert.ToDouble(ResultRecording.Result.Records[0].Time) / 1000, 3);
                            tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
                            MessageToGuiAction.Invoke(new TripPanelUpdate(tripEventArgs));
                        }
                    }
                }
            }
            // Carries the new trip log only when events were processed above; otherwise genResult
            // stays unset.
            MessageToGuiAction(message);
            
        }

        /// <summary>
        /// Picks the hold panel text for a state change. State 1 goes to handleHold_1, state 3 to
        /// handleHold_2, state 2 to handleHold_3, and any other state to handleHold_4.
        /// </summary>
        private void handleHold(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            switch(state_nr) {
                case 1 :
                    handleHold_1(TPe, state_nr, old_state);
                    break;
                case 3 :
                    handleHold_2(TPe, state_nr, old_state);
                    break;
                case 2 :
                    handleHold_3(TPe, state_nr, old_state);
                    break;
                default :
                    handleHold_4(TPe, state_nr, old_state);
                    break;
            }
        }
        /// <summary>
        /// Back in the waiting state: once the button has been pressed, the previous state's format
        /// up to "#" is shown with the press count, so "TRIP HOLD #" and 2 presses show "TRIP HOLD
        /// 2"; otherwise "------". The timer stays off.
        /// </summary>
        private void handleHold_1(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            if(HoldButtonpressedCounter > 0) {
                if(SM.States[old_state].TripFormat.Contains("#")) {
                    string holdText = SM.States[old_state].TripFormat.Substring(0, SM.States[old_state].TripFormat.IndexOf("#")) + Convert.ToString(HoldButtonpressedCounter);
                    TPe.trip_panel_text = holdText;
                }
                else {
                    TPe.trip_panel_text = "------";
                }
            }
            else {
                TPe.trip_panel_text = "------";
            }
            TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
        }
        /// <summary>
        /// Shows the previous state's format with its "#" replaced by the press count, or the
        /// format as it stands when it has no "#"; the timer stays off.
        /// </summary>
        private void handleHold_2(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            TPe.trip_panel_text = SM.States[old_state].TripFormat;
            if(SM.States[old_state].TripFormat.Contains("#")) {
                string holdText = SM.States[old_state].TripFormat.Substring(0, SM.States[old_state].TripFormat.IndexOf("#")) + Convert.ToString(HoldButtonpressedCounter);
                TPe.trip_panel_text = holdText;
            }
            else {
                TPe.trip_panel_text = SM.States[old_state].TripFormat;
            }
            TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
        
        }
        /// <summary>
        /// Same text rule as handleHold_2, but only when old_state is a valid index; otherwise the
        /// change is only traced and the panel arguments stay unset.
        /// </summary>
        private void handleHold_3(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            if(old_state < SM.States.Count()) {
                if(SM.States[old_state].TripFormat.Contains("#"))
                    handleHold_31(TPe, state_nr, old_state);
                else
                    handleHold_32(TPe, state_nr, old_state);
                handleHold_33(TPe, state_nr, old_state);
            }
            else {
                System.Diagnostics.Trace.WriteLine("old_state >= SM.States.Count()");
            }
        }
        /// <summary>
        /// Cuts the format at the first "#" and appends the press count: "HOLD #" with 1 press
        /// gives "HOLD 1".
        /// </summary>
        private void handleHold_31(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            string holdText = SM.States[old_state].TripFormat.Substring(0, SM.States[old_state].TripFormat.IndexOf("#")) + Convert.ToString(HoldButtonpressedCounter);
            TPe.trip_panel_text = holdText;
        }
        private void handleHold_32(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            TPe.trip_panel_text = SM.States[old_state].TripFormat;
        }
        private void handleHold_33(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
        }
        /// <summary>
        /// Builds the text from the new state's format with the press count when the old state's
        /// format has a "#". The timer value and display mode are taken from the new state.
        /// </summary>
        private void handleHold_4(TripPanelUpdateEventArgs TPe, int state_nr, int old_state) {
            if(SM.States[old_state].TripFormat.Contains("#")) {
                string holdText = SM.States[state_nr].TripFormat.Substring(0, SM.States[state_nr].TripFormat.IndexOf("#")) + Convert.ToString(HoldButtonpressedCounter);
                TPe.trip_panel_text = holdText;
            }
            else {
                TPe.trip_panel_text = SM.States[state_nr].TripFormat;
            }
            TPe.timer_value = SM.States[state_nr].Property.pdo_time;
            TPe.run_timer_mode = SM.States[state_nr].Property.trip_display_mode;
        
        }
        /// <summary>
        /// Defines the on-time hold log columns: amplitude, phase and frequency for each non-supply
        /// generator (active or not), then BI and Time, then residual voltage and phase when 3Uo is
        /// shown. AddValuesToMainOnTimeHoldLog must store values in exactly this order.
        /// </summary>
        public void InitLogOnTimeHold() {
            List<GeneratorBase> gen = dataBase.GetActiveGenerators();
            // Columns are defined for inactive generators too; the row writer fills their three
            // cells with -1.
            foreach (GeneratorBase generator in currentlyActiveDevices) {
                if (generator.IS_SUPPLY)
                    continue;

                uint oldWorksheetNumber = generator.currentWSNumber;
                // For an active generator the method switches to worksheet 1, reads it and
                // switches back to the worksheet number it had before.
                if (generator.ACTIVE) {
                    generator.setCurrentWorksheet(false, 1, false);
                    generator.getWorksheet();
                    generator.setCurrentWorksheet(false, oldWorksheetNumber, false);
                }
                bool addToTripLog = true;

                string genDisplayName = Utilities.GetGenDisplayName(generator.NAME);
                // Generators in CCAC or CCDC mode are labelled by the first character of their
                // display name only. CCDO and CDO generators get no columns; the row writer skips
                // the same modes.
                if(generator.MODE != GeneratorModeEnum.CTRIGN) {
                    if((generator.MODE == GeneratorModeEnum.CCAC) || (generator.MODE == GeneratorModeEnum.CCDC))
                        genDisplayName = genDisplayName.Substring(0,1);
                    else if((generator.MODE == GeneratorModeEnum.CCDO) 
                        || (generator.MODE == GeneratorModeEnum.CDO))
                            addToTripLog = false;
                }
                
                // VG devices get a voltage column and the rest a current column, named by the
                // display name.
                if(addToTripLog) {
                    if(generator.DEVICE_TYPE == (long)DeviceTypeEnum.VG)
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, genDisplayName);
                    else
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, genDisplayName); 
                    // Phase and frequency columns are added for every logged generator, which
                    // keeps three cells per generator as the row writer expects, even for DC
                    // values.
                    bool multiPhase = true;
                    if(multiPhase) {
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, genDisplayName);
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Frequency, genDisplayName);
                    }
                }
            }
            // This method is called from InitOnTimeHold, which runs in on-time hold mode, so BI
            // and Time follow the generator columns there.
            if(currentState == HMISettings.MODE_ONTIME_HOLD) {
                tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, "BI");
                tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, "Time");
            }

            //handle res volt addition
            SYSTEM_SETTINGS user_settings = new SYSTEM_SETTINGS();
            user_settings.Reg2val(@"SOFTWARE\Sverker900");
            // The 3Uo setting is read from the registry each time the log is built; if it is on,
            // Show3Uo stays true for the row writers.
            if(user_settings.Show3UoOnOff == (uint)SYSTEM_SETTINGS.SHOW3UO_ON_OFF.ON) {
                Show3Uo = true;

                // Residual voltage is computed from worksheet 1; the columns are added only when a
                // value is available.
                ResidualVoltage calcGen = new ResidualVoltage(1, dataBase, applicationName);
                if(calcGen.IsAvailable) {
                    // The on-time hold log sets the log's own Show3Uo flag to false while still
                    // defining the voltage and phase columns; InitLog sets it to true.
                    tripResult.tripLog.Show3Uo = false;
                    string genDisplayName = Utilities.GetGenDisplayName(calcGen.Name);
                    tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, genDisplayName);
                    tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, genDisplayName);
                }
            }
        }

        /// <summary>
        /// Defines the hold log columns: for each active non-supply generator an amplitude column,
        /// and phase and frequency columns when worksheet 1 has a frequency above 0. A BI column
        /// follows, then residual voltage columns when 3Uo is on. AddValuesToMainHoldLog writes
        /// rows in this order.
        /// </summary>
        public void InitLog() {
            List<GeneratorBase> gen = dataBase.GetActiveGenerators();
            foreach (GeneratorBase generator in currentlyActiveDevices) {
                // Inactive and supply generators get no columns here, and the hold row writer
                // skips the same generators.
                if ((!generator.ACTIVE) || generator.IS_SUPPLY)
                    continue;
                uint oldWorksheetNumber = generator.currentWSNumber;
                generator.setCurrentWorksheet(false, 1, false);
                WorkSheet generatorWorksheet = generator.getWorksheet();
                // Worksheet 1 decides the phase and frequency columns here; a DC setting with
                // frequency 0 gives only the amplitude column. The row writer decides the same
                // from the worksheet it reads.
                bool multiPhase = generatorWorksheet.WsData.frequency > 0 ? true : false;
                generator.setCurrentWorksheet(false, oldWorksheetNumber, false);
                bool addToTripLog = true;
                
                string genDisplayName = Utilities.GetGenDisplayName(generator.NAME);
                // Same mode rules as the on-time hold log: CCAC and CCDC use a one-character
                // label, and CCDO and CDO are left out.
                if(generator.MODE != GeneratorModeEnum.CTRIGN) {
                    if((generator.MODE == GeneratorModeEnum.CCAC) || (generator.MODE == GeneratorModeEnum.CCDC))
                        genDisplayName = genDisplayName.Substring(0,1);                    
                    else if((generator.MODE == GeneratorModeEnum.CCDO) 
                        || (generator.MODE == GeneratorModeEnum.CDO))
                            addToTripLog = false;
                }
                
                if(addToTripLog) {
                    if(generator.DEVICE_TYPE == (long)DeviceTypeEnum.VG)
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, genDisplayName);
                    else
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, genDisplayName); 
                    if(multiPhase) {
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, genDisplayName);
                        tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Frequency, genDisplayName);
                    }
                }
                
                }
            // Hold logs get a BI column only; Time is added just for on-time hold.
            if(currentState == HMISettings.MODE_HOLD) {
                tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, "BI");
            }
            if(currentState == HMISettings.MODE_ONTIME_HOLD) {
                tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, "BI");
                tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, "Time");
            }

            //handle res volt addition
            SYSTEM_SETTINGS user_settings = new SYSTEM_SETTINGS();
            user_settings.Reg2val(@"SOFTWARE\Sverker900");
            if(user_settings.Show3UoOnOff == (uint)SYSTEM_SETTINGS.SHOW3UO_ON_OFF.ON) {
                Show3Uo = true;
                
                ResidualVoltage calcGen = new ResidualVoltage(1, dataBase, applicationName);
                // The residual voltage adds a voltage column and a phase column, and the log's
                // Show3Uo flag is set.
                if(calcGen.IsAvailable) {
                    tripResult.tripLog.Show3Uo = true;
                    string genDisplayName = Utilities.GetGenDisplayName(calcGen.Name);
                    tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, genDisplayName);
                    tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, genDisplayName);
                }
            }
        }

        /// <summary>
        /// Replaces tripResult with a log built from the recording's results and events, with
        /// pre-fault rows, times and cycles and without row numbers. The state labels use OD for
        /// on-time and OFF for off-time.
        /// </summary>
        private void CreateResults_ON_OFF_TIME (SuperSverker.logic.Report.Recording rec, bool isOnPlusTime){
            bool addPreFault = true;
            bool dontDisplayRowNumber = true;
            bool displayTime = true;
            bool displayBI = false;
            bool cycles = true;
            bool absoluteValues = false;
            bool displayMainRes = false;
            // Passing !dontDisplayRowNumber (false) picks the TripResult constructor that hides
            // row numbers and sets the state labels.
            tripResult = new TripResult(false, !dontDisplayRowNumber, isOnPlusTime, currentState);
            // Recording2Log is created only for its work of filling tripResult.tripLog through the
            // ref argument; the object itself is not kept.
            new SuperSverker.logic.Report.Recording2Log(rec, ref tripResult.tripLog, addPreFault, dontDisplayRowNumber, displayTime, displayBI, absoluteValues, cycles, displayMainRes);
        }
        /// <summary>
        /// Appends one hold trip row to the log and one Trip record to ResultRecording, from
        /// worksheet ws. Per generator it writes the amplitude (amp1 for AC, dc when frequency is
        /// 0), then angle and frequency for AC. The BI byte comes next, then the time when asked,
        /// then the residual voltage.
        /// </summary>
        private void AddValuesToMainHoldLog(string appId, uint ws, byte tripByte, bool containsTime, int time) {
            List<GeneratorBase> gen = dataBase.GetActiveGenerators();
            // The row is added before any StoreColumnData call, since the column index starts
            // again at 0 for the new row.
            tripResult.tripLog.AddRow();

            int col = 0;
            SuperSverker.logic.Report.ResultRecord tempRecord = new SuperSverker.logic.Report.ResultRecord();            

            // The skip rules match InitLog, so the column index lines up with the defined columns.
            foreach (GeneratorBase generator in currentlyActiveDevices) {
                bool addToTripLog = true;

                if ((!generator.ACTIVE) || generator.IS_SUPPLY)
                    continue;
                string genDisplayName = Utilities.GetGenDisplayName(generator.NAME);
                string genProcName = generator.NAME;
                // Here the CCAC/CCDC check is made unless the mode is CTRIG; the log initializers
                // compare with CTRIGN instead.
                if(generator.MODE != GeneratorModeEnum.CTRIG) {
                    if((generator.MODE == GeneratorModeEnum.CCAC) || (generator.MODE == GeneratorModeEnum.CCDC)){
                        genDisplayName = genDisplayName.Substring(0,1);
                        genProcName = genProcName.Substring(0,1);}
                    else if((generator.MODE == GeneratorModeEnum.CCDO) 
                        || (generator.MODE == GeneratorModeEnum.CDO))
                            addToTripLog = false;
                }
                // read all rms values                
                if(addToTripLog) {
                    // Each generator is switched to the trip worksheet to read it, and switched
                    // back to its previous worksheet afterwards.
                    uint workSheet_old = generator.currentWSNumber;
                    generator.setCurrentWorksheet(false, ws, false);
                    
                    WorkSheet generatorWorksheet = generator.getWorksheet();
                    int frequency = generatorWorksheet.WsData.frequency;
                    int angle = generatorWorksheet.WsData.angle;
                    // Worksheet values are stored in the log as raw integers and scaled by 1000
                    // for the report: amp1 230000 gives amplitude 230.0, frequency 50000 gives
                    // 50.0.
                    int val = frequency > 0 ? generatorWorksheet.WsData.amp1 : generatorWorksheet.WsData.dc;
                    tripResult.tripLog.StoreColumnData(col++, val);
                                        
                    SuperSverker.logic.Report.RptGenerator genValRec = new SuperSverker.logic.Report.RptGenerator();
                    genValRec.Name = genProcName;
                    genValRec.Amplitude = Convert.ToDouble(val)/1000;
                    if(frequency > 0){
                        tripResult.tripLog.StoreColumnData(col++, angle);
                        tripResult.tripLog.StoreColumnData(col++, frequency);   
                        genValRec.Frequency = Convert.ToDouble(frequency)/1000;
                        genValRec.Phase = Convert.ToDouble(angle)/1000;
                    }
                        
                    tempRecord.Generators.Add(genValRec);
                    tempRecord.Event = SuperSverker.logic.Report.ResultRecord.RecordEvent.Trip;
                    //reset ws
                    generator.setCurrentWorksheet(false, workSheet_old, false);
                }
            }
            // The trip byte goes into the BI column as a number, while the record stores the
            // readable BI string from MachineState.GetTripSourceString.
            int tripColVal = tripByte;
            {
                tripResult.tripLog.StoreColumnData(col++, tripColVal);
                tempRecord.TrippingBi = MachineState.GetTripSourceString(tripByte);
            }
            
            // StateMachineTrip passes containsTime false for hold, so hold rows have no time cell,
            // matching the missing Time column.
            if(containsTime) {
                tripResult.tripLog.StoreColumnData(col++, Convert.ToDouble(time));
                tempRecord.Time = time;
            }
            // 3Uo is recomputed from the same worksheet as the generator values; its angle cell
            // and record phase are written only for a frequency above 0.
            if(Show3Uo) {
                ResidualVoltage calcGen = new ResidualVoltage(ws, dataBase, applicationName);
                if(calcGen.IsAvailable)  {
                    // Amplitude, frequency and angle are scaled by 1000 for the log: 0.5 becomes
                    // 500.
                    int Uo = Convert.ToInt32(calcGen.Amplitude * 1000);
                    int frequency = Convert.ToInt32(calcGen.Frequency * 1000);
                    int angle = Convert.ToInt32(calcGen.Angle * 1000);
                    SuperSverker.logic.Report.RptGenerator genValRec = new SuperSverker.logic.Report.RptGenerator();
                    genValRec.Name = calcGen.Name;
                    genValRec.Amplitude = calcGen.Amplitude;                    
                    tripResult.tripLog.StoreColumnData(col++, Uo);
                    if(frequency > 0) {
                        tripResult.tripLog.StoreColumnData(col++, angle);
                        genValRec.Frequency = Convert.ToDouble(frequency)/1000;
                        genValRec.Phase = Convert.ToDouble(angle)/1000;
                    }
                    tempRecord.Generators.Add(genValRec);
                }
            }
            // Each trip row gets a matching result record, so the record count equals the hold
            // trip count that LoadResult restores.
            ResultRecording.Result.Records.Add(tempRecord);
        }
        /// <summary>
        /// Appends one on-time hold row and record from worksheet ws. Each non-supply generator
        /// fills three cells (amplitude, angle, frequency; 0 and -1 for DC; -1 three times when
        /// inactive), then BI, Time and residual voltage follow. A zero byte marks a timeout row.
        /// </summary>
        private void AddValuesToMainOnTimeHoldLog(string appId, uint ws, byte tripByte, bool containsTime, int time) {

            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val(@"SOFTWARE\Sverker900");
            // Time-in-cycles is read from the system settings for each row, so a change takes
            // effect on the next trip.
            bool tripInCyclesEnabled = settings.TimeInCycles == (uint)SYSTEM_SETTINGS.TIMEINCYCLES.ENABLED ? true : false;

            DEFAULT_GENERATOR_SETUP defaultSetup = new DEFAULT_GENERATOR_SETUP();
            defaultSetup.Reg2val();
            // The default generator frequency divided by 1000 is the base for the cycle
            // conversion: 50000 gives 50.0.
            double frequency = Convert.ToDouble(defaultSetup.frequency)/1000;    

            List<GeneratorBase> gen = dataBase.GetActiveGenerators();
            // Only positive times and the -1 marker for a run with no trip produce a row; a time
            // of 0 is only traced.
            if((time > 0) || (time == -1)) {
                tripResult.tripLog.AddRow();

                int col = 0;
                SuperSverker.logic.Report.ResultRecord tempRecord = new SuperSverker.logic.Report.ResultRecord();            

                foreach(GeneratorBase generator in currentlyActiveDevices) {
                    if(generator.IS_SUPPLY)
                        continue;
                    string genDisplayName = Utilities.GetGenDisplayName(generator.NAME);
                    string genProcName = generator.NAME;
                    bool addToTripLog = true;
                    if(generator.MODE != GeneratorModeEnum.CTRIG) {
                        if((generator.MODE == GeneratorModeEnum.CCAC) || (generator.MODE == GeneratorModeEnum.CCDC)) {
                            genDisplayName = genDisplayName.Substring(0, 1);
                            genProcName = genProcName.Substring(0, 1);
                        }
                        else if((generator.MODE == GeneratorModeEnum.CCDO) 
                            || (generator.MODE == GeneratorModeEnum.CDO))
                                addToTripLog = false;
                    }
                    // Unlike the hold log, inactive generators still fill their three cells,
                    // keeping the cells in line with InitLogOnTimeHold.
                    if(addToTripLog) {
                        uint workSheet_old = generator.currentWSNumber;
                        int val1 = -1; int frequency1 = -1; int angle1 = -1;
                        // Only active generators are switched to worksheet ws and add a generator
                        // record and an event type to the result record.
                        if(generator.ACTIVE) {
                            
                            generator.setCurrentWorksheet(false, ws, false);
                            WorkSheet generatorWorksheet = generator.getWorksheet();
                            frequency1 = generatorWorksheet.WsData.frequency;
            
                            angle1 = generatorWorksheet.WsData.angle;
                            val1 = frequency1 > 0 ? generatorWorksheet.WsData.amp1 : generatorWorksheet.WsData.dc;
                            tripResult.tripLog.StoreColumnData(col++, val1);
                            SuperSverker.logic.Report.RptGenerator genValRec = new SuperSverker.logic.Report.RptGenerator();
                            genValRec.Name = genProcName;
                            genValRec.Amplitude = Convert.ToDouble(val1)/1000;

                            if(frequency1 > 0) {
                                tripResult.tripLog.StoreColumnData(col++, angle1);
                                tripResult.tripLog.StoreColumnData(col++, frequency1);
                                genValRec.Frequency = Convert.ToDouble(frequency1)/1000;
                                genValRec.Phase =  Convert.ToDouble(angle1)/1000;
                            }
                            else {
                                // A DC value still fills the phase and frequency cells, with 0 and
                                // -1, so each generator takes three cells.
                                tripResult.tripLog.StoreColumnData(col++, 0);
                                tripResult.tripLog.StoreColumnData(col++, -1);
                            }
                            tempRecord.Generators.Add(genValRec);
                            // A nonzero trip byte makes this record a Trip, and a zero byte (the
                            // "NO TRIP" path) makes it a Timeout.
                            if(tripByte != 0) {
                                tempRecord.Event = SuperSverker.logic.Report.ResultRecord.RecordEvent.Trip;
                            } else {
                                tempRecord.Event = SuperSverker.logic.Report.ResultRecord.RecordEvent.Timeout;
                            }
                            //reset ws
                            generator.setCurrentWorksheet(false, workSheet_old, false);
                        }
                        else {
                                // Inactive generators fill three -1 cells and add nothing to the
                                // record.
                                tripResult.tripLog.StoreColumnData(col++, -1);
                                tripResult.tripLog.StoreColumnData(col++,-1);
                                tripResult.tripLog.StoreColumnData(col++,-1);
                        }
                    }
                }
                // The BI cell is always written; the record gets a tripping BI string only for a
                // nonzero byte.
                int tripColVal = tripByte;
                {
                    tripResult.tripLog.StoreColumnData(col++, tripColVal);
                    if(tripByte != 0) {
                        tempRecord.TrippingBi = MachineState.GetTripSourceString(tripByte);
                    }
                }
                
                if(containsTime) {
                    // With cycles enabled, the millisecond time is turned into seconds and
                    // converted with the default frequency, then rounded to one decimal: 100
                    // becomes 0.1 s before conversion. The -1 no-trip marker becomes -0.001 s
                    // before conversion.
                    if(tripInCyclesEnabled) {
                        double tempTime = Convert.ToDouble(time);
                        tempTime = Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs((float)tempTime / 1000, frequency)), 1);
                        tripResult.tripLog.StoreColumnData(col++, tempTime);
                    }
                    else
                        tripResult.tripLog.StoreColumnData(col++, time);
                    // The record time is set only for real trips; timeout rows keep the time in
                    // the log alone.
                    if(tripByte != 0) {
                        tempRecord.Time = time;
                    }
                }

                // Residual voltage cells follow the Time cell, in the order InitLogOnTimeHold
                // defined them.
                if(Show3Uo) {
                    ResidualVoltage calcGen = new ResidualVoltage(ws, dataBase, applicationName);
                    if(calcGen.IsAvailable) {
                        int Uo = Convert.ToInt32(calcGen.Amplitude * 1000);
                        int frequency1 = Convert.ToInt32(calcGen.Frequency * 1000);
                        int angle1 = Convert.ToInt32(calcGen.Angle * 1000);
                        SuperSverker.logic.Report.RptGenerator genValRec = new SuperSverker.logic.Report.RptGenerator();
                        genValRec.Name = calcGen.Name;
                        genValRec.Amplitude = calcGen.Amplitude;
                        tripResult.tripLog.StoreColumnData(col++, Uo);

                        if(frequency1 > 0) {
                            tripResult.tripLog.StoreColumnData(col++, angle1);
                            genValRec.Frequency = Convert.ToDouble(frequency1)/1000;
                            genValRec.Phase = Convert.ToDouble(angle1)/1000;
                        }
                        tempRecord.Generators.Add(genValRec);
                    }
                }
                // The record is added only when a row was added, so log rows and records stay
                // paired.
                ResultRecording.Result.Records.Add(tempRecord);
            }
            else
                Trace.WriteLine("AddValuesToMainOnTimeHoldLog: Time is zero");
        }
        /// <summary>
        /// Handles a trip reported by SM (trip_byte 0 means no trip) and always sends a
        /// GenTabUpdate carrying the panel state, the state number and that state. In on-time hold
        /// it logs the trip with its time; in hold it reads trip RMS values and logs them; in
        /// on/off-time it builds a single-trip recording. LoadResult also calls it with state 0 to
        /// replay saved results.
        /// </summary>
        public override bool StateMachineTrip(ushort trip_byte, UInt32 trip_time_us, int state_nr) {
            string str = "------"; //"Trip ------";

            TripPanelUpdateEventArgs tripEventArgs = new TripPanelUpdateEventArgs();
            tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
            bool displayMainResult = false;

            // A nonzero byte is a real trip; the else branch below resets the panel to "------"
            // with a stopped timer.
            if(trip_byte != 0) {
                if(currentState == HMISettings.MODE_ONTIME_HOLD) {
                    // Convert.ToByte below throws for values above 255, so larger trip bytes are
                    // left out of the log.
                    if(trip_byte <= 255) { // less than max.
                        HoldTripCounter++;
                        str = "TRIP[" + MachineState.GetTripSourceString(trip_byte) + "] ";
                        tripEventArgs.trip_panel_text = str + "{0:F03} s";
                        // trip_time_us is microseconds: 123456 gives 0.123 s shown with three
                        // decimals, and timeVal becomes 123.
                        tripEventArgs.timer_value = (float)Math.Round(Convert.ToDouble(trip_time_us) / 1000000, 3);
                        tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
                        uint workSheet = 1;
                        int timeVal = Convert.ToInt32(tripEventArgs.timer_value * 1000);
                        AddValuesToMainOnTimeHoldLog("MAIN", workSheet, Convert.ToByte(trip_byte), true, timeVal);
                    }
                }
                else if(currentState == HMISettings.MODE_HOLD) { // -> trip hold.
                    // Bytes up to 255 are logged as hold trips; larger bytes restore hold and
                    // report state 0.
                    if(trip_byte <= 255) { // less than max.
                        // The panel shows the state's format with "#" replaced by the press count:
                        // "TRIP HOLD #" with 3 presses gives "TRIP HOLD 3".
                        if(SM.States[state_nr].TripFormat.Contains("#")) {
                            string holdText = SM.States[state_nr].TripFormat.Substring(0, SM.States[state_nr].TripFormat.IndexOf("#")) + Convert.ToString(HoldButtonpressedCounter);
                            tripEventArgs.trip_panel_text = holdText;
                        }
                        else
                            tripEventArgs.trip_panel_text = SM.States[state_nr].TripFormat;
                        tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
                        // Hold trips are read into worksheet 2, the fault worksheet that
                        // StartTestSession filled from worksheet 1.
                        uint workSheet = 2;
                        // The four flags are added into one mask, 0x0F, asked for every active
                        // non-supply generator.
                        uint group2 = 0x01/*RAMPING*/ + 0x02/*TRIP*/ + 0x04/*IN_FAULT*/ + 0x08/*TRIP_VAL*/;
                        Dictionary<GeneratorBase, uint> dict = new Dictionary<GeneratorBase, uint>();
                        foreach(GeneratorBase gen in currentlyActiveDevices) {
                            if((gen.ACTIVE) && (!gen.IS_SUPPLY))
                                dict.Add(gen, group2); //group2 contains every rms value.
                        }
                        // The RMS values of state_nr are pulled into worksheet 2 before
                        // AddValuesToMainHoldLog reads that worksheet.
                        dataBase.RetrieveRMSValues(workSheet, (uint)state_nr, dict, false);
                        AddValuesToMainHoldLog("MAIN", workSheet, Convert.ToByte(trip_byte), false, 0);
                        // The counter goes up after the row is written; it is the trip count shown
                        // as "HOLD n" on stop.
                        HoldTripCounter++;
                    }
                    else { // equal thrip max -> hold restore.
                        tripEventArgs.trip_panel_text = str;
                        tripEventArgs.timer_value = 0.0f;
                        tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
                        // The GUI message then reports state 0 and carries SM.States[0].
                        state_nr = 0; // stop StateMachine by using the first state!
                    }
                }
                else { // -> timers running...
                    // On-time and off-time trips show the BI and the trip time in seconds, scaled
                    // as in the on-time hold branch.
                    str = "TRIP[" + MachineState.GetTripSourceString(trip_byte) + "] ";
                    tripEventArgs.trip_panel_text = str + "{0:F03} s";
                    tripEventArgs.timer_value = (float)Math.Round(Convert.ToDouble(trip_time_us) / 1000000, 3);
                    tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
                    if(state_nr > 0) {
                        //create recording only if an actual trip occured
                        //it happens that it trips off because state timeout os larger, such situation now is ignored in results.
                        ResultRecording = new SuperSverker.logic.Report.Recording();
                        // A version 2 recording with config and settings is built, and Records[0]
                        // is filled in directly, so the recording must already hold a first result
                        // record at this point. tripResult is dropped until the run's events
                        // rebuild it.
                        ResultRecording.Version = 2;
                        Utilities.SaveMachineConfig(ResultRecording);
                        settingsSave(ResultRecording);
                        tripResult = null;
                        // The record time is the rounded panel time scaled by 1000: 0.123 s is
                        // stored as 123.
                        ResultRecording.Result.Records[0].Event = SuperSverker.logic.Report.ResultRecord.RecordEvent.Trip;
                        ResultRecording.Result.Records[0].TrippingBi = MachineState.GetTripSourceString(trip_byte);
                        ResultRecording.Result.Records[0].Time = Convert.ToInt32(tripEventArgs.timer_value*1000);
                    }
                    else if((currentState == HMISettings.MODE_ONTIME || currentState == HMISettings.MODE_OFFTIME) && (tripResult != null && tripResult.tripLog != null))
                        displayMainResult = true;
                }
            }
            else {
                // With no trip, a replay for state 0 still shows an existing on/off-time log.
                if((currentState == HMISettings.MODE_ONTIME || currentState == HMISettings.MODE_OFFTIME)) {
                    if(tripResult != null && tripResult.tripLog != null && state_nr == 0) {
                        displayMainResult = true;
                    }                        
                }
                
                tripEventArgs.trip_panel_text = str;
                tripEventArgs.timer_value = 0.0f;
                tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            }
            // Sent for every call, trip or not; genResult is set only when a result log is to be
            // shown.
            GenTabUpdate message = new GenTabUpdate();
            message.TPe = tripEventArgs;
            message.gen_ws_nr = (uint)state_nr;
            // States[state_nr] is read directly, so state_nr must be a valid index here, including
            // the 0 used for hold restore and replays.
            message.State = SM.States[state_nr];
            if(displayMainResult) {
                message.genResult = tripResult.tripLog;
            }
            MessageToGuiAction(message); // display GUI
            return true;
        }
        /// <summary>
        /// Handles SM moving from old_state to state_nr: it updates the panel and tells the GUI,
        /// with on-time hold steering its own flow. Returning false refuses the change in non-hold
        /// modes while state 1 still holds a trip source; true lets it proceed.
        /// </summary>
        public override bool StateMachineStateChange(int state_nr, int old_state) {
            StateChangeTickCounter = System.Environment.TickCount; //Used for On/Off-Time logging
            // Out-of-range indexes are only traced and accepted, so the lookups below never index
            // past SM.States.
            if(state_nr >= SM.States.Count() || old_state >= SM.States.Count()) {
                System.Diagnostics.Trace.WriteLine("state_nr or old_state >= SM.States.Count()");
                return true;
            }
            
            // A state with an empty TripFormat changes without any panel update.
            if(SM.States[state_nr].TripFormat.Length == 0)
                return true;

            TripPanelUpdateEventArgs tripEventArgs = new TripPanelUpdateEventArgs();
            // In on-time hold, state 2 is passed through to state 3 unless it is the IDMT
            // off-delay. State 3 shows the result of state 1, and state 4 keeps the panel once a
            // trip has been counted.
            if(currentState == HMISettings.MODE_ONTIME_HOLD) { // -> trip hold.
                if(state_nr == 2) { // state_nr == 2 -> proceed to IIDMT state.
                    if(SM.States[state_nr].Property.state_type != MachineState.STATE_TYPE.OFF_DELAY_IDMT)
                        SM.ForceState(3);
                    return true;
                }
                else if(state_nr == 3) { // state_nr == 3 -> end state?
                    // Re-entering state 3 from itself changes nothing on screen.
                    if(old_state == 3)
                        return true;

                    // The outcome is read from state 1, the ON state where a BI trip would have
                    // been recorded.
                    ushort tripByte = SM.States[1].Property.trip_source;
                    float tripTime = SM.States[1].Property.trip_time;
                    // Trips were already counted and logged in StateMachineTrip, so a trip only
                    // updates the panel here. A run that left state 1 without a trip counts itself
                    // and logs a "NO TRIP" row with time -1.
                    if(old_state > 0) { // show trip.
                        if(tripByte != 0) {
                            string str = "TRIP[" + MachineState.GetTripSourceString(tripByte) + "] ";
                            tripEventArgs.trip_panel_text = str + "{0:F03} s";
                            tripEventArgs.timer_value = (float)Math.Round(Convert.ToDouble(tripTime) / 1000000, 3);
                            tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
                        }
                        else { // timeout in SM.States[1] id IIDMT.
                            // Counted here because no trip callback happened for this run.
                            HoldTripCounter++;
                            tripEventArgs.trip_panel_text = "NO TRIP";
                            tripEventArgs.timer_value = 0.0f;
                            tripEventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
                            uint workSheet = 1;
                            // -1 is the no-trip time marker; AddValuesToMainOnTimeHoldLog accepts
                            // it alongside positive times.
                            int timeVal = -1;
                            AddValuesToMainOnTimeHoldLog("MAIN", workSheet, Convert.ToByte(tripByte), true, timeVal); // true = contains time
                        }
                    }
                    else
                        tripEventArgs.trip_panel_text = "------";
                }
                else if(state_nr == 4) { // state_nr == 4 -> end state! -> shutdown.
                    // Once a trip has been counted, the end state leaves the panel showing the
                    // last result.
                    if(HoldTripCounter > 0) // depend on restore bi signal.
                        return true;
                }
            }
            else {
                // On-time entering state 2 is always allowed; any other change is allowed only
                // when state 1 has no trip source left.
                if((currentState == HMISettings.MODE_ONTIME && state_nr == 2) || (SM.States[1].Property.trip_source == 0)) { // use normal changes.
                }
                else { // not normal state-changes					
                    // Refusing here keeps the machine where it is after a trip in off-time and
                    // similar runs.
                    return false; //in OFFTIME trip is not allowed
                }
            }
            // On-time hold state 3 keeps the text set above instead of the state's own format.
            if((currentState == HMISettings.MODE_ONTIME_HOLD) && (state_nr == 3)) {//END state
                //dont update 
            }
            else {
                // Outside hold the panel takes the new state's format, time and display mode; hold
                // uses the "#" counter texts from handleHold.
                if(currentState != HMISettings.MODE_HOLD) { // -> no trip hold.
                    tripEventArgs.trip_panel_text = SM.States[state_nr].TripFormat;
                    tripEventArgs.timer_value = SM.States[state_nr].Property.pdo_time;
                    tripEventArgs.run_timer_mode = SM.States[state_nr].Property.trip_display_mode;
                }
                else {
                    handleHold(tripEventArgs, state_nr, old_state);
                }                
            }
            GenTabUpdate message = new GenTabUpdate();
            message.TPe = tripEventArgs;
            message.gen_ws_nr = (uint)state_nr;
            // The message carries the state being left, except at start (old_state -1), when it
            // carries the new state.
            if(old_state == -1)
                message.State = SM.States[state_nr];
            else
                message.State = SM.States[old_state];
            MessageToGuiAction(message);

            return true;
        }

        /// <summary>
        /// Joins the session name and the given state with a space: "MAIN" and "RUNNING" give "MAIN
        /// RUNNING".
        /// </summary>
        public override string GetInstrumentString(string sessionState) {
            return SESSION_NAME + " " + sessionState;
        }
        /// <summary>
        /// Fills the recording being saved: version 2 and the instrument name always; result,
        /// events and their settings only after an executed test; external timer and VAM data when
        /// those are present.
        /// </summary>
        public override void SaveRecording(SuperSverker.logic.Report.Recording rec) {
            if(ResultRecording != null) { // deny saving 'test' data without actually testing.
                rec.Version = 2;
                rec.Instrument = applicationName;               
                // Results and events are copied only while testExecuted is set, so a second save
                // after RecordingHasBeenSaved stores settings without results.
                if(testExecuted) {
                    bool containsResult = false;
                    if(ResultRecording.HasResult) {
                        containsResult = true;
                        rec.Result = ResultRecording.Result;
                    }
                    if(ResultRecording.HasEventResult) {
                        containsResult = true;
                        rec.Events = ResultRecording.Events;
                    }
                    // Settings from the test run are used only when a result or event result was
                    // copied, so they match the data saved with them.
                    if(containsResult) {
                        rec.Settings = ResultRecording.Settings;
                    }
                }

                // Timer and volt-amp meter data are taken from their singletons at save time and
                // left out when they return null.
                SuperSverker.logic.Report.ExtTimer timerData = Application_MeasureView.Instance.GetTimerData();
                if(timerData != null)
                    rec.Timer = timerData;

                SuperSverker.logic.Report.VAM vamData = VoltAmpereMeter.Instance.GetVAMData();
                if(vamData != null)
                    rec.VAM = vamData;
            }
        }

        /// <summary>
        /// Fills a recording with the current settings. Hold mode is saved as off unless a hold
        /// result exists, in which case the test's own settings are used; on-time hold with a
        /// result also uses the test's settings. Timer and VAM data are added when present.
        /// </summary>
        public override void SaveSettings(SuperSverker.logic.Report.Recording rec) {
            rec.Instrument = applicationName;
            rec.Version = 2;
            // settingsSave throws when rec has no machine config, so the caller must have set one.
            settingsSave(rec);

            // A hold setting without a result is saved as off, so loading it back does not show an
            // empty hold.
            if(rec.Settings.Mode.Equals(HMISettings.MODE_HOLD)) {
                if((ResultRecording == null) || (!ResultRecording.HasResult)) {
                    rec.Settings.Mode = HMISettings.MODE_OFF;
                }
                else if(ResultRecording.HasResult)
                    rec.Settings = ResultRecording.Settings;
            }
            else if(rec.Settings.Mode.Equals(HMISettings.MODE_ONTIME_HOLD) && ResultRecording != null && ResultRecording.HasResult) {
                rec.Settings = ResultRecording.Settings;
            }

            SuperSverker.logic.Report.ExtTimer timerData = Application_MeasureView.Instance.GetTimerData();
            if(timerData != null)
                rec.Timer = timerData;

            SuperSverker.logic.Report.VAM vamData = VoltAmpereMeter.Instance.GetVAMData();
            if(vamData != null)
                rec.VAM = vamData;
        }

        /// <summary>
        /// Reads the GUIVariablesChanged flag from the application key; a missing value reads as
        /// false.
        /// </summary>
        private bool getGuiVarChg() {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(DEVICE);
            var guiVariablesChanged = key.GetValue("GUIVariablesChanged", false);
            key.Close();
            return Convert.ToBoolean(guiVariablesChanged);
        }

        #endregion

        /// <summary>
        /// Clears testExecuted so the same result is not saved twice, tells the GUI the result was
        /// saved, and marks on-time hold data stale so the next start begins a new log.
        /// </summary>
        public override void RecordingHasBeenSaved() {
            testExecuted = false;
            ResultSaved message = new ResultSaved();
            message.genResult = true;
            MessageToGuiAction(message);
            OnTimeHoldDataDirty = true;
        }

        /// <summary>
        /// Turns the stored BI events of each SM state into event records on rec. It converts each
        /// event type to the report type, keeps status bits 1 to 4, and rounds the time stamp from
        /// thousandths: 1500 becomes 2 and 1400 becomes 1.
        /// </summary>
        private void resultSave_ON_OFF_TIME_(SuperSverker.logic.Report.Recording rec) {
            int state = SM.max_states;
            List<bool> tripBIs = new List<bool>();
            // The trip BI mask of state 1 decides which BIs are marked as trip inputs in the
            // status text.
            int tripBIMask = SM.States[1].bi_setup.TRIP_Mask_;
            // The mask is shifted before each test, so bit 0 is skipped and bits 1 to 4 give the
            // four flags: 0b00110 gives true, true, false, false.
            for(int i = 0; i < 4; i++) {
                tripBIMask >>= 1;
                if((tripBIMask & 1) > 0)
                    tripBIs.Add(true);
                else 
                    tripBIs.Add(false);
            }
            if(SM.EventContainer.CONTAINS_EVENT) {
                // States are numbered from 1, so the event list of state i+1 is read for each i.
                for(int i = 0; i < state; i++) {
                    int stateIndex = i + 1;
                    if(SM.EventContainer.LIST_SIZE_AT(stateIndex) <= 0)//Never true due to startup event
                        return;
                    SuperSverker.logic.Report.EventResultRecord tempRecord = new SuperSverker.logic.Report.EventResultRecord();                    
                    // One EventResultRecord is built per state, holding all BI events of that
                    // state.
                    foreach(BI_EVENT_Element element in SM.EventContainer.GET_EVENT_LIST_AT(stateIndex)) {
                        double divVal = Convert.ToDouble(element.TIME_STAMP);

                        SuperSverker.logic.Report.BI.BI_EVENT_TYPE eventType;
                        BI_EVENT_Element.BI_EVENT_TYPE biEv = element.EVENT_TYPE;
                        switch (biEv) {
                            case BI_EVENT_Element.BI_EVENT_TYPE.EVENT:
                                eventType = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Event;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.TRIP:
                                eventType = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Trip;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT:
                                eventType = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Timeout;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.STOP:
                                eventType = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Stop;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.START:
                                eventType = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Start;
                                break;
                            default:
                                eventType = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Undefined;
                                break;
                        }
                        // 0x001E keeps bits 1 to 4, the same four BIs that the trip flags above
                        // describe.
                        int statusToSend = (int)element.STATUS & 0x001E;
                        divVal = Math.Round(divVal / 1000.0, 0);
                        int timeVal = Convert.ToInt32(divVal);
                        SuperSverker.logic.Report.BI_Event biData = new SuperSverker.logic.Report.BI_Event(timeVal, Utilities.GetBIStatusString((uint)statusToSend, tripBIs), eventType);
                        tempRecord.BiEventList.Add(biData);
                    }
                    // Records are appended in state order; an empty state list returns early and
                    // leaves out every later state.
                    rec.Events.Records.Add(tempRecord);
                }
            }
        }

        /// <summary>
        /// Writes the test settings into testRpt: state 1 with BO, BI response and generator values
        /// (plus 3Uo when configured), the BI settings, and the mode's timers. Off-time and on-time
        /// in expert mode also get a second state with its BO. It throws when testRpt lacks a
        /// machine config and shrinks SM.max_states at the first END_STATE.
        /// </summary>
        private void settingsSave(SuperSverker.logic.Report.Recording testRpt) {

            List<GeneratorBase> gen = dataBase.GetActiveGenerators();
           
            SuperSverker.logic.Report.MachineConfig machineConfig = null;
            // The machine config is needed for the expert-mode checks and generator settings
            // below; without it the method throws before changing anything.
            if(testRpt.HasMachineConfig)
                machineConfig = testRpt.MachineConfig;
            else
                throw new Exception("Machine config missing in Recording");

            // SM.max_states is lowered to the state before the first END_STATE, and this change
            // stays on SM after the call.
            for (int i = 1; i <= SM.max_states; i++) { // Don't save end state.
                if(SM.States[i].Property.state_type == MachineState.STATE_TYPE.END_STATE) {
                    SM.max_states = i - 1;
                    break;
                }
            }
                // Supply generators are left out of the saved settings.
                List<GeneratorBase> listGen = gen.Where(x => !x.IS_SUPPLY).ToList();

                int max = SM.max_states < 1 ? 0 : 1;  // test 1st max_state until flow is sorted out
                if(max > 0)
                {
                    uint i = 1;
                    {
                        SuperSverker.logic.Report.State inState = new SuperSverker.logic.Report.State();
                        inState.BO = SM.States[i].BO ? SuperSverker.logic.Report.State.BO_STATUS.On : SuperSverker.logic.Report.State.BO_STATUS.Off;
                        inState.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.None;
                        // When state 1 reacts to trips, TRIP is saved as Next and any other
                        // nonzero type as Trip; IGNORE leaves the response at None.
                        if(SM.States[1].ON_TRIP != 0) {
                            if(SM.States[i].ON_TRIP == MachineState.TRIP_TYPE.TRIP)
                                inState.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.Next;
                            else
                                inState.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.Trip;
                        }
                        SuperSverker.logic.Report.Generator_Settings genList = new SuperSverker.logic.Report.Generator_Settings();
                        foreach (GeneratorBase g in listGen) {
                            // Only active generators are saved, and AddSettings can return null to
                            // leave one out.
                            if(g.ACTIVE) {
                                SuperSverker.logic.Report.RptGenerator genSettings = AddSettings(g, i, g.DEVICE_TYPE == (uint)DeviceTypeEnum.VG, machineConfig);
                                if(genSettings != null)
                                    genList.Add(genSettings);
                            }
                        }
                        // The residual voltage is computed from worksheet 1 and saved as an extra
                        // generator entry when available.
                        if(testRpt.MachineConfig.Show3UoConfig == SuperSverker.logic.Report.MachineConfig.SHOW3UO_ON_OFF.ON) {
                            ResidualVoltage calcGen = new ResidualVoltage(1, dataBase, applicationName);
                            if(calcGen.IsAvailable) {
                                int Uo = Convert.ToInt32(calcGen.Amplitude * 1000);
                                int frequency = Convert.ToInt32(calcGen.Frequency * 1000);
                                int angle = Convert.ToInt32(calcGen.Angle * 1000);
                                SuperSverker.logic.Report.RptGenerator genValRec = new SuperSverker.logic.Report.RptGenerator();
                                genValRec.Name = calcGen.Name;
                                genValRec.Amplitude = calcGen.Amplitude;
                                if(frequency > 0) {
                                    genValRec.Frequency = Convert.ToDouble(frequency)/1000;
                                    genValRec.Phase = Convert.ToDouble(angle)/1000;
                                }
                                genList.Add(genValRec);
                            }
                        }
                        inState.Generators = genList;
                        // The mode is written only together with the state, so with no state saved
                        // the recording keeps its earlier mode.
                        testRpt.Settings.States.Add(inState);
                        testRpt.Settings.Mode = currentState;
                    }
                }
            // BI settings are saved for every mode, whether or not a state was added.
            SaveBiSettings(@"SOFTWARE\Sverker900\APP\MAIN\BiSettings", ref testRpt);
            // The timer branches below write into States[0], so they rely on state 1 having been
            // added above.
            if(currentState == HMISettings.MODE_ONTIME) {
                float[] timers = new float[1];
                uint hKey = RegBinaryAccess.RegCreateKey(DEVICE);
                RegBinaryAccess.RegReadValue(hKey, "AppTimers", timers);
                // AppTimers holds the off-delay scaled by 1000 against the saved value: 1500000 is
                // saved as 1500, which LoadTimersFromRecord turns back into 1500000.
                testRpt.Settings.States[0].OffDelay = Convert.ToInt32(timers[0]/1000);
                // In expert mode a positive off-delay adds a second state holding state 2's BO,
                // the off-delay state.
                if(testRpt.Settings.States[0].OffDelay > 0 && machineConfig.ExpertMode == SuperSverker.logic.Report.MachineConfig.EXPERTMODE.ON) {
                    SuperSverker.logic.Report.State tempState = new SuperSverker.logic.Report.State();
                    tempState.BO = SM.States[2].BO ? SuperSverker.logic.Report.State.BO_STATUS.On : SuperSverker.logic.Report.State.BO_STATUS.Off;
                    testRpt.Settings.States.Add(tempState);
                }
                RegBinaryAccess.RegCloseKey(hKey);
            }
            else if(currentState == HMISettings.MODE_ONTIME_HOLD) {
                float[] timers = new float[2];
                uint hKey = RegBinaryAccess.RegCreateKey(DEVICE);
                RegBinaryAccess.RegReadValue(hKey, "AppTimers", timers);
                // On-time hold saves the off-delay the same way, and the max duration only when
                // its flag is on.
                testRpt.Settings.States[0].OffDelay = Convert.ToInt32(timers[0]/1000);

                RegBinaryAccess.RegCloseKey(hKey);

                RegistryKey settings = Registry.LocalMachine.CreateSubKey(DEVICE);
                var iOnTimeHoldMaxTimerEnabled = (int)settings.GetValue("OnTimeHoldMaxTimerEnabled", 0);
                settings.Close();

                // MaxDuration is set only when the flag is 1; on loading, its presence sets the
                // flag back to 1.
                if(iOnTimeHoldMaxTimerEnabled == 1) {
                    testRpt.Settings.States[0].MaxDuration = Convert.ToInt32(timers[1]/1000);
                }
            }
            else if(currentState == HMISettings.MODE_OFFTIME && machineConfig.ExpertMode == SuperSverker.logic.Report.MachineConfig.EXPERTMODE.ON) {
                // Off-time in expert mode saves state 2's BO (the OFF state) as a second state.
                SuperSverker.logic.Report.State tempState = new SuperSverker.logic.Report.State();
                tempState.BO = SM.States[2].BO ? SuperSverker.logic.Report.State.BO_STATUS.On : SuperSverker.logic.Report.State.BO_STATUS.Off;
                testRpt.Settings.States.Add(tempState);
            }
        }
        /// <summary>
        /// Returns the current log and the mode it was built for through the ref parameter, or null
        /// for both when there is no log.
        /// </summary>
        public override SuperSverker.logic.TripLog GetTripLog(ref string name) {
            if(tripResult != null) {
                name = tripResult.stateName;
                return tripResult.tripLog;
            }
            else {
                name = null;
                return null;
            }
        }
        /// <summary>
        /// Passes the recording straight to LoadTest and returns its result.
        /// </summary>
        public override bool LoadMachineConfig(SuperSverker.logic.Report.Recording rec) {
            return LoadTest.LoadMachineConfig(rec);
        }
        /// <summary>
        /// Api to trigger Test Session to laod Recording. Retruns valid only after Session reaches Test ready state
        /// </summary>
        /// <param name="rec">Recording to be loaded</param>
        public override void LoadRecording(SuperSverker.logic.Report.Recording rec) {
            // Loads a recording: it applies its machine config and file settings, and when the
            // config changed it also loads BI settings, timer, VAM, on-time timers and the
            // max-timer flag. The GUI is told what was recalled, and a stored result is replayed.
            // When nothing changed, the current mode is kept and no result is shown.
            bool ConfigChanged = false;
            bool HasResult = rec.HasResult;
            String SessionState = rec.Settings.Mode;
            String SessionName = rec.Instrument;
            testExecuted = false;
            // A recording with AND logic active but not marked advanced is switched to expert mode
            // before its config is applied.
            if(!(Utilities.IsAdvancedModeActive(rec)) && Utilities.IsAndActive(rec)){
                rec.MachineConfig.ExpertMode = SuperSverker.logic.Report.MachineConfig.EXPERTMODE.ON;
            }
            // A failure while reading the version is treated as an old file without one.
            try {
                if(rec.Version != null)
                    NewRecordingFormat = true;
                else
                    NewRecordingFormat = false;
            }
            catch {
                NewRecordingFormat = false; //Old file no version set.
            }
            // The file settings are applied only when LoadMachineConfig accepts the recording;
            // otherwise ConfigChanged stays false.
            if(LoadTest.LoadMachineConfig(rec))
                LoadTest.LoadFromFile(rec, ref ConfigChanged);
            if(ConfigChanged) {
                LoadBiSettings(@"SOFTWARE\Sverker900\APP\MAIN\BiSettings", rec, NewRecordingFormat);

                //if configure event is to be sent to GUI do it here
                try {
                    // Failures while updating the timer or the volt-amp meter are swallowed so the
                    // rest of the load continues.
                    Application_MeasureView.Instance.UpdateTimer(rec);

                }
                catch(Exception) {
                }
                try {
                    VoltAmpereMeter.Instance.UpdateVAM(rec);
                }
                catch(Exception) {
                }
                // Only on-time and on-time hold recordings carry timers to put back into
                // AppTimers.
                if(SessionState.Equals(HMISettings.MODE_ONTIME) || SessionState.Equals(HMISettings.MODE_ONTIME_HOLD)) {
                    LoadTimersFromRecord(rec);
                }
                if(SessionState.Equals(HMISettings.MODE_ONTIME_HOLD)) {
                    SetMaxMaxButtonState(rec);
                }
                // Supply settings are set up again with the external clock disabled.
                bool extClockEn = false;
                Utilities.InitSupplySettings(extClockEn);
            }else{
                // With no config change the mode stays as it is and the result is not replayed.
                HasResult = false;
                SessionState = currentState;
            }
            // Worksheet 1 is made current before the GUI sets itself up for the recalled session.
            dataBase.SetCurrentWorksheet(1);
            //Send message to GUI to setup its stiff
            MessageToGuiAction.Invoke(new ApplicationRecalled {SessionName = SessionName, SessionState = SessionState, ConfigChanged = ConfigChanged, HasResult = HasResult});
            // The result is replayed after the GUI message so the panel and log updates arrive
            // after the GUI has its new mode.
            if(HasResult) {
                LoadResult(rec, SessionState, HasResult);
            }
        }

        /// <summary>
        /// Writes the on-time hold max-timer flag: 1 when the recording's first state has a
        /// MaxDuration, 0 otherwise. SetOnTimeHold and settingsSave read this flag.
        /// </summary>
        public void SetMaxMaxButtonState(SuperSverker.logic.Report.Recording rec) {
            int maxMaxTimer = 0;
            if(rec.Settings.States[0].MaxDuration.HasValue) {
                maxMaxTimer = 1; //When loaded in on+time hold on+time should always be enabled.
            }
            RegistryKey settings = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(DEVICE);
            settings.SetValue("OnTimeHoldMaxTimerEnabled", maxMaxTimer, Microsoft.Win32.RegistryValueKind.DWord);
            settings.Close();
        }
        /// <summary>
        /// Puts the recording's off-delay and max duration back into AppTimers, scaled by 1000: an
        /// OffDelay of 1500 becomes 1500000, which SetOnTimeHold turns into 1.5.
        /// </summary>
        public void LoadTimersFromRecord(SuperSverker.logic.Report.Recording rec) {
            float[] timers = new float[2];
            uint hKey = RegBinaryAccess.RegCreateKey(DEVICE);
            // The current values are read first so the max duration keeps its stored value when
            // the recording has none.
            RegBinaryAccess.RegReadValue(hKey, "AppTimers", timers);
            // A missing off-delay clears the stored one to 0.
            timers[0] = 0;
            if(rec.Settings.States[0].OffDelay.HasValue)
                timers[0] = (float)(Convert.ToDouble(rec.Settings.States[0].OffDelay)*1000);
            if(rec.Settings.States[0].MaxDuration.HasValue)
                timers[1] = (float)(Convert.ToDouble(rec.Settings.States[0].MaxDuration)*1000);
            RegBinaryAccess.RegSetValue(hKey, "AppTimers", timers);                                        
            RegBinaryAccess.RegCloseKey(hKey);
        }
        
        /// <summary>
        /// Replays a loaded result on the panel and trip log. Off shows an empty panel; hold and
        /// on-time hold rebuild the log from the records, set the trip count and show the stopped
        /// state; the other modes show the first recorded trip and, for on/off-time with events,
        /// the event log.
        /// </summary>
        private void LoadResult(SuperSverker.logic.Report.Recording rec, string sessionState, bool hasResult) {
            tripResult = null;
            HoldTripCounter = 0;
            // With trip byte, time and state all 0, StateMachineTrip resets the panel to "------".
            if(sessionState == HMISettings.MODE_OFF) {
                StateMachineTrip(0, 0, 0);
            }
            else if(sessionState == HMISettings.MODE_HOLD) {
                // ResultRecording is dropped, so SaveRecording stores nothing until a new test
                // runs; the log is built from the file's records with row numbers shown.
                if(hasResult && rec.Result.Records.Count > 0) { //file has result                
                    ResultRecording = null;
                    bool AddPreFaultStateToResultLog = false;
                    bool dontDisplayRowNumber = false;
                    bool dontDisplayTimeCol = false;
                    bool dontDisplayBICol = true;
                    bool displayMainRes = false;
                    bool cycles = false;
                    bool absoluteValues = false;
                    tripResult = new TripResult(false, currentState);

                    new SuperSverker.logic.Report.Recording2Log(rec, ref tripResult.tripLog, AddPreFaultStateToResultLog, dontDisplayRowNumber, dontDisplayTimeCol, dontDisplayBICol, absoluteValues, cycles, displayMainRes);                                         
                }
                // The trip count is the number of records, so HoldRestored shows "HOLD n" with the
                // file's trip count.
                HoldTripCounter = hasResult ? rec.Result.Records.Count : 0;
                HoldButtonpressedCounter = 0;
                HoldRestored();                
            }
            else if(sessionState == HMISettings.MODE_ONTIME_HOLD) {
                // On-time hold is rebuilt the same way, with row numbers hidden.
                if(hasResult && rec.Result.Records.Count > 0) { //file has result
                    ResultRecording = null;
                    bool AddPreFaultStateToResultLog = false;
                    bool dontDisplayRowNumber = true;
                    bool dontDisplayTimeCol = false;
                    bool dontDisplayBICol = true;
                    bool displayMainRes = false;
                    bool cycles = false;
                    bool absoluteValues = false;
                    // The log name comes from currentState, the mode the session has at load time.
                    tripResult = new TripResult(false, currentState);

                    new SuperSverker.logic.Report.Recording2Log(rec, ref tripResult.tripLog, AddPreFaultStateToResultLog, dontDisplayRowNumber, dontDisplayTimeCol, dontDisplayBICol, absoluteValues, cycles, displayMainRes);                    
                }
                HoldTripCounter = hasResult ? rec.Result.Records.Count : 0;
                HoldButtonpressedCounter = 0;
                HoldRestored();
            }
            else {
                // The other modes replay the first record that has both a tripping BI and a time;
                // with none, byte and time stay 0.
                UInt16 tripby = 0;
                uint tripTime = 0;
                tripResult = null;
                if(hasResult && rec.Result.Records.Count > 0) { //file has result
                    // The loop stops at the first complete trip record, so later records are not
                    // replayed.
                    for(int i = 0; i < rec.Result.Records.Count; i++) {
                        if(rec.Result.Records[i].TrippingBi != null && rec.Result.Records[i].Time.HasValue) {
                            tripby = Utilities.GetBiFromString(rec.Result.Records[i].TrippingBi);
                            tripTime = (uint)rec.Result.Records[i].Time.Value;
                            break;
                        }
                    }
                }
                // On-time and off-time recordings with event records get their state-labelled log
                // back before the replay, so StateMachineTrip can show it.
                if((sessionState == HMISettings.MODE_ONTIME) || (sessionState == HMISettings.MODE_OFFTIME)) {
                    if(rec.HasEventResult && rec.Events.Records.Count > 0) { //file has event result
                        tripResult = null;
                        CreateResults_ON_OFF_TIME(rec, sessionState == HMISettings.MODE_ONTIME);                        
                    }
                } 
                // Record times are in thousandths of a second and StateMachineTrip expects
                // microseconds, hence the factor 1000: 250 becomes 250000, shown as 0.25 s.
                StateMachineTrip(tripby, tripTime * 1000, 0);
            }
        }
        // Static Constructor added to override default execution of static constructor which is lazy.
        // When accessed must check the parent class exists for its static ctor to run
        static SessionMain() {
        }
    }
}
