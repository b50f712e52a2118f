/*
 * Runs a CT magnetization test session on the CANopen hardware. The constructor prepares the
 * boards: it switches on broadcasting, forces voltmeter range 0, writes fixed IO filter
 * coefficients and stores the generators' ACTIVE flags. It then checks whether voltage generators
 * U1–U4 form a parallel or serial arrangement and starts two threads. measProc reports that check
 * to the GUI once and ends. measDCProc samples the external volt/ampere meter about every 125 ms
 * while Measuring is set, and every 20th pass checks the spread between the generators.
 * StartTestSession calibrates the boards, loads worksheet 1, starts the state machine and then
 * sets Measuring; the stop paths clear it. CloseTestSession restores the range, filters and flags
 * and lets both threads end. SaveRecording and LoadRecording copy the CTMeasurements singleton to
 * and from a Recording.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using SverkerDLL.Database;
using SverkerDLL.CANOpen;

using SuperSverker.logic.Report;
using SuperSverker.Messages;
using SuperSverker.hmi.tools;
using SuperLanledex.hmi.tools;
using SverkerDLL;
using SuperSverker.Messages.ToGui;
using SuperSverker.Messages.ToSession;


namespace SuperSverker.logic.Sessions
{
    /// <summary>
    /// SM, sessionStarted, testIsRunning and DisplayErrorWarningMsgs are not declared in this class
    /// and come from BaseSession.
    /// </summary>
    public class SessionCTMagnetization:BaseSession
    {
        #region Members
        private string applicationName;
        private SverkerDLL.Database.IDatabase dataBase;
        private CanOpenManager canopen;
        private AccessWrapperGpio gpio;
        private List<GeneratorBase> currentlyActiveDevices;
        private List<GeneratorBase> DeactivatedGenerators = new List<GeneratorBase>();

        ////////////////////////////////////////////////////////////////
        //     Experimental
        private GENERATOR_MODE GeneratorSetupOk = GENERATOR_MODE.NOT_OK;
        /// <summary>
        /// Used only by SessionMessage(StopMessage) to send one zero point; StopTestSession and
        /// LoadRecording build local lists with the same name instead.
        /// </summary>
        private List<CTMeasurement> newMeasurements = new List<CTMeasurement>();

        private string current_generatorview;
        private string current_actiontype;
        private int current_state;

        /// <summary>
        /// The voltage generator named U1, assigned by whichever verify method last ran;
        /// SetDcOffset writes its first property, so it is null if no active VG is named U1.
        /// </summary>
        private GeneratorBase masterGenerator;

        /// <summary>
        /// ACTIVE flags of I1–I3 as found at construction, written back to the generators by
        /// CloseTestSession.
        /// </summary>
        private Dictionary<string, bool> preCGSetup;
        private Dictionary<string, bool> preVGSetup;

        /// <summary>
        /// Loaded with Reg2val and persisted with Save2Reg; SetVoltmeterRange changes only its
        /// VOLTAGE_Range.
        /// </summary>
        VOLTMETER_SETUP m_VoltMeterSetup;
        /// <summary>
        /// Range in effect before the session, captured before the constructor forces range 0 and
        /// put back by CloseTestSession.
        /// </summary>
        private byte preVRange;
        #endregion

        #region Constants
        private const string DEVICE = @"SOFTWARE\Sverker900\APP\CT_MAGNETIZATION";
        private const double DC_VOLTAGE_COMP_MAX = 3.0;
        private const double DC_CURRENT_COMP_MAX = 0.3;
        private const double FILTER_COEFFICIENT = 0.8;
        private const int ERRORS = 5;
        #endregion
        
        #region Internal worksheet definitions used for this session
        internal class WorksheetIndex
        {
            public const int ZERO_INDEX = 0;
            public const int PREFAULT_INDEX = 1;
            public const int FAULT_INDEX = 2;
            public const int RAMPING_INDEX = 3;
        }

        /// <summary>
        /// The state machine's states of this session, as added in the constructor.
        /// </summary>
        internal enum CurrentState { ON = 1 }
        #endregion

        #region refactoring help
        /// <summary>
        /// Only PARALELL_4, SERIAL_4 and NOT_OK are returned by the verify methods, so the GUI
        /// receives Data 1, 3 or 5.
        /// </summary>
        public enum GENERATOR_MODE
        {
            SINGLE = 0,
            PARALELL_4 = 1,
            PARALELL_3 = 2,
            SERIAL_4 = 3,
            SERIAL_3,
            NOT_OK
        }

        #endregion
        
        /// <summary>
        /// The order of steps matters. ACTIVE flags are stored before the verify methods overwrite
        /// them, and RawMeasurements is filled before the threads start because measDCProc reads
        /// it. sessionStarted is set only after both threads run.
        /// </summary>
        public SessionCTMagnetization(string applicationName, string generatorviewer)
        {
            sessionStarted = false;
            testIsRunning = false;
            this.applicationName = applicationName;
            current_generatorview = generatorviewer;
            dataBase = DeviceDatabase.Instance;
            canopen = CanOpenManager.Instance;
            gpio = AccessWrapperGpio.Instance;

            // Switches U4 off if the supply setting says it is on, and resets every active
            // generator's worksheet before any state is built.
            ResetWorkSheet();

            // States 1 and 2 are registered below; 1 matches CurrentState.ON, which
            // StartTestSession passes to SM.Start.
            SM = new TheStateMachine(this, dataBase, 3);

            #region States
            MachineState ON_state = new MachineState(MachineState.STATE_TYPE.ON);
            ON_state.Property.pdo_time = 2100.0F;
            SM.AddState(ON_state, 1);

            MachineState endState = new MachineState(MachineState.STATE_TYPE.END_STATE);
            SM.AddState(endState, 2);
            #endregion

            currentlyActiveDevices = dataBase.GetActiveGenerators();

            // The binary output is turned off and the system state relay is disabled for the
            // active generators before the broadcasts and emergency messages are enabled.
            canopen.WriteBinaryOutputState(false);
            currentlyActiveDevices = dataBase.GetActiveGenerators();
            canopen.EnableSystemStateRelay(false, currentlyActiveDevices); 

            canopen.EnableBinaryTripBroadcasting(true);
            canopen.EnableSynch(true);
            canopen.EnableVAMBroadcasting(true);
            canopen.EnableEmergency(true, currentlyActiveDevices);
            canopen.EnableSystemStateRelayResponse(true);

            // Coefficients of IO channels 1–8 are read before this constructor overwrites channels
            // 2–6, so CloseTestSession can write the earlier values back.
            VamFilterCoefficientsToRestore = canopen.GetFilterCoefficients("IO", new List<uint> { 1, 2, 3, 4, 5, 6, 7, 8 });
            VamResolutionsToRestore = canopen.GetVamMicroResultion("IO", new List<uint> { 1, 2, 3 });

            #region Voltmeter setup

            // Reads the stored setup, remembers its range and forces range 0 for the session.
            m_VoltMeterSetup.Reg2val();
            preVRange = m_VoltMeterSetup.VOLTAGE_Range;
            SetVoltmeterRange(0);
            #endregion

            #region Setup external current measurements

            // Auto-calibration is switched off here; CloseTestSession restarts it from the stored
            // setting.
            CanbusManager.Instance.StartStopVAMAutoCallibrate(3, false);
            #endregion


            #region reset to previous generator setting on testsession dispose
            
            VGs = new List<string>{"U1","U2","U3","U4"};
            
            preCGSetup = new Dictionary<string, bool>()
            {
                {"I1",false},
                {"I2",false},
                {"I3",false}
            };
            
            preVGSetup = new Dictionary<string, bool>()
            {
                {"U1",false},
                {"U2",false},
                {"U3",false},
                {"U4",false}
            };
            
            // store previous settings
            foreach(GeneratorBase i_Gen in currentlyActiveDevices)
            {
                // Current generators are remembered and switched off; voltage generators below are
                // only remembered, since the verify methods decide their ACTIVE state. Names in
                // neither dictionary are untouched.
                if(preCGSetup.ContainsKey(i_Gen.NAME))
                {
                    preCGSetup[i_Gen.NAME] = i_Gen.ACTIVE;
                    i_Gen.ACTIVE = false;
                }

                if(preVGSetup.ContainsKey(i_Gen.NAME))
                {
                    preVGSetup[i_Gen.NAME] = i_Gen.ACTIVE;
                }
            }
            #endregion

            // The parallel check runs first and the serial check only if it fails. Both methods
            // set ACTIVE on generators that pass and assign masterGenerator, so after a failed
            // parallel check the serial pass decides masterGenerator.
            if (GENERATOR_MODE.NOT_OK != (GeneratorSetupOk = VerifyParalellGeneratorSetup()))
            {
            }
            else if (GENERATOR_MODE.NOT_OK != (GeneratorSetupOk = VerifySeriellGeneratorSetup()))
            {
            }
                        
            RawMeasurements = new Dictionary<string, RawMeasurement>();
            // RawMeasurements stays empty when the setup is not OK, so MeasureVoltageGenerators
            // would divide by zero.
            if (GeneratorSetupOk != GENERATOR_MODE.NOT_OK)
            {
                RawMeasurements.Add("U1", new RawMeasurement());
                RawMeasurements.Add("U2", new RawMeasurement());
                RawMeasurements.Add("U3", new RawMeasurement());
                RawMeasurements.Add("U4", new RawMeasurement());
            }


            // Fixed coefficients for IO channels 2–6; the channels not listed keep their previous
            // values.
            CanOpenManager.Instance.SetFilterCoefficients("IO", new Dictionary<uint, uint> { { 2, 3435973836 }, { 3, 3435973836 }, { 4, 3435973836 }, { 5, 858993459 }, { 6, 3435973836 } });
            
            // Worksheets are reset and written before the threads start, so the first samples come
            // from initialized boards.
            InitializeBords();
            measThread = new Thread(measProc);
            measThread.Start();

            measDCThread = new Thread(measDCProc);
            // Raised priority keeps the 125 ms sampling loop from lagging behind GUI and CAN work.
            measDCThread.Priority = ThreadPriority.AboveNormal;
            measDCThread.Start();
            sessionStarted = true;
        }

        /// <returns>PARALELL_4 when the parallel setup is valid, otherwise NOT_OK</returns>
        private GENERATOR_MODE VerifyParalellGeneratorSetup()
        {
            // U1 must be enabled, in SINGLE mode and not a supply. U4 and every other VG must be
            // enabled, in DC mode and not a supply. Example: U1 SINGLE, U2 and U3 DC and U4 DC
            // gives PARALELL_4, while U4 in AC gives NOT_OK even if U1–U3 pass. Devices that are
            // not VGs are skipped, so a list with no VG leaves both flags true and returns
            // PARALELL_4.
            bool parallell_ok = true;
            bool supply_ok = true;

            foreach (GeneratorBase gen in currentlyActiveDevices)
            {
                if (gen.DEVICE_TYPE != (ushort)DeviceTypeEnum.VG)
                    continue;
                if (gen.NAME.Equals("U1"))
                {
                    masterGenerator = gen;
                    if (!gen.IS_ENABLED || gen.MODE != GeneratorModeEnum.SINGLE || gen.IS_SUPPLY)
                        parallell_ok = false;
                    else if (gen.MODE == GeneratorModeEnum.SINGLE)
                        gen.ACTIVE = true;
                }
                else if (gen.NAME.Equals("U4"))
                {
                    // U4 failures go to supply_ok rather than parallell_ok, but both must hold for
                    // success.
                    if (gen.IS_SUPPLY || gen.MODE != GeneratorModeEnum.DC || !gen.IS_ENABLED)
                        supply_ok = false;
                    else if (gen.MODE == GeneratorModeEnum.DC)
                        gen.ACTIVE = true;
                }
                else
                {
                    if (gen.IS_SUPPLY || gen.MODE != GeneratorModeEnum.DC || !gen.IS_ENABLED)
                        parallell_ok = false;
                    else if (gen.MODE == GeneratorModeEnum.DC)
                        gen.ACTIVE = true;
                }
            }

            if (parallell_ok)
            {
                if (supply_ok)
                {
                    return GENERATOR_MODE.PARALELL_4;
                }
            }

            return GENERATOR_MODE.NOT_OK;
        }

        private GENERATOR_MODE VerifySeriellGeneratorSetup()
        {
            // U1 must be enabled, in AC mode and not a supply; U4 and the other VGs must be
            // DC_INVERTED, enabled and not a supply. Unlike the parallel check, U1 is made ACTIVE
            // whenever it is in AC, even if it fails the enabled or supply test.
            bool serial_ok = true;
            bool supply_ok = true;
            foreach (GeneratorBase gen in currentlyActiveDevices)
            {
                if (gen.DEVICE_TYPE != (ushort)DeviceTypeEnum.VG)
                    continue;

                if (gen.NAME.Equals("U1"))
                {
                    masterGenerator = gen;
                    if (!gen.IS_ENABLED || gen.MODE != GeneratorModeEnum.AC || gen.IS_SUPPLY)
                        serial_ok = false;

                    if (gen.MODE == GeneratorModeEnum.AC) 
                    {
                        gen.ACTIVE = true;
                    }
                }
                else if (gen.NAME.Equals("U4"))
                {
                    if (gen.IS_SUPPLY || gen.MODE != GeneratorModeEnum.DC_INVERTED || !gen.IS_ENABLED)
                        supply_ok = false;
                    else if (gen.MODE == GeneratorModeEnum.DC_INVERTED)
                        gen.ACTIVE = true;
                }
                else
                {
                    if (gen.IS_SUPPLY || gen.MODE != GeneratorModeEnum.DC_INVERTED || !gen.IS_ENABLED)
                        serial_ok = false;
                    else if (gen.MODE == GeneratorModeEnum.DC_INVERTED)
                        gen.ACTIVE = true;
                }
            }

            if (serial_ok)
            {
                if (supply_ok)
                {
                    return GENERATOR_MODE.SERIAL_4;
                }
            }

            return GENERATOR_MODE.NOT_OK;
        }

        /// <summary>
        /// Resets the worksheets, initializes worksheet 2 for this application, zeroes its RMS
        /// values and writes worksheet 1 to the boards.
        /// </summary>
        private void InitializeBords()
        {
            ResetWorkSheet();
            Utilities.InitializeWS(applicationName, 2);
            dataBase.SetRmsValuesToZero(2);
            dataBase.WriteWorksheetToBoard(1,true);
        }

        /// <summary>
        /// Calibrates each key in RawMeasurements (U1–U4, or none when the setup check failed) and
        /// then the IO board. The 100 ms pause comes before StartTestSession goes on to write
        /// worksheets.
        /// </summary>
        private void CalibrateBoards()
        {
            foreach (KeyValuePair<String, RawMeasurement> k in RawMeasurements)
                CanOpenManager.Instance.CalibrateBoard(k.Key, 2);
            CanOpenManager.Instance.CalibrateBoard("IO", 2);
            Thread.Sleep(100);
        }

        /// <summary>
        /// Reset the worksheet to off value
        /// </summary>
        private void ResetWorkSheet()
        {
            
            // The supply setting is read so that U4 is switched off only when it is stored as on;
            // the setting is then saved as off, so a second call skips this step.
            SverkerDLL.SUPPLY_SETUP supply_setup = new SverkerDLL.SUPPLY_SETUP();
            supply_setup.Reg2val();

            // This also refreshes the shared field; the constructor relies on it being current
            // when it stores the ACTIVE flags.
            currentlyActiveDevices = dataBase.GetActiveGenerators();
            foreach (SverkerDLL.GeneratorBase gen in currentlyActiveDevices)
            {
                //turn off supply
                if (gen.NAME.Equals("U4") && supply_setup.OnOff == true)
                {
                    double i_Amplitude = 0;
                    string i_Shape1 = "OFF";
                    string i_Shape2 = "OFF";
                    canopen.WriteDCOutputSettings(gen.NAME, i_Amplitude, i_Shape1, i_Shape2);

                    supply_setup.OnOff = false;
                    supply_setup.Save2Reg();

                    Utilities.TurnOnGeneratorLEDs(gen.NAME, false);
                }
                canopen.ResetWorksheet(gen.NAME);
            }
        }

        private void SetBinaryOutputState(bool on_off)
        {
            canopen.WriteBinaryOutputState(on_off);
        }
        
        #region Empty or default, but needed for implementing abstract base class
        public override Action<MessageToGui> MessageToGuiAction
        {
            // task: allow both changes by the user of the class (from GUI)
            // as well allow to notify state changes from within the session
            get; set;
        }

        public override event TripPanelUpdateEventHandler TripPanelUpdateHandler;

        public override event EventHandler SystemErrorEventHandler;

        public override string SESSION_NAME
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        #endregion

        #region Helper classes and structs

        /// <summary>
        /// Voltage is an int and Current a double. Instances made with new RawMeasurement() in the
        /// constructor have a null Status until MeasureVoltageGenerators replaces them.
        /// </summary>
        public struct RawMeasurement
        {
            public enum STATUS
            {
                OK = 0,
                VOLTAGE_READ_ERROR = 1,
                VOLTAGE_DIFF_ERROR = 2,
                VOLTAGE_SPAN_ERROR = 3,
                VOLTAGE_OUT_OF_RANGE_ERROR = 4,
                CURRENT_READ_ERROR = 5,
                CURRENT_DIFF_ERROR = 6,
                CURRENT_SPAN_ERROR = 7,
                CURRENT_OUT_OF_RANGE_ERROR = 8
            }

            public int Voltage;
            public double Current;
            /// <summary>
            /// In MeasureVoltageGenerators one list instance is shared by every stored entry and by
            /// the returned result, so each entry shows the status of the whole pass.
            /// </summary>
            public List<STATUS> Status;
            public RawMeasurement(int Voltage, double Current, List<STATUS> Status)
            {
                this.Voltage = Voltage;
                this.Current = Current;
                this.Status = Status;
            }
        }
        #endregion

        #region Private members
        private Dictionary<string, RawMeasurement> RawMeasurements;

        private List<string> VGs;
        private Dictionary<uint, uint> VamFilterCoefficientsToRestore;
        private Dictionary<uint, uint> VamResolutionsToRestore;
        private Thread measThread;
        private double[] errors = new double[ERRORS];
        private int errorOldest = 1, errorNewest = 0;
        private double integral = 0.0, derivate = 0.0, error = 0.0, output = 0.0, preError = 0.0;
        private Stopwatch timer = new Stopwatch();
        private ManualResetEvent manualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// measProc waits on this in 10 ms steps; CloseTestSession sets it so that wait can end.
        /// </summary>
        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        //gCompensation
        private Thread measDCThread;
        /// <summary>
        /// measDCProc waits on this with a 125 ms timeout, which paces its loop.
        /// </summary>
        private AutoResetEvent DCCompensateEvent = new AutoResetEvent(false);
        private double Ku = 0, Tu = 0, Kp = 0, Ki = 0, Kd = 0, dT = 0, dcVoltageCompensation = 0;
        private bool Stop = false;
        private double reqVoltage = 0;
        /// <summary>
        /// Shared between the GUI-facing methods and the two threads. Measuring gates sampling in
        /// measDCProc; clearing measThreadRunning ends both thread loops.
        /// </summary>
        private bool Measuring = false, measThreadRunning = true;
        /// <summary>
        /// Cycles 0 to 19; the generator check runs each time it wraps to 0, that is every 20th
        /// pass, about 2.5 s at 125 ms per pass.
        /// </summary>
        private int verifyCountDownCounter = 0;

        public bool PIDEnable = true;
        #endregion

        #region Private functions
        /// <summary>
        /// Sets the controller gains and writes a zero DC offset to masterGenerator, so it depends
        /// on the constructor having found U1.
        /// </summary>
        private void DCCompensationInit()
        {
            Ku = 42;
            Tu = 2;
            Kp = 2;
            Ki = 2;
            Kd = 0.05;
            dT = 0.125;
            SetDcOffset(0);
        }

        private void DCCompensationPID(double meanCurrent, double rmsCurrent, double rmsVoltage)
        {
            error = 0.0 - (meanCurrent / 1000);
            errors[errorNewest] = error;
            errorNewest = ((errorNewest + 1) % ERRORS);

            integral = integral + (error * dT);
            derivate = (error - errors[errorOldest]) / (dT * ERRORS);
            errorOldest = ((errorOldest + 1) % ERRORS);

            output = Kp * error + Ki * integral + Kd * derivate;
            preError = error;

            dcVoltageCompensation = Math.Min(DC_VOLTAGE_COMP_MAX, Math.Max(-DC_VOLTAGE_COMP_MAX, output));//limits output range

            SetDcOffset(dcVoltageCompensation);
        }

        /// <summary>
        /// Takes the master generator's property list, replaces entry 0 with the offset as text and
        /// writes the list back to the generator's current worksheet.
        /// </summary>
        private void SetDcOffset(double offset)
        {

            List<string> tmp = masterGenerator.getPropertyList(false);
            tmp[0] = (Convert.ToString(offset));
            masterGenerator.writeProperties(applicationName, masterGenerator.currentWSNumber, tmp);
        }

        /// <summary>
        /// Clearing Measuring stops measDCProc from sending live points. The GUI then receives a
        /// single non-live 0,0 point, and the shared CTMeasurements state is set to OFF.
        /// </summary>
        public override void SessionMessage(StopMessage message)
        {
            // task: allow stop abruptly
            SM.Stop(0);
            Stop = true;
            Measuring = false;
            newMeasurements.Clear();
            newMeasurements.Add(new CTMeasurement(0, 0));
            MessageToGuiAction(new MeasurementData { Data = newMeasurements, LiveData = false });
            CTMeasurements.Instance.State = CTMeasurements.CTMState.OFF;
        }

        /// <summary>
        /// Stores the requested voltage and restarts the timer; reqVoltage returns to 0 when the
        /// test stops or the state machine finishes.
        /// </summary>
        public override void SessionMessage(MeasureMessage message)
        {
            reqVoltage = message.Data;
            timer.Reset();
            timer.Start();
            manualResetEvent.Set();
            autoResetEvent.Reset();
        }

        public void measProc()
        {
            // Waits at least 10 ms, and until the GUI callback is assigned, before reporting the
            // generator check result to the GUI; the thread then ends.
            autoResetEvent.WaitOne(10, false);
            // Clearing measThreadRunning in CloseTestSession ends this loop even if no callback is
            // ever assigned, and the method then returns without reporting.
            while (MessageToGuiAction == null && measThreadRunning)
                autoResetEvent.WaitOne(10, false);
            if (MessageToGuiAction == null)
                return;
            if (GeneratorSetupOk == GENERATOR_MODE.NOT_OK)
            {
                // The mode goes to the GUI as an int: 5 here, and 1 or 3 in the success branch
                // below.
                MessageToGuiAction(new Error { ErrorMessage = "GENERATOR_SETUP_NOT_OK", Data = (int)GENERATOR_MODE.NOT_OK });
                return;
            }
            else
            {
                MessageToGuiAction(new Error { ErrorMessage = "STARTUP_OK", Data = (int)GeneratorSetupOk});
            }
        }

        public void measDCProc()
        {
            // Each pass waits up to 125 ms and then, while Measuring is set, sends one live point
            // taken from the IO meter.
            while (measThreadRunning)
            {
                DCCompensateEvent.WaitOne(125, false);
                if (Measuring)
                {
                    RawMeasurement inst = MeasureExternal(false);
                    // Both raw values are divided by 1000 for the GUI; for example Vm 250000 and
                    // Am 1500 become 250.0 and 1.5.
                    MessageToGuiAction(new MeasurementData { Data = new List<CTMeasurement> { new CTMeasurement((double)inst.Voltage / (1000), inst.Current / (1000)) }, LiveData = true });
                    verifyCountDownCounter = (verifyCountDownCounter + 1) % 20;
                    if (verifyCountDownCounter == 0)
                    {
                        // Validation is requested, and its result acted on, only while
                        // CTMeasurements.Instance.indexEndMeasure is 0.
                        RawMeasurement gens = MeasureVoltageGenerators(CTMeasurements.Instance.indexEndMeasure == 0);
                        if (CTMeasurements.Instance.indexEndMeasure == 0)
                        {
                            // Only span errors end the test here; read and diff errors are
                            // recorded but measuring goes on. The GUI gets an Error with Data 5.
                            if (gens.Status.Contains(RawMeasurement.STATUS.VOLTAGE_SPAN_ERROR) ||
                                gens.Status.Contains(RawMeasurement.STATUS.CURRENT_SPAN_ERROR))
                            {
                                Measuring = false;
                                SM.Stop(0);
                                MessageToGuiAction(new Error { Data = 5 });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The range is saved before canopen.SetVoltMeterRange, which takes no argument, and is
        /// then passed to the VoltAmpereMeter singleton.
        /// </summary>
        private void SetVoltmeterRange(byte range)
        {
            m_VoltMeterSetup.VOLTAGE_Range = range;
            m_VoltMeterSetup.Save2Reg();
            canopen.SetVoltMeterRange();
            VoltAmpereMeter.Instance.SetRange(range);
        }

        public override bool  CloseTestSession()
        {
            SetVoltmeterRange(preVRange);
            CanOpenManager.Instance.SetFilterCoefficients("IO", VamFilterCoefficientsToRestore);
            CanbusManager.Instance.StartVAMautoCallibrateFromReg(true); 
            foreach(GeneratorBase i_Gen in currentlyActiveDevices)
            {
                if (preCGSetup.ContainsKey(i_Gen.NAME))
                {
                    i_Gen.ACTIVE = preCGSetup[i_Gen.NAME];
                }
                if (preVGSetup.ContainsKey(i_Gen.NAME))
                {
                    i_Gen.ACTIVE = preVGSetup[i_Gen.NAME];
                }
            }

            measThreadRunning = false;
            manualResetEvent.Set();
            autoResetEvent.Set();
            SM.Exit();
            return true;
        }

        public override void LoadDefaultGeneratorSettings()
        {
            // Loads the default settings into worksheet 1, the worksheet this session works on.
            dataBase.LoadDefaultWorksheet(1);
        }

        public override bool StartTestSession(string generatorView, string actionType)
        {
            // Calibration, which includes a 100 ms pause, and the zero DC offset come first.
            // Worksheet 1 is then loaded and written, and the state machine starts in state 1.
            // Measuring is set only after that, so measDCProc begins sampling once the state
            // machine runs.
            DisplayErrorWarningMsgs = true;
            testIsRunning = true;
            CalibrateBoards();
            DCCompensationInit();

            current_generatorview = generatorView;
            current_actiontype = actionType;
            dataBase.LoadDefaultWorksheet(1);
            dataBase.WriteApplicationDataToBoard();

            // Start the session from ON state
            SM.Start((int)CurrentState.ON);
            
            Stop = false;
            Measuring = true;
            MessageToGuiAction(new ClearMeasurementData());
            newMeasurements.Clear();
            return true;
        }

        public override bool  StopTestSession()
        {
            // Unlike SessionMessage(StopMessage), this leaves the Stop flag and the CTMeasurements
            // state unchanged; it sends the GUI one zero point and clears reqVoltage.
            SM.Stop(0);
            List<CTMeasurement> newMeasurements = new List<CTMeasurement> { new CTMeasurement(0, 0) };
            MessageToGuiAction(new MeasurementData { Data = newMeasurements, LiveData = false });
            Measuring = false;
            reqVoltage = 0;
            return true;
        }

        
        public override void  ReadGeneratorValues(string generatorView, object generatorValues)
        {
            // during test generatorView won't be passed
           dataBase.SetCurrentWorksheet(1);
           dataBase.ReadGeneratorValues(generatorView, generatorValues);
        }

        public override void StateMachine_StateTimeout(int state, uint biStatus)
        {
            // timeout is not defined in CT-mag 
        }

        public override void StateMachineDone(int state_nr, uint biStatus)
        {
            // Runs when the state machine finishes: the test is marked over, the requested voltage
            // is cleared and the GUI gets GenerationEnd.
            testIsRunning = false;
            reqVoltage = 0;
            MessageToGuiAction(new GenerationEnd());
        }

        /// <summary>
        /// Returning false here reports that the trip was not handled by this session.
        /// </summary>
        public override bool StateMachineTrip(ushort trip, uint trip_time_us, int state_nr)
        {
            // not used
            return false;
        }

        /// <summary>
        /// Returns false for every state change; this session takes no action on them.
        /// </summary>
        public override bool StateMachineStateChange(int state_nr, int old_state)
        {
            // not used
            return false;
        }

        public override string GetInstrumentString(string sessionState)
        {
            // For example, SESSION_NAME "CT" and state "Running" give "CT Running".
            return SESSION_NAME + " " + sessionState;
        }
        #endregion

        
        #region Multiple Generators functions
        /// <summary>
        /// Measure voltage udring CT-Gen
        /// </summary>
        /// <param name="Validate">false during first ct-Sat test due to risk of voltage jump..</param>
        /// <returns>Status, Voltag, Current</returns>
        private RawMeasurement MeasureVoltageGenerators(bool Validate)
        {
            //measure parallell outputs
            double Voltage = 0, Current = 0;
            List<RawMeasurement.STATUS> Status = new List<RawMeasurement.STATUS>();
            // Reads current and voltage from each key in RawMeasurements, stores the new reading
            // under its key and sums both values. With Validate, read failures are recorded, and
            // readings are compared with that key's previous stored values.
            for (int i = 0; i < RawMeasurements.Count; i++)
            {
                int OutCurrent = 0, OutVoltage = 0;
                String key = RawMeasurements.ElementAt(i).Key;
                bool CurrentStatus = CanOpenManager.Instance.GetCurrent(key, ref OutCurrent);
                bool VoltageStatus = CanOpenManager.Instance.GetVoltage(key, ref OutVoltage);
                if (Validate)
                {
                    if (!CurrentStatus)
                    {
                        Status.Add(RawMeasurement.STATUS.CURRENT_READ_ERROR);
                    }
                    if (!VoltageStatus)
                    {
                        Status.Add(RawMeasurement.STATUS.VOLTAGE_READ_ERROR);
                    }

                    // Skipped for the first key and once any status is recorded. Example: a stored
                    // current of 1000 and a new reading of 1400 differ by 400, which is over 300,
                    // so CURRENT_DIFF_ERROR is added.
                    if (i > 0 && Status.Count==0)
                    {
                        int DiffCurrent = Math.Abs((int)(OutCurrent - RawMeasurements[key].Current));
                        int DiffVoltage = Math.Abs(OutVoltage - RawMeasurements[key].Voltage);
                        if (DiffCurrent > 300)
                        {
                            Status.Add(RawMeasurement.STATUS.CURRENT_DIFF_ERROR);
                        }
                        if (DiffVoltage > 3000)
                        {
                            Status.Add(RawMeasurement.STATUS.VOLTAGE_DIFF_ERROR);
                        }
                    }
                }
                RawMeasurements[key] = new RawMeasurement(OutVoltage, OutCurrent, Status);
                Voltage += OutVoltage;
                Current += OutCurrent;
            }
            // Spread check across generators, run only with Validate and no read error. A span
            // error needs both a span over 3000 (or 300 for current) and max/min above 1.2.
            // Example: voltages of 10000 and 14000 give span 4000 and deviation 0.4, so there is
            // an error; 20000 and 23500 give span 3500 but deviation 0.175, so there is none.
            if (Validate && RawMeasurements.Count > 0 && !Status.Contains(RawMeasurement.STATUS.CURRENT_READ_ERROR) && !Status.Contains(RawMeasurement.STATUS.VOLTAGE_READ_ERROR))
            {
                int Vmin = RawMeasurements.Values.Min(x => x.Voltage);
                int Vmax = RawMeasurements.Values.Max(x => x.Voltage);
                int Vspan = Vmax - Vmin;
                // Currents are truncated to int here, so the span uses whole units.
                int Cmin = RawMeasurements.Values.Min(x => (int)x.Current);
                int Cmax = RawMeasurements.Values.Max(x => (int)x.Current);
                int Cspan = Cmax - Cmin;
                // A minimum of 0 or below skips the ratio test, which would divide by zero.
                if (Vmin > 0)
                {
                    double Vdev = (double)Vmax / (double)Vmin - 1;
                    if (Vspan > 3000 && Vdev > 0.2)
                    {
                        Status.Add(RawMeasurement.STATUS.VOLTAGE_SPAN_ERROR);
                    }
                }
                if (Cmin > 0)
                {
                    double Cdev = (double)Cmax / Cmin - 1;
                    if (Cspan > 300 && Cdev > 0.2)
                    {
                        Status.Add(RawMeasurement.STATUS.CURRENT_SPAN_ERROR);
                    }
                }
            }
            // OK is added only when no error was found, so OK never appears alongside an error.
            if (Status.Count <= 0)
            {
                Status.Add(RawMeasurement.STATUS.OK);
            }
            // Voltage is the mean over the generators and Current is their sum; for example, four
            // readings of 10000 and 500 give 10000 and 2000.
            return new RawMeasurement((int)(Voltage / RawMeasurements.Count), (int)Current, Status);
        }

        private RawMeasurement MeasureExternal(bool Compensate)
        {
            // Reads the IO board's meter, and only Am and Vm are used. A failed read reports both
            // read errors with zero values. Otherwise Vm above 1000000 or Am above 10000 flags out
            // of range, and OK is added if neither limit is exceeded.
            List<RawMeasurement.STATUS> Status = new List<RawMeasurement.STATUS>();
            double Am = 0.0;
            double cAm = 0.0;
            int Vm = 0;
            int cVm = 0;
            if (CanOpenManager.Instance.GetAmVm("IO", ref Am, ref cAm, ref Vm, ref cVm))
            {
                if (Vm > (10 * 100000))
                {
                    Status.Add(RawMeasurement.STATUS.VOLTAGE_OUT_OF_RANGE_ERROR);
                }
                if (Am > (10 * 1000))
                {
                    Status.Add(RawMeasurement.STATUS.CURRENT_OUT_OF_RANGE_ERROR);
                }
                if (Status.Count == 0)
                {
                    Status.Add(RawMeasurement.STATUS.OK);
                }
            }
            else
            {
                Status.Add(RawMeasurement.STATUS.CURRENT_READ_ERROR);
                Status.Add(RawMeasurement.STATUS.VOLTAGE_READ_ERROR);
            }
            return new RawMeasurement(Vm, Am, Status);
        }
        #endregion
        
        #region Store/Recall pump
        /// <summary>
        /// Create test object that correspond to this current session and generator settings.
        /// </summary>
        public override void SaveRecording(Recording rec)
        {
            // Fills the first result record. The knee point is copied only if one exists; nulls
            // are left as they were. Samples are written by index into resRec.Samples, so that
            // list must already hold at least as many entries as CTMeasurements.Instance.list.
            rec.Instrument = applicationName;
            //Record Result
            ResultRecord resRec = rec.Result.Records[0];  // Fill the first record(CT_MAG)
            if (CTMeasurements.Instance.KneePoint != null)
            {
                resRec.KneePointCurrent = CTMeasurements.Instance.KneePoint.Current;
                resRec.KneePointVoltage = CTMeasurements.Instance.KneePoint.Voltage;
            }
            
            rec.Settings.RMS_Current_Limit = CTMeasurements.Instance.UserCurrentLimit;
            rec.Settings.RMS_Voltage_Limit = CTMeasurements.Instance.UserVoltageLimit;
            for (int i = 0; i < CTMeasurements.Instance.list.Count; i++)
            {
                resRec.Samples[i].Current = CTMeasurements.Instance.list[i].Current;
                resRec.Samples[i].Voltage = CTMeasurements.Instance.list[i].Voltage;
            }
        }

        /// <summary>
        /// Rebuild the retreived test object that shall match some current setting within this session.
        /// </summary>
        public override void LoadRecording(Recording rec)
        {
            // Clear previous data
            MessageToGuiAction(new ClearMeasurementData());
            //Record Result
            ResultRecord resRec = rec.Result.Records[0];
            // The machine standard picks the knee type used when the samples are re-added: IEEE
            // maps to IEEE45, IEEE_30 to IEEE30, IEC to IEC, and anything else to NONE.
            MachineConfig mc = rec.MachineConfig;

            CTMeasurements cm = CTMeasurements.Instance;
            // Missing limits in the recording become 0.
            cm.UserCurrentLimit = rec.Settings.RMS_Current_Limit ?? 0;
            cm.UserVoltageLimit = rec.Settings.RMS_Voltage_Limit ?? 0;

            CTMeasurements.CTMKneeType kneeType;
            switch (mc.Std)
            {
                case MachineConfig.STD.IEC:
                    kneeType = CTMeasurements.CTMKneeType.IEC;
                    break;
                case MachineConfig.STD.IEEE:
                    kneeType = CTMeasurements.CTMKneeType.IEEE45;
                    break;
                case MachineConfig.STD.IEEE_30:
                    kneeType = CTMeasurements.CTMKneeType.IEEE30;
                    break;
                case MachineConfig.STD.Undefined:
                    kneeType = CTMeasurements.CTMKneeType.NONE;
                    break;
                default:
                    kneeType = CTMeasurements.CTMKneeType.NONE;
                    break;
            }

            // Set before the samples are re-added; a missing voltage or current becomes 0.
            CTMeasurements.Instance.KneePoint = new CTMeasurement(resRec.KneePointVoltage ?? 0, resRec.KneePointCurrent ?? 0);
            
            List<CTMeasurement> newMeasurements = new List<CTMeasurement>();
            // Each stored sample is fed back through AddCTMeasurementPoint, but only the last one
            // is sent to the GUI as a non-live point.
            for (int i = 0; i < resRec.Samples.Count; i++) 
            {
                CTMeasurement m = new CTMeasurement((double)resRec.Samples[i].Voltage , (double)resRec.Samples[i].Current);
                CTMeasurements.Instance.AddCTMeasurementPoint(m, kneeType);
                if (i == (resRec.Samples.Count - 1)) // last sample is exactly the same
                {
                        newMeasurements.Add(m);
                        MessageToGuiAction(new MeasurementData { Data = newMeasurements, LiveData = false });
                }
            }

            // The GUI is told a recording was recalled with a result, using its name and empty
            // session name and state.
            MessageToGuiAction(new ApplicationRecalled { SessionName = "", SessionState = "", HasResult = true, TestName = rec.Name });
        }
        #endregion
    }
}
