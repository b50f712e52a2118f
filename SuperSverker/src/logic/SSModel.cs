/*
 * Holds the device's running state and does the whole hardware start-up in its constructor. That
 * start-up covers registry settings, GPIO and the PFC relay, starting the application on each
 * generator board and the IO board with retries, the fan controller and a check of the variant
 * number. GUI messages reach ProcessMessageToSession, whose Accept call dispatches back to the
 * ModelMessage overloads before the message goes to the current session. Session messages go
 * through ProcessMessageToGui on their way to the GUI. An ApplicationLoaded message creates or
 * replaces the session, and the start, stop and GenerationEnd paths move the state among Starting,
 * Stopping, Armed, Active and Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading;

using Halloween;

using Languages;

using SuperSverker;
using SuperSverker.logic;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using SuperSverker.Messages;
using SuperSverker.Messages.ToSession;
using SuperSverker.Messages.ToGui;
using SuperSverker.logic.Sessions;
using SverkerDLL;
using SverkerDLL.Database;
using SverkerDLL.CANOpen;


namespace SuperSverker.logic
{
    /// <summary>
    /// This is the controller part of the Super-Sverker, all logic regarding the device should
    /// core here. Before starting any operation the state of the device is checked.
    /// Each operation is executed via a state class arranged according to the state-design pattern.
    /// </summary>
    public class SSModel : IModel
    {

        /// <summary>
        /// Each subclass only stores a fixed name in state. The rest of the model tests the state
        /// by type (runningState is ArmedState), never by that string.
        /// </summary>
        internal class SystemState
        {
            protected string state;
            public string RunningState
            {
                set { state = value; }
                get { return state; }
            }
            public SystemState()
            {
            }
        }

        internal class ActiveState : SystemState
        {
            public const string ACTIVE = "ACTIVE";
            public ActiveState()
                : base()
            {
                state = ACTIVE;
            }
        }
        internal class ArmedState : SystemState
        {
            public const string ARMED = "ARMED";
            public ArmedState()
                : base()
            {
                state = ARMED;
            }
        }
        internal class StartingState : SystemState
        {
            public const string STARTING = "STARTING";
            public StartingState()
                : base()
            {
                state = STARTING;
            }
        }
        internal class StoppingState : SystemState
        {
            public const string STOPPING = "STOPPING";
            public StoppingState()
                : base()
            {
                state = STOPPING;
            }
        }
        internal class IdleState : SystemState
        {
            public const string INACTIVE = "INACTIVE";
            public IdleState()
                : base()
            {
                state = INACTIVE;
            }
        }

        internal class InitState : SystemState
        {

            public const string INIT = "INIT";

            public InitState()
                : base()
            {
                state = INIT;
            }
        }

        /// <summary>
        /// This is null until the constructor assigns InitState, so every type check before then
        /// returns false. Transitions: ApplicationLoaded gives Idle; StartTestSession gives
        /// Starting and then Armed, Active or Idle; GenerationEnd gives Stopping or Idle; the
        /// armed/active messages swap those two states.
        /// </summary>
        private SystemState runningState;

        public event DeviceTriggerEventHandler DeviceTriggerEvent;
        private SuperSverker.logic.Sessions.ISession _currentTestSession;

        //The session-property-setter will do two things;
        //1. retrieve its value from the private member _currentTestSession,
        //2. it will set the value to a static variable in another class named MC for the sake of making lambda expression-compatible code.
        private SuperSverker.logic.Sessions.ISession currentTestSession 
        {
            get { return _currentTestSession; }
            // The cast to BaseSession throws InvalidCastException for a session of any other type.
            // A null value (from SessionClosed) passes and clears MC.Session too.
            set { 
                _currentTestSession = value;
                MC.Session = (BaseSession) value;
            }
        }

        [DllImport("coredll.dll")]
        private static extern int ActivateKeyboardLayout(uint HKL, uint Flags);

        private string current_application = "";

        private AccessWrapperGpio GpioAccess;
        private SverkerDLL.CANOpen.CanOpenManager canopen;
        private System.Resources.ResourceManager ResourceMng;
        private DeviceDatabase dataBase;

        public System.Action<MessageToGui> MessageToGuiAction { get; set; }
        public System.Action<MessageToSession> MessageToSessionAction { get; set; }

        private List<string> ActiveGeneratorList = new List<string>();
        private VoltAmpereMeter vamMeter;
        private Microsoft.Win32.RegistryKey regkey;
        private FanFaultHandler FfH;
        /// <summary>
        /// The order matters. The active-generator list is read first and used at the end for
        /// SetZXatGenerationEnd. The PFC relay is switched on and given 500 ms before the board
        /// applications start. StartPiccoloApplication and CheckVariantNumber both throw on
        /// failure, which aborts construction.
        /// </summary>
        public SSModel()
        {
            GpioAccess = AccessWrapperGpio.Instance;
            dataBase = DeviceDatabase.Instance;
            canopen = CanOpenManager.Instance;
            List<SverkerDLL.GeneratorBase> a = dataBase.GetActiveGenerators();

            this.MessageToSessionAction = this.ProcessMessageToSession;
            this.GetSystemRegistryKey();
            // "en" is the fallback passed in case the registry holds no language.
            string languagename = SystemSetup.LoadLanguageFromReg("en");
            Translate.Culture = System.Globalization.CultureInfo.GetCultureInfo(languagename);
            SverkerDLL.SYSTEM_SETTINGS a2 = new SverkerDLL.SYSTEM_SETTINGS();
            a2.Reg2val("SOFTWARE\\Sverker900");
            // Applies the keyboard layout stored in the registry's system settings to the running
            // system.
            ActivateKeyboardLayout(a2.KeyBoardLayout, 0x100);
            CreateDefaultSystemSettings();
            this.SetSystemSettings();
            SuperSverker.Utilities.InitiateInputOutput();
            SuperSverker.Utilities.TurnOnGeneratorLEDs("ALL", false);
            Halloween.SShw.CaptureKnob(new IntPtr(0));
            bool useVam = true;
            SuperSverker.Utilities.InitSupplySettings(useVam);
            SuperSverker.Utilities.Set_U_I_DisplayNames();
            SuperSverker.Utilities.SetPfcRelay(true);
            System.Threading.Thread.Sleep(500);
            this.StartPiccoloApplication();
            canopen.EnableVAMBroadcasting(true);
            this.InitiateFANController();
            this.CheckAdvancedMode();
            SverkerDLL.SYSTEM_SETTINGS a1 = new SverkerDLL.SYSTEM_SETTINGS();
            a1.Reg2val("SOFTWARE\\Sverker900");
            // HideWarningMsgs is saved back as 0 on every start, so warning messages are shown
            // again after each restart.
            a1.HideWarningMsgs = 0;	//show
            a1.Save2Reg("SOFTWARE\\Sverker900");
            // InitState is set only after the hardware start-up has succeeded.
            this.runningState = new InitState();
            this.CheckVariantNumber();
            this.SetSupplyMode();

            // These names come from the list read at the top of the constructor, not from a fresh
            // database query.
            List<string> calibrateActiveGenerators = new List<string>();
            foreach (SverkerDLL.GeneratorBase generator in a)
            {
                calibrateActiveGenerators.Add(generator.NAME);
            }
            canopen.SetZXatGenerationEnd(calibrateActiveGenerators);

            this.EnableSRC();
            vamMeter = SuperSverker.logic.VoltAmpereMeter.Instance;
            CanbusManager.Instance.StartVAMautoCallibrateFromReg(true);
        }

        /// <summary>
        /// If expert mode was saved as on, it is switched off in the registry and the defaults are
        /// restored through SetBI_Default. Whatever that setting was, the harmonics defaults are
        /// reset for U1 to U4 and I1 to I3, and timing mode is turned off for the MAIN and PREFAULT
        /// settings and for sequencer step 1.
        /// </summary>
        private void CheckAdvancedMode()
        {
            SverkerDLL.SYSTEM_SETTINGS systemsettings = new SverkerDLL.SYSTEM_SETTINGS();
            systemsettings.Reg2val("SOFTWARE\\Sverker900");

            if (systemsettings.EXPERT_MODE_ON_OFF == 1)
            {
                systemsettings.EXPERT_MODE_ON_OFF = 0;
                systemsettings.Save2Reg("SOFTWARE\\Sverker900");
                SuperSverker.Utilities.SetBI_Default();
            }

            List<string> varList = new List<string>();
            varList.Add("U1");
            varList.Add("U2");
            varList.Add("U3");
            varList.Add("U4");
            varList.Add("I1");
            varList.Add("I2");
            varList.Add("I3");

            SuperSverker.Utilities.SetHarmonicsDefault(varList);

            SuperSverker.Utilities.EnableTimingMode(false, "SOFTWARE\\Sverker900\\APP\\MAIN\\BiSettings", false);
            SuperSverker.Utilities.EnableTimingMode(false, "SOFTWARE\\Sverker900\\APP\\PREFAULT\\BiSettings", false);
            SuperSverker.Utilities.EnableTimingMode(false, "SOFTWARE\\Sverker900\\APP\\SEQUENCER\\Sequencer\\1", false);

        }
        /// <summary>
        /// Only U4 is configured, and only when its setup is enabled; the third argument is the
        /// negation of isAc.
        /// </summary>
        private void SetSupplyMode()
        {
            SverkerDLL.GENERATOR_SETUP psetup = new SverkerDLL.GENERATOR_SETUP();
            psetup.Reg2val("U4");
            if (psetup.isEnabled == 1)
            {
                canopen.SetSupplyMode("U4", psetup.isSupply, !psetup.isAc);
            }
        }

        /// <summary>
        /// Waits until the PFC voltage pin differs from its first reading, polling every 100 ms
        /// with no time limit. Each GPIO access is done inside a lock on GpioAccess, so it cannot
        /// interleave with other code that locks the same instance.
        /// </summary>
        private void ReadPowerPin()
        {
            uint mask = 0;
            uint initValue;

            //Check if the PFC-PSU is on
            lock (GpioAccess)
            {
                GpioAccess.SetMode(177u, 1u);
                initValue = GpioAccess.GetPinValue(GPIOPinMap.PFC_VOLTAGE);
            }

            while (true)
            {
                Thread.Sleep(100);
                lock (GpioAccess)
                {
                    mask = GpioAccess.GetPinValue(GPIOPinMap.PFC_VOLTAGE);

                }

                if (mask != initValue)
                {
                    break;
                }
            }
            initValue = mask;



        }

        /// <summary>
        /// Closes any session, drops the PFC relay and stops the fan. When poff is true, output 20
        /// is set. Killing the current process means nothing after this call runs.
        /// </summary>
        public void DeviceExit(bool poff)
        {
            if (currentTestSession != null)
            {
                currentTestSession.CloseTestSession();
            }
            SuperSverker.Utilities.SetPfcRelay(false);
            StopFANController();
            if ( poff )
                GpioAccess.SetOutput(20);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Gives the worksheet index for each view (PREFAULT 1; FAULT and RAMPING both 2) and the
        /// calibration constant for U1 to U3 and I1 to I3. U4 gets no calibration entry.
        /// </summary>
        private void CreateDefaultSystemSettings() {

            SystemSettings.GeneratorViewWorksheetIndex.Add("PREFAULT", 1);
            SystemSettings.GeneratorViewWorksheetIndex.Add("FAULT", 2);
            SystemSettings.GeneratorViewWorksheetIndex.Add("RAMPING", 2);

            SystemSettings.GeneratorCalibration.Add("U1", SystemSettings.VG1_CALIBRATE);
            SystemSettings.GeneratorCalibration.Add("U2", SystemSettings.VG2_CALIBRATE);
            SystemSettings.GeneratorCalibration.Add("U3", SystemSettings.VG3_CALIBRATE);
            SystemSettings.GeneratorCalibration.Add("I1", SystemSettings.CG1_CALIBRATE);
            SystemSettings.GeneratorCalibration.Add("I2", SystemSettings.CG2_CALIBRATE);
            SystemSettings.GeneratorCalibration.Add("I3", SystemSettings.CG3_CALIBRATE);

            GC.KeepAlive(dataBase);
        }

        private void InitiateFANController()
        {
            // The fan speed is set before FanFaultHandler is created.
            GpioAccess.SetFANSpeed(-1);
            this.FfH = new FanFaultHandler();
        }
        private void StopFANController()
        {

            GpioAccess.CloseFanController();
        }

        public bool IsRunningStateArmed()
        {
            return runningState is ArmedState;
        }

        /// <summary>
        /// Changes state only from Armed; from any other state the call does nothing.
        /// SetActiveStateToArmedState works the same way from Active.
        /// </summary>
        public void SetArmedStateToActiveState()
        {
            if (runningState is ArmedState)
            {
                this.runningState = new ActiveState();
            }
        }

        public void SetActiveStateToArmedState()
        {
            if (runningState is ActiveState)
            {
                this.runningState = new ArmedState();
            }
        }

        public bool IsRunningStateActive()
        {
            return runningState is ActiveState;
        }


        public void SetIdleState()
        {
            this.runningState = new IdleState();
        }

        /// <summary>
        /// This method is called via a delegate on the event from the gui.
        /// Messages are sent to the method only from the GUI,
        /// check factory class Viewer to see the delegate pattern.
        /// The message itself has the information on what has to be done,
        /// no logic in here, all the logic is in the messages themselves.
        /// </summary>
        /// <param name="message">this is the message</param>
        private void ProcessMessageToSession(MessageToSession message)
        {
            // Accept runs first, so a ModelMessage overload can update this model's state before
            // the message is passed on. Then the armed/active swaps are applied, and only after
            // that does the current session, if there is one, receive the message.
            message.Accept(this);

            if (message is SetActiveStateFromArmedStateMessage)
            {
                SetArmedStateToActiveState();
            }
            else if (message is SetArmedStateFromActiveStateMessage)
            {
                SetActiveStateToArmedState();
            }

            if (this.currentTestSession != null)
            {
                this.currentTestSession.ProcessMessageToSession(message);
            }

        }
        /// <summary>
        /// This method is called via a delegate on the event from the Session.
        /// Messages are sent to the method only from the Session,
        /// check the delegate pattern in factory class TestSession.
        /// The message has the information on what has to be done,
        /// it also calls the Accept() method of the Message object itself,
        /// see implementation of accept in the message.
        /// </summary>
        /// <param name="message">this is the message</param>
        private void ProcessMessageToGui(MessageToGui message)
        {
            // Invoke throws NullReferenceException if no GUI action has been assigned.
            message.Accept(this);
            this.MessageToGuiAction.Invoke(message);
        }

        /// <summary>
        /// This method represents an specific message type and is called due to
        /// the accepet-method in the message object, there is no need to
        /// define this method over and over every time a new message type
        /// is implemented.
        /// </summary>
        /// <param name="message">this is the message</param>
        public void ModelMessage(ApplicationLoaded message)
        {

            // A new session is created when none exists or when the application name changes;
            // loading the same application again reuses the existing session. Either way the name
            // is stored and the state is reset to Idle.
            string applicationName = message.ApplicationName;
            string generatorviewer = message.GeneratorViewer;
            ISession session = null;

            if (this.currentTestSession == null)
            {
                session = ApplicationFactory.CreateTestSession(applicationName, generatorviewer, this);
                session.SessionClosed = this.SessionClosed;
                session.MessageToGuiAction = this.ProcessMessageToGui;
                // A new session gets the close callback, the GUI route and both event handlers
                // before it becomes current and its error thread starts.
                session.TripPanelUpdateHandler += this.currentTestSession_TripPanelUpdateEventHandler;
                session.SystemErrorEventHandler += this.currentTestSession_SystemErrorEventHandler;
                this.currentTestSession = session;
                // The error thread is started for every newly created session.
                session.StartErrorThread();
            }
            else if (!current_application.Equals(applicationName))
            {
                session = ApplicationFactory.CreateTestSession(applicationName, generatorviewer, this);
                session.SessionClosed = this.SessionClosed;
                session.MessageToGuiAction = this.ProcessMessageToGui;
                session.SystemErrorEventHandler += this.currentTestSession_SystemErrorEventHandler;
                session.TripPanelUpdateHandler += this.currentTestSession_TripPanelUpdateEventHandler;
                this.currentTestSession = session;
                session.StartErrorThread();
            }

            current_application = applicationName;
            runningState = new IdleState();
        }

        /// <summary>
        /// This method represents an specific message type and is called due to
        /// the accepet-method in the message object, there is no need to
        /// define this method over and over every time a new message type
        /// is implemented.
        /// </summary>
        /// <param name="message">this is the message</param>
        public void ModelMessage(GenerationEnd message)
        {
            // A GenerationEnd that arrives while StartTestSession is still in progress leaves the
            // state at Stopping. StartTestSession then turns Stopping into Idle instead of arming
            // or activating.
            if (runningState is StartingState)
            {
                runningState = new StoppingState();

            }
            else
            {
                runningState = new IdleState();
            }

        }

        /// <summary>
        /// Called only from session
        /// </summary>        
        private void SessionClosed()
        {
            // Going through the property setter also clears MC.Session.
            this.currentTestSession = null;
        }

        /// <summary>
        /// Passes the trigger arguments on unchanged, with this model as the sender.
        /// </summary>
        private void currentTestSession_SystemStateChangeHandler(object sender, DeviceTriggerEventArgs args)
        {
            if (this.DeviceTriggerEvent != null)
                this.DeviceTriggerEvent(this, args);
           
        }

        private void currentTestSession_SystemErrorEventHandler(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Wraps a trip-panel update as a DeviceTriggerEventArgs of type "TRIP_PANEL_UPDATE".
        /// Nothing is built when there are no subscribers.
        /// </summary>
        private void currentTestSession_TripPanelUpdateEventHandler(object sender, TripPanelUpdateEventArgs e)
        {
            if (this.DeviceTriggerEvent != null)
            {
                DeviceTriggerEventArgs args = new DeviceTriggerEventArgs();
                args.EVENT_VALUE = e;
                args.EVENT_TYPE = "TRIP_PANEL_UPDATE";
                this.DeviceTriggerEvent(this, args);
            }
        }


        /// <summary>
        /// Makes at most two passes. The first pass queries every generator; the second queries
        /// only those that were false in statusList, and counts the rest as true. Example with [U1,
        /// I1]: the first pass gives [true, false], so the result is false. The second pass queries
        /// only I1, and if it answers true the method returns true with [true, true]. An empty list
        /// returns true at once.
        /// </summary>
        public bool GetApplicationStatus(List<GeneratorBase> list, ref List<bool> statusList)
        {

            bool stat = false;
            bool innerStatus = true;
            uint count = 0;
            bool firstattempt = true;
            uint maxAttempt = 2;
            while (!stat && count < maxAttempt)
            {
                innerStatus = true;
                bool singleStatus = true;
                List<bool> singleStatusList = new List<bool>();

                for (int i = 0; i < list.Count(); i++)
                {
                    singleStatus = true;
                    GeneratorBase generator = list.ElementAt(i);
                    // On the first pass the caller's statusList is never read, so an empty list
                    // may be passed in.
                    if (firstattempt || (!firstattempt && statusList.ElementAt(i).Equals(false)))
                    {
                        if (!(singleStatus = canopen.GetApplicationStatus(generator.NAME)))
                        {
                            innerStatus = false;
                        }
                    }
                    Thread.Sleep(10);
                    singleStatusList.Add(singleStatus);
                }

                // The ref parameter is replaced by a new list with one entry per generator, in the
                // same order as list.
                statusList = singleStatusList;

                stat = innerStatus;
                count++;
                firstattempt = false;
            }

            return stat;
        }

        /// <summary>
        /// Runs up to three rounds. Each round starts the application on every board in upgradeList
        /// (100 ms apart), waits one second and checks the status. Each failed board is reset with
        /// a type chosen by name and then with type 0, waiting two seconds after each reset. Only
        /// the boards that failed are retried. After the generators, the IO board gets up to three
        /// tries of its own.
        /// </summary>
        public void StartPiccoloApplication()
        {
            bool stat = false;
            List<GeneratorBase> list = dataBase.GetActiveGenerators();
            List<GeneratorBase> upgradeList = new List<GeneratorBase>();
            List<bool> statusList = new List<bool>();
            foreach (SverkerDLL.GeneratorBase generator in list)
            {
                upgradeList.Add(generator);
            }
            //Start the piccolos with applications

            uint startIndex;
            for (startIndex = 0; startIndex < 3; startIndex++)
            {
                foreach (SverkerDLL.GeneratorBase generator in upgradeList)
                {
                    canopen.StartPiccoloApplication(generator.NAME);
                    Thread.Sleep(100);
                }
                Thread.Sleep(1000);
                stat = GetApplicationStatus(upgradeList, ref statusList);


                for (int count = 0; count < statusList.Count(); count++)
                {
                    string name = upgradeList.ElementAt(count).NAME;
                    if (!statusList.ElementAt(count))
                    {
                        Logger.LoggW("Failed to start Application: " + name);
                        uint type;
                        // I1 to I3 reset with type 2, U1 to U4 with type 1, and any other name
                        // with type 3.
                        if (name.Equals("I1") || name.Equals("I2") || name.Equals("I3"))
                        {
                            type = 2;
                        }
                        else if (name.Equals("U1") || name.Equals("U2") || name.Equals("U3") || name.Equals("U4"))
                        {
                            type = 1;
                        }
                        else
                        {
                            type = 3;
                        }

                        canopen.ResetBoard(upgradeList.ElementAt(count).NAME, type, 100);
                        Thread.Sleep(2000);
                        type = 0;
                        canopen.ResetBoard(upgradeList.ElementAt(count).NAME, type, 100);
                        Thread.Sleep(2000);
                    }
                }

                if (stat)
                    break;
                else {
                    // On the last round no retry list is built, so upgradeList and statusList keep
                    // the final results, which the fault list below uses.
                    if (startIndex + 1 < 3) {
                        List<GeneratorBase> reStartList = new List<GeneratorBase>();
                        for (int count = 0; count < statusList.Count(); count++)
                        {
                            if (!statusList.ElementAt(count))
                            {
                                reStartList.Add(upgradeList.ElementAt(count));
                            }
                        }
                        if (reStartList.Count() == 0)
                        {
                            break;
                        }
                        upgradeList = reStartList;
                        statusList.Clear();
                        stat = false;
                    }
                }
            }



            string faultList = null;
            if (!stat)
            {

                faultList = "Failed to start Application: ";
                for (int count = 0; count < statusList.Count(); count++)
                {
                    if (!statusList.ElementAt(count))
                    {
                        faultList += upgradeList.ElementAt(count).NAME + ", ";
                    }
                }
                // Removes the trailing separator, giving for example "Failed to start Application:
                // U1, I2".
                faultList = faultList.TrimEnd(',',' ');
            }

            for (startIndex = 0; startIndex < 3; startIndex++)
            {
                canopen.StartPiccoloApplication("IO");
                System.Threading.Thread.Sleep(2000);
                // stat is reused here, so after this loop it reflects only the IO board. Generator
                // failures are still reported through faultList.
                if (stat = canopen.GetApplicationStatus("IO"))
                {
                    break;
                }
                else
                {
                    Logger.LoggW("Failed to start Application: " + "IO");
                    uint type = 3;
                    canopen.ResetBoard("IO", type, 100);
                    Thread.Sleep(2000);
                    type = 0;
                    canopen.ResetBoard("IO", type, 100);
                    Thread.Sleep(2000);
                }
            }
            Logger.Write2file("\\SDMemory\\Logs\\SSLogFile.txt");
            // A failed IO board throws either the generator fault list with ", IO" added or the IO
            // message alone. A working IO board with failed generators throws the fault list.
            if (!stat)
            {
                string exceptionString = String.Format("IO-Board could not be started ");
                if (faultList != null)
                    exceptionString = faultList + ", IO";
                throw new System.Exception(exceptionString);
            }
            else if (faultList != null)
            {
                throw new System.Exception(faultList);
            }


            // This is reached only when every board has started.
            canopen.ResetWorksheet("IO");
            uint ioMode = Convert.ToUInt32(GeneratorControlModes.GEN_IO_OFFSET);
            canopen.ActivateControlMode("IO", (int) ioMode, true);

        }

        public void CalibrateDeviceGenerators(bool calibrateAll, bool performAmpCalibration, bool performVoltCalibration) 
        {
            List<SverkerDLL.GeneratorBase> deviceGenerators = dataBase.GetActiveGenerators();
            // The board-wide call uses an empty name, with code 2 for both kinds, 0 for voltage
            // only and 1 for current only. With neither flag set, nothing is called.
            if (calibrateAll)
            {
                if (performAmpCalibration && performVoltCalibration)
                {
                    canopen.CalibrateBoard("", 2);
                }
                else if (performVoltCalibration)
                {
                    canopen.CalibrateBoard("", 0);
                }
                else if (performAmpCalibration)
                {
                    canopen.CalibrateBoard("", 1);
                }
            }

            foreach (SverkerDLL.GeneratorBase generator in deviceGenerators)
            {

                // A generator is calibrated only when it is enabled and ReadCtrlMode reports mode
                // 0 (the initial 111 is overwritten by the out parameter). Without calibrateAll,
                // only supply generators qualify. Current generators also get their control mode
                // deactivated afterwards; voltage generators do not.
                if (performAmpCalibration && generator is GeneratorCurrent)
                {
                    GeneratorCurrent currentGenerator = (GeneratorCurrent) generator;
                    if (currentGenerator.IS_ENABLED)
                    {
                        int mode = 111;
                        canopen.ReadCtrlMode(currentGenerator.NAME, out mode);
                        if (mode == 0)
                        {
                            if (calibrateAll || currentGenerator.IS_SUPPLY)
                            {
                                canopen.CalibrateBoard(currentGenerator.NAME, 2);
                                canopen.DeActivateControlMode(currentGenerator.NAME);
                            }
                        }
                    }
                }
                else if (performVoltCalibration && generator is GeneratorVoltage)
                {
                    GeneratorVoltage voltGenerator = (GeneratorVoltage)generator;
                    if (voltGenerator.IS_ENABLED)
                    {
                        int mode = 111;
                        canopen.ReadCtrlMode(voltGenerator.NAME, out mode);
                        if (mode == 0)
                        {
                            if (calibrateAll || voltGenerator.IS_SUPPLY)
                            {
                                canopen.CalibrateBoard(voltGenerator.NAME, 2);
                            }
                        }
                    }
                }
            }

        }
        
        /// <summary>
        /// called from StartButton in WorksheetView 
        /// </summary>
        public void StartTestSession(string applicationName, string generatorviewer, string actionType)
        {
            // Starting is set before the session call so that a GenerationEnd arriving during the
            // start can turn it into Stopping. This needs a session already loaded by
            // ApplicationLoaded; otherwise currentTestSession is null.
            this.runningState = new StartingState();
            currentTestSession.StartTestSession(generatorviewer, actionType);
            
            if ((runningState is StoppingState)) 
            {
                runningState = new IdleState();
            }
            if (runningState is StartingState)
            {
                // The on-time-hold and prefault modes leave the device armed until a message
                // activates it; every other mode goes straight to Active.
                if (actionType.Equals(HMISettings.MODE_ONTIME_HOLD) || actionType.Equals(HMISettings.MODE_PREFAULT_MTT))
                {
                    runningState = new ArmedState();
                }
                else
                {
                    runningState = new ActiveState();
                }
            }
        }

        /// <summary>
        /// Only the session's own stop is called. The names and action type are not used, and the
        /// running state is not changed here.
        /// </summary>
        public void StopTestSession(string applicationName, string generatorviewer, string actionType)
        {
            currentTestSession.StopTestSession();
        }

        

        /// <summary>
        /// The comparison is case-insensitive. For any action other than READ or WRITE, the written
        /// value and state are echoed back. Example: "write", 12.0, "ON" writes to U4 and returns
        /// 12.0 and "ON".
        /// </summary>
        public void SupplyOutputSettings(string actionType, out double rdvalue, out string rdstate, double wrvalue, string wrstate, string genMode)
        {
            //set the out values so that they will have a defined value even if the read/write will fail
            rdvalue = wrvalue;
            rdstate = wrstate;
            if (actionType.ToUpper().Equals("READ"))
            {
                ReadSupplyOutputGenerator(out rdvalue, out rdstate);
            }
            else if (actionType.ToUpper().Equals("WRITE"))
            {
                WriteSupplyOutputGenerator(wrvalue, wrstate, genMode);
            }
        }


      
        /// <summary>
        /// Reads only U4. If the supply is set up as AC, the result stays 0 and "OFF".
        /// </summary>
        private void ReadSupplyOutputGenerator(out double value, out String state)
        {
            string name = "U4";
            SUPPLY_SETUP sup_setup = new SUPPLY_SETUP();
            sup_setup.Reg2val();
            value = 0;
            state = "OFF";
            if (sup_setup.IsDCSupply)
            {
                canopen.ReadDCOutputSettings(name, out value, out state);
            }
            
        }

        /// <summary>
        /// A DC supply uses the DC write. Otherwise the AC write uses the default frequency from
        /// the registry. The U4 LEDs go on for any state except exactly "OFF", which is
        /// case-sensitive.
        /// </summary>
        private void WriteSupplyOutputGenerator(double value, String state, string genMode)
        {

            SUPPLY_SETUP sup_setup = new SUPPLY_SETUP();
            sup_setup.Reg2val();
            string name = "U4";
            if (sup_setup.IsDCSupply)
            {
                canopen.WriteDCOutputSettings(name, value, state, genMode);
            }
            else
            {
                DEFAULT_GENERATOR_SETUP df_setup = new DEFAULT_GENERATOR_SETUP();
                df_setup.Reg2val();
                int freq = df_setup.frequency;
                canopen.WriteACOutputSettings(name, value, freq, state, genMode);

            }

            //Turn on LEDs depeding on generator state
            if (state.Equals("OFF"))
            {
                SuperSverker.Utilities.TurnOnGeneratorLEDs(name, false);
            }
            else
            {
                SuperSverker.Utilities.TurnOnGeneratorLEDs(name, true);
            }
        }

        /// <summary>
        /// Checks are made in priority order: not enabled, then not active, then not supply, then
        /// OK. A name that matches no active generator returns NOT_ENABLED. If several generators
        /// match, the last one wins.
        /// </summary>
        public uint GetDeviceStatus(string deviceName)
        {
            uint stat = (uint)GeneratorStatuses.NOT_ENABLED;
            List<SverkerDLL.GeneratorBase> deviceGenerators = dataBase.GetActiveGenerators();
            foreach (SverkerDLL.GeneratorBase element in deviceGenerators)
            {
                if (deviceName.Equals(element.NAME))
                {
                    if (!element.IS_ENABLED)
                    {
                        stat = (uint)GeneratorStatuses.NOT_ENABLED;
                    }
                    else if (!element.ACTIVE)
                    {
                        stat = (uint)GeneratorStatuses.NOT_ACTIVE;
                    }
                    else if (!element.IS_SUPPLY)
                    {
                        stat = (uint)GeneratorStatuses.NOT_SUPPLY;
                    }
                    else
                    {
                        stat = (uint)GeneratorStatuses.OK;
                    }
                }
            }
            return stat;
        }

        /// <summary>
        /// OpenSubKey returns null when the key is missing, and GetBoardVersions tests for that.
        /// </summary>
        private void GetSystemRegistryKey() {

            RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Sverker900");
            regkey = rKey;
        }



        /// <summary>
        /// Only when CheckCGImp reports through isConfigSet that the configuration is known is the
        /// improved-CG flag written to the registry. Either way the saved value is read back into
        /// the static CG_IMPROVED.
        /// </summary>
        private void SetSystemSettings()
        {
            SYSTEM_SETTINGS ssettings = new SYSTEM_SETTINGS();
            bool isConfigSet = false;
            //Check Improved CG
            bool improvedCGcapability = SuperSverker.Utilities.CheckCGImp(ref isConfigSet);

            if (isConfigSet)
            {
                ssettings.Reg2val("SOFTWARE\\Sverker900");
                ssettings.CCModeEnabledDisabled = (uint)(improvedCGcapability == true ? 1 : 0);
                ssettings.Save2Reg("SOFTWARE\\Sverker900");
            }

            ssettings.Reg2val("SOFTWARE\\Sverker900");
            SYSTEM_SETTINGS.CG_IMPROVED = ssettings.CCModeEnabledDisabled;
        }

        public uint GetBoardVersions(System.Collections.Generic.Dictionary<string, List<uint>> statusList) {

            List<SverkerDLL.GeneratorBase> deviceGenerators = dataBase.GetActiveGenerators();
            // A missing registry key returns REG_FAILURE before any board is queried.
            if (regkey == null)
            {
                return (uint)GeneratorStatuses.REG_FAILURE;
            }

            BoardVersion boardversions = new BoardVersion(this, canopen, deviceGenerators, statusList);
            return boardversions.Start();
        }



        public void EnableSRC() {
            List<SverkerDLL.GeneratorBase> Generatorlist = dataBase.GetActiveGenerators();
            canopen.SetSRCOnOff(Generatorlist, true);
        }


        /// <summary>
        /// Any variant other than the five listed shows a modal error box and then throws, which
        /// stops construction of the model.
        /// </summary>
        public void CheckVariantNumber() {
            SystemSettings.VARIANT var_number = (SystemSettings.VARIANT)canopen.GetSystemVariantNr();
            if (var_number != SystemSettings.VARIANT.SVERKER_25XXXXXX && 
                var_number != SystemSettings.VARIANT.SVERKER_65XX &&
                var_number != SystemSettings.VARIANT.FREJA_804_805_806 &&
                var_number != SystemSettings.VARIANT.SVERKER_45XXXXXX &&
                var_number != SystemSettings.VARIANT.FREJA_807)
            {
                using(GenericToolsForm<InformationMessageBox> errMbox = new GenericToolsForm< InformationMessageBox>(new InformationMessageBox("Error in variant number!")))
                {
                    errMbox.ShowDialog();
                }
                throw new Exception("Unexpected variant number:" + var_number); 
            }
            else
            {
                return;
            }
        }
    }
}
