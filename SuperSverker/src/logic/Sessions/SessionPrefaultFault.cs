/*
 * Runs one prefault/fault test session on the generator devices through a state machine whose
 * state definitions are written to the registry under DEVICE\Prefault and read back by
 * SM.LoadFromReg. SetMachineState rewrites those definitions for the chosen mode (FAULT, PREFAULT,
 * SEQUENCE or MTT), and StartTestSession loads them and starts at state 1, 2 or 4. The machine's
 * callbacks update the GUI trip panel and fill ResultRecording and tripResult. The save and load
 * methods move state settings, AppTimers values, BI settings and reference curves between a
 * Recording and the registry, with currentState choosing the branch taken throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SuperSverker.logic;
using SverkerDLL;
using SverkerDLL.Database;
using SverkerDLL.CANOpen;
using Microsoft.Win32;
using SuperSverker.Messages;
using ToGui = SuperSverker.Messages.ToGui;
using System.Diagnostics;
using BulkParser;
using Languages;
using SuperSverker.hmi;
using System.Threading;
using SuperSverker.logic.Report;
using SuperSverker.logic.Sessions;
using System.Runtime.InteropServices;
using Halloween;
using SuperSverker.hmi.tools.Diagram;
using ReferenceGraphData = SuperSverker.hmi.tools.Diagram.ReferenceGraphData;

namespace SuperSverker.logic.Sessions
{
    /// <summary>
    /// Holds one session's state between GUI calls and state-machine callbacks. Most callbacks
    /// branch first on currentState, so a mode change only takes effect after SetMachineState has
    /// rewritten the registry states and StartTestSession has reloaded them into SM.
    /// </summary>
    public class SessionPrefaultFault : BaseSession
    {
        /// <summary>
        /// Starts true and is cleared only by StartTestSession, then set again by StopTestSession.
        /// StateMachineDone reads it to tell a user stop, which gets a STOP event with the elapsed
        /// time, from a run that ended by itself.
        /// </summary>
        private bool manualStop = true;
        /// <summary>
        /// Environment.TickCount in milliseconds at the latest state change. StateMachineDone
        /// subtracts it from StopTickCounter and multiplies by 1000, e.g. change at 10000 ms and
        /// stop at 10250 ms gives 250 ms stored as 250000.
        /// </summary>
        private int StateChangeTickCounter = System.Environment.TickCount;

        // Begin Declarations
        private const string DEVICE = "SOFTWARE\\Sverker900\\APP\\PREFAULT";
        /// <summary>
        /// Doubles as SESSION_NAME, as the Instrument written into saved recordings and as the name
        /// used when building worksheets and ResidualVoltage objects.
        /// </summary>
        private string applicationName;
        private IDatabase dataBase;
        private CanOpenManager canopen;
        private AccessWrapperGpio gpio;
        /// <summary>
        /// Filled once by ResetWorkSheet in the constructor. InitLogPrefaultMTT defines MTT log
        /// columns and AddValuesToPrefaultMTTLog stores row values by walking this same list in the
        /// same order, so columns and values line up only while the list is unchanged between the
        /// two.
        /// </summary>
        private List<GeneratorBase> currentlyActiveDevices;
        private string current_generatorview;
        /// <summary>
        /// Written only by PrepareSystemTimers, which truncates the three AppTimers floats into
        /// these fields.
        /// </summary>
        private uint prefault_timer_period, fault_timer_period;
        private uint off_delay_period;
        private string current_actiontype;
        /// <summary>
        /// Compared against "FAULT", "PREFAULT", "SEQUENCE" and "MTT"; any other value leaves the
        /// registry state definitions untouched and sends callbacks down their non-MTT paths.
        /// </summary>
        private string currentState; //Used for determining fault, prefault or sequence test.
        /// <summary>
        /// Gates SaveRecording: results are copied out only while this is true. Set by
        /// StartTestSession and a non-trip StateMachineDone; cleared by save, load and
        /// StopTestSession.
        /// </summary>
        private bool testExecuted = false;
        /// <summary>
        /// Results of the current or last run. Null until a start, replaced by an empty Recording
        /// on each non-MTT start, and kept across MTT starts so MTT rows accumulate until a reinit.
        /// </summary>
        Recording ResultRecording;
        private BIEventHandler BIEventHndl;
        /// <summary>
        /// True when the loaded Recording carries a Version value; passed on to LoadBiSettings so
        /// it reads the matching layout.
        /// </summary>
        bool NewRecordingFormat = false;
        /// <summary>
        /// Table handed to the GUI and returned by GetTripLog; null means no table, so GetTripLog
        /// returns null.
        /// </summary>
        TripResult tripResult = null;

        /// <summary>
        /// Set by LoadRecording for SEQUENCE, FAULT and MTT so the StateMachineTrip call made from
        /// LoadResult attaches the rebuilt table to its GUI message. StateMachineTrip clears it
        /// after that one call.
        /// </summary>
        bool LoadingSeqORFaultTest = false;

        /// <summary>
        /// Set by StopTestSession from Environment.TickCount, in milliseconds, and read by
        /// StateMachineDone for the STOP event time.
        /// </summary>
        private int StopTickCounter = 0;
        private int ResultStartState = 0;
        private int ResultMaxStates = 0;

        /// <summary>
        /// Refreshed from the Show3UoOnOff setting in settingsSave and InitLogPrefaultMTT; when
        /// true, MTT rows and saved states gain a residual-voltage entry.
        /// </summary>
        private bool Show3Uo = false;
        /// <summary>
        /// Set when MTT is chosen or a recording is saved. StartTestSession then rebuilds the MTT
        /// log from scratch instead of appending rows to the previous one.
        /// </summary>
        private bool PrefaultMTTDataDirty = false;
        /// <summary>
        /// Number of MTT rows added so far: raised for a trip in StateMachineTrip and for no trip
        /// in StateMachineStateChange. A value of 0 at start forces InitPrefaultMTT; LoadResult
        /// sets it to the number of loaded records.
        /// </summary>
        private int PrefaultMTTTripCounter = -1;

        /// <summary>
        /// Static, so shared by every session instance; SaveSettings copies the stored reference
        /// curves into an MTT recording only when it is true.
        /// </summary>
        public static bool IncludeReferenceSettings;
        /// <summary>
        /// Static; LoadRecording sets it true and StartTestSession sets it false.
        /// </summary>
        public static bool LoadSavedData;

        //constructor
        public SessionPrefaultFault(string applicationName, string generatorviewer)
        {
            // Flags are cleared first so a failure later in the constructor leaves sessionStarted
            // false; it is set true only as the last step.
            this.testIsRunning = false;
            this.sessionStarted = false;
            this.applicationName = applicationName;
            current_generatorview = generatorviewer;
            dataBase = DeviceDatabase.Instance;
            canopen = CanOpenManager.Instance;
            gpio = AccessWrapperGpio.Instance;

            hasResult = false;
            ResultRecording = null;
            testExecuted = false;

            // Must run before SetMaxUsedWorksheets below, because it is what fills
            // currentlyActiveDevices that the call receives.
            this.ResetWorkSheet();

            // Three worksheets match the three that InitializeBords prepares (1, 2 and a copy of 2
            // in 3). The value is static and is reused by StartTestSession for every action except
            // PREFAULT.
            SYSTEM_SETTINGS.MaxUsedWorksheets = 3;
            canopen.SetMaxUsedWorksheets(currentlyActiveDevices, SYSTEM_SETTINGS.MaxUsedWorksheets);
            // The machine is built before InitStates writes the default state definitions, and
            // LoadFromReg then reads them back, so the registry is the only hand-off between the
            // definitions and the machine.
            SM = new TheStateMachine(this, dataBase, 4);
            this.InitStates(ref SM);
            SM.LoadFromReg(DEVICE + "\\Prefault");
            {
                // GUIValuesChanges is set to 1 here and whenever a generator table changes, and
                // back to 0 by StartTestSession.
                RegistryKey reggy = Registry.LocalMachine.CreateSubKey(DEVICE);
                reggy.SetValue("GUIValuesChanges", 1, RegistryValueKind.DWord);
                reggy.Close();
            }

            // BI voltage and mode are restored from the session's BiSettings key before the boards
            // receive their worksheets.
            canopen.SetBiVoltandModefromReg("APP\\PREFAULT\\BiSettings");
            this.InitializeBords();

            // EnableBIEventLogging uses this handler, so it cannot be called before this point;
            // StartTestSession and StateMachineDone both call it.
            this.BIEventHndl = new BIEventHandler();
            canopen.EnableSystemStateRelay(false, currentlyActiveDevices);

            this.sessionStarted = true;
        }

        /// <summary>
        /// Writes the three default states (prefault, fault, off delay) as registry entries 1 to 3;
        /// the constructor loads them into SM right after.
        /// </summary>
        private void InitStates(ref TheStateMachine SM)
        {
            List<string> mainColumns;           

            //The Prefault state
            mainColumns = new List<string>() { "U1", "U2", "U3", "U4", "I1", "I2", "I3" };
            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val("SOFTWARE\\Sverker900");

            // Outside expert mode the main columns get default harmonics and timing mode is off;
            // in expert mode only timing mode is turned on.
            if (settings.EXPERT_MODE_ON_OFF == 0)
            {
                Utilities.SetHarmonicsDefault(mainColumns, new List<string>() { "PR_F" }, new List<int>() { 3 });
                Utilities.EnableTimingMode(false,"SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings", false);
            }
            else
            {
                Utilities.EnableTimingMode(true, "SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings", false);
            }

            // State 1 ignores trips, does not run the trip timer and is marked as a last state,
            // with M_TIME 2100.
            MachineState state = new MachineState(MachineState.STATE_TYPE.ON);
            state.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            state.Property.start_trip_timer = false;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            state.TripFormat = "------";
            state.BO = true;
            state.M_TIME = 2100;
            state.Property.last_state = true;
            state.Save2Reg(DEVICE + "\\Prefault", 1);

            // AppTimers holds three floats read as prefault, fault and off-delay time; a missing
            // value leaves the array's zeros in place.
            float[] app_timers = new float[3];
            uint handle = RegBinaryAccess.RegCreateKey("SOFTWARE\\Sverker900\\APP\\PREFAULT");
            RegBinaryAccess.RegReadValue(handle, "AppTimers", app_timers);
            RegBinaryAccess.RegCloseKey(handle);

            //The Fault state
            state = new MachineState(MachineState.STATE_TYPE.ON);
            state.ON_TRIP = MachineState.TRIP_TYPE.TRIP;
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            state.TripFormat = "Trip {0:F03}";
            state.BO = true;
            // Fault time here is app_timers[1] divided by 1000 and rounded to three decimals, e.g.
            // 1500 gives 1.5.
            double t = Math.Round(Convert.ToDouble(app_timers[1]) / 1000.0, 3);
            state.M_TIME = (float)t;
            // With an off delay of zero the fault state ends the run; otherwise it is followed by
            // the off-delay state 3.
            if (app_timers[2] == 0)
            {
                state.Property.last_state = true;
            }
            else
            {
                state.Property.last_state = false;
            }
            state.Save2Reg(DEVICE + "\\Prefault", 2);

            //The Off Delay state
            state = new MachineState(MachineState.STATE_TYPE.ON);
            state.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
            state.TripFormat = "OffD {0:F03}";
            state.BO = true;
            // Off-delay time uses the same scaling as the fault state above, e.g. 250 gives 0.25.
            t = Math.Round(Convert.ToDouble(app_timers[2]) / 1000.0, 3);
            state.M_TIME = (float)t;
            state.Property.last_state = true;
            state.Save2Reg(DEVICE + "\\Prefault", 3);
        }

        /// <summary>
        /// Creates four worksheets, registers 1 to 3 with the database, writes 1 and 2 to the
        /// boards, fills 3 as a copy of 2 before writing it, and leaves worksheet 1 selected.
        /// </summary>
        private void InitializeBords()
        {
            //create the worksheets and load them to a List
            Utilities.InitializeWS(this.applicationName, 4);
            //The new worksheets from previus step are stored as the current worksheet in all the devices.
            List<uint> wsList = new List<uint>();
            wsList.Add(1);
            wsList.Add(2);
            wsList.Add(3);
            dataBase.ConnectionDependentPrep(wsList);
            Utilities.SaveWSToRegistry(this.applicationName);
            dataBase.WriteWorksheetToBoard(1, true);
            dataBase.WriteWorksheetToBoard(2, true);
            // Worksheet 3 must be filled from 2 before WriteWorksheetToBoard(3); SessionMessage
            // and StartTestSession copy 2 to 3 again later to keep them matched.
            dataBase.CopyWorksheet(2, 3, true, 0x7);
            dataBase.WriteWorksheetToBoard(3, true);
            dataBase.SetCurrentWorksheet(1);

        }
        
        /// <summary>
        /// Refreshes currentlyActiveDevices and resets each device's worksheet. A device named "U4"
        /// is skipped while the supply setup's OnOff is true, so its worksheet is kept as it is.
        /// </summary>
        private void ResetWorkSheet()
        {
            SUPPLY_SETUP PowerSupply = new SUPPLY_SETUP();
            PowerSupply.Reg2val();

            currentlyActiveDevices = dataBase.GetActiveGenerators();
            foreach (GeneratorBase device in currentlyActiveDevices)
            {
                if (device.NAME.Equals("U4") && PowerSupply.OnOff)
                {
                    continue;
                }
                else
                {
                    canopen.ResetWorksheet(device.NAME);
                }
            }
        }

        /// <summary>
        /// Drops results and sets the trip panel back to "------" with a stopped timer at 0.
        /// </summary>
        public override void ResetLog()
        {
            if (ResultRecording != null)
            {
                ResultRecording = null;
            }

            tripResult = null;

            TripPanelUpdateEventArgs TPe = new TripPanelUpdateEventArgs();
            TPe.trip_panel_text = "------";
            TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            TPe.timer_value = 0;
            MessageToGuiAction(new ToGui.TripPanelUpdate(TPe));
        }

        /// <summary>
        /// Casting float to uint truncates, e.g. 1500.7 becomes 1500.
        /// </summary>
        private void PrepareSystemTimers()
        {
            float[] timers = new float[3];

            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(handle, "AppTimers", timers);
            RegBinaryAccess.RegCloseKey(handle);

            prefault_timer_period = 0;
            fault_timer_period = 0;
            off_delay_period = 0;
            // Timers loaded from static regestry
            prefault_timer_period = (uint)(timers[0]);
            fault_timer_period = (uint)(timers[1]);
            off_delay_period = (uint)(timers[2]);

        }
        public override Action<SuperSverker.Messages.MessageToGui> MessageToGuiAction { get; set; }

        public override event TripPanelUpdateEventHandler TripPanelUpdateHandler;
        public override event EventHandler SystemErrorEventHandler;

        public override string SESSION_NAME
        {
            get
            {
                return this.applicationName;
            }

            set
            {
                this.applicationName = value;
            }
        }

        /// <summary>
        /// Always returns true once SM.Exit returns.
        /// </summary>
        public override bool CloseTestSession()
        {
            SM.Exit();
            return true;
        }

        /// <summary>
        /// Order matters: result storage is prepared first, the worksheet count is set, SM reloads
        /// the registry states that SetMachineState or InitPrefaultMTT wrote, BI logging is
        /// switched, and only then does SM start.
        /// </summary>
        public override bool StartTestSession(string generatorView, string actionType)
        {
            this.DisplayErrorWarningMsgs = true;
            this.testIsRunning = true;
            current_actiontype = actionType;

            hasResult = true;

            manualStop = false;

            SuperSverker.logic.Sessions.SessionPrefaultFault.LoadSavedData = false;
            
            // MTT rebuilds everything when there is no recording, the data is dirty or no rows
            // exist: e.g. right after SetMachineState("MTT") it calls InitPrefaultMTT(true). A
            // second start with three rows and nothing changed only rewrites the states, so new
            // rows append to the same log.
            if (actionType == "MTT")
            {
                if (ResultRecording == null || PrefaultMTTDataDirty || PrefaultMTTTripCounter == 0)
                {
                    InitPrefaultMTT(true);
                }
                else
                {
                    SetupPrefaultMTTStates();
                }

                PrefaultMTTDataDirty = false;
            }
            else
            {
                // Every non-MTT start begins with an empty Recording and no table.
                ResultRecording = new Recording();

                tripResult = null;
            }

            testExecuted = true;

            LoadingSeqORFaultTest = false;
            bool BiTime = false;
            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val("SOFTWARE\\Sverker900");
            // Only expert mode turns on BI event logging, and only for FAULT and SEQUENCE;
            // StateMachineDone builds event results only when logging was on.
            if (settings.EXPERT_MODE_ON_OFF == 1)
            {
                BiTime = true;
            }

            // PREFAULT runs on one worksheet; every other action uses the shared maximum set in
            // the constructor.
            if (actionType == "PREFAULT")
            {
                canopen.SetMaxUsedWorksheets(currentlyActiveDevices, 1);
            }
            else
            {
                canopen.SetMaxUsedWorksheets(currentlyActiveDevices, SYSTEM_SETTINGS.MaxUsedWorksheets);
            }

            // Reloading here picks up whatever SetMachineState or InitPrefaultMTT last wrote under
            // DEVICE\Prefault.
            SM.LoadFromReg("SOFTWARE\\Sverker900\\APP\\PREFAULT\\Prefault");
            {
                RegistryKey reggy = Registry.LocalMachine.CreateSubKey(DEVICE);
                reggy.SetValue("GUIValuesChanges", 0, RegistryValueKind.DWord);
                reggy.Close();
            }

            if (BiTime)
            {
                if (actionType == "FAULT" || actionType == "SEQUENCE")
                {
                    EnableBIEventLogging(true);
                }
            }
            if (actionType == "MTT")
            {
                // MTT refreshes worksheet 3 from 2 and zeroes RMS values on worksheet 4 before
                // starting.
                dataBase.CopyWorksheet(2, 3, true, 0x7);
                dataBase.SetRmsValuesToZero(4);
            }

            // FAULT starts in the fault state 2 and MTT in state 4; PREFAULT, SEQUENCE and any
            // other action start in state 1.
            switch (actionType)
            {
                case "FAULT":
                    SM.Start(2);
                    break;

                case "MTT":
                    SM.Start(4);
                    break;

                default: // PrefaultSeq and PrefaultFault
                    SM.Start(1); // Start with state 1
                    break;
            }
            return true;
        }

        /// <summary>
        /// Also mirrors the flag into SM.BI_EVENT_ENABLED, which StateMachineDone reads to decide
        /// whether to build event results.
        /// </summary>
        public override void EnableBIEventLogging(bool enabled)
        {
            string store_path = "SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings";
            BIEventHndl.EnabelBIEventLogging(enabled, store_path);
            this.SM.BI_EVENT_ENABLED = enabled;
        }

        public override bool StopTestSession()
        {
            // The tick count is taken before stopping SM so StateMachineDone, which may run from
            // the stop, can compute the time spent in the last state.
            this.StopTickCounter = System.Environment.TickCount;
            this.manualStop = true;
            this.SM.Stop(0);

            // In MTT the panel shows "TESTS: n" when rows exist, else "STOPPED". With rows, the
            // log goes to the GUI with the stop message; without rows, a fresh Recording with
            // machine config and settings replaces the old one.
            if ((currentState == "MTT"))
            {
                TripPanelUpdateEventArgs TPe = new TripPanelUpdateEventArgs();
                if (PrefaultMTTTripCounter > 0 && currentState == "MTT")
                {
                    TPe.trip_panel_text = "TESTS: " + Convert.ToString(PrefaultMTTTripCounter);
                }
                else
                {
                    TPe.trip_panel_text = "STOPPED";
                }
                TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;

                ToGui.SessionStopped Message = new ToGui.SessionStopped();
                Message.TPe = TPe;
                Message.genResult = null;
                if ((currentState == "MTT") )
                {
                    if (tripResult.tripLog.Count > 0)
                    {
                        Message.genResult = tripResult.tripLog;
                    }
                    else
                    {
                        ResultRecording = new Recording();
                        Utilities.SaveMachineConfig(ResultRecording);
                        settingsSave(ResultRecording);
                        testExecuted = false;
                    }
                }
                MessageToGuiAction(Message);
            }
            else
            {
                // Outside MTT, stopping discards the run's results, so SaveRecording then has
                // nothing to copy.
                testExecuted = false;
                ResultRecording = null;
            }
            return true;
        }

        /// <summary>
        /// Shows the same "TESTS: n" or "STOPPED" text as an MTT stop; used after an MTT recording
        /// is loaded.
        /// </summary>
        private void PrefaultMTTRestored()
        {
            TripPanelUpdateEventArgs TPe = new TripPanelUpdateEventArgs();
            if (PrefaultMTTTripCounter > 0)
            {
                TPe.trip_panel_text = "TESTS: " + Convert.ToString(PrefaultMTTTripCounter);
            }
            else
            {
                TPe.trip_panel_text = "STOPPED";
            }
            TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;

            MessageToGuiAction(new ToGui.TripPanelUpdate(TPe));
        }

        /// <summary>
        /// Restores defaults on the three session worksheets.
        /// </summary>
        public override void LoadDefaultGeneratorSettings()
        {
            dataBase.LoadDefaultWorksheet(1);
            dataBase.LoadDefaultWorksheet(2);
            dataBase.LoadDefaultWorksheet(3);
        }

        /// <summary>
        /// The FAULT view reads worksheet 2 and every other view worksheet 1; the current worksheet
        /// stays switched afterwards.
        /// </summary>
        public override void ReadGeneratorValues(string generatorView, object generatorValues)
        {
            if (generatorView == "FAULT")
                dataBase.SetCurrentWorksheet(2);
            else
                dataBase.SetCurrentWorksheet(1);

            dataBase.ReadGeneratorValues(generatorView, generatorValues);
        }

        /// <summary>
        /// Any table edit raises GUIValuesChanges; an edit on worksheet 2 is also copied into
        /// worksheet 3 so the copy stays equal to the fault worksheet.
        /// </summary>
        public override void SessionMessage(Messages.ToSession.GeneratorTableUpdateMessage message)
        {
            uint ws = message.Worksheet;
            // Flag to notify that there is a change of gui values
            {
                RegistryKey reggy = Registry.LocalMachine.CreateSubKey(DEVICE);
                reggy.SetValue("GUIValuesChanges", 1, RegistryValueKind.DWord);
                reggy.Close();
            }
            if (ws == 2)
            {
                dataBase.CopyWorksheet(2, 3, false, 0x7);
            }
        }

        /// <summary>
        /// A state of -1 advances SM to its next state; any other value clears that state's trip
        /// source first so an old trip does not carry into the forced state.
        /// </summary>
        public override void SessionMessage(SuperSverker.Messages.ToSession.SetArmedStateFromActiveStateMessage message)
        {
            if (message.state == -1)
            {
                SM.SetNextState();
            }
            else
            {
                SM.States[message.state].Property.trip_source = 0x00;
                SM.ForceState(message.state);
            }
        }

        public override void SessionMessage(SuperSverker.Messages.ToSession.SetActiveStateFromArmedStateMessage message)
        {
            if (message.state == -1)
            {
                SM.SetNextState();
            }
            else
            {
                SM.States[message.state].Property.trip_source = 0x00;
                // The following state's trip source is cleared too, so SM.States must hold an
                // entry at message.state + 1.
                SM.States[message.state + 1].Property.trip_source = 0x00; // Insert this to have to much state name on screen after trip. Bug with inserting states in single state test
                SM.ForceState(message.state);
            }
        }

        /// <summary>
        /// Only SEQUENCE and FAULT record timeouts. pdo_time is multiplied by 1,000,000, e.g. 0.25
        /// gives 250000, the same unit as the event timestamps that resultSave_SEQUENCE divides by
        /// 1000.
        /// </summary>
        public override void StateMachine_StateTimeout(int state, uint biStatus)
        {
            if (currentState == "SEQUENCE" || this.currentState == "FAULT")
            {
                uint packetTime = Convert.ToUInt32(SM.States[state].Property.pdo_time * 1000.0f * 1000.0f);

                SM.EventContainer.StoreEvent(state, 0, packetTime, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT);
            }
        }

        /// <summary>
        /// Ends a run: shows the trip or "STOPPED" on the panel, builds event results for SEQUENCE,
        /// FAULT and MTT when logging was on, and always sends GenerationEnd.
        /// </summary>
        public override void StateMachineDone(int state_nr, uint biStatus)
        {
            bool atrip = false;
            bool ret = false;
            // Read before the next line, because EnableBIEventLogging(false) also clears
            // SM.BI_EVENT_ENABLED.
            bool restore_eventlogging = SM.BI_EVENT_ENABLED; // Test has been executed, need to restore previus setting

            this.EnableBIEventLogging(false);

            // A trip source left in state 1 or 2 means the run tripped.
            if (SM.States[1].Property.trip_source != 0x00 || SM.States[2].Property.trip_source != 0x00)
            {
                atrip = true;
            }

            if (atrip)
            {
                // The trip time is shown only when the run ended in state 3 and record 0 has a
                // tripping BI and a positive time; Time is in milliseconds, e.g. 1234 is shown as
                // 1.234 s.
                if (state_nr == 3 && this.ResultRecording.HasResult && ResultRecording.Result.Records.Count > 0 && !ResultRecording.Result.Records[0].TrippingBi.IsNullOrEmpty() && ResultRecording.Result.Records[0].Time > 0)
                {
                    String packetString = "------";
                    TripPanelUpdateEventArgs TPe = new TripPanelUpdateEventArgs();

                    packetString = "TRIP[" + ResultRecording.Result.Records[0].TrippingBi + "] ";
                    TPe.trip_panel_text = packetString + "{0:F03} s";
                    TPe.timer_value = (float)Math.Round(Convert.ToDouble(ResultRecording.Result.Records[0].Time) / 1000.0, 3);
                    TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;

                    MessageToGuiAction(new ToGui.TripPanelUpdate(TPe));
                }
            }
            else
            {
                // Timer value -1 with STOP mode marks a run without a trip.
                TripPanelUpdateEventArgs TPe = new TripPanelUpdateEventArgs();
                TPe.trip_panel_text = "STOPPED";
                TPe.timer_value = -1;
                TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
                MessageToGuiAction(new ToGui.TripPanelUpdate(TPe));
            }
            if (this.currentState == "SEQUENCE" || this.currentState == "FAULT" || this.currentState == "MTT")
            {
                // Event results are built only when logging was on at the end of the run and at
                // least one event was stored.
                if (restore_eventlogging && SM.EventContainer.CONTAINS_EVENT)
                {
                    bool finalPacketTime = false;
                    ret = true;
                    if (!atrip) // Skipping this if we have had a trip, we don't want to add trip time to the list. It's already there.
                    {
                        // A user stop stores a STOP event with the milliseconds since the last
                        // state change scaled to microseconds.
                        if (manualStop)
                        {
                            uint packetTime = Convert.ToUInt32((StopTickCounter - StateChangeTickCounter));
                            SM.EventContainer.StoreEvent(state_nr, 0, packetTime * 1000, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.STOP);
                        }
                        else if (SM.States[state_nr].Property.pdo_time > 0.0f) // Skipping if this has been state's last micro delay
                        {
                            if (state_nr == 3 || state_nr == 2) // Skipping if this has been a state with less a microdelay, PreTrigger or Fault
                            {
                                finalPacketTime = true;
                            }
                        }
                        // Without a trip, StateMachineTrip never filled ResultRecording, so a new
                        // version 2 recording with machine config and settings is made here.
                        this.ResultRecording = new Recording();
                        this.ResultRecording.Version = 2;
                        Utilities.SaveMachineConfig(this.ResultRecording);
                        this.settingsSave(this.ResultRecording);
                        this.tripResult = null;
                        testExecuted = true;
                    }
                    else
                    {
                        // After a trip only state 3 gets the closing timeout, since the trip time
                        // is already in the event list.
                        if ((state_nr == 3) && (SM.States[state_nr].Property.pdo_time > 0.0))
                        {
                            finalPacketTime = true;
                        }
                    }
                    if (finalPacketTime)
                    {
                        SM.EventContainer.StoreEvent(state_nr, 0, Convert.ToUInt32(SM.States[state_nr].Property.pdo_time * 1000.0f * 1000.0f), biStatus, BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT);
                    }

                    // The event list is filtered before results are saved and the table is built,
                    // so both see the same events.
                    SM.FilterEventList();

                    bool  isSequence  = currentState == "SEQUENCE";

                    resultSave_SEQUENCE(ResultRecording,isSequence);
                    CreateResults_SEQUENCE(ResultRecording,isSequence);
                }
            }

            this.testIsRunning = false;

            ToGui.GenerationEnd Message = new ToGui.GenerationEnd();
            // The table goes out only when event results were built in this call.
            if (ret && tripResult != null && tripResult.tripLog != null)
            {
                Message.genResult = tripResult.tripLog;
            }

            MessageToGuiAction(Message);
        }

        /// <summary>
        /// Shows a trip on the panel and records it. Live trips come from SM with a state number;
        /// LoadResult calls it with state 0 to redisplay a loaded result without touching
        /// ResultRecording. Always returns false.
        /// </summary>
        public override bool StateMachineTrip(ushort trip, uint trip_time_us, int state_nr)
        {
            String tripSourceString = "No TRIP";
            TripPanelUpdateEventArgs TPe = new TripPanelUpdateEventArgs();

            if (trip != 0)
            {
                if (currentState == "MTT")
                {
                    // Values above 0xFF are ignored because Convert.ToByte in the log call below
                    // would throw for them.
                    if (trip <= 0xFF) // Trip to many biss given
                    {
                        PrefaultMTTTripCounter++;

                        tripSourceString = "TRIP[" + MachineState.GetTripSourceString(trip) + "] ";
                        TPe.trip_panel_text = tripSourceString + "{0:F03} s";
                        // Microseconds to seconds rounded to three decimals, e.g. 123456 gives
                        // 0.123.
                        TPe.timer_value = (float)Math.Round(Convert.ToDouble(trip_time_us) / 1000000.0, 3);
                        TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;

                        // Add to result file
                        uint ws = 2;
                        // Back to milliseconds for the log, e.g. 0.123 gives 123.
                        int time = Convert.ToInt32((TPe.timer_value) * 1000);

                        // MTT rows always take their generator values from worksheet 2.
                        AddValuesToPrefaultMTTLog("PR_F", ws, Convert.ToByte(trip), true, time);

                    }
                }
                else // Fault or Sequens)
                {
                    if ((trip & 0x1E) != 0) // Check that there is a trip and not only an timeout
                    {
                        tripSourceString = "TRIP[" + MachineState.GetTripSourceString(trip) + "] ";
                    }
                    else
                    {
                        tripSourceString = MachineState.GetTripSourceString(trip) + " ";
                    }

                    // Casting to int makes values of 2^31 µs and above negative, and those are
                    // shown with "?" instead of a time.
                    if ((int)trip_time_us >= 0)
                    {
                        TPe.trip_panel_text = tripSourceString + "{0:F03} s";
                    }
                    else
                    {
                        TPe.trip_panel_text = tripSourceString + "?";
                    }
                    TPe.timer_value = ((float)(trip_time_us) / 1000000.0f);
                    TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;

                    // Live trips save machine config and state settings first, then write the
                    // tripping BI and the time in milliseconds into record 0.
                    if (state_nr != 0)
                    {
                        Utilities.SaveMachineConfig(this.ResultRecording);
                        this.settingsSave(this.ResultRecording);
                        this.tripResult = null;
                        tripResult = null;
                        this.ResultRecording.Result.Records[0].TrippingBi = SuperSverker.logic.MachineState.GetTripSourceString(trip);
                        this.ResultRecording.Result.Records[0].Time = Convert.ToInt32(TPe.timer_value * 1000);
                    }
                }
            }
            else
            {
                // With no trip the panel shows "No TRIP" unless this is a state-0 call with a
                // nonzero time, which is shown as a trip time.
                if (state_nr != 0 || trip_time_us == 0)
                {
                    TPe.trip_panel_text = tripSourceString;
                    TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
                }
                else
                {
                    TPe.trip_panel_text = "TRIP {0:F03} s";
                    TPe.timer_value = ((float)(trip_time_us) / 1000000.0f);
                    TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
                }
            }
            
            SuperSverker.Messages.ToGui.GenTabUpdate Message = new ToGui.GenTabUpdate();
            Message.gen_ws_nr = 0x05;
            // The rebuilt table is attached only on the first call after LoadRecording; the flag
            // is cleared either way.
            if (this.LoadingSeqORFaultTest && tripResult != null && tripResult.tripLog != null)
            {
                Message.genResult = tripResult.tripLog;
            }
            this.LoadingSeqORFaultTest = false;
            Message.TPe = TPe;
            MessageToGuiAction(Message);            

            return false;
        }

        /// <summary>
        /// Updates the panel and generator tab when SM enters a state; in MTT it also routes the
        /// overshoot state and logs runs without a trip. Returns true only on the early exits
        /// shown.
        /// </summary>
        public override bool StateMachineStateChange(int state_nr, int old_state)
        {
            this.StateChangeTickCounter = System.Environment.TickCount;

            // A state with an empty TripFormat gets no GUI update at all.
            if (SM.States[state_nr].TripFormat.Length == 0)
            {
                return true;
            }
            TripPanelUpdateEventArgs TPe = new TripPanelUpdateEventArgs();

            if (currentState == "MTT")
            {
                // Entering state 3 in MTT jumps straight to state 4 unless the state is of the
                // OFF_DELAY_IDMT type, which SetupPrefaultMTTStates gives it.
                if (state_nr == 3) // Overshoot state
                {
                    if (SM.States[state_nr].Property.state_type != MachineState.STATE_TYPE.OFF_DELAY_IDMT)
                    {
                        SM.ForceState(4);
                    }
                    return true;
                }
                else if (state_nr == 4) // MTT off state
                {
                    // Re-entering state 4 from itself does nothing, so each pass logs at most
                    // once.
                    if (old_state == 4)
                    {
                        return true;
                    }

                    ushort trip = SM.States[2].Property.trip_source;
                    float trip_time = SM.States[2].Property.trip_time;
                    
                    // Coming from a real state, a trip in state 2 is only shown, because
                    // StateMachineTrip already logged it; no trip raises the counter and logs a
                    // row with time -1, which AddValuesToPrefaultMTTLog accepts as no trip.
                    if (old_state > 0)
                    {
                        if (trip != 0)
                        {
                            String tripSourceString = "TRIP[" + MachineState.GetTripSourceString(trip) + "] ";
                            TPe.trip_panel_text = tripSourceString + "{0:F03} s";
                            TPe.timer_value = (float)Math.Round(Convert.ToDouble(trip_time) / 1000000.0, 3);

                            TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;
                        }
                        else
                        {
                            PrefaultMTTTripCounter++;

                            TPe.trip_panel_text = "NO TRIP";
                            TPe.timer_value = 0;

                            TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;

                            // Add to result file
                            uint ws = 2;
                            int time = -1;

                            AddValuesToPrefaultMTTLog("PR_F", ws, Convert.ToByte(trip), true, time);
                        }
                    }
                    else
                    {
                        TPe.trip_panel_text = "------";
                    }

                }
            }

            if (currentState != "MTT")
            {
                // Outside MTT, once state 1 or 2 has tripped the normal tab update is skipped;
                // only entering state 3 in SEQUENCE or FAULT shows its countdown.
                if (SM.States[1].Property.trip_source != 0x00 || SM.States[2].Property.trip_source != 0x00)
                {
                    if (this.currentState == "SEQUENCE" || this.currentState == "FAULT")
                    {
                        if (state_nr == 3)
                        {
                            TPe.trip_panel_text = SM.States[state_nr].TripFormat;
                            TPe.timer_value = SM.States[state_nr].Property.pdo_time;

                            TPe.run_timer_mode = SM.States[state_nr].Property.trip_display_mode;
                            MessageToGuiAction(new ToGui.TripPanelUpdate(TPe));                            
                        }
                    }                    
                    return false;
                }
            }
            ToGui.GenTabUpdate Message = new ToGui.GenTabUpdate();
            // The tab is told which state number is now active.
            Message.gen_ws_nr = (uint)(state_nr);

            //set timer value
            if (SM.States[state_nr].Property.start_trip_timer)
            {
                // States with the trip timer show their own format and time; other non-MTT states
                // reset the panel, while MTT keeps the text set above.
                TPe.trip_panel_text = SM.States[state_nr].TripFormat;
                TPe.timer_value = SM.States[state_nr].Property.pdo_time;
                TPe.run_timer_mode = SM.States[state_nr].Property.trip_display_mode;
            }
            else if (currentState != "MTT")
            {
                TPe.trip_panel_text = "------";
                TPe.timer_value = 0;
                TPe.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            }

            Message.TPe = TPe;
            Message.State = SM.States[state_nr];

            //Send Message to Gen Tab
            MessageToGuiAction(Message);

            return false;
        }

        /// <summary>
        /// Pairs a TripLog with a flag telling whether it holds a storable result.
        /// </summary>
        private class TripResult
        {
            public TripLog tripLog;
            public bool containsResult;

            //constructors
            public TripResult(bool storableResult)
            {
                // This form keeps the TripLog's row numbering.
                this.containsResult = storableResult;
                this.tripLog = new TripLog("#");
            }

            //constructors
            public TripResult(bool storableResult, bool displayRowNumber,bool isSequence)
            {
                this.containsResult = storableResult;
                // Without row numbers, the log gets a state label list with an empty first entry
                // followed by translated labels; the sequence form has one more leading label than
                // the fault form.
                if (displayRowNumber)
                {

                    this.tripLog = new TripLog("#");
                }
                else
                {
                    this.tripLog = new TripLog("#", false);
                    List<string> states;
                    if (isSequence)
                    {
                        states = new List<string>() { "", Translate.T("PF"), Translate.T("F"), Translate.T("OD") };
                        
                    }
                    else
                    {
                        states = new List<string>() { "", Translate.T("F"), Translate.T("OD") };
                    }
                    this.tripLog.CreateStateConvertionList(states);
                }
            }
        }

        /// <summary>
        /// Names worksheet numbers 0 to 3; the methods here pass the same numbers as literals, e.g.
        /// 2 for the fault worksheet.
        /// </summary>
        internal class WorksheetIndex
        {
            public const int ZERO_INDEX = 0;
            public const int PREFAULT_INDEX = 1;
            public const int FAULT_INDEX = 2;
            public const int RAMPING_INDEX = 3;
        }

        /// <summary>
        /// Builds tripResult from a recording's event records. With columnHeader true the
        /// TripResult is made without row numbers and with state labels; Recording2Log fills the
        /// log through the ref argument.
        /// </summary>
        private void CreateResults_SEQUENCE(Recording rec, bool isSequence)
        {
            bool start_with_zero = true;
            bool times_in_states = true;
            bool show_time = true;
            bool demandZeroAdditionalInfo = true;
            bool records_em = false;

            bool columnHeader = true;
            bool rowNumber = false;

            this.tripResult = new TripResult(false, !columnHeader, isSequence);
            
            new Recording2Log(rec, ref this.tripResult.tripLog, start_with_zero, times_in_states, show_time, demandZeroAdditionalInfo, records_em, columnHeader, rowNumber);
        }

        /// <summary>
        /// Turns the state machine's stored BI events into one EventResultRecord per state, from
        /// state 1 (sequence) or 2 (fault) through 3, after first saving generator settings as
        /// results.
        /// </summary>
        private void resultSave_SEQUENCE(Recording rec,bool isSequence)
        {
            int stateMin = isSequence ? 1 : 2;
            int stateMax = 3;

            List<Boolean> valueShifter = new List<Boolean>();
            
            // Each pass shifts before testing, so mask bits 1 to 4 become valueShifter[0] to [3];
            // e.g. mask 0x0A gives true, false, true, false.
            int tripMask = SM.States[(int)MachineState.STATE_NR.FAULT].bi_setup.TRIP_Mask_;
            for ( int pos = 0 ; pos < 4 ; pos++)
            {
                tripMask = tripMask >> 1;
                if( (tripMask & 0x01) > 0) // Bit is set high
                {
                    valueShifter.Add(true);
                }
                else // Bit is set low
                {
                    valueShifter.Add(false);
                }
            }

            if (SM.EventContainer.CONTAINS_EVENT)
            {
                SaveGenertorSettingsAsResult(rec, isSequence);                

                for (int state = stateMin; state <= stateMax; state++)
                {
                    int state1 = state;

                    // The first state without events ends the whole method, so later states are
                    // not recorded either.
                    if (SM.EventContainer.LIST_SIZE_AT(state1) <= 0)
                    {
                        return;
                    }

                    EventResultRecord result = new EventResultRecord();
                    foreach (BI_EVENT_Element element in SM.EventContainer.GET_EVENT_LIST_AT(state1))
                    {
                        BI_EVENT_Element.BI_EVENT_TYPE eventPacketType = element.EVENT_TYPE;
                        BI.BI_EVENT_TYPE eventType;
                        switch (eventPacketType)
                        {
                            case BI_EVENT_Element.BI_EVENT_TYPE.EVENT:
                                eventType = BI.BI_EVENT_TYPE.Event;
                                break;

                            case BI_EVENT_Element.BI_EVENT_TYPE.TRIP:
                                eventType = BI.BI_EVENT_TYPE.Trip;
                                break;

                            case BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT:
                                eventType = BI.BI_EVENT_TYPE.Timeout;
                                break;

                            case BI_EVENT_Element.BI_EVENT_TYPE.STOP:
                                eventType = BI.BI_EVENT_TYPE.Stop;
                                break;

                            case BI_EVENT_Element.BI_EVENT_TYPE.START:
                                eventType = BI.BI_EVENT_TYPE.Start;
                                break;

                            default:
                                eventType = BI.BI_EVENT_TYPE.Undefined;
                                break;
                        }

                        // Timestamps are divided by 1000 and rounded, e.g. 1234567 gives 1235.
                        double timestampInMS = Convert.ToDouble(element.TIME_STAMP);
                        timestampInMS = Math.Round(timestampInMS / 1000.0, 0);

                        Int32 time = Convert.ToInt32(timestampInMS);
                        int status = (int)element.STATUS & 0x1E; // Mask out BI bitfields

                        uint mask = element.BI_MASK;
                        // The masked status is turned into a text through valueShifter so each BI
                        // bit shows as set or clear.
                        BI_Event bi = new BI_Event(time, Utilities.GetBIStatusString((UInt32)status, valueShifter), eventType);
                        result.BiEventList.Add(bi);
                    }
                    // Records are added in state order, which CreateResults_SEQUENCE relies on
                    // when it labels states.
                    rec.Events.Records.Add(result);
                }
            }

        }

        /// <summary>
        /// Copies generator settings of the states from firstState up to, not including, OFF_DELAY
        /// into result records by position, reusing existing records and adding missing ones, then
        /// appends the fault state's generators as one more record.
        /// </summary>
        private void SaveGenertorSettingsAsResult(Recording rec, bool isSequence)
        {
            ResultRecord storRes;
            // An empty record is added first when there is none, so index 0 exists and the loop
            // fills it.
            if (!rec.HasResult)
            {
                storRes = new ResultRecord();
                storRes.TrippingBi = "";
                rec.Result.Records.Add(storRes);
            }

            int firstState = isSequence ? (int)MachineState.STATE_NR.PRETRIGGER : (int)MachineState.STATE_NR.FAULT;
            int noOfStates = (int)MachineState.STATE_NR.OFF_DELAY;
            int Createdindex = 0;

            for (int i = firstState; i < noOfStates; i++)
            {
                if (rec.Result.Records.Count > Createdindex)
                {
                    storRes = rec.Result.Records[Createdindex];
                }
                else
                {
                    storRes = new ResultRecord();
                    rec.Result.Records.Add(storRes);
                }
                Createdindex++;
                RptGenerator tempGen = new RptGenerator();
                AddGeneratorsToResults(rec.Settings.States[i].Generators, storRes);
            
            }
            ResultRecord result3 = new ResultRecord();
            int thirdIndex = (int)MachineState.STATE_NR.FAULT;
            AddGeneratorsToResults(rec.Settings.States[thirdIndex].Generators,result3);
            rec.Result.Records.Add(result3);
        }

        /// <summary>
        /// Copies name, amplitude, frequency and phase of each generator; an empty list still gets
        /// one blank entry so the record is never empty.
        /// </summary>
        private void AddGeneratorsToResults(Generator_Settings Generators, ResultRecord resultRecord)
        {
            RptGenerator tempGen = new RptGenerator();
            if (Generators.Count > 0)
            {
                foreach (RptGenerator gen in Generators)
                {
                    tempGen = new RptGenerator();
                    tempGen.Name = gen.Name;
                    tempGen.Amplitude = gen.Amplitude;
                    tempGen.Frequency = gen.Frequency;
                    tempGen.Phase = gen.Phase;
                    resultRecord.Generators.Add(tempGen);
                }
            }
            else
            {
                resultRecord.Generators.Add(tempGen);
            }
        }
        /// <summary>
        /// Any state containing "FAULT" gives "FAULT", so "PREFAULT" also gives "FAULT", while
        /// "MTT" or "SEQUENCE" give "PREFAULT FAULT".
        /// </summary>
        public override string GetInstrumentString(string sessionState)
        {
            string instrument = string.Empty;

            instrument = sessionState.Contains("FAULT") ? "FAULT" : "PREFAULT FAULT";

            return instrument;
        }

        /// <summary>
        /// PREFAULT layout: state 1 runs without a timer, with M_TIME -1, and is marked as a last
        /// state; fault and off-delay states are written behind it.
        /// </summary>
        private void SetupPrefaultStates()
        {
            float[] app_timers = new float[3];
            
            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(handle, "AppTimers", app_timers);
            RegBinaryAccess.RegCloseKey(handle);
            
            MachineState state = new MachineState(MachineState.STATE_TYPE.ON);
            state.Property.start_trip_timer = false;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            state.TripFormat = "------";
            state.BO = true;
            state.M_TIME = -1;
            state.Property.last_state = true;
            state.Save2Reg(DEVICE + "\\Prefault", 1);  

            CreateFaultState(app_timers,false);

            CreateOffDelayState(app_timers);

        }

        /// <summary>
        /// FAULT layout: state 1 has M_TIME 0 and is not a last state; StartTestSession starts
        /// FAULT directly in state 2.
        /// </summary>
        private void SetupFaultStates()
        {

            float[] app_timers = new float[3];

            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(handle, "AppTimers", app_timers);
            RegBinaryAccess.RegCloseKey(handle);
            
            MachineState state = new MachineState(MachineState.STATE_TYPE.ON);
            state.Property.start_trip_timer = false;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            state.TripFormat = "------";
            state.BO = true;

            state.M_TIME = 0;

            state.Property.last_state = false;
            state.Save2Reg(DEVICE + "\\Prefault", 1);

            CreateFaultState(app_timers, false);

            CreateOffDelayState(app_timers);

        }

        /// <summary>
        /// Writes state 2. The fault time is in microseconds, e.g. 1500000 gives 1.5; zero becomes
        /// 2100 unless useTimevalZero is true, which only SEQUENCE passes. The state ends the run
        /// only when the off delay is zero.
        /// </summary>
        private void CreateFaultState(float[] app_timers, bool useTimevalZero)
        {
            MachineState state = new MachineState(MachineState.STATE_TYPE.ON);
            state.STATE_T = MachineState.STATE_TYPE.ON;
            double t = Math.Round(Convert.ToDouble(app_timers[1])/1000000.0, 3);
            state.M_TIME = (float)t;
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            state.ON_TRIP = MachineState.TRIP_TYPE.TRIP;
            state.TripFormat = "Trip {0:F03}";
            state.Property.last_state = false;
            if (app_timers[1] == 0 && !useTimevalZero)
            {
                state.M_TIME = 2100;
            }
            if (app_timers[2] == 0)
            {
                state.Property.last_state = true;
            }
            state.BO = true;
            state.Save2Reg(DEVICE + "\\Prefault", 2);
        }

        /// <summary>
        /// Writes state 3 as an OFF_DELAY state that always ends the run, e.g. 250000 gives 0.25.
        /// </summary>
        private void CreateOffDelayState(float[] app_timers)
        {
            MachineState state = new MachineState(MachineState.STATE_TYPE.OFF_DELAY);
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
            state.TripFormat = "OffD {0:F03}";
            state.BO = true;
            double t = Math.Round(Convert.ToDouble(app_timers[2])/1000000.0, 3);
            state.M_TIME = (float)t;
            state.Property.last_state = true;
            state.Save2Reg(DEVICE + "\\Prefault", 3);
        }

        /// <summary>
        /// SEQUENCE layout: state 1 counts down the prefault time, e.g. 2000000 gives 2.0, and
        /// leads into the fault state, which keeps a zero time as zero.
        /// </summary>
        private void SetupSequenceStates()
        {
            float[] app_timers = new float[3];
            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(handle, "AppTimers", app_timers);
            RegBinaryAccess.RegCloseKey(handle);

            //The Prefault trigger state
            MachineState state = new MachineState(MachineState.STATE_TYPE.ON);
            state.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
            state.TripFormat = "PreT {0:F03}";
            state.BO = true;
            double t = Math.Round(Convert.ToDouble(app_timers[0]) / 1000000.0, 3);
            state.M_TIME = (float)t;
            state.Property.last_state = false;
            state.Save2Reg(DEVICE + "\\Prefault", 1);
            
            CreateFaultState(app_timers, true);

            CreateOffDelayState(app_timers);
        }

        //creates a Prefault test with an overshoot state connected to an off delay state whith resetting trip on PIDMT
        private void InitPrefaultMTT(bool isInit)
        {
            // Starts a new recording and resets the row counter; with isInit the log columns are
            // defined again from the current devices.
            this.ResultRecording = new Recording();
            PrefaultMTTTripCounter = 0;

            if (isInit)
            {
                this.tripResult = new TripResult(true);
                this.InitLogPrefaultMTT();
            }
            else
            {
                this.tripResult = null;
            }
            // Machine config must be saved before settingsSave, which throws when the recording
            // has none.
            Utilities.SaveMachineConfig(this.ResultRecording);
            this.settingsSave(this.ResultRecording);

            this.PrefaultMTTDataDirty = false;

            this.SetupPrefaultMTTStates();
        }

        /// <summary>
        /// Defines the MTT log columns per non-supply generator: amplitude (voltage or current),
        /// phase and frequency, then BI and time, and residual voltage when enabled.
        /// </summary>
        public void InitLogPrefaultMTT()
        {
            List<SverkerDLL.GeneratorBase> devices = this.dataBase.GetActiveGenerators();
            foreach (GeneratorBase gen in this.currentlyActiveDevices)
            {
                if (!gen.IS_SUPPLY)
                {
                    // The worksheet is switched to 2 to load its values and then back, so the
                    // device's current worksheet is unchanged afterwards.
                    uint old_ws = gen.currentWSNumber;

                    // First load WS saved to Save Device
                    if (gen.ACTIVE)
                    {
                        gen.setCurrentWorksheet(false, 2, false);
                        gen.getWorksheet();
                        gen.setCurrentWorksheet(false, old_ws, false);
                    }

                    string columnName = Utilities.GetGenDisplayName(gen.NAME);
                    bool getVoltageAndCurrent = true;
                    // Two-phase generators use the first character of their display name;
                    // three-phase generators get no columns.
                    if (gen.MODE == GeneratorModeEnum.two_phaseLN || gen.MODE == GeneratorModeEnum.two_phaseLL)
                    {
                        columnName = columnName.Substring(0, 1);
                    }
                    else if (gen.MODE == GeneratorModeEnum.three_phaseLN || gen.MODE == GeneratorModeEnum.three_phaseLL)
                    {
                        getVoltageAndCurrent = false;
                    }

                    if (getVoltageAndCurrent)
                    {
                        // DEVICE_TYPE 1 is logged as a voltage column, any other type as a current
                        // column.
                        if (gen.DEVICE_TYPE == 1)
                        {
                            this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, columnName);
                        }
                        else
                        {
                            this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, columnName);
                        }

                        bool doGetPhaseAndFrequency = true;
                        if (doGetPhaseAndFrequency)
                        {
                            this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, columnName);
                            this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Frequency, columnName);
                        }
                    }
                }
            }
            if (this.currentState == "MTT")
            {

                this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, "BI");
                this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, "Time");
            }

            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val("SOFTWARE\\Sverker900");
            // The residual voltage adds voltage and phase columns only when ResidualVoltage
            // reports it available.
            if (settings.Show3UoOnOff == 1)
            {
                Show3Uo = true;
                ResidualVoltage Uo = new ResidualVoltage(1, dataBase, this.applicationName);
                if (Uo.IsAvailable)
                {
                    this.tripResult.tripLog.Show3Uo = false;
                    string ColumnName = Utilities.GetGenDisplayName(Uo.Name);
                    this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, ColumnName);
                    this.tripResult.tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, ColumnName);
                }
            }
        }

        /// <summary>
        /// Writes five MTT states: prefault countdown, trip state without a 2100 fallback, an
        /// OFF_DELAY_IDMT off delay, state 4 with BO off where StateMachineStateChange logs, and a
        /// final waiting state 5.
        /// </summary>
        private void SetupPrefaultMTTStates()
        {
            float[] app_timers = new float[3];

            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(handle, "AppTimers", app_timers);
            RegBinaryAccess.RegCloseKey(handle);

            //The Prefault trigger state
            MachineState state = new MachineState(MachineState.STATE_TYPE.ON);
            state.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
            state.TripFormat = "PreT {0:F03}";
            state.BO = true;
            double t = Math.Round(Convert.ToDouble(app_timers[0]) / 1000000.0, 3);
            state.M_TIME = (float)t;
            state.Property.last_state = false;
            state.Save2Reg(DEVICE + "\\Prefault", 1);

            //The trigger state
            state = new MachineState(MachineState.STATE_TYPE.ON);
            state.STATE_T = MachineState.STATE_TYPE.ON;
            t = Math.Round(Convert.ToDouble(app_timers[1])/1000000.0, 3);
            state.M_TIME = (float)t;
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            state.ON_TRIP = MachineState.TRIP_TYPE.TRIP;
            state.TripFormat = "Trip {0:F03}";
            state.Property.last_state = false;
            state.BO = true;
            state.Save2Reg(DEVICE + "\\Prefault", 2);

            //The MTT off delay state
            state = new MachineState(MachineState.STATE_TYPE.OFF_DELAY_IDMT);
            state.Property.start_trip_timer = true;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
            state.TripFormat = "OffD {0:F03}";
            state.BO = true;
            t = Math.Round(Convert.ToDouble(app_timers[2])/1000000.0,3);
            state.M_TIME = (float)t;
            state.Property.last_state = false;
            state.Save2Reg(DEVICE + "\\Prefault", 3);

            //The MTT off state
            state = new MachineState(MachineState.STATE_TYPE.ON);
            state.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            state.Property.start_trip_timer = false;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            state.TripFormat = "Trip {0:F03}";
            state.BO = false;
            state.M_TIME = -1;
            state.Property.last_state = false;
            state.Save2Reg(DEVICE + "\\Prefault", 4);

            //The MTT wait in off state
            state = new MachineState(MachineState.STATE_TYPE.ON);
            state.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
            state.Property.start_trip_timer = false;
            state.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;

            state.TripFormat = "-----";
            state.BO = false;
            state.M_TIME = -1;
            state.Property.last_state = true;
            state.Save2Reg(DEVICE + "\\Prefault", 5);
        }

        /// <summary>
        /// Records the mode and rewrites the registry states for it; StartTestSession loads them.
        /// MTT also marks the data dirty so the next start rebuilds its log.
        /// </summary>
        public override void SetMachineState(String state)
        {
            this.currentState = state;

            if (this.currentState.Equals("FAULT"))
            {
                this.SetupFaultStates();
            }
            else if (this.currentState.Equals("PREFAULT"))
            {
                this.SetupPrefaultStates();
            }
            else if (this.currentState.Equals("SEQUENCE"))
            {
                this.SetupSequenceStates();
            }
            else if (this.currentState.Equals("MTT"))
            {
                this.PrefaultMTTDataDirty = true;

                // Always generate "advanced" overshoot state setup
                this.SetupPrefaultMTTStates();
            }
        }

        /// <summary>
        /// Marks the data dirty so the next MTT start begins a new log rather than appending to a
        /// saved one.
        /// </summary>
        public override void RecordingHasBeenSaved()
        {
            testExecuted = false;
            ToGui.ResultSaved Message = new ToGui.ResultSaved();
            Message.genResult = true;
            MessageToGuiAction(Message);
            PrefaultMTTDataDirty = true;
        }

        /// <summary>
        /// Fills rec from ResultRecording only when one exists; results and events are copied only
        /// after an executed test, and settings only together with them.
        /// </summary>
        public override void SaveRecording(Recording rec)
        {
            rec.Instrument = this.applicationName;

            if (ResultRecording != null)
            {
                rec.Version = 2;

                if (testExecuted)
                {
                    bool saveSettings = false;

                    if (ResultRecording.HasResult)
                    {
                        saveSettings = true;

                        rec.Result = ResultRecording.Result;
                    }

                    if (ResultRecording.HasEventResult)
                    {
                        saveSettings = true;
                        rec.Events = ResultRecording.Events;
                    }

                    if (saveSettings)
                    {
                        rec.Settings = ResultRecording.Settings;
                    }
                }
                // IncludeInReport is compared with true, so a null value leaves rec.Timer as it
                // is.
                if (ResultRecording.Timer.IncludeInReport != null && ResultRecording.Timer.IncludeInReport == true)
                {
                    rec.Timer = ResultRecording.Timer;
                }
                VAM VAMData = VoltAmpereMeter.Instance.GetVAMData();
                if (VAMData != null)
                {
                    rec.VAM = VAMData;
                }
                // Timer data from the measure view, when present, replaces any timer copied above.
                ExtTimer TimerData = hmi.applications.Application_MeasureView.Instance.GetTimerData();
                if (TimerData != null)
                {
                    rec.Timer = TimerData;
                }
            }
        }

        /// <summary>
        /// Writes current settings into rec; for MTT with results the run's settings replace them,
        /// plus stored reference curves when IncludeReferenceSettings is set.
        /// </summary>
        public override void SaveSettings(Recording rec)
        {
            rec.Instrument = this.applicationName;
            rec.Version = 2;

            settingsSave(rec);

            if (rec.Settings.Mode.Equals(HMISettings.MODE_PREFAULT_MTT))
            {
                if ((ResultRecording != null) && (ResultRecording.HasResult))
                {
                    rec.Settings = ResultRecording.Settings;

                    if (IncludeReferenceSettings)
                    {
                        // An empty argument makes Reg2val use the stored MEASURED value.
                        ReferenceGraphData referenceGraphData = CURVES_SETTINGS.Reg2val(String.Empty);
                        if (referenceGraphData != null && referenceGraphData.Curves != null)
                        {
                            rec.Settings.ReferenceGraphData.Measured = referenceGraphData.measured;

                            foreach (ReferenceCurve curve in referenceGraphData.Curves)
                            {
                                Curve storCurveData = new Curve();
                                storCurveData.Type = curve.type;
                                storCurveData.I_Set = curve.i_set;
                                storCurveData.TimeMultiplier = curve.timeMultiplier;
                                storCurveData.DefTime = curve.DefTime;
                                storCurveData.MinTime = curve.MinTime;
                                rec.Settings.ReferenceGraphData.Curves.Curve.Add(storCurveData);
                            }
                        }
                    }
                }
            }
            VAM VAMData = VoltAmpereMeter.Instance.GetVAMData();
            if (VAMData != null)
            {
                rec.VAM = VAMData;
            }
            ExtTimer TimerData = hmi.applications.Application_MeasureView.Instance.GetTimerData();
            if (TimerData != null)
            {
                rec.Timer = TimerData;
            } 
        }


        /// <summary>
        /// Builds rec.Settings.States from registry states 1 to 3, then sets Mode, BI settings and
        /// timers. Throws when rec has no MachineConfig.
        /// </summary>
        private void settingsSave(Recording testRpt)
        {
            int maxStateCount = 3; 
            MachineConfig machineConfig = null;
            if (testRpt.HasMachineConfig)
            {
                machineConfig = testRpt.MachineConfig;
            }
            else
            {
                throw new Exception("Machine config missing in Recording");
            }
            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val("SOFTWARE\\Sverker900");
            bool expert = settings.EXPERT_MODE_ON_OFF == 1;

            Show3Uo = settings.Show3UoOnOff == 1;

            float[] app_timers = new float[3];
            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(handle, "AppTimers", app_timers);

            // The off-delay timer is in microseconds here; it counts as present only when it rounds
            // to at least one millisecond (Convert.ToInt32 rounds half to even), e.g. 400 and 500
            // give 0 and are excluded, 800 gives 1 and is included.
            bool includeOffDelayState = Convert.ToInt32((app_timers[2] / 1000)) > 0;

            List<GeneratorBase> allDevicesActive = dataBase.GetActiveGenerators();
            List<GeneratorBase> activeDevices = allDevicesActive.Where(x => x.IS_SUPPLY == false).ToList<GeneratorBase>();

            for (int state = 0; state < maxStateCount; state++)
            {
                uint ws = (uint)state + 1;
                MachineState dataState = new MachineState(MachineState.STATE_TYPE.ON);
                dataState.Reg2val(DEVICE + "\\Prefault", ws);

                // Create the log state
                Report.State logState = null;
                // States 1 and 2 are always added; state 3 only with a nonzero off delay and
                // expert mode on, and it carries only BO.
                if(ws < maxStateCount || (ws == maxStateCount && includeOffDelayState && expert))
                { 
                    logState = new Report.State();
                    logState.BO = (dataState.BO) ? Report.State.BO_STATUS.On : Report.State.BO_STATUS.Off;
                }

                if (ws < maxStateCount)
                {
                    logState.Bi.BI_Response = BI_Settings.BI_ACTION.None;

                    // ON_TRIP IGNORE gives response None, TRIP gives Next, and any other value
                    // gives Trip.
                    if ((int)dataState.ON_TRIP != (int)MachineState.TRIP_TYPE.IGNORE)
                    {
                        if( dataState.ON_TRIP == MachineState.TRIP_TYPE.TRIP)
                        {
                            logState.Bi.BI_Response = BI_Settings.BI_ACTION.Next;
                        }
                        else
                        {
                            logState.Bi.BI_Response = BI_Settings.BI_ACTION.Trip;
                        } 
                    }
                    
                    Generator_Settings genSettings = new Generator_Settings();

                    foreach (SverkerDLL.GeneratorBase device in activeDevices)
                    {
                        if (device.ACTIVE) // Saving all active devices except supply
                        {
                            RptGenerator generator = this.AddSettings(device, ws, (device.DEVICE_TYPE == 1), machineConfig);
                            if (generator != null)
                            {
                                genSettings.Add(generator);
                            }
                        }
                    }
                    // Frequency and phase are added only when the frequency rounds above zero in
                    // thousandths, e.g. 50.0 gives 50000 and then 50.
                    if (Show3Uo)
                    {
                        ResidualVoltage Uo = new ResidualVoltage(ws, dataBase, this.applicationName);
                        if (Uo.IsAvailable)
                        {
                            int magni = Convert.ToInt32(Uo.Amplitude * 1000);
                            int frequ = Convert.ToInt32(Uo.Frequency * 1000);
                            int angle = Convert.ToInt32(Uo.Angle * 1000);


                            RptGenerator generator = new RptGenerator();
                            generator.Name = Uo.Name;
                            generator.Amplitude = Uo.Amplitude;

                            if(frequ > 0 )
                            {
                                generator.Frequency = (Convert.ToDouble(frequ) / 1000);
                                generator.Phase = Convert.ToDouble(angle) / 1000;
                            }
                            genSettings.Add(generator);
                        }
                    }
                    logState.Generators = genSettings;
                }

                if (logState != null)
                {
                    testRpt.Settings.States.Add(logState);
                }
            }
            // Mode is what LoadRecording later reads as the session state.
            testRpt.Settings.Mode = this.currentState;

            this.SaveBiSettings("SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings", ref testRpt);

            // Must come after the states are added, since SaveTimersToRecord indexes
            // rec.Settings.States.
            SaveTimersToRecord(testRpt);
        }

        /// <summary>
        /// Appends one MTT row: per device amplitude, angle and frequency from worksheet ws, then
        /// BI, time and optional residual voltage, and adds a matching ResultRecord to
        /// ResultRecording.
        /// </summary>
        private void AddValuesToPrefaultMTTLog(string appId, uint ws, byte tripByte, bool containsTime, int time)
        {
            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val("SOFTWARE\\Sverker900");
            // With time in cycles on, the time column holds cycles instead of milliseconds.
            bool showTime = (settings.TimeInCycles == (uint)SYSTEM_SETTINGS.TIMEINCYCLES.ENABLED);

            DEFAULT_GENERATOR_SETUP tcs = new DEFAULT_GENERATOR_SETUP();

            tcs.Reg2val();
            // The stored frequency is in thousandths, e.g. 50000 gives 50.
            double systemFrequency = Convert.ToDouble(tcs.frequency) / 1000;

            List<GeneratorBase> ActiveDevices = dataBase.GetActiveGenerators();

            // Positive times come from trips and -1 from runs without a trip; any other value only
            // writes a trace line.
            if(time > 0 || time == -1) // If there is a trip there should be a time attribute
            {
                tripResult.tripLog.AddRow();
                int column = 0;
                ResultRecord resultRecord = new ResultRecord();
                foreach (SverkerDLL.GeneratorBase gen in this.currentlyActiveDevices)
                {
                    if (!gen.IS_SUPPLY)
                    {
                        string columnName = Utilities.GetGenDisplayName(gen.NAME);
                        string generatorName = gen.NAME;
                        bool doGetData = true;
                        if (gen.MODE == GeneratorModeEnum.two_phaseLN || gen.MODE == GeneratorModeEnum.two_phaseLL)
                        {
                            columnName = columnName.Substring(0, 1);
                            generatorName = generatorName.Substring(0, 1);
                            
                        }
                        else if (gen.MODE == GeneratorModeEnum.three_phaseLN || gen.MODE == GeneratorModeEnum.three_phaseLL)
                        {
                            doGetData = false;
                        }
                        if (doGetData)
                        {
                            uint currentWS = gen.currentWSNumber;
                            int magnitude = -1;
                            int frequency = -1;
                            int angle = -1;
                            if (gen.ACTIVE)
                            {
                                // The device is switched to ws, read and switched back to its
                                // previous worksheet.
                                gen.setCurrentWorksheet(false, ws, false); // Always save values from worksheet, ws is always the USER worksheet
                                WorkSheet worksheet = gen.getWorksheet();
                                frequency = worksheet.WsData.frequency;
                                angle = worksheet.WsData.angle;
                                // AC channels log amp1 and DC channels log dc, e.g. 1500 gives an
                                // amplitude of 1.5.
                                magnitude = frequency > 0 ? worksheet.WsData.amp1 : worksheet.WsData.dc;
                                this.tripResult.tripLog.StoreColumnData(column++, magnitude);
                                RptGenerator generator = new RptGenerator();
                                generator.Name = generatorName;
                                generator.Amplitude = Convert.ToDouble(magnitude) / 1000;
                                if(frequency > 0)
                                {
                                    this.tripResult.tripLog.StoreColumnData(column++, angle);
                                    this.tripResult.tripLog.StoreColumnData(column++, frequency);
                                    generator.Frequency = Convert.ToDouble(frequency) / 1000;
                                    generator.Phase = Convert.ToDouble(angle) / 1000;
                                }
                                else
                                {
                                    // DC channels store angle 0 and frequency -1.
                                    this.tripResult.tripLog.StoreColumnData(column++, 0);
                                    this.tripResult.tripLog.StoreColumnData(column++, -1);
                                }
                                resultRecord.Generators.Add(generator);
                                if (tripByte != 0)
                                {
                                    resultRecord.Event = ResultRecord.RecordEvent.Trip;
                                }
                                else
                                {
                                    resultRecord.Event = ResultRecord.RecordEvent.Timeout;
                                }
                                gen.setCurrentWorksheet(false, currentWS, false);
                            }
                            else
                            {
                                // Inactive devices keep their three columns filled with -1 so
                                // later columns stay aligned.
                                this.tripResult.tripLog.StoreColumnData(column++, -1);
                                this.tripResult.tripLog.StoreColumnData(column++, -1);
                                this.tripResult.tripLog.StoreColumnData(column++, -1);
                            }
                        }
                    }
                }
                // The raw trip byte goes into the BI column.
                int tripResultAsInt = tripByte;
                tripResult.tripLog.StoreColumnData(column++, tripResultAsInt);
                if (tripByte != 0)
                {
                    resultRecord.TrippingBi = MachineState.GetTripSourceString(tripByte);
                }
                if (containsTime)
                {
                    if (showTime)
                    {
                        // Milliseconds are turned into seconds, converted with the system
                        // frequency and rounded to one decimal.
                        double timeCycle = Convert.ToDouble(time);
                        timeCycle = Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs((float)timeCycle / 1000f, systemFrequency)), 1);
                        tripResult.tripLog.StoreColumnData(column++, timeCycle);
                    }
                    else
                    {
                        this.tripResult.tripLog.StoreColumnData(column++, time);
                    }
                    if (tripByte != 0)
                    {
                        resultRecord.Time = time;
                    }
                }

                // Residual voltage stores magnitude, and angle only when its frequency is above
                // zero.
                if (Show3Uo)
                {
                    ResidualVoltage Uo = new ResidualVoltage(ws, dataBase, this.applicationName);
                    {
                        if (Uo.IsAvailable)
                        {
                            int magnitude = Convert.ToInt32(Uo.Amplitude * 1000);
                            int frequency = Convert.ToInt32(Uo.Frequency * 1000);
                            int angle = Convert.ToInt32(Uo.Angle * 1000);

                            RptGenerator generator = new RptGenerator();
                            generator.Name = Uo.Name;
                            generator.Amplitude = Uo.Amplitude;

                            this.tripResult.tripLog.StoreColumnData(column++, magnitude);
                            if (frequency > 0)
                            {
                                this.tripResult.tripLog.StoreColumnData(column++, angle);
                                generator.Frequency = (Convert.ToDouble(frequency) / 1000);
                                generator.Phase = Convert.ToDouble(angle) / 1000;
                            }

                            resultRecord.Generators.Add(generator);
                        }
                    }
                }
                this.ResultRecording.Result.Records.Add(resultRecord);
            }
            else
            {
                Trace.WriteLine("AddValuesToPrefaultMTTLog: Time is zero");
            }
        }
        /// <summary>
        /// Null until a run or load has built a table.
        /// </summary>
        public override TripLog GetTripLog()
        {
            if (tripResult == null)
            {
                return null;
            }
            return tripResult.tripLog;
        }

        public override bool LoadMachineConfig(Recording rec)
        {
            return LoadTest.LoadMachineConfig(rec);
        }

        /// <summary>
        /// Loads a recording into the session: machine config and worksheets, then BI settings,
        /// timers and curves when LoadFromFile reports a mismatch, then tells the GUI and rebuilds
        /// results.
        /// </summary>
        public override void LoadRecording(Recording rec)
        {
            LoadSavedData = true;
            bool mismatch = false;
            string sessionState = rec.Settings.Mode;
            string sessionName = rec.Instrument;
            bool hasResult = rec.HasResult;

            // Each load needs to reset this procedure flag
            testExecuted = false;
            tripResult = null;

            // A recording without advanced mode but with IsAndActive set is loaded with expert
            // mode on.
            if (!Utilities.IsAdvancedModeActive(rec) && Utilities.IsAndActive(rec))
            {
                rec.MachineConfig.ExpertMode = MachineConfig.EXPERTMODE.ON;
            }

            try
            {
                if (rec.Version.HasValue)
                {
                    this.NewRecordingFormat = true;
                }
                else
                {
                    this.NewRecordingFormat = false;
                }
            }
            catch
            {
                this.NewRecordingFormat = false;
            }
            // LoadFromFile runs only when the machine config loads, and sets mismatch.
            if (LoadTest.LoadMachineConfig(rec))
            {
                LoadTest.LoadFromFile(rec, ref mismatch);
            }

            // Worksheet 3 is refreshed from 2 and written before BI settings and timers are
            // restored; errors from the timer and VAM updates are ignored.
            if (mismatch)
            {
                dataBase.CopyWorksheet(2, 3, true, 0x7);
                dataBase.WriteWorksheetToBoard(3, true);
                
                LoadBiSettings("SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings", rec,NewRecordingFormat);

                try
                {
                    hmi.applications.Application_MeasureView.Instance.UpdateTimer(rec);
                }
                catch (Exception e)
                {
                }

                try
                {
                    VoltAmpereMeter.Instance.UpdateVAM(rec);
                }
                catch (Exception e)
                {
                }

                LoadTimersFromRecord(rec);
                if (rec.Settings.Mode.Equals("MTT") && rec.Settings.ReferenceGraphData.Curves.Curve != null && rec.Settings.ReferenceGraphData.Curves.Curve.Count > 0)
                {
                    LoadReferenceGraphDataFromRecord(rec);
                }


                bool Supply_TestStart = false;
                Utilities.InitSupplySettings(Supply_TestStart);

            }
            else
            {
                 // Without a mismatch the result is not loaded and the current mode is kept.
                 hasResult = false;
                 sessionState  = this.currentState;
            }

            // FAULT selects worksheet 2 and PREFAULT worksheet 1; other modes leave the worksheet
            // unchanged.
            if (sessionState.Equals(HMISettings.MODE_FAULT))
            {
                dataBase.SetCurrentWorksheet(2);
            }
            else if (sessionState.Equals(HMISettings.MODE_PREFAULT))
            {
                dataBase.SetCurrentWorksheet(1);
            }

            LoadingSeqORFaultTest = false;
            if (sessionState.Equals("SEQUENCE") || sessionState.Equals("FAULT") || sessionState.Equals("MTT"))
            {
                LoadingSeqORFaultTest = true;                
            }

            // The GUI is told first, then LoadResult rebuilds the table and trip panel.
            MessageToGuiAction(new ToGui.ApplicationRecalled()
            {
                SessionName = sessionName,
                SessionState = sessionState,
                ConfigChanged = mismatch,
                HasResult = hasResult
            });
            LoadResult(rec, sessionState, hasResult);
        }

        /// <summary>
        /// Rebuilds the table and trip display from a loaded recording without running SM.
        /// </summary>
        private void LoadResult(Recording rec, String sessionState, bool hasResult)
        {
           uint packetTime = 0; // In us
           ushort trip = 0;
           PrefaultMTTTripCounter = 0;

            if (sessionState == "MTT")
            {
                if (hasResult && rec.Result.Records.Count > 0)
                {
                    this.ResultRecording = null;
                    bool start_with_zero = false;
                    bool times_in_states = true;
                    bool show_voltage_when_current_zero = false;
                    bool records_em = false;
                    bool demandZeroAdditionalInfo = true;
                    bool columnHeader = false;
                    bool rowNumber = false;
                    this.tripResult = new TripResult(false);
                    // MTT rows are rebuilt from the records, and the counter equals the record
                    // count so the next start appends.
                    new Recording2Log(rec, ref this.tripResult.tripLog, start_with_zero, times_in_states, show_voltage_when_current_zero, demandZeroAdditionalInfo, records_em, columnHeader, rowNumber);
                }
                PrefaultMTTTripCounter = (hasResult) ? rec.Result.Records.Count : 0;
                this.PrefaultMTTRestored();
                return;                
            }
            else if (hasResult && rec.Result.Records.Count > 0)
            {
                // Checking to see that testResult contains something and not is empty
                int resultIndex = 0;
                // Record 0's tripping BI text is turned into trip bits; a trip also takes its time
                // in milliseconds.
                trip = Utilities.GetBiFromString(rec.Result.Records[resultIndex].TrippingBi);
                if (trip != 0)
                {
                    hasResult = false;
                    packetTime = (uint)rec.Result.Records[resultIndex].Time.Value;
                }
            }

            if (sessionState == "SEQUENCE" || sessionState == "FAULT")
            {
                // SEQUENCE and FAULT rebuild their event table when the recording has event
                // records.
                if (rec.HasEventResult && rec.Events.Records.Count > 0)
                {
                    this.tripResult = new TripResult(false);
                    this.CreateResults_SEQUENCE(rec,(sessionState == "SEQUENCE"));
                }
            }

            // Calling StateMachineTrip in order to give the correct output regarding trip and timeout from testResult
            this.StateMachineTrip(trip, packetTime * 1000, 0);

            testExecuted = false;
        }

        /// <summary>
        /// Writes the recording's times back to AppTimers, scaling milliseconds by 1000, e.g. 1500
        /// gives 1500000; this mirrors SaveTimersToRecord.
        /// </summary>
        public void LoadTimersFromRecord(Recording rec)
        {
            float[] app_timers = new float[3];
            app_timers[0] = (float)(Convert.ToDouble(rec.Settings.States[(int)MachineState.STATE_NR.PRETRIGGER].MaxDuration) * 1000);
            app_timers[1] = (float)(Convert.ToDouble(rec.Settings.States[(int)MachineState.STATE_NR.FAULT].MaxDuration) * 1000);
            app_timers[2] = (float)(Convert.ToDouble(rec.Settings.States[(int)MachineState.STATE_NR.FAULT].OffDelay) * 1000);

            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegSetValue(handle, "AppTimers", app_timers);
            RegBinaryAccess.RegCloseKey(handle);
        }

        /// <summary>
        /// Copies the recording's reference curves into a ReferenceGraphData and stores it through
        /// CURVES_SETTINGS.
        /// </summary>
        public void LoadReferenceGraphDataFromRecord(Recording rec)
        {
            ReferenceGraphData settings = new ReferenceGraphData();
            settings.Curves = new List<ReferenceCurve>();

            settings.measured = rec.Settings.ReferenceGraphData.Measured;

            foreach (Curve curve in rec.Settings.ReferenceGraphData.Curves.Curve)
            {
                settings.Curves.Add(new ReferenceCurve()
                {
                    DefTime = (double)curve.DefTime,
                    timeMultiplier = (double)curve.TimeMultiplier,
                    i_set = (double)curve.I_Set,
                    type = curve.Type,
                    MinTime = (double)curve.MinTime
                });
            }

            SessionPrefaultFault.CURVES_SETTINGS.Save2Reg(settings);

        }

        /// <summary>
        /// Reads AppTimers and stores milliseconds, rounded, e.g. 1500000 gives 1500. Pretrigger
        /// and fault get MaxDuration; the off delay is kept on the fault state.
        /// </summary>
        public void SaveTimersToRecord(Recording rec)
        {
            float[] app_timers = new float[3];

            uint handle = RegBinaryAccess.RegCreateKey(DEVICE);
            RegBinaryAccess.RegReadValue(handle, "AppTimers", app_timers);

            rec.Settings.States[(int)MachineState.STATE_NR.PRETRIGGER].MaxDuration = Convert.ToInt32(app_timers[0] / 1000);
            rec.Settings.States[(int)MachineState.STATE_NR.FAULT].MaxDuration = Convert.ToInt32(app_timers[1] / 1000);
            rec.Settings.States[(int)MachineState.STATE_NR.FAULT].OffDelay = Convert.ToInt32(app_timers[2] / 1000);
        }

        /// <summary>
        /// Stores reference curves in the registry; expert mode uses an "advanced" subkey, so
        /// expert and normal modes keep separate sets.
        /// </summary>
        public static class CURVES_SETTINGS
        {
            private const string REG_PATH_BASE = "SOFTWARE\\Sverker900\\APP\\PREFAULT\\Prefault\\REFERENCEGRAPHDATA";
            /*************************************************************/
            /*		 Settings for             REFERENCE GRAPH DATA		 */
            /*************************************************************/
            public static void Save2Reg(ReferenceGraphData referenceGraphData)
            {
                try
                {
                    string REG_PATH = REG_PATH_BASE;

                    SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
                    settings.Reg2val("SOFTWARE\\Sverker900");
                    if (settings.EXPERT_MODE_ON_OFF == (int)MachineConfig.EXPERTMODE.ON)
                    {
                        REG_PATH += "\\advanced";
                    }

                    if (referenceGraphData != null)
                    {
                        // Old curves for the same measured value are removed first so fewer curves
                        // leave no stale numbered keys.
                        RegClear(referenceGraphData.measured);

                        using (RegistryKey subkey = Registry.LocalMachine.CreateSubKey(REG_PATH + "\\"))
                        {
                            subkey.SetValue("MEASURED", referenceGraphData.measured, RegistryValueKind.String);
                        }
                        
                        // Curves go under measured\1, measured\2 and so on, each value multiplied
                        // by CONVERT_FACTOR and rounded to a DWORD. Only "A", "V" and "Hz" store
                        // curves.
                        if (referenceGraphData.measured.Equals("A"))
                        {
                            for (int q = 0; q < referenceGraphData.Curves.Count(); q++)
                            {
                                using (RegistryKey subkey = Registry.LocalMachine.CreateSubKey(REG_PATH + "\\" + referenceGraphData.measured + "\\" + (q + 1).ToString()))
                                {
                                    subkey.SetValue("TYPE", Convert.ToString(referenceGraphData.Curves[q].type), RegistryValueKind.String);
                                    subkey.SetValue("I_SET", (Convert.ToInt32(referenceGraphData.Curves[q].i_set * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("DEFTIME", (Convert.ToInt32(referenceGraphData.Curves[q].DefTime * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("TM", (Convert.ToInt32(referenceGraphData.Curves[q].timeMultiplier * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("MINTIME", (Convert.ToInt32(referenceGraphData.Curves[q].MinTime * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                }
                            }
                        }
                        else if (referenceGraphData.measured.Equals("V"))
                        {
                            for (int q = 0; q < referenceGraphData.Curves.Count(); q++)
                            {
                                using (RegistryKey subkey = Registry.LocalMachine.CreateSubKey(REG_PATH + "\\" + referenceGraphData.measured + "\\" + (q + 1).ToString()))
                                {
                                    subkey.SetValue("TYPE", Convert.ToString(referenceGraphData.Curves[q].type), RegistryValueKind.String);
                                    subkey.SetValue("I_SET", (Convert.ToInt32(referenceGraphData.Curves[q].i_set * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("DEFTIME", (Convert.ToInt32(referenceGraphData.Curves[q].DefTime * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("TM", (Convert.ToInt32(referenceGraphData.Curves[q].timeMultiplier * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("MINTIME", (Convert.ToInt32(referenceGraphData.Curves[q].MinTime * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                }
                            }
                        }
                        else if (referenceGraphData.measured.Equals("Hz"))
                        {
                            for (int q = 0; q < referenceGraphData.Curves.Count(); q++)
                            {
                                using (RegistryKey subkey = Registry.LocalMachine.CreateSubKey(REG_PATH + "\\" + referenceGraphData.measured + "\\" + (q + 1).ToString()))
                                {
                                    subkey.SetValue("TYPE", Convert.ToString(referenceGraphData.Curves[q].type), RegistryValueKind.String);
                                    subkey.SetValue("I_SET", (Convert.ToInt32(referenceGraphData.Curves[q].i_set * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("DEFTIME", (Convert.ToInt32(referenceGraphData.Curves[q].DefTime * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("TM", (Convert.ToInt32(referenceGraphData.Curves[q].timeMultiplier * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                    subkey.SetValue("MINTIME", (Convert.ToInt32(referenceGraphData.Curves[q].MinTime * referenceGraphData.CONVERT_FACTOR)), RegistryValueKind.DWord);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is traced and ignored, so a save may be partial.
                    Trace.WriteLine("Error: Save2Reg(): " + ex.Message);
                }
            }

            /// <summary>
            /// Returns null when MEASURED is missing, not "A", "V" or "Hz", or on any exception. A
            /// non-empty argument overrides the stored measured value.
            /// </summary>
            public static ReferenceGraphData Reg2val(string measured)
            {
                Dictionary<int, ReferenceCurve> curves = new Dictionary<int, ReferenceCurve>();
                ReferenceGraphData referenceGraphData = new ReferenceGraphData();
                referenceGraphData.Curves = new List<ReferenceCurve>();

                string REG_PATH = REG_PATH_BASE;
                
                SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
                settings.Reg2val("SOFTWARE\\Sverker900");
                if (settings.EXPERT_MODE_ON_OFF == (int)MachineConfig.EXPERTMODE.ON)
                {
                    REG_PATH += "\\advanced";
                }

                try
                {
                    using (RegistryKey subkey = Registry.LocalMachine.CreateSubKey(REG_PATH))
                    {
                        if (subkey.GetValue("MEASURED") != null)
                        {
                            referenceGraphData.measured = (measured == String.Empty) ? subkey.GetValue("MEASURED").ToString() : measured;

                            if (!referenceGraphData.measured.Equals("A") && !referenceGraphData.measured.Equals("V") && !referenceGraphData.measured.Equals("Hz"))
                            {
                                referenceGraphData = null;
                                return null;
                            }
                        }
                        else
                        {
                            referenceGraphData = null;
                            return null;
                        }
                    }
                    
                    if (referenceGraphData.measured.Equals("A"))
                    {
                        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_PATH + "\\" + referenceGraphData.measured))
                        {
                            foreach (string keyName in key.GetSubKeyNames())
                            {
                                using (RegistryKey subkey = key.OpenSubKey(keyName))
                                {
                                    // Subkey names are parsed as numbers, so "01" and "1" both
                                    // give 1 and the second Add throws, making the result null.
                                    int keyNameInt = Convert.ToInt32((object)keyName);

                                    curves.Add(keyNameInt, new ReferenceCurve()
                                    {
                                        type = (ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), subkey.GetValue("TYPE").ToString(), true),
                                        i_set = Convert.ToDouble(subkey.GetValue("I_SET")) / referenceGraphData.CONVERT_FACTOR,
                                        DefTime = Convert.ToDouble(subkey.GetValue("DEFTIME")) / referenceGraphData.CONVERT_FACTOR,
                                        timeMultiplier = Convert.ToDouble(subkey.GetValue("TM")) / referenceGraphData.CONVERT_FACTOR,
                                        MinTime = Convert.ToDouble(subkey.GetValue("MINTIME")) / referenceGraphData.CONVERT_FACTOR
                                    });
                                }
                            }
                        }

                        // Numeric sort keeps "10" after "9", unlike name order.
                        var sortedDict = from entry in curves orderby entry.Key ascending select entry;

                        foreach (var item in sortedDict)
                        { // temp have the value of sorted dictionary
                            referenceGraphData.Curves.Add(item.Value);
                        }
                        return referenceGraphData;
                    }
                    else if (referenceGraphData.measured.Equals("V"))
                    {
                        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_PATH + "\\" + referenceGraphData.measured))
                        {
                            foreach (string keyName in key.GetSubKeyNames())
                            {
                                using (RegistryKey subkey = key.OpenSubKey(keyName))
                                {
                                    int keyNameInt = Convert.ToInt32((object)keyName);

                                    curves.Add(keyNameInt, new ReferenceCurve()
                                    {
                                        type = (ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), subkey.GetValue("TYPE").ToString(), true),
                                        i_set = Convert.ToDouble(subkey.GetValue("I_SET")) / referenceGraphData.CONVERT_FACTOR,
                                        DefTime = Convert.ToDouble(subkey.GetValue("DEFTIME")) / referenceGraphData.CONVERT_FACTOR,
                                        timeMultiplier = Convert.ToDouble(subkey.GetValue("TM")) / referenceGraphData.CONVERT_FACTOR,
                                        MinTime = Convert.ToDouble(subkey.GetValue("MINTIME")) / referenceGraphData.CONVERT_FACTOR
                                    });
                                }
                            }
                        }

                        var sortedDict = from entry in curves orderby entry.Key ascending select entry;

                        foreach (var item in sortedDict)
                        { // temp have the value of sorted dictionary
                            referenceGraphData.Curves.Add(item.Value);
                        }
                        return referenceGraphData;
                    }
                    else if (referenceGraphData.measured.Equals("Hz"))
                    {
                        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REG_PATH + "\\" + referenceGraphData.measured))
                        {
                            foreach (string keyName in key.GetSubKeyNames())
                            {
                                using (RegistryKey subkey = key.OpenSubKey(keyName))
                                {
                                    int keyNameInt = Convert.ToInt32((object)keyName);

                                    curves.Add(keyNameInt, new ReferenceCurve()
                                    {
                                        type = (ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), subkey.GetValue("TYPE").ToString(), true),
                                        i_set = Convert.ToDouble(subkey.GetValue("I_SET")) / referenceGraphData.CONVERT_FACTOR,
                                        DefTime = Convert.ToDouble(subkey.GetValue("DEFTIME")) / referenceGraphData.CONVERT_FACTOR,
                                        timeMultiplier = Convert.ToDouble(subkey.GetValue("TM")) / referenceGraphData.CONVERT_FACTOR,
                                        MinTime = Convert.ToDouble(subkey.GetValue("MINTIME")) / referenceGraphData.CONVERT_FACTOR
                                    });
                                }
                            }
                        }

                        var sortedDict = from entry in curves orderby entry.Key ascending select entry;

                        foreach (var item in sortedDict)
                        { // temp have the value of sorted dictionary
                            referenceGraphData.Curves.Add(item.Value);
                        }
                    }
                    return referenceGraphData;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Error: Reg2val(): " + ex.Message);
                    referenceGraphData = null;
                    return null;
                }
            }

            /// <summary>
            /// Deletes the subtree for one measured value only; curves stored for other values
            /// stay. A missing subtree throws from DeleteSubKeyTree and is traced.
            /// </summary>
            private static void RegClear(string measured)
            {
                string REG_PATH = REG_PATH_BASE;
                SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
                settings.Reg2val("SOFTWARE\\Sverker900");
                if (settings.EXPERT_MODE_ON_OFF == (int)MachineConfig.EXPERTMODE.ON)
                {
                    REG_PATH += "\\advanced";
                }

                using (RegistryKey subkey = Registry.LocalMachine.CreateSubKey(REG_PATH))
                {
                    try
                    {
                        if (subkey.SubKeyCount > 0)
                        {
                            subkey.DeleteSubKeyTree(measured);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Error: DeleteSubKeyTree: " + measured + " " + ex.Message);
                    }
                }
            }
        }
    }
}
