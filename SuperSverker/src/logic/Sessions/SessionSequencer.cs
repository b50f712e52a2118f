/*
 * Runs a sequencer test: a series of generator states whose settings are stored per state under
 * the DEVICE key and loaded into the TheStateMachine object held in SM. The constructor resets and
 * prepares every worksheet and board, then builds SM from the stored states. StartTestSession
 * reloads those states and starts at state 1. The state-change, trip and timeout callbacks push
 * timer text to the GUI and log BI events. StateMachineDone turns the finished state table into a
 * Recording (machine config, then settingsSave, then resultSave), builds the trip log and shows
 * it. LoadRecording goes the other way, writing a saved recording's states back into the store and
 * reloading SM from it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using SverkerDLL.Database;
using SverkerDLL.CANOpen;
using SverkerDLL;
using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;
using SuperSverker.Messages.ToSession;
using SuperSverker.logic;

namespace SuperSverker.logic.Sessions
{
    public class SessionSequencer : BaseSession
    {
        /// <summary>
        /// Root key for this application's stored settings; per-state entries sit under
        /// DEVICE\Sequencer indexed by state number, and state 1's BI setup is also copied to
        /// DEVICE\BiSettings.
        /// </summary>
        private const string DEVICE = @"SOFTWARE\Sverker900\APP\SEQUENCER";
        /// <summary>
        /// Value that SessionMessage compares with the message data to reopen the last result; it
        /// only acts once last_end_state is nonzero.
        /// </summary>
        public const int SHOW_RESULT_AGAIN = 42;
        /// <summary>
        /// Placed in gen_ws_nr, where StateMachineStateChange puts a plain state number; the
        /// end-of-run update carries STATE_MACHINE_DONE and trip-panel updates carry
        /// STATE_MACHINE_TRIP.
        /// </summary>
        public const uint STATE_MACHINE_DONE = 0x80000000;
        public const uint STATE_MACHINE_TRIP = 0x80000001;
        private string applicationName;
        private IDatabase dataBase;
        private CanOpenManager canopen;
        private AccessWrapperGpio gpio;
        private TripResult tripResult;
        private bool manualStop = true;
        private SuperSverker.logic.Report.Recording ResultRecording;
        private double frequency = 50.0;
        /// <summary>
        /// True from StartTestSession until a stop or a save; it decides whether StateMachineDone
        /// builds results and whether SaveRecording copies them.
        /// </summary>
        private bool testExecuted;
        private string currentViewer;
        private bool timeInCycles;
        private BIEventHandler BIEventHndl;
        private bool AdvancedModeEnabled;
        /// <summary>
        /// True when the loaded recording carries a Version; SaveRecording and settingsSave write
        /// Version 2, so recordings saved here count as the newer format.
        /// </summary>
        private bool NewRecordingFormat;
        /// <summary>
        /// Set by the first CAN error of a run; it blocks later errors from being forwarded and
        /// makes StateMachineDone drop the result. StartTestSession clears it, and so does
        /// StateMachineDone when results were pending.
        /// </summary>
        private bool DisplayingErrorMsg;
        /// <summary>
        /// Filled by ResetWorkSheet, which must run before the CAN setup calls that take this list.
        /// </summary>
        private List<GeneratorBase> currentlyActiveDevices;
        private bool can_err = false;
        /// <summary>
        /// Nonzero once a run has ended in a state, or once a result has been loaded (then it holds
        /// the record count); SHOW_RESULT_AGAIN only works after that.
        /// </summary>
        private int last_end_state = 0;
        private int totalTimeColumn;
        /// <summary>
        /// Millisecond tick of the last state change; StateMachineDone uses it to time a manual
        /// stop within the current state.
        /// </summary>
        private int StateChangeTickCounter = Environment.TickCount;
        /// <summary>
        /// Order matters: ResetWorkSheet fills currentlyActiveDevices before SetMaxUsedWorksheets
        /// reads it, and GetCurrentLastStateNumber reads the stored states before the state machine
        /// object is built and loaded from the same key.
        /// </summary>
        public SessionSequencer(string applicationName, string generatorviewer)
        {
            testIsRunning = false;
            sessionStarted = false;   

			// Get settings regarding timer
            SYSTEM_SETTINGS ss = new SYSTEM_SETTINGS();
            ss.Reg2val(SystemSettings.DEVICE_REGISTRY);
            timeInCycles = ss.TimeInCycles == 1;            
			// Get setting regarding Frequency
            DEFAULT_GENERATOR_SETUP defGenSetup = new DEFAULT_GENERATOR_SETUP();
            defGenSetup.Reg2val();
            // The stored frequency is divided by 1000 and rounded to three decimals, e.g. 50000
            // gives 50.0.
            frequency = Math.Round(((Convert.ToDouble(defGenSetup.frequency)) / 1000.0),3);
            this.applicationName = applicationName;
            dataBase = DeviceDatabase.Instance;            
            canopen= CanOpenManager.Instance;            
            gpio = AccessWrapperGpio.Instance;
            currentViewer = generatorviewer;
            ResetWorkSheet();
            int lastState = GetCurrentLastStateNumber();
            // GetCurrentLastStateNumber returns MAX_NR_STATES both when the last slot ends the
            // sequence and when no slot stops the scan, so that case is passed on as -1.
            if (lastState == TheStateMachine.MAX_NR_STATES)
            {
                lastState = -1;
            }
            canopen.SetMaxUsedWorksheets(currentlyActiveDevices, lastState);
            // Built only after the stored state count is known; the next line fills its states
            // from DEVICE\Sequencer.
            SM = new TheStateMachine(this, dataBase, TheStateMachine.MAX_NR_STATES);
            SM.SeqLoadFromReg(DEVICE + "\\Sequencer");
            canopen.SetBiVoltandModefromReg(@"APP\SEQUENCER\Sequencer\1");

            ResultRecording = null;

            tripResult = null;
            testExecuted = false;
            manualStop = true;
            // Every worksheet is written to the boards before the relay is switched and the event
            // handler is created; sessionStarted turns true only after that.
            InitializeBords();
            canopen.EnableSystemStateRelay(false, currentlyActiveDevices);
            sessionStarted = true;
            BIEventHndl = new BIEventHandler();           
        }

        /// <summary>
        /// Prepares all MAX_NR_STATES worksheets. Basic mode resets harmonics on every phase and
        /// turns timing mode off, and expert mode turns timing mode on. The worksheets are then
        /// initialised, prepared for boards 1..MAX_NR_STATES, saved, and written to each board in
        /// turn. Worksheet 1 is made current so that later reads start from the first state.
        /// </summary>
        private void InitializeBords()
        {
  			// set harmonics
            List<string> AllPhases = new List<string>
                {
                    "U1", "U2", "U3", "U4", "I1", "I2", "I3"
                };
            SYSTEM_SETTINGS ss = new SYSTEM_SETTINGS();
            ss.Reg2val(@"SOFTWARE\Sverker900");
            if (ss.EXPERT_MODE_ON_OFF == 0)//MODE_BASIC
            {
                SuperSverker.Utilities.SetHarmonicsDefault(AllPhases, new List<string> { "SEQR" }, new List<int> { TheStateMachine.MAX_NR_STATES });

                // Timing Mode
                SuperSverker.Utilities.EnableTimingMode(false, @"SOFTWARE\Sverker900\APP\SEQUENCER\Sequencer\1", true);
            }
            else
            {
                // Timing Mode
                SuperSverker.Utilities.EnableTimingMode(true, @"SOFTWARE\Sverker900\APP\SEQUENCER\Sequencer\1", true);
            }
			// Initialize Worksheets and DSP variables
            SuperSverker.Utilities.InitializeWS(applicationName, TheStateMachine.MAX_NR_STATES);
            
            // Board numbers run 1..MAX_NR_STATES, one per worksheet, matching the write loop
            // below.
            List<uint> bordsToSendDataTo = new List<uint>();
            for (uint i = 1; i <= TheStateMachine.MAX_NR_STATES; i++)
            {
                bordsToSendDataTo.Add(i);
            }
            //Send configuration to Database & FLASH
            dataBase.ConnectionDependentPrep(bordsToSendDataTo);
            SuperSverker.Utilities.SaveWSToRegistry(applicationName);

            for (uint tempWs = 1; tempWs <= TheStateMachine.MAX_NR_STATES; tempWs++)
            {	
                dataBase.WriteWorksheetToBoard(tempWs, true);
            }
            dataBase.SetCurrentWorksheet(1);
        }

        /// <summary>
        /// Resets the worksheet of each active generator and caches the active list in
        /// currentlyActiveDevices; U4 is left alone while the supply setup is on, so the supply
        /// voltage keeps its value.
        /// </summary>
        private void ResetWorkSheet()
        {
            // Sets the complete worksheet to default
            SUPPLY_SETUP suppsetup = new SUPPLY_SETUP();
            suppsetup.Reg2val();

            currentlyActiveDevices = dataBase.GetActiveGenerators();
            foreach (GeneratorBase device in currentlyActiveDevices)
            {
                // Don't reset the system supply voltage.
                if (!(device.NAME.Equals("U4") && suppsetup.OnOff))
                {
                    canopen.ResetWorksheet(device.NAME);
                }
            }
        }

        /// <summary>
        /// Clearing testExecuted stops a later SaveRecording from copying this run's result again;
        /// the GUI then receives a ResultSaved with genResult set.
        /// </summary>
        public override void RecordingHasBeenSaved()
        {
            testExecuted = false;
            ResultSaved resultSavedMessage = new ResultSaved();
            resultSavedMessage.genResult = true;
            MessageToGuiAction((SuperSverker.Messages.MessageToGui)resultSavedMessage);
        }

        public override bool LoadMachineConfig(SuperSverker.logic.Report.Recording rec)
        {
            // Delegates to LoadTest; LoadRecording calls the same method before loading the file.
            return LoadTest.LoadMachineConfig(rec);
        }

        /// <summary>
        /// Restores a saved recording. Expert mode is forced on when AND logic is used without
        /// advanced mode, the format flag is taken from Version, and the machine config is applied.
        /// The states are written back to the store, the timer is updated and the supplies are
        /// reinitialised only when loading changed the config; otherwise the result is ignored and
        /// the current viewer mode is kept. Finally the trip log is rebuilt, the GUI is told, and
        /// results are shown if present.
        /// </summary>
        public override void LoadRecording(SuperSverker.logic.Report.Recording rec)
        {
            bool configChanged = false;
            bool hasResult = rec.HasResult;
            string mode = rec.Settings.Mode;
            string appName = rec.Instrument;
            testExecuted = false;
            bool advancedModeEnabled = Utilities.IsAdvancedModeActive(rec);

            if (!advancedModeEnabled && Utilities.IsAndActive(rec))
            {
                rec.MachineConfig.ExpertMode = SuperSverker.logic.Report.MachineConfig.EXPERTMODE.ON;
            }
            // Evaluated again after ExpertMode may have been forced, so a recording that uses AND
            // counts as advanced for LoadResult.
            advancedModeEnabled = Utilities.IsAdvancedModeActive(rec);
            // A Version with a value marks the newer format; any exception while reading it counts
            // as the old format.
            try
            {
                if(rec.Version.HasValue)
                {
                    NewRecordingFormat = true;
                }
                else
                {
                    NewRecordingFormat = false;
                }
            }
            catch
            {
                NewRecordingFormat = false;
            }
            if (LoadTest.LoadMachineConfig(rec))
            {
                LoadTest.LoadFromFile(rec, ref configChanged);
            }
            if (configChanged)
            {
                try
                {
                    // A failure while loading states is written to the console and the load goes
                    // on to supply setup; a failure in the timer update is ignored.
                    LoadSMStateSettings(rec);
                    //Send the timer values that might be used by sequencer.
                    try
                    {
                        hmi.applications.Application_MeasureView.Instance.UpdateTimer(rec);
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.Message);
                }
                // Initialize supply voltages
                bool trip = false;
                SuperSverker.Utilities.InitSupplySettings(trip);
            }
            else
            {
                hasResult = false;
                mode = currentViewer;
            }
            dataBase.SetCurrentWorksheet(1);
            LoadResult(rec, hasResult, advancedModeEnabled);            
            // Cleared so that SaveRecording writes only the instrument name until a new test runs.
            ResultRecording = null;
            MessageToGuiAction((SuperSverker.Messages.MessageToGui)new SuperSverker.Messages.ToGui.ApplicationRecalled()
            {
                SessionName = appName,        
                SessionState = mode,
                ConfigChanged = configChanged,
                HasResult = hasResult
            });
            if (hasResult)
                ShowResults();
        }

        /// <summary>
        /// Converts each recorded state into a MachineState, saves it under DEVICE\Sequencer at
        /// index position+1, and then reloads the state machine from there. The last recorded state
        /// is flagged last_state, and durations go from ms to s, e.g. 1500 becomes 1.5. A BI
        /// response of Trip maps to stop-on-trip, Next maps to a trip that continues, and a Stop
        /// timeout maps to stop on no trip. Otherwise the state ignores BIs and advances on
        /// timeout.
        /// </summary>
        private  void LoadSMStateSettings(SuperSverker.logic.Report.Recording rec)
        {
            SM.SeqLoadFromReg(SystemSettings.DEVICE_REGISTRY +@"\APP\SEQUENCER\Sequencer");
            int ws_nr = 0;
            MachineState tm;
            for (int st = 0; st < rec.Settings.States.Count; st++)
            {
                ws_nr = st + 1;
                tm = new MachineState(MachineState.STATE_TYPE.ON);

                SuperSverker.logic.Report.State state = rec.Settings.States[st];
                if (st + 1 == rec.Settings.States.Count)
                {
                    tm.Property.last_state = true;
                }
                else
                {
                    tm.Property.last_state = false;
                }
                tm.Property.pdo_time = (float)(Convert.ToDouble(state.MaxDuration) / 1000.0); // s									
                tm.StateName = state.Name;
                tm.BO = (state.BO == SuperSverker.logic.Report.State.BO_STATUS.On)?true:false;
                tm.ON_TRIP = MachineState.TRIP_TYPE.IGNORE;
                tm.Property.start_trip_timer = false;
                SuperSverker.logic.Report.BI_Settings.BI_ACTION bi_response = state.Bi.BI_Response;
                SuperSverker.logic.Report.BI_Settings.NO_TRIP_ACTION bi_timeout = state.Bi.BI_Timeout;
                // For the first state initilize with settings from state 1 (acts like a default).
                bool bOldFormat = (ws_nr == 1) && (tm.ON_TRIP == MachineState.TRIP_TYPE.IGNORE) && NewRecordingFormat;
                tm.ON_NO_TRIP = MachineState.NO_TRIP_TYPE.NEXT_STATE;

                // If any bi response, then trip sequence.
                if (bi_response == SuperSverker.logic.Report.BI_Settings.BI_ACTION.Trip)
                {
                    tm.ON_TRIP = MachineState.TRIP_TYPE.TRIP_STOP_EXE;
                    if (bi_timeout == SuperSverker.logic.Report.BI_Settings.NO_TRIP_ACTION.Stop)
                    {
                        tm.ON_NO_TRIP = MachineState.NO_TRIP_TYPE.STOP_EXE;
                    }
                }
                else if (bi_response == SuperSverker.logic.Report.BI_Settings.BI_ACTION.Next)
                {
                    tm.ON_TRIP = MachineState.TRIP_TYPE.TRIP;
                    if (bi_timeout == SuperSverker.logic.Report.BI_Settings.NO_TRIP_ACTION.Stop)
                    {
                        tm.ON_NO_TRIP = MachineState.NO_TRIP_TYPE.STOP_EXE;
                    }
                }
                // If this is an old format recording we force BI trip.
                if ((tm.ON_TRIP != MachineState.TRIP_TYPE.IGNORE) || bOldFormat)
                {
                    if (!bOldFormat)
                    {
                        tm.Property.start_trip_timer = true;
                    }
                    BI_SETUP bisetup = new BI_SETUP();
                    // All four BIs are folded into one BI_SETUP, whose masks are then copied field
                    // by field.
                    Utilities.BiBits2Val(NewRecordingFormat, ref bisetup, state.Bi[0], Utilities.BIRegister.BI1);
                    Utilities.BiBits2Val(NewRecordingFormat, ref bisetup, state.Bi[1], Utilities.BIRegister.BI2);
                    Utilities.BiBits2Val(NewRecordingFormat, ref bisetup, state.Bi[2], Utilities.BIRegister.BI3);
                    Utilities.BiBits2Val(NewRecordingFormat, ref bisetup, state.Bi[3], Utilities.BIRegister.BI4);
                    if (!bOldFormat)
                    {
                        tm.bi_setup.AND_Mask = bisetup.AND_Mask;
                    }
                    tm.bi_setup.CHG_Mask = bisetup.CHG_Mask;
                    tm.bi_setup.NC_Mask = bisetup.NC_Mask;
                    tm.bi_setup.NO_Mask = bisetup.NO_Mask;
                    tm.bi_setup.VOLTAGE_Mask = bisetup.VOLTAGE_Mask;
                    tm.bi_setup.TRIP_Mask_ = bisetup.TRIP_Mask_;
                    tm.bi_setup.TRIP_OnOff_Mask = bisetup.TRIP_OnOff_Mask;
                    tm.bi_setup.F_Time_BI1 = state.Bi[0].Filter.Value;
                    tm.bi_setup.F_Time_BI2 = state.Bi[1].Filter.Value;
                    tm.bi_setup.F_Time_BI3 = state.Bi[2].Filter.Value;
                    tm.bi_setup.F_Time_BI4 = state.Bi[3].Filter.Value;

                    // Only BI1's sense selects the voltage thresholds, and LT is kept at least 2
                    // below HT: threshold 10 with hysteresis 1 gives HT 10 and LT 9, which is
                    // widened to 8.
                    if (state.Bi[0].Sense == SuperSverker.logic.Report.BI.SENSE.Voltage)
                    {
                        tm.HT = (float)Convert.ToDouble(state.Bi[0].Threshold);
                        tm.LT = (float)Convert.ToDouble(state.Bi[0].Threshold - state.Bi[0].Hysteresis);

                        if ((tm.HT - tm.LT) < 2.0f)
                        {
                            tm.LT = tm.HT - 2.0f;
                        }
                    }
                }
                // Saves both the state and its local copy; state 1's BI setup is also stored as
                // the shared BiSettings.
                tm.Save2Reg(DEVICE +"\\Sequencer", (uint)ws_nr);
                tm.UpdateLocal2Reg(DEVICE + "\\Sequencer", (uint)ws_nr);
                if (ws_nr == 1)
                {
                    tm.bi_setup.Save2Reg(DEVICE + "\\BiSettings");
                }
            }
            SM.SeqLoadFromReg(DEVICE + @"\Sequencer");
            // Set to one past the last written index, e.g. three states give 4; with no states
            // this is 1.
            SM.max_states = ws_nr+1;
        }

        /// <summary>
        /// Builds tripResult from a recording's result records; nothing is built when hasResult is
        /// false or there are no records, and ShowResults then does nothing. Event export is used
        /// only for advanced mode, versioned recordings that have event results, and row numbers
        /// are shown only without it. last_end_state takes the record count so that
        /// SHOW_RESULT_AGAIN can reopen the log.
        /// </summary>
        private void LoadResult(SuperSverker.logic.Report.Recording rec, bool hasResult, bool advancedModeEnabled)
        {
            tripResult = null;

			// Get settings regarding timer
            SYSTEM_SETTINGS ss = new SYSTEM_SETTINGS();
            ss.Reg2val(SystemSettings.DEVICE_REGISTRY);
			// Get setting regarding Frequency
            DEFAULT_GENERATOR_SETUP defGenSetup = new DEFAULT_GENERATOR_SETUP();
            defGenSetup.Reg2val();
            
            try
            {
                if (rec.Version.HasValue)
                {
                    NewRecordingFormat = true;
                }
                else
                {
                    NewRecordingFormat = false;
                }
            }
            catch
            {
                NewRecordingFormat = false;
            }

            if (hasResult)
            {
                if (rec.Result.Records.Count > 0)
                {
                    bool exportEvent = advancedModeEnabled && NewRecordingFormat && rec.HasEventResult;
                    tripResult = new TripResult(false, !exportEvent);
                    tripResult.tripLog.HighlightSpecTreatmentRows(true);
                    bool enableSaveBtn = true;
                    bool showBirow = true;
                    bool showFreq = true;
                    bool showPhase = true;
                    bool enableCurrBtn = true;
                    bool storeTrips = false;
                    // Fills tripResult.tripLog through the ref argument.
                    new SuperSverker.logic.Report.Recording2Log(rec, ref tripResult.tripLog,
                            exportEvent, enableSaveBtn, showBirow, showFreq, enableCurrBtn, showPhase, storeTrips);
                    last_end_state = rec.Result.Records.Count;
                }
            }
        }

        /// <summary>
        /// Writes only the instrument name unless a test has been started since the last load.
        /// After a run that has not been saved yet, result and event data are copied, and the run's
        /// settings replace rec.Settings only when some data was copied. In that case the viewer
        /// mode and any timer data are also added. Version 2 marks the recording as the newer
        /// format for LoadRecording.
        /// </summary>
        public override void SaveRecording(SuperSverker.logic.Report.Recording rec)
        {
            rec.Instrument = applicationName;
            if (ResultRecording != null)
            {
                rec.Version = 2;
                if (testExecuted)
                {
                    bool hasData = false;
                    if (ResultRecording.HasResult)
                    {
                        hasData = true;
                        rec.Result = ResultRecording.Result;
                    }
                    if (ResultRecording.HasEventResult)
                    {
                        hasData = true;
                        rec.Events = ResultRecording.Events;
                    }

                    if (hasData)
                    {
                        rec.Settings = ResultRecording.Settings;
                    }
                }
                rec.Settings.Mode = currentViewer;

                // Save Recording data from the timer to the recording.
                SuperSverker.logic.Report.ExtTimer extTimer = hmi.applications.Application_MeasureView.Instance.GetTimerData();
                if (extTimer != null)
                {
                    rec.Timer = extTimer;
                }
            }        
        }

        /// <summary>
        /// Reloads the state machine from DEVICE\Sequencer before settingsSave reads its states.
        /// </summary>
        public override void SaveSettings(SuperSverker.logic.Report.Recording rec)
        {
            rec.Version = 2;
            SM.SeqLoadFromReg(DEVICE + @"\Sequencer");
            rec.Instrument = applicationName;
            settingsSave(ref rec);
            rec.Settings.Mode = currentViewer;
            // Save Recording data from the timer to the recording.
            SuperSverker.logic.Report.ExtTimer extTimer = hmi.applications.Application_MeasureView.Instance.GetTimerData();
            if (extTimer != null)
            {
                rec.Timer = extTimer;
            }
        }

        /// <summary>
        /// Appends one ResultRecord per executed state to rec.Result and, when events were logged,
        /// one event record per state. It first trims SM.max_states to the state where the run
        /// ended, then reads each state's trip source and time. rec.Settings.States is indexed by
        /// the same position, so settingsSave must fill it first, as StateMachineDone does.
        /// </summary>
        public void resultSave(ref SuperSverker.logic.Report.Recording rec)
        {
            SuperSverker.logic.Report.MachineConfig.GENERATOR_CONFIG ugen = rec.MachineConfig.VoltageGenConfig;
            SuperSverker.logic.Report.MachineConfig.GENERATOR_CONFIG igen = rec.MachineConfig.CurrentGenConfig;
            SuperSverker.logic.Report.MachineConfig.U4_USAGE u4gen = rec.MachineConfig.U4Config;
            List<GeneratorBase> genBase = dataBase.GetActiveGenerators();

            /* Adjust the maximum machines states if machine has been stopped due to trip or CAN error etc. */
            for (int i = 1; i <= SM.max_states; i++)
            {
                /* Adjust the maximum machines states if there is a end state. That is if we have gone through all the states*/
                if (SM.States[i].Property.state_type == MachineState.STATE_TYPE.END_STATE)
                {
                    SM.max_states = i - 1;
                    break;
                }
                /* Adjust the maximum machines states if the had been a trip, that is at least one bi has tripp the machine*/
                if (SM.States[i].Property.do_on_trip == MachineState.TRIP_TYPE.TRIP_STOP_EXE && SM.States[i].Property.trip_source != 0)
                {
                    SM.max_states = i;
                    break;
                }
                /* Adjust the maximum machines states if the state has been a trip state(all bis are off/on) with reference to the value of BI and timeout.*/
                else if (SM.States[i].Property.do_on_no_trip == MachineState.NO_TRIP_TYPE.STOP_EXE && SM.States[i].Property.trip_source == 0)
                {
                    SM.max_states = i;
                    break;
                }
                /* Adjust the maximum machines states if previious state has been a last state of the machine, that is the last bi configuration*/                
                else if (SM.States[i].Property.last_state == true)
                {
                    SM.max_states = i;
                    break;
                }
            }
            // Works out which BIs are active from state 1's TRIP_Mask_. The shift comes before
            // each test, so bits 1 to 4 are checked and bit 0 is not: a mask of 6 gives true,
            // true, false, false.
            List<bool> bi_actives = new List<bool>();
            int j = SM.States[1].bi_setup.TRIP_Mask_;
            for (int ii = 0; ii < 4; ii++)
            {
                j >>= 1;
                if ((j&1) > 0)
                {
                    bi_actives.Add(true);
                }
                else
                {
                    bi_actives.Add(false);
                }
            }
            for (int xx = 0; xx < SM.max_states; xx++)
            {
                SuperSverker.logic.Report.ResultRecord rrecord = new SuperSverker.logic.Report.ResultRecord();
                bool tripped = false;
                int i = xx + 1;
                ushort tripByte;
                /* Fetch the trip time details and trip value*/
                double trippTime = GetTripInfo((uint)i,out tripByte);

                // A nonzero trip source records a Trip with the names of the tripping BIs and the
                // time; otherwise the state is recorded as timed out.
                if (tripByte != 0)
                { 
                    rrecord.Event = SuperSverker.logic.Report.ResultRecord.RecordEvent.Trip;
                    rrecord.TrippingBi = MachineState.GetTripSourceString(tripByte);
                    rrecord.Time = Convert.ToInt32(trippTime);
                    if (rrecord.Time < 0 && rrecord.Time != null)
                    {
                        rrecord.Time = 0;
                    }
                    tripped = true;
                }
                else if (!tripped)
                {
                    rrecord.Event = SuperSverker.logic.Report.ResultRecord.RecordEvent.Timeout;
                }
                else
                {
                    rrecord.Event = SuperSverker.logic.Report.ResultRecord.RecordEvent.Undefined;
                }
                // Copies this state's generator settings, but only for generators found in the
                // active list that are not supply generators.
                foreach (SuperSverker.logic.Report.RptGenerator gen in rec.Settings.States[xx].Generators)
                {
                    bool bFound = false;
                    string name ="";
                    foreach (GeneratorBase generator in genBase)
                    {
                        /* Tripping not possible with supply generators*/
                        if (ugen != 0 && generator.NAME.Contains(gen.Name) && "U1".Contains(generator.NAME))
                        {
                            name = gen.Name;
                            bFound = true;
                            break;
                        }
                        else if (igen != 0 && generator.NAME.Contains(gen.Name) && "I3".Contains(generator.NAME))
                        {
                            name = gen.Name;
                            bFound = true;
                            break;
                        }
                        else if (generator.NAME.Equals(gen.Name))
                        {
                            GeneratorBase gb = generator;
                            /* Tripping not possible with supply generators*/
                            if (gb.IS_SUPPLY)
                            {
                                break;
                            }
                            else if (gb.MODE == GeneratorModeEnum.SYMMETRICAL || gb.MODE == GeneratorModeEnum.ASYMMETRICAL)
                            {
                                bFound = true;
                                name = gb.NAME.Substring(0, 1);
                                break;                            
                            }
                            else if (gb.MODE == GeneratorModeEnum.INDEPENDENT)
                            {
                                bFound = true;
                                name = gb.NAME;
                                break;
                            }
                            break;
                        }
                    }
                    if (bFound)
                    {
                        SuperSverker.logic.Report.RptGenerator tmpGen = new SuperSverker.logic.Report.RptGenerator();
                        tmpGen.Name = name;
                        tmpGen.Amplitude = gen.Amplitude;
                        // Frequency and phase are copied together, and only when a frequency is
                        // present.
                        if ((gen.Frequency != null))
                        {
                            tmpGen.Frequency = gen.Frequency;
                            tmpGen.Phase = gen.Phase;
                        }                                          
                        rrecord.Generators.Add(tmpGen);
                    }
                }
                rec.Result.Records.Add(rrecord);
            }
            /*Fetching the event list information */
            if (SM.EventContainer.CONTAINS_EVENT)
            {
                for (int xx = 0; xx < SM.max_states; xx++)
                {
                    int i = xx + 1;
                    if (SM.EventContainer.LIST_SIZE_AT(i) <= 0)
                    {
                        return;
                    }
                    SuperSverker.logic.Report.EventResultRecord erecord = new SuperSverker.logic.Report.EventResultRecord();
                   
                    foreach (BI_EVENT_Element bie in SM.EventContainer.GET_EVENT_LIST_AT(i))
                    {
                        double timevalue = Convert.ToDouble(bie.TIME_STAMP);
                        BI_EVENT_Element.BI_EVENT_TYPE eventType = bie.EVENT_TYPE;
                        SuperSverker.logic.Report.BI.BI_EVENT_TYPE ev;
                        switch (eventType)
                        {
                            case BI_EVENT_Element.BI_EVENT_TYPE.EVENT:
                                ev = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Event;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.TRIP:
                                ev = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Trip;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT:
                                ev = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Timeout;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.STOP:
                                ev = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Stop;
                                break;
                            case BI_EVENT_Element.BI_EVENT_TYPE.START:
                                ev = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Start;
                                break;
                            default:
                                ev = SuperSverker.logic.Report.BI.BI_EVENT_TYPE.Undefined;
                                break;

                        }
                        // The status is masked to the four BI bits before formatting, and time
                        // stamps are divided by 1000 and rounded, e.g. 12499 becomes 12.
                        uint state = (uint)((int)bie.STATUS & (int)(Utilities.BiBITMASKS.BI1 | Utilities.BiBITMASKS.BI2 | Utilities.BiBITMASKS.BI3 | Utilities.BiBITMASKS.BI4));
                        timevalue = Math.Round(timevalue / 1000);
                        int timeval = Convert.ToInt32(timevalue);
                        SuperSverker.logic.Report.BI_Event ev1 = new SuperSverker.logic.Report.BI_Event(timeval, SuperSverker.Utilities.GetBIStatusString(state, bi_actives), ev);
                        erecord.BiEventList.Add(ev1);
                    }
                    rec.Events.Records.Add(erecord);
                }
            }            
        }

        /// <summary>
        /// Serialises the state machine's states into rec.Settings.States, one State per state up
        /// to the trimmed max_states. It throws if the recording has no machine config, which is
        /// passed to AddSettings. It mirrors LoadSMStateSettings: durations go from s to ms (1.5
        /// gives 1500), TRIP maps back to Next and other trip types to Trip, and STOP_EXE on
        /// timeout maps to Stop.
        /// </summary>
        public void settingsSave(ref SuperSverker.logic.Report.Recording rec)
        {
            List<GeneratorBase> genBase = dataBase.GetActiveGenerators();
            SuperSverker.logic.Report.MachineConfig machineConfig = null;
            rec.Version = 2;
            if (rec.HasMachineConfig)
            {
                machineConfig = rec.MachineConfig;
            }
            else
            {
                throw(new Exception("Machine config missing in Recording"));
            }
            // Trimming here happens only at an END_STATE (to i-1) or a last_state flag (to i);
            // trip outcomes are not considered.
            for (int i = 1; i <= SM.max_states; i++)
            {
                /* Adjust the maximum machines states if there is a end state. That is if we have gone through all the states*/
                if (SM.States[i].Property.state_type == MachineState.STATE_TYPE.END_STATE)
                {
                    SM.max_states = i - 1;
                    break;
                }
                else if (SM.States[i].Property.last_state == true)
                {
                    SM.max_states = i;
                    break;
                }
            }
            for (int xx = 1; xx <= SM.max_states; xx++)
            {
                int i = xx;
                SuperSverker.logic.Report.State state = new SuperSverker.logic.Report.State();
                state.MaxDuration = Convert.ToInt32(SM.States[i].Property.pdo_time * 1000.0f); //ms
                state.Name = SM.States[i].StateName;
                state.BO = (SuperSverker.logic.Report.State.BO_STATUS)(SM.States[i].BO ?1:0);
                state.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.None;
                // State 1 without a BI reaction still has its BI setup written, but keeps the
                // response None and gets no AND flags.
                bool bOldFormat = (SM.States[i].ON_TRIP == MachineState.TRIP_TYPE.IGNORE) && (i == 1);
                // If BI settings then state response.
                if ((SM.States[i].ON_TRIP != MachineState.TRIP_TYPE.IGNORE) || bOldFormat)
                {
                    if (!bOldFormat)
                    {
                        if (SM.States[i].ON_TRIP == MachineState.TRIP_TYPE.TRIP)
                        {
                            state.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.Next;
                        }
                        else
                        {
                            state.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.Trip;
                        }

                        if (SM.States[i].ON_NO_TRIP == MachineState.NO_TRIP_TYPE.STOP_EXE)
                        {
                            state.Bi.BI_Timeout = SuperSverker.logic.Report.BI_Settings.NO_TRIP_ACTION.Stop;
                        }
                        else
                        {
                            state.Bi.BI_Timeout = SuperSverker.logic.Report.BI_Settings.NO_TRIP_ACTION.Undefined;
                        }
                    }

                    // Each BI is rebuilt from the same BI_SETUP. Only BI1 gets a voltage
                    // threshold, and HT minus LT, divided by 1000, becomes its hysteresis.
                    SuperSverker.logic.Report.BI bi = new SuperSverker.logic.Report.BI();
                    BI_SETUP temp = new BI_SETUP();
                    temp = SM.States[i].bi_setup;                    
                    Utilities.Val2BiBits(ref temp, bi, Utilities.BIRegister.BI1);
                    if (!bOldFormat)
                    {
                        bi.And = ((temp.AND_Mask & (int)Utilities.BiBITMASKS.BI1) == 0) ? 0 : (SuperSverker.logic.Report.BI.AND)1;
                    }
                    bi.Nr = 1;
                    bi.Filter = temp.F_Time_BI1;
                    if (bi.Sense == SuperSverker.logic.Report.BI.SENSE.Voltage)
                    {
                        bi.Threshold = temp.HT_Voltage/1000;
                        bi.Hysteresis = (temp.HT_Voltage - temp.LT_Voltage) / 1000;
                    }
                    state.Bi[0] = bi;

                    bi = new SuperSverker.logic.Report.BI();
                    Utilities.Val2BiBits(ref temp,bi, Utilities.BIRegister.BI2);
                    if (!bOldFormat)
                    {
                        bi.And = ((temp.AND_Mask & (int)Utilities.BiBITMASKS.BI2) == 0) ? 0 : (SuperSverker.logic.Report.BI.AND)1;
                    }
                    bi.Nr = 2;
                    bi.Filter = temp.F_Time_BI2;
                    state.Bi[1] = bi;

                    bi = new SuperSverker.logic.Report.BI();
                    Utilities.Val2BiBits(ref temp, bi, Utilities.BIRegister.BI3);
                    if (!bOldFormat)
                    {
                        bi.And = ((temp.AND_Mask & (int)Utilities.BiBITMASKS.BI3) == 0) ? 0 : (SuperSverker.logic.Report.BI.AND)1;
                    }
                    bi.Nr = 3;
                    bi.Filter = temp.F_Time_BI3;
                    state.Bi[2] = bi;

                    bi = new SuperSverker.logic.Report.BI();
                    Utilities.Val2BiBits(ref temp, bi, Utilities.BIRegister.BI4);
                    if (!bOldFormat)
                    {
                        bi.And = ((temp.AND_Mask & (int)Utilities.BiBITMASKS.BI4) == 0) ? 0 : (SuperSverker.logic.Report.BI.AND)1;
                    }
                    bi.Nr = 4;
                    bi.Filter = temp.F_Time_BI4;
                    state.Bi[3] = bi;
                }
                SuperSverker.logic.Report.Generator_Settings setts = new SuperSverker.logic.Report.Generator_Settings();

                // Only active non-supply generators are saved, and only when AddSettings returns a
                // value.
                List<GeneratorBase> AllGens = genBase.Where(x => x.IS_SUPPLY == false).ToList();
                foreach (var gen in AllGens)
                {
                    if (gen.ACTIVE == true)
                    {
                        SuperSverker.logic.Report.RptGenerator sett = AddSettings(gen, (uint)i,(gen.DEVICE_TYPE == 1), machineConfig);
                        if (sett != null)
                        {
                            setts.Add(sett);
                        }
                    }
                }
                state.Generators = setts;
                rec.Settings.States.Add(state);
            }
        }

        /// <summary>
        /// Reloads all states from the given key under DEVICE_REGISTRY.
        /// </summary>
        public override void UpdateBISettingsStates(string keyName)
        {
            SM.SeqLoadFromReg(SystemSettings.DEVICE_REGISTRY +@"\"+keyName);
        }

        #region BaseSession overrides
        public override System.Action<MessageToGui> MessageToGuiAction { get; set; }

        public override event TripPanelUpdateEventHandler TripPanelUpdateHandler;
        public override event EventHandler SystemErrorEventHandler;

        public override void LoadDefaultGeneratorSettings()
        {
        }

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
        /// Exits the state machine and always reports success.
        /// </summary>
        public override bool CloseTestSession()
        {
            SM.Exit();
            return true;
        }

        /// <summary>
        /// Scans the stored states from 1 and returns the number of the first one that fails to
        /// load, is an END_STATE or is marked last_state; ignoreStates are skipped. If nothing
        /// stops the scan, the counter ends at MAX_NR_STATES+1 and is pulled back to MAX_NR_STATES.
        /// Example: state 3 marked last gives 3.
        /// </summary>
        private int GetCurrentLastStateNumber(params int[] ignoreStates)
        {
            const string RegRoot = DEVICE + "\\Sequencer";
            // Sized MAX_NR_STATES+2 so that indices 1..MAX_NR_STATES can be used directly.
            MachineState[] machinestate = new MachineState[TheStateMachine.MAX_NR_STATES + 2];
            int state = 1;
            for (; state <= TheStateMachine.MAX_NR_STATES; state++)
            {
                if (ignoreStates.Contains(state))
                {
                    continue;
                }
                machinestate[state] = new MachineState(MachineState.STATE_TYPE.OFF);
                if (machinestate[state].Reg2val(RegRoot, (uint)state) < 0 || (machinestate[state].Property.state_type == MachineState.STATE_TYPE.END_STATE) || machinestate[state].Property.last_state == true)
                {
                    break;
                }
            }
            state = (TheStateMachine.MAX_NR_STATES < state) ? state - 1 : state;

            return state;
        }

        /// <summary>
        /// Prepares a fresh ResultRecording and resets the flags before starting. testExecuted
        /// tells StateMachineDone to build results, and clearing the error flag lets the first CAN
        /// error be shown. The stored states are reloaded so the run uses the current settings, and
        /// BI event logging is on only in expert mode. The run starts at state 1.
        /// </summary>
        public override bool StartTestSession(string generatorView, string actionType)
        {
            DisplayErrorWarningMsgs = true;
            testIsRunning = true;
            tripResult = null;

            ResultRecording = new SuperSverker.logic.Report.Recording();
            testExecuted = true;
            manualStop = false;
            DisplayingErrorMsg = false;
            // Get settings regarding timer
            SYSTEM_SETTINGS ss = new SYSTEM_SETTINGS();
            ss.Reg2val(SystemSettings.DEVICE_REGISTRY);
            AdvancedModeEnabled = ss.EXPERT_MODE_ON_OFF == 1;
            SM.SeqLoadFromReg(SystemSettings.DEVICE_REGISTRY +@"\APP\SEQUENCER\Sequencer");
            if (AdvancedModeEnabled)
            {
                EnableBIEventLogging(true);
            }
            SM.Start(1);
            return true;

        }

        /// <summary>
        /// With testExecuted cleared, StateMachineDone treats the end as a manual stop: in advanced
        /// mode it logs a STOP event and builds results only if events exist.
        /// </summary>
        public override bool StopTestSession()
        {

            manualStop = true;
            testExecuted = false;
            SM.Stop(0);
            return true;
        }

        /// <summary>
        /// Worksheet 1 is made current before reading, so the values come from the first state.
        /// </summary>
        public override void ReadGeneratorValues(string generatorView, object generatorValues)
        {
            dataBase.SetCurrentWorksheet(1);
            dataBase.ReadGeneratorValues(generatorView, generatorValues);
        }

        public override void SessionMessage(SuperSverker.Messages.ToSession.ObjectMessage message)
        {
            // Reopens the last result only after a run or a load has set last_end_state.
            if ((int)message.Data == SHOW_RESULT_AGAIN && last_end_state != 0)
            {
                ShowResults();
            }
        }

        public override void StateMachine_StateTimeout(int state, uint biStatus)
        {
            // Stores a TIMEOUT event at the state's full duration in s times 1,000,000 (1.5 s
            // gives 1500000), the same scale StateMachineDone uses.
            uint timeoutValue = Convert.ToUInt32(SM.States[state].Property.pdo_time * 1000000);
            SM.EventContainer.StoreEvent(state, (uint)0, timeoutValue, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT);
        }

        public override void EnableBIEventLogging(bool enabled)
        {
            // Logging is switched through state 1's key and mirrored in the state machine's
            // BI_EVENT_ENABLED flag.
            string key = SystemSettings.DEVICE_REGISTRY + @"\" + "APP\\SEQUENCER\\Sequencer\\1"; 
            BIEventHndl.EnabelBIEventLogging(enabled, key);  
            SM.BI_EVENT_ENABLED = enabled;    
        }
        /// <summary>
        /// Ends a run. Logging stops, the trip panel timer stops, and the GUI always receives
        /// STATE_MACHINE_DONE and GenerationEnd. With a nonzero end state it records
        /// last_end_state; for a completed run it builds the recording in the order config,
        /// settings, results, then loads and shows the trip log. A CAN error flag or a displayed
        /// error message discards the result instead. An end state of 0 only stops the timer.
        /// </summary>
        public override void StateMachineDone(int end_state_nr, uint biStatus)
        {
            int tick = Environment.TickCount;
            EnableBIEventLogging(false);
            GenTabUpdate genTabUpd = new GenTabUpdate();
            TripPanelUpdateEventArgs runTimerUpdate = new TripPanelUpdateEventArgs();
            if (end_state_nr != 0)
            {
                last_end_state = end_state_nr;
                if (testExecuted)
                {
                    runTimerUpdate.trip_panel_text = "SEQ END";

                    if (AdvancedModeEnabled)
                    {
                        // In advanced mode, a completed run whose last state did not trip gets a
                        // TIMEOUT event at its full duration in ms times 1000.
                        uint timeoutValue = Convert.ToUInt32(SM.States[end_state_nr].Property.pdo_time * 1000);
                        if (SM.States[end_state_nr].Property.trip_source == 0)
                        {
                            SM.EventContainer.StoreEvent(end_state_nr, (uint)0, timeoutValue * 1000, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.TIMEOUT);
                        }
                    }
                }
                else
                {
                    runTimerUpdate.trip_panel_text = "------";

                    //The time logged for the event cannot exceed the maximum duration for the state.
                    if(AdvancedModeEnabled)
                    {
                        // Elapsed ms since the last state change, capped at the state's duration:
                        // 2500 ms in a 2.0 s state gives 2000, stored as 2000000 like the TIMEOUT
                        // events. Results are then built only if the container holds events.
                        uint timeToStateChange = System.Convert.ToUInt32(tick - StateChangeTickCounter);
                        uint maxDurationInMs = System.Convert.ToUInt32(SM.States[end_state_nr].Property.pdo_time * 1000);
                        timeToStateChange = (timeToStateChange < maxDurationInMs) ? timeToStateChange : maxDurationInMs;
                        
                        SM.EventContainer.StoreEvent(end_state_nr, (uint)0, timeToStateChange * 1000, biStatus, BI_EVENT_Element.BI_EVENT_TYPE.STOP);
                        testExecuted = SM.EventContainer.CONTAINS_EVENT;
                    }
                }
                runTimerUpdate.timer_value = -1;
                runTimerUpdate.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;

                genTabUpd.TPe = runTimerUpdate;

                if (can_err == true)
                {
                    can_err = false;
                }
                else if (testExecuted)
                {
                    if (!DisplayingErrorMsg)
                    {
                        // settingsSave must run before resultSave, which reads each state's
                        // generators from the saved settings; LoadResult then turns the result
                        // into tripResult for ShowResults.
                        SM.FilterEventList();                                              
                        Utilities.SaveMachineConfig(ResultRecording);
                        settingsSave(ref ResultRecording);
                        resultSave(ref ResultRecording);
                        ResultRecording.Settings.Mode = currentViewer;
                        LoadResult(ResultRecording, ResultRecording.HasResult, AdvancedModeEnabled);
                        ShowResults();
                    }
                    else
                    {
                        tripResult = null;
                    }
                    DisplayingErrorMsg = false;
                }
                else
                {
                    tripResult = null;
                }
            }
            else
            {
                runTimerUpdate.trip_panel_text = "------";

                // stop timer
                runTimerUpdate.timer_value = -1;
                runTimerUpdate.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
            }
            genTabUpd.gen_ws_nr = STATE_MACHINE_DONE;
            MessageToGuiAction(genTabUpd);

            testIsRunning = false;
            MessageToGuiAction(new GenerationEnd());
        }

        /// <summary>
        /// Forwards only the first CAN error until DisplayingErrorMsg is cleared by
        /// StartTestSession or by StateMachineDone; the flag also makes StateMachineDone drop the
        /// run's result.
        /// </summary>
        public override void StateMachineCanError(P2pQueue.PdoQmsg CanErr, uint h_q, bool clearTripPanel)
        {
            /* Check if one error message is already displayed */
            if (DisplayingErrorMsg)
            {
                return;
            }            
            DisplayingErrorMsg = true;

            base.StateMachineCanError(CanErr, h_q, clearTripPanel);
        }

        /// <summary>
        /// Pairs a trip log with a flag; the log is built with "#" and the row-number flag, and
        /// LoadResult always passes false for the stored flag.
        /// </summary>
        class TripResult
        {
            public TripLog tripLog;
            public bool containsResult;
            public TripResult(bool storableResult, bool displayRowNumber)
            {
                containsResult = storableResult;
                tripLog = new TripLog("#", displayRowNumber);
            }
        }

        /// <summary>
        /// Returns ms. Without a trip it is the duration in s times 1000 (1.5 gives 1500); with a
        /// trip it is trip_time divided by 1000 and rounded (12345 gives 12). Negative values
        /// become 0.
        /// </summary>
        private double GetTripInfo(uint ws, out ushort tripByte)
        {
            tripByte = SM.States[ws].Property.trip_source;
            double trippTime = Convert.ToDouble(SM.States[ws].Property.pdo_time * 1000.0f); //ms
            if (tripByte != 0)
            {
                /* ms*/
                trippTime = Math.Round(Convert.ToDouble(SM.States[ws].Property.trip_time) / 1000.0);
            }
            if (trippTime < 0)
            {
                trippTime = 0;
            }
            return trippTime;
        }

        private void ShowResults()
        {
            // Does nothing until LoadResult has built tripResult; otherwise it opens a trip log
            // viewer bound to it.
            if (tripResult != null)
            {
                SuperSverker.hmi.tools.Form_TripLog tripViewer = new SuperSverker.hmi.tools.Form_TripLog(false, false, false);
                tripViewer.ConnectDataSource(tripResult.tripLog);
                tripViewer.ShowDialog(false);
            }
        }

// 
// # THIS FUNCTION IS CALLED FROM A WORKER THREAD AND RUN AS OFTEN AS POSSIBLE !!
// #
// #   trip_time_us  : T = 0 -> pdo_time Unit us
// 
        public override bool StateMachineTrip(ushort whotripped, uint trip_time_us, int state_nr)
        {
            // Builds the trip panel text: a BI trip reads TRIP[names], another source shows just
            // its name, and no source reads No TRIP.
            string s1 = "No TRIP";

            if (whotripped != 0) 
            {
                                      
                if ((whotripped & (uint)(Utilities.BiBITMASKS.BI1 | Utilities.BiBITMASKS.BI2 | Utilities.BiBITMASKS.BI3 | Utilities.BiBITMASKS.BI4)) != 0)
                {
                    s1 = "TRIP[" + MachineState.GetTripSourceString(whotripped) + "] ";
                }
                else
                {
                    s1 = MachineState.GetTripSourceString(whotripped) + " ";
                }
            }

            TripPanelUpdateEventArgs triptimerupt = new TripPanelUpdateEventArgs();

            // A time at or above 2^31 turns negative as an int and shows ?; otherwise the {0:F03}
            // placeholder shows the timer value in s, e.g. 1250000 gives 1.250.
            if ((int)trip_time_us >= 0)
            {
                triptimerupt.trip_panel_text = s1 + "{0:F03} s";                        
            }
            else
            {
                triptimerupt.trip_panel_text = s1 + "?";
            }
            triptimerupt.timer_value = (float)trip_time_us / 1000000.0f;
            triptimerupt.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;

            GenTabUpdate genTabUpd = new GenTabUpdate();
            genTabUpd.gen_ws_nr = STATE_MACHINE_TRIP;
            genTabUpd.TPe = triptimerupt;
            MessageToGuiAction(genTabUpd);

            return true;
        }

// 
// # THIS FUNCTION IS CALLED FROM A WORKER THREAD AND RUN AS OFTEN AS POSSIBLE !!
// #
// #   state_nr  : new state
// #   old_state : changed from old_state
// #
// 
        public override bool StateMachineStateChange(int state_nr, int old_state)
        {
            // Records the tick so that a later manual stop can time its event within this state.
            // The GUI gets the new state number, the state object, and the state's duration in s
            // as timer value in START_UP_COUNT mode.
            StateChangeTickCounter = Environment.TickCount;

            GenTabUpdate genTabUpd = new GenTabUpdate();
            genTabUpd.gen_ws_nr = (uint)state_nr;
            TripPanelUpdateEventArgs trippanel = new TripPanelUpdateEventArgs();
            trippanel.timer_value = SM.States[state_nr].Property.pdo_time;
            trippanel.trip_panel_text = "S" + state_nr + ": ";
            trippanel.trip_panel_text += "{0:F03} s";
            trippanel.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
            genTabUpd.TPe = trippanel;
            genTabUpd.State = SM.States[state_nr];
            MessageToGuiAction(genTabUpd);
            return true;
        }
        #endregion
        #region Command Line Accessor related methods
        public override string GetInstrumentString(string sessionState)
        {
            // Ignores sessionState and returns the session name.
            return SESSION_NAME;
        }
        #endregion 
    }
}
