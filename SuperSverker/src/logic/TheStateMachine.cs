/*
 * Runs a numbered test sequence of up to 16 states. It loads the states from the registry,
 * programs the IO module with a binary-input trip target and a timeout target for each state, then
 * activates the first worksheet and lets background threads follow the transitions. One
 * high-priority thread reads transition messages (CAN id 1721), trigger configuration and
 * power-off requests: it switches generators, the relay and the LED. A second thread waits on an
 * emergency queue and a PDO queue and turns transitions, trips (697) and binary-input events
 * (1977) into session callbacks. A static third thread forwards emergency warnings. The expected
 * call order is constructor, state loading or AddState, Start, Stop, Exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SverkerDLL;
using P2pQueue;
using SverkerDLL.CANOpen;
using SuperSverker.logic.Sessions;
using System.Runtime.InteropServices;
using Halloween;
using SverkerDLL.Database;
using SuperSverker;

namespace SuperSverker.logic
{
    /// <summary>
    /// Only one instance may be active at a time: the constructor sets the static
    /// StateMachineActive flag and Exit clears it. The event handles and the warning thread are
    /// static, so they are created once and shared by every later instance.
    /// </summary>
    public class TheStateMachine
    {
        /// <summary>
        /// These are Windows CE kernel imports that take handles as uint. EventModify uses the CE
        /// codes 1 pulse, 2 reset and 3 set. WaitForSingleObject returns 0 when the object is
        /// signaled.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "CreateEvent")]
        extern static uint CreateEvent(uint NULL, bool bManualReset, bool InitialState, string Name);

        [DllImport("coredll.dll", EntryPoint = "EventModify")]
        extern static bool EventModify(uint hEvent, int set_event);

        [DllImport("coredll.dll", EntryPoint = "WaitForSingleObject")]
        extern static uint WaitForSingleObject(uint hHandle, uint dwMilliseconds);

        [DllImport("coredll.dll", EntryPoint = "CloseHandle")]
        extern static bool CloseHandle(uint hObject);

        public const uint MAGIC_NR = 20130805;
        private const string DEVICE = "SOFTWARE\\Sverker900\\APP\\SEQUENCER";
        private const uint STOP_THREAD = 0xffff;
        /// <summary>
        /// This caps the number of user states. The States array has two more slots: slot 0 for the
        /// OFF start point and slot 17 for the END_STATE terminator that the load loops add after
        /// reading 16 states.
        /// </summary>
        public const int MAX_NR_STATES = 16;

        /// <summary>
        /// When this is set, the next constructor reinitialises the IO module and then clears the
        /// flag.
        /// </summary>
        private static bool propertIOModuleDirty = false;
        private IOModule IOM = IOModule.Instance;
        /// <summary>
        /// The emergency path in ThreadProcessCallbacks sets this. setGeneratorMode checks it
        /// between activation retries, clears it and returns early.
        /// </summary>
        private bool exitLoop;

        public static bool PropertyIOModuleDirty
        {
            get { return propertIOModuleDirty; }
            set { propertIOModuleDirty = value; }
        }

        /// <summary>
        /// Set by the constructor and cleared by Exit. A second constructor call while it is true
        /// throws.
        /// </summary>
        private static bool StateMachineActive = false;
        // kolla i setup om start_gen_trigger finns, då ska äkta startrig signal avaktiveras 
        // kolla em stop_gen_trigger finns, då ska äkta stopprig signal avaktiveras
        private static bool start_gen_trigger = false;
        /// <summary>
        /// Both trigger flags are set from bits 0x1 and 0x80 of a cmd 3 message read by
        /// Thread_CanOpenEventHandler. When set, they make Start and Tpdo5Transition post messages
        /// to h_ext_timer_q.
        /// </summary>
        private static bool stop_gen_trigger = false;

        /// <summary>
        /// A static copy of the session of the most recently constructed instance. The static
        /// warning thread uses it because that thread is bound to the first instance only.
        /// </summary>
        private static SuperSverker.logic.Sessions.ISession currentTestSession = null;
        private SuperSverker.logic.Sessions.ISession TestSession;
        private SverkerDLL.Database.IDatabase DataBase;
        private List<GeneratorBase> ActiveDevices;
        private CanOpenManager CanOpen;
        private AccessWrapperGpio Gpio;
        private Thread canopen_event_thread;
        /// <summary>
        /// This is the run flag for both worker threads, which test it after each message. It is
        /// set before the threads start so that their loops do not exit at once.
        /// </summary>
        private bool canopen_event_thread_run;
        /// <summary>
        /// Handle of the "SmPdoQ" subscription. It is owned by Thread_CanOpenEventHandler, which
        /// subscribes it and closes it.
        /// </summary>
        private uint h_can_pdo_q;
        /// <summary>
        /// Opened by Thread_CanOpenEventHandler on "CanbusManagerCanRxQ". Start and Tpdo5Transition
        /// write trigger messages to it.
        /// </summary>
        private uint h_ext_timer_q;
        /// <summary>
        /// The worksheet number that Start activated first. Tpdo5Transition compares each incoming
        /// transition with it to send the start-trigger message only on entry to that state.
        /// </summary>
        private uint tpdo5t_start_w_sheet;
        private Thread MsCbThread;
        /// <summary>
        /// Caches whether generators are on, so that Tpdo5Transition calls ActivateGenerators only
        /// when the state type changes this.
        /// </summary>
        private bool Curr_GensActive;
        /// <summary>
        /// Timestamp (MDH) of the last transition into a state that starts the trip timer, or of
        /// every transition when BI events are enabled. The previous value is kept so that
        /// Tpdo6Processing can charge a late event to the state before.
        /// </summary>
        private uint Curr_trip_start_time;
        private uint Prev_trip_start_time;
        private uint Curr_pdo_time;
        private int current_state;
        /// <summary>
        /// A manual-reset event created signaled, meaning idle. Start resets it. Tpdo5Transition
        /// sets it once worksheet 0 is reached and generators are off. Tpdo5Processing and
        /// PoffRequest wait on it.
        /// </summary>
        private static uint h_StateMachineIdleEvent = 0;
        /// <summary>
        /// Created unsignaled by the first Start. It is set after the log file is written on a
        /// power-off request.
        /// </summary>
        private static uint h_PoffHandShakeEvent = 0;
        /// <summary>
        /// The write handle of the warning queue. Tpdo5Processing posts a cmd 0 message on it when
        /// the sequence ends.
        /// </summary>
        private static uint h_CanEmcyTxQ = 0;

        /// <summary>
        /// Index 0 holds the OFF start point and 1..max_states-1 hold sequence states. The entry at
        /// max_states is the END_STATE terminator once a load method has run.
        /// </summary>
        public MachineState[] States;
        /// <summary>
        /// Clamped to MAX_NR_STATES in the constructor. Each load method overwrites it with the
        /// terminator index.
        /// </summary>
        public int max_states;
        static Thread EmcyWarningThread = null;
        /// <summary>
        /// Set by Stop and cleared when worksheet 0 arrives. While set, Tpdo5Transition ignores
        /// every nonzero transition.
        /// </summary>
        public bool stop_in_progress;
        /// <summary>
        /// While true, both message loops still read from their queues but discard each message.
        /// </summary>
        public static bool Suspended = false;
        /// <summary>
        /// Set when an emergency arrives and cleared by Start. While true, generator activation
        /// requests return without doing anything.
        /// </summary>
        private bool EMCY_active;
        /// <summary>
        /// Derived in Start from the voltmeter and ammeter setups. These decide whether a trip
        /// (Tpdo2Processing) or a Stop sends the hold message to the VAM queue.
        /// </summary>
        private bool VAM_trip_hold_active;
        private bool VAM_stop_hold_active;
        /// <summary>
        /// A static handle to "VamCanRxQ", created once by the first constructor.
        /// </summary>
        private static uint h_vam_can_q = 0;
        /// <summary>
        /// Binary-input status kept to bits 1..4 (mask 0x1E). It is attached to each logged BI
        /// event and to session callbacks.
        /// </summary>
        private uint currentBIStatus = 0;
        /// <summary>
        /// Copies of the callback thread's two queue handles, so that UnsubScribe_PDO_Q can release
        /// them from the thread that runs Exit.
        /// </summary>
        private uint H_PDO_Q;
        private uint H_Q;
        /// <summary>
        /// Counts waits for the idle event on a zero transition. It lets Tpdo5Processing retry the
        /// stop once before it proceeds anyway.
        /// </summary>
        private int waitForSingleObjectCounter;

        /// <summary>
        /// Replaced in Start, sized by state count when BI events are enabled. The emergency path
        /// empties it.
        /// </summary>
        public BI_EVENT_Container EventContainer;

        // C O N S T R U C T O R S
        public TheStateMachine(SuperSverker.logic.Sessions.ISession Session, IDatabase database, int max_nr_states)
        {
            // This starts with an empty container so that AddBIEvent and FilterEventList have an
            // object before Start builds the real one.
            EventContainer = new BI_EVENT_Container(0, 0);

            // The IO module is reinitialised before the active-instance check, so this also runs
            // when the constructor then throws.
            if (PropertyIOModuleDirty)
            {
                IOM.ReinitIOModule();
                PropertyIOModuleDirty = false;
            }
            if (TheStateMachine.StateMachineActive == true)
                throw new Exception("Error: State machine already active!");

            this.TestSession = Session;
            currentTestSession = TestSession;
            this.DataBase = database;

            // The generator list is read once here. Start throws if it is null, and every
            // generator, relay and emergency call uses it.
            this.ActiveDevices = database.GetActiveGenerators();

            this.CanOpen = CanOpenManager.Instance;
            this.Gpio = AccessWrapperGpio.Instance;
            

            // The event is created signaled, meaning idle, so that a power-off request before any
            // Start is answered at once.
            if (h_StateMachineIdleEvent == 0)
            {
                h_StateMachineIdleEvent = CreateEvent(0, true, true, "StateMachineIdleEvent");
            }

            StateMachineActive = true;
            this.current_state = 0;
            // There are 18 slots: 0 for OFF, 1..16 for states and 17 for the terminator after a
            // full 16-state load.
            this.States = new MachineState[18];
            // Example: a request for 20 states gives 16, and a request for 5 gives 5. The load
            // methods replace this value.
            this.max_states = ( max_nr_states > MAX_NR_STATES ) ? MAX_NR_STATES : max_nr_states;
            // State 0 is the OFF start point. Its BiOutOnOff goes into the first ctrl_array entry
            // in Start.
            this.States[0] = new MachineState(MachineState.STATE_TYPE.OFF);
            this.Gpio.BinaryLEDOutputState(false); // deactivate gpio about activity state
            // The queue is created only once because the handle is static. Start and Stop write
            // hold messages to it.
            if (0 == h_vam_can_q)
            {
                // ensure that these queues are created
                h_vam_can_q = P2PQ.CreatePdoQ("VamCanRxQ", 256, false);
            }
            // The warning thread is started by the first instance only and never restarted,
            // because the static field stays non-null after it ends.
            if (EmcyWarningThread == null)
            {
                EmcyWarningThread = new Thread(this.ThreadEmcyWarningProcess);
                EmcyWarningThread.Priority = ThreadPriority.BelowNormal;
                EmcyWarningThread.Start();
                Thread.Sleep(10);
            }
            
        }
       
        // M E T H O D S
        #region serialize_stuff
        public int LoadFromReg(string reg_key)
        {            
            int i;
            // Keeps reg_key up to and including its last backslash. Example: "A\\B\\Seq" gives
            // "A\\B\\", so the settings come from "A\\B\\BiSettings".
            int k = reg_key.LastIndexOf('\\') + 1;
            string r = reg_key.Remove(k, reg_key.Length - k);
            bool found_last = false;
            
            BI_SETUP bi_setup = new BI_SETUP();
            bi_setup.Reg2val(r + "BiSettings");

            // found_last is tested in the loop condition, so a state flagged last_state is still
            // fully read and i moves past it. Example: state 3 flagged last gives i = 4 and
            // returns 4.
            for (i = 1; ((i <= MAX_NR_STATES) && !found_last); i++)
            {
                this.States[i] = new MachineState(MachineState.STATE_TYPE.OFF);
                // A negative return stops loading. The failed slot at i is then overwritten by the
                // terminator.
                if (this.States[i].Reg2val(reg_key,(uint)i) < 0)
                {
                    break;
                }
                if (this.States[i].Property.last_state == true)
                {
                    found_last = true;
                }
                // An END_STATE read from the registry ends loading without getting bi_setup. Its
                // slot is replaced by the terminator, so the count excludes it.
                if (this.States[i].Property.state_type == MachineState.STATE_TYPE.END_STATE)
                {
                    break;
                }
                // Every loaded state shares the same BI_SETUP object. Start reads the trip mask
                // and filter mode from state 1's copy.
                States[i].bi_setup = bi_setup;
            }
            // add terminating end of sequence state
            this.States[i] = new MachineState(MachineState.STATE_TYPE.END_STATE);
            // Example: states 1, 2 and 3 are read and reading 4 fails. Then States[4] becomes
            // END_STATE and the method returns 4, so Start programs states 1..3.
            return (this.max_states = i);
        }

        /// <summary>
        /// Does the same as LoadFromReg without the last_state stop and without the BI settings.
        /// States loaded this way keep whatever bi_setup MachineState gives them.
        /// </summary>
        public int SeqLoadFromReg(string reg_key)
        {
            int i;

            for (i = 1; i <= MAX_NR_STATES; i++)
            {
                this.States[i] = new MachineState(MachineState.STATE_TYPE.OFF);
                if (this.States[i].Reg2val(reg_key, (uint)i) < 0)
                {
                    break;
                }
                if (this.States[i].Property.state_type == MachineState.STATE_TYPE.END_STATE)
                {
                    break;
                }
            }
            // add terminating end of sequence state
            this.States[i] = new MachineState(MachineState.STATE_TYPE.END_STATE);
            return (this.max_states = i);
        }

        /// <summary>
        /// Writes states 1 up to min(nr_states, 16) under reg_key. It stops after writing the first
        /// END_STATE, so that terminator is saved with the sequence.
        /// </summary>
        public void Save2Reg(string reg_key, int nr_states )
        {
            for (uint i = 1; (i <= nr_states) && (i <= MAX_NR_STATES); i++)
            {
                this.States[i].Save2Reg(reg_key,i);
                if (this.States[i].Property.state_type == MachineState.STATE_TYPE.END_STATE)
                {
                    // this is the last state
                    return;
                }
            }
        }
        #endregion
        /// <summary>
        /// Overwrites the slot at state_nr. The index must lie within the 18-slot array.
        /// </summary>
        public bool AddState(MachineState State, int state_nr)
        {
            States[state_nr] = State;
            return true;
        }
        public bool BI_EVENT_ENABLED { get; set; }
        /// <summary>
        /// Programs the IO module from the loaded states and starts the worker threads if needed.
        /// It turns on the relay, trips, generators and emergencies, then activates worksheet
        /// state_nr. The actual transitions are reported later by the threads. It always returns 0,
        /// because current_state is reset before the worksheet starts.
        /// </summary>
        public int Start( byte state_nr)
        {
            byte bi_status;

            if (this.BI_EVENT_ENABLED)
            {
                // The container gets one slot per index 0..max_states and the trip mask of state
                // 1. BI events therefore need States[1] to have a bi_setup, which LoadFromReg
                // provides.
                EventContainer = new BI_EVENT_Container(this.max_states+1, States[1].bi_setup.TRIP_Mask_);
                // get BI_STATUS
                CanOpen.ReadBinaryInputStatus(out bi_status, true);
                //get the current status for BI_event logging from the received message
                currentBIStatus = (uint)bi_status & 0x1E;
                EventContainer.StoreEvent(state_nr, 0,0, this.currentBIStatus, BI_EVENT_Element.BI_EVENT_TYPE.START);
            }
            else
            {
                EventContainer = new BI_EVENT_Container(0, 0);
            }

		    // This check runs after the BI event container is rebuilt, so a throw here leaves the
		    // new container in place.
		    if( this.ActiveDevices == null ) 
				throw new Exception( "Error: Start: no active generators found!" );

            VOLTMETER_SETUP vamSetupVolt = new VOLTMETER_SETUP();
            AMPMETER_SETUP vamSetupCurr = new AMPMETER_SETUP();
            vamSetupVolt.Reg2val();
            vamSetupCurr.Reg2val();

            PdoQmsg p_hold_q_msg = new PdoQmsg(1U);
            // Only the voltmeter's hold_enabled gates holding, but either meter's trip or stop
            // hold flag can turn it on. MDL 1 arms hold and MDL 0 disarms it. MDH carries the
            // voltage range.
            if (vamSetupVolt.hold_enabled)
            {
                VAM_trip_hold_active = vamSetupVolt.trip_hold_active || vamSetupCurr.trip_hold_active;
                VAM_stop_hold_active = vamSetupVolt.stop_hold_active || vamSetupCurr.stop_hold_active;
                p_hold_q_msg.MDL = (VAM_trip_hold_active || VAM_stop_hold_active) ? 1U : 0U;
            }
            else
            {
                VAM_trip_hold_active = VAM_stop_hold_active = false;
                p_hold_q_msg.MDL = 0;
            }

            p_hold_q_msg.MDH = vamSetupVolt.VOLTAGE_Range;

            P2PQ.WritePdoQAlert(h_vam_can_q, p_hold_q_msg, 25);
            // The BI voltage filter is set from state 1's settings for the whole sequence.
            CanOpen.SetBiVoltFilterMode( this.States[1].bi_setup );
             

            
            PdoQmsg ext_msg;
            // This sends a cmd 3 message with MDL 0 only when a previous cmd 3 message on the
            // event thread set the start-trigger flag.
            if (true == start_gen_trigger)
            {
                ext_msg = new PdoQmsg(3U);
                ext_msg.MDL = 0;
                P2PQ.WritePdoQ(h_ext_timer_q, ext_msg, 200);
            }
            
            SYSTEM_SETTINGS system_settings = new SYSTEM_SETTINGS();
            system_settings.Reg2val("SOFTWARE\\Sverker900");
            // Zero-crossing follows the active non-supply generator whose NAME comes first in
            // "U1U2U3U4I1I2I3". The length, 14, is the starting value that any match is below.
            // Example: with I1 (8) and U3 (4) active, U3 wins. The search stops early on U1 (0).
            int zx_ix = "U1U2U3U4I1I2I3".Length;
            GeneratorBase zx_gen = null;
            if (0 != system_settings.ZXOnOff)
            {
                /* Voltages prior Currents: the zero-crossing follows the first active generator in that order */
                foreach (GeneratorBase gen in ActiveDevices)
                {
                    if (!gen.IS_SUPPLY && gen.ACTIVE)
                    {
                        int gen_ix = "U1U2U3U4I1I2I3".IndexOf(gen.NAME);
                        if (gen_ix < zx_ix)
                        {
                            zx_gen = gen;
                            if ((zx_ix = gen_ix) == 0)
                                break;
                        }
                    }                    
                }
                // When no generator qualifies, or zero-crossing is switched off in system
                // settings, IOM.active is cleared instead of writing a zero-crossing worksheet.
                if (zx_gen != null)
                    IOM.WrWs2Io(zx_gen);
                else
                    IOM.active = false;
            }
            else
            {
                IOM.active = false;
            }
            uint i, j;
            uint[] ctrl_array;

            // For each state 1..max_states-1, two targets are programmed: the worksheet reached on
            // a binary-input trip and the one reached on timeout, where 0 means stop. States whose
            // next state is an off-delay get special handling. A non-tripping state that is last
            // or followed by END_STATE ends the loop early.
            for (i = 1; i < this.max_states; i++)
            {
                int secs;
                BI_SETUP bi_setup;

                bi_setup = this.States[i].bi_setup;
                // trip_time is preset to the timeout in milliseconds, e.g. pdo_time 0.5 gives 500.
                // A negative pdo_time gives 0. Tpdo2Processing overwrites it when a trip is
                // recorded.
                this.States[i].Property.trip_time = (this.States[i].Property.pdo_time < 0.0) ? 0 : (this.States[i].Property.pdo_time * 1000);
                this.States[i].Property.trip_source = 0;

                // Example: pdo_time 0.5 gives 500000 for the timeout. A negative pdo_time such as
                // -1.0 is passed as -1.
                secs = (this.States[i].Property.pdo_time < 0.0)
                  ? Convert.ToInt32(this.States[i].Property.pdo_time)
                  : Convert.ToInt32((this.States[i].Property.pdo_time) * 1000000);

                // Trip-and-stop: a trip always goes to worksheet 0. Only the timeout target
                // depends on what follows.
                if (this.States[i].ON_TRIP == MachineState.TRIP_TYPE.TRIP_STOP_EXE)
                {
                    IOM.SetBinaryInputTrip(
                        true,
                        bi_setup,
                        i,
                        0,
                        200);

                    // The timeout also stops when the next state is END_STATE or OFF_DELAY, when
                    // this state is flagged last, or when the state stops on no trip. A plain
                    // OFF_DELAY is skipped this way because it only follows a trip.
                    if ((this.States[i + 1].STATE_T == MachineState.STATE_TYPE.END_STATE)
                        || (this.States[i].Property.last_state == true)
                        || (this.States[i + 1].STATE_T == MachineState.STATE_TYPE.OFF_DELAY)
                        || (this.States[i].ON_NO_TRIP == MachineState.NO_TRIP_TYPE.STOP_EXE))
                    {

                        IOM.SetWorksheetTimeout(i, 0, secs);
                    }
                    else if (this.States[i + 1].STATE_T == MachineState.STATE_TYPE.OFF_DELAY_IDMT)
                    {
                        // An IDMT off-delay at i+1 is skipped on timeout by jumping to i+2.
                        // Example: max_states 6 and i 3 jump to 5, but i 4 gives stop, since 6 is
                        // the terminator.
                        if ((i + 2) < this.max_states)
                            IOM.SetWorksheetTimeout(i, i + 2, secs);
                        else
                            IOM.SetWorksheetTimeout(i, 0, secs); 
                    }
                    else
                    {

                        IOM.SetWorksheetTimeout(i, i + 1, secs);
                    }
                }
                else if (this.States[i].ON_TRIP == MachineState.TRIP_TYPE.TRIP)
                {
                    // Plain trip when this state is the last one: both trip and timeout stop the
                    // sequence.
                    if ((this.States[i + 1].STATE_T == MachineState.STATE_TYPE.END_STATE)
                        || (this.States[i].Property.last_state == true))
                    {
                        IOM.SetBinaryInputTrip(
                            true,
                            bi_setup,
                            i,
                            0,
                            200);
                        IOM.SetWorksheetTimeout(i, 0, secs);
                    }
                    else if ((this.States[i + 1].STATE_T == MachineState.STATE_TYPE.OFF_DELAY) ||
                            (this.States[i + 1].STATE_T == MachineState.STATE_TYPE.OFF_DELAY_IDMT))
                    {
                        // When an off-delay follows, a trip enters it at i+1, while a timeout
                        // bypasses it by stopping or, for IDMT, by jumping to i+2 when that lies
                        // within range.
                        IOM.SetBinaryInputTrip(
                            true,
                            bi_setup,
                            i,
                            (int)i + 1,
                            200);
                        if (this.States[i + 1].STATE_T == MachineState.STATE_TYPE.OFF_DELAY_IDMT)
                        {
                            if ((i + 2) < this.max_states)
                                IOM.SetWorksheetTimeout(i, i + 2, secs);
                            else
                                IOM.SetWorksheetTimeout(i, 0, secs);
                        }
                        else
                            IOM.SetWorksheetTimeout(i, 0, secs);
                    }
                    else if (this.States[i].ON_NO_TRIP == MachineState.NO_TRIP_TYPE.STOP_EXE)
                    {
                        // Here a trip advances to i+1 but a timeout stops, because the state is
                        // configured to stop when no trip occurs.
                        IOM.SetBinaryInputTrip(
                            true,
                            bi_setup,
                            i,
                            (int)i + 1,
                            200);
                        IOM.SetWorksheetTimeout(i, 0, secs);
                    }
                    else
                    {
                        IOM.SetBinaryInputTrip(
                            true,
                            bi_setup,
                            i,
                            ((int)i + 1),
                            200);

                        IOM.SetWorksheetTimeout(i, i + 1, secs);
                    }
                }
                else
                {
                    // For the remaining trip types the BI trip is disabled. If this is the last
                    // state, the timeout stops the sequence. The i++ before break keeps i one past
                    // this state, matching the count the loop would reach by running out.
                    if (this.States[i].Property.last_state == true)
                    {
                        IOM.SetBinaryInputTrip(
                            false,
                            bi_setup,
                            i,
                            0,
                            200);
                        IOM.SetWorksheetTimeout(i, 0, secs);
                        i++;
                        break;
                    }
                    else if( this.States[i + 1].STATE_T == MachineState.STATE_TYPE.END_STATE)
                    {
                        IOM.SetBinaryInputTrip(
                            false,
                            bi_setup,
                            i,
                            0,
                            200);
                        IOM.SetWorksheetTimeout(i, 0, secs);
                        i++;
                        break;
                    }
                    else
                    {
                        // A middle state without trip simply times out into the next state. Its
                        // final argument is 0 where the others pass 200.
                        IOM.SetBinaryInputTrip(
                            false,
                            bi_setup,
                            i,
                            ((int)i + 1),
                            0);

                        IOM.SetWorksheetTimeout(i, i + 1, secs);
                    }
                }
            }

            // At this point i is one past the last programmed state, e.g. 4 for states 1..3, so
            // ctrl_array has one entry for each worksheet 0..i-1, including OFF.
            ctrl_array = new uint[i];
            for (j = 0; j < i; j++)
            {
                ctrl_array[j] = (uint)( ( this.States[j].Property.BiOutOnOff ) ? 1 : 0 );
            }
            // Sends one BiOutOnOff flag (1 or 0) per worksheet so the IO module drives the binary
            // output per state.
            IOM.SetBoWsProperty((uint)AccessWrapperWorksheet.WsOutputs.BOWS_BO, ref ctrl_array);
            /* START_POINT   */
            this.current_state = 0;
            // Reset here so that no start-trigger message matches until the worksheet below is
            // activated.
            this.tpdo5t_start_w_sheet = 0;
	        /* start the read 'n handle thread */
            if (false == this.canopen_event_thread_run)
            {

                // The threads are created only once per instance. A second Start reuses them
                // because the run flag is still true until Exit.
                this.canopen_event_thread_run = true;
                this.canopen_event_thread = new Thread(this.Thread_CanOpenEventHandler);
                this.canopen_event_thread.Priority = ThreadPriority.Highest;
                this.canopen_event_thread.Start();
                this.MsCbThread = new Thread(this.ThreadProcessCallbacks);
                this.MsCbThread.Start(); // Normal priority            
            }
            CanOpen.EnableSystemStateRelay(true, this.ActiveDevices);
            // The global BI trip is enabled and then immediately disabled again when the setup is
            // in MCB mode.
            CanOpen.SetGlobalBiTrip(true);
            // Suppress generator trip in MCB Mode
            if (SuperSverker.Utilities.CheckSetup_MCB_Mode())
            {
                CanOpen.SetGlobalBiTrip(false);
            }

            // Cleared before generator activation, which refuses to run while an emergency is
            // flagged.
            this.EMCY_active = false;

            if (h_PoffHandShakeEvent == 0)
            {
                h_PoffHandShakeEvent = CreateEvent(0, true, false, "PoffHandShakeEvent");
            }
            // Code 2 resets the idle event. Waiters in Tpdo5Processing and PoffRequest then block
            // until Tpdo5Transition sets it again at worksheet 0.
            EventModify(h_StateMachineIdleEvent, 2);
            IOM.SetZXatStateChange();
            // Curr_GensActive is set to true together with the call, so the first transition into
            // an ON state does not switch the generators again.
            this.ActivateGenerators(this.Curr_GensActive = true);
            foreach (GeneratorBase devc in ActiveDevices)
            {
                if (devc.ACTIVE)
                {
                    CanOpen.EnableEmergency(true, devc.NAME, true);
                }
            }
            // The IO node's emergencies are enabled as well as those of each active generator.
            CanOpen.EnableEmergency(true, "IO", true);
            // The callback thread may flag an emergency while generators are being activated. In
            // that case the first worksheet is not started.
            if (false == this.EMCY_active)
            {
                this.tpdo5t_start_w_sheet = state_nr;
                CanOpen.ActivateWorksheet(state_nr, 0); // tendem that read can object processes the timing event
            }
            return this.current_state;
        }

        /// <summary>
        /// Starts the two worker threads without programming or starting a sequence, so emergencies
        /// and transitions are handled outside a test. It does nothing when they already run.
        /// </summary>
        public void StartErrorThread()
        {
            if (false == this.canopen_event_thread_run)
            {

                this.canopen_event_thread_run = true;
                this.canopen_event_thread = new Thread(this.Thread_CanOpenEventHandler);
                this.canopen_event_thread.Priority = ThreadPriority.Highest;
                this.canopen_event_thread.Start();
                this.MsCbThread = new Thread(this.ThreadProcessCallbacks);
                this.MsCbThread.Start(); // Normal priority            
            }
        }

        /// <summary>
        /// Requests worksheet 0 with the given timestamp and marks a stop in progress. When stop
        /// hold is active, it first sends the VAM hold message (MDL 2, MDH all ones). Generators
        /// are switched off later, when the zero transition arrives in Tpdo5Transition. It returns
        /// the state the sequence was in.
        /// </summary>
        public int Stop(uint decativateTimeStamp)
        {

            if (VAM_stop_hold_active)
            {
                PdoQmsg p_hold_q_msg = new PdoQmsg(1U);
                p_hold_q_msg.MDL = 2;
                p_hold_q_msg.MDH = 0xFFFFFFFF;

                P2PQ.WritePdoQAlert(h_vam_can_q, p_hold_q_msg, 100);
            }
            // BI trips are disabled before worksheet 0 is requested, so a trip arriving during the
            // stop is not acted on by the module.
            this.CanOpen.SetGlobalBiTrip(false);
            // Until worksheet 0 is reported, Tpdo5Transition ignores later nonzero transitions, so
            // generators and the LED do not follow a state that is being left.
            this.stop_in_progress = true;
            this.CanOpen.ActivateWorksheet(0, decativateTimeStamp);
            return current_state;
        }

        /// <summary>
        /// Stops both worker threads, stops a running sequence and releases the single-instance
        /// lock. It must run before another TheStateMachine can be constructed.
        /// </summary>
        public void Exit()
        {
            this.CanOpen.SetGlobalBiTrip(false);
            // The flag is cleared first. The messages posted below only wake each blocked reader,
            // which then sees the flag false after handling the message and leaves its loop.
            this.canopen_event_thread_run = false;
            if (this.canopen_event_thread != null)
            {
                // Opens the callback thread's PDO queue by name just to post a wake-up message
                // into it.
                uint pdo_h_q = P2PQ.CreatePdoQ("SmCbPdoQ", 64, false);
                PdoQmsg pdo_msg = new PdoQmsg(0xFFFF0000);
                P2PQ.WritePdoQ(pdo_h_q, pdo_msg, 200);
                P2PQ.Close(pdo_h_q);
                /******** Temporary fix, exiting SuperSverker freeze */
                if (false == MsCbThread.Join(1000))
                {
                    // If the callback thread has not ended within 1000 ms, its queues are released
                    // from here and the thread is aborted and joined.
                    UnsubScribe_PDO_Q();
                    MsCbThread.Abort();
                    MsCbThread.Join();
                }

                pdo_h_q = P2PQ.CreatePdoQ("SmPdoQ", 64, false);
                pdo_msg = new PdoQmsg(0xFFFF0000);
                P2PQ.WritePdoQ(pdo_h_q, pdo_msg, 200);
                P2PQ.Close(pdo_h_q);
                // This join has no timeout and relies on the posted message waking
                // Thread_CanOpenEventHandler.
                this.canopen_event_thread.Join();
            }

            // current_state is reset to 0 only when Tpdo5Processing handles the zero transition,
            // so a nonzero value here means the sequence was still running.
            if (0 != this.current_state)
            {
                this.Stop(0);
            }
            
            TheStateMachine.StateMachineActive = false;
        }

        /// <summary>
        /// Requests the worksheet after the current one. The module reports the actual transition
        /// later through the threads.
        /// </summary>
        public void SetNextState()
        {
            this.ForceState(this.current_state + 1);
        }

        public void ForceState(int state_nr)
        {
            if (state_nr == 0)
                this.CanOpen.ActivateWorksheet(0, 0);
            else
                this.CanOpen.ActivateWorksheet(state_nr, 0);
        }
        public int CURRENT_STATE { get { return this.current_state; } }
        
        /// <summary>
        /// Stores an event directly in the current container. Tpdo6Processing and Tpdo2Processing
        /// use it for logged events.
        /// </summary>
        public void AddBIEvent(int state, UInt32 biMask, UInt32 timeStamp, UInt32 status,BI_EVENT_Element.BI_EVENT_TYPE eventType)
        {
            EventContainer.StoreEvent(state, biMask, timeStamp, status, eventType);
        }

        /* ***************************************************************************************************
         P R I V A T E     M E T H O D S
        **************************************************************************************************** */
        private void Tpdo5Transition(PdoQmsg pdo_msg)
        {
            /* PDO received from active device (ADEV), possibly an internal switch. */
            this.Curr_pdo_time = pdo_msg.MDH;

            // Runs on Thread_CanOpenEventHandler and drives hardware state. current_state here is
            // a local taken from MDL. The field of the same name is updated only by
            // Tpdo5Processing on the callback thread, which receives the same 1721 message.
            MachineState state;
            uint current_state = pdo_msg.MDL;
            // Worksheet 0 means the sequence has stopped. Trips, the LED, generators and the relay
            // are switched off, and the idle event is set last so that waiters run only after
            // generators are off.
            if (current_state == 0)
            {
                this.CanOpen.SetGlobalBiTrip(false);
                this.Gpio.BinaryLEDOutputState(false); // deactivate gpio about activity state
                this.ActivateGenerators(false);
                this.CanOpen.EnableSystemStateRelay(false, this.ActiveDevices);
                // Clearing this here ends the window opened by Stop, so the next Start's
                // transitions are followed again.
                this.stop_in_progress = false;

                // The stop trigger message has cmd 2, MDH set to the transition time and MDL
                // 0x8000. The start trigger below uses MDL 0x100.
                if (true == stop_gen_trigger)
                {
                    PdoQmsg ext_msg = new PdoQmsg(2U);
                    ext_msg.MDH = Curr_pdo_time;
                    ext_msg.MDL = 0x8000;
                    P2PQ.WritePdoQ(h_ext_timer_q, ext_msg, 200);
                }
                // Code 3 sets the idle event. This releases Tpdo5Processing, which is waiting up
                // to 3000 ms, and any power-off worker.
                EventModify(h_StateMachineIdleEvent, 3);
                return;
            }
            else if (true == this.stop_in_progress)
            {
                // ignore tpdo5 transition
                return;
            }
            /******** Process super sverker state */
            state = this.States[current_state];

            /* Activate the generators if transition shows active generator */
            if (this.Curr_GensActive != ( ( state.Property.state_type == MachineState.STATE_TYPE.ON )  ||
                                          ( state.Property.state_type == MachineState.STATE_TYPE.OFF_DELAY )    ||
                                          ( state.Property.state_type == MachineState.STATE_TYPE.OFF_DELAY_IDMT ) ) )
            {
                // Generators are on in ON, OFF_DELAY and OFF_DELAY_IDMT states and off in every
                // other state type.
                this.Curr_GensActive = ((state.Property.state_type == MachineState.STATE_TYPE.ON) ||
                                          (state.Property.state_type == MachineState.STATE_TYPE.OFF_DELAY) ||
                                          (state.Property.state_type == MachineState.STATE_TYPE.OFF_DELAY_IDMT));
                this.ActivateGenerators(this.Curr_GensActive);
            }
            /* Activate indicator lamp if this state is declared to do so */
            this.Gpio.BinaryLEDOutputState(state.BO);

            // Sends the start trigger only on entry to the worksheet that Start activated, not on
            // later states.
            if ((true == start_gen_trigger) && (current_state == tpdo5t_start_w_sheet))
            {
                PdoQmsg ext_msg = new PdoQmsg(2U);
                ext_msg.MDH = Curr_pdo_time;
                ext_msg.MDL = 0x100;
                P2PQ.WritePdoQ(h_ext_timer_q, ext_msg, 200);
            }
            
        }
        

        /// <summary>
        /// Body of the high-priority thread. It reads the shared "SmPdoQ" subscription and
        /// dispatches transitions, trigger configuration and power-off requests until the run flag
        /// clears or a stop message arrives. It then unsubscribes and closes both of its queues.
        /// </summary>
        private void Thread_CanOpenEventHandler()
        {
           PdoQmsg pdo_msg = new PdoQmsg();
           // pdo_msg is one buffer reused for every read and pinned for the thread's lifetime,
           // since ReadPdoQ fills it through native code.
           GCHandle pin = GCHandle.Alloc(pdo_msg, GCHandleType.Pinned);
            // start by receiving *all* ADEVs transmit events (for BO control activity signal) on the shared
            // PDO-Q 'SmPdoQ' created by the AccessWrapperCanbus::CANWrapper_PDO_Subscribe(...)
            h_ext_timer_q = P2PQ.CreatePdoQ("CanbusManagerCanRxQ", 64, false );
            AccessWrapperCanbus.Subscibers tpdo_subscribers = new AccessWrapperCanbus.Subscibers();
            
            // Only CAN id 1721, the transition event, is subscribed here. The other ids in the
            // loop arrive on the same queue from other writers.
            tpdo_subscribers.Add(1721, 1); // Event from ADEV Transmission Trigger 
            h_can_pdo_q = AccessWrapperCanbus.CANWrapper_PdoSubscribe("SmPdoQ", tpdo_subscribers);
                                          
            while (this.canopen_event_thread_run)
            {
                // A timeout of -1 blocks until a message arrives. A failed read is skipped and the
                // loop re-tests the run flag.
                if (P2PQ.ReadPdoQ(h_can_pdo_q, pdo_msg, -1))
				{
                    if (pdo_msg.GetCanId() == 1721)  // Event from ADEV Transmission Trigger 
                    {
                        this.Tpdo5Transition(pdo_msg);
                    }
                    else if (pdo_msg.cmd == 3U)
                    {
                        // Each flag becomes true when its bit is set. Example: MDL 0x81 enables
                        // both triggers, and MDL 0x01 enables only the start trigger.
                        TheStateMachine.start_gen_trigger = !(((pdo_msg.MDL & 0x1) == 0) ? true : false);
                        TheStateMachine.stop_gen_trigger = !(((pdo_msg.MDL & 0x80) == 0) ? true : false);                    }
                    else if (pdo_msg.GetCanId() == 4095)
                    {
                        // Id 4095 is a power-off request. PoffRequest answers it without blocking
                        // this thread.
                        this.PoffRequest(pdo_msg);
                    }
                    else if (pdo_msg.GetCanId() == STOP_THREAD) 
					{
						break;
					}
                }
            }
            // The subscription is released before the queue handles are closed.
            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(h_can_pdo_q);
            P2PQ.Close(h_can_pdo_q);
            P2PQ.Close(h_ext_timer_q);
        }
        /// <summary>
        /// Runs on the callback thread and keeps the session in step with transitions. On worksheet
        /// 0 it waits for the idle event before reporting the end. On other worksheets it records
        /// start times and reports timeout and state-change callbacks. Exceptions thrown here are
        /// caught and dropped by ThreadProcessCallbacks.
        /// </summary>
        private void Tpdo5Processing( PdoQmsg pdo_msg )
        {
            /* PDO received from active device (ADEV), possibly an internal switch. */
            this.Curr_pdo_time = pdo_msg.MDH;

            MachineState state;
            uint current_state = pdo_msg.MDL;
            if (current_state == 0)
            {
                // The idle event is set by Tpdo5Transition on the other thread once generators are
                // off. A return value of 0 means it was set within 3000 ms.
                uint res = WaitForSingleObject(h_StateMachineIdleEvent, 3000);
                waitForSingleObjectCounter++;
                // On the first timeout, worksheet 0 is requested again and the method returns,
                // expecting another zero transition. Example: first wait times out and the counter
                // is 1, so it retries; the next wait gives 2, so it goes on even if still timed
                // out.
                if (res != 0 && waitForSingleObjectCounter<2)
                {
                    // wait for session to suspend.
                    this.CanOpen.ActivateWorksheet(0, 0);
                    return;
                }
                else
                {
                    waitForSingleObjectCounter = 0;
                    if (res != 0)
                    {
                        Logger.LoggW("Assert:Tpdo5Processing: WaitForSingleObject(h_StateMachineIdleEvent)");
                    }
                    
                    // The session is told the sequence is done before the emergency warning flush
                    // and before the idle notice.
                    TestSession.StateMachineDone(this.current_state, currentBIStatus);

                    // Reuses the received message with cmd set to 0 and posts it to the warning
                    // queue. A failed write is logged with the Win32 error code.
                    pdo_msg.cmd = 0;
                    if (!P2PQ.WritePdoQ(h_CanEmcyTxQ, pdo_msg, 100))
                    {
                        int errorcode = Marshal.GetLastWin32Error();
                        Halloween.Logger.LoggW("Tpdo5Processing: EMCY flush cmd, error: " + errorcode);
                    }

                    TestSession.StateMachineIdle(this.current_state);

                    // Reset last, so the state reported to the session callbacks above is the
                    // final state.
                    this.current_state = 0;
                }
            }
            else
            {
            state = this.States[current_state];
            /* Update start time, used for trip time if needed */
            if ((true == state.Property.start_trip_timer) ||
                (this.BI_EVENT_ENABLED) )
            {
                // The previous start time is kept so that Tpdo6Processing can attribute an event
                // that predates the current start to the state before.
                this.Prev_trip_start_time = this.Curr_trip_start_time;
                this.Curr_trip_start_time = pdo_msg.MDH;
            }
            // A previous state of 0 becomes -1, so the first state after a stop cannot satisfy the
            // last_state >= 1 test and no timeout is reported for it.
            int last_state = this.current_state;
            if (last_state == 0)
                // negative transition for first state after stop is not logged
                last_state = -1;
            this.current_state = (int)current_state;
                     

            // A timeout is reported only for a forward move from a real state 1 or higher, and
            // only when no trip was recorded in that state. trip_source is cleared by Start and
            // set by Tpdo2Processing. Example: 2 to 3 with no trip reports state 2 timed out.
            if ( (this.BI_EVENT_ENABLED) && 
                ( this.current_state > last_state) && 
                ( this.current_state > 1 ) && (last_state >= 1) && 
                ( this.States[last_state].Property.trip_source == 0))
            {
                TestSession.StateMachine_StateTimeout(last_state, currentBIStatus);
            }
            TestSession.StateMachineStateChange((int)current_state, last_state);
            }
            

        }

        /// <summary>
        /// Logs a binary-input event (id 1977) against the state it occurred in, when BI events are
        /// enabled. MDL bits 1..4 carry the status and bits 8..15 the event mask. MDH carries the
        /// event time.
        /// </summary>
        private void Tpdo6Processing(PdoQmsg pdo_msg)
        {

            if (this.BI_EVENT_ENABLED)
            {
                int lastState = this.current_state;

                currentBIStatus = pdo_msg.MDL & 0xFF & 0x1E;
                //contains trip-time, but test35 gives uninitiated value at 40 msec trip as well...
                
                uint trip_ms = 0;
                bool store = true;
                // Example: the current state started at 1000 and MDH is 1040, so 40 is logged
                // against the current state.
                if (pdo_msg.MDH > Curr_trip_start_time)
                {
                    trip_ms = pdo_msg.MDH - Curr_trip_start_time;
                }
                else if (Prev_trip_start_time > 0 && 
                    Prev_trip_start_time != Curr_trip_start_time &&  
                    this.current_state > 1) // Prev time is real, and not target time for INTIME_LAMPTEST
                {
                    // An event stamped before the current start is charged to the preceding state.
                    // Example: previous start 500, current state 3 and MDH 990 give 490 against
                    // state 2. This needs a real previous start that differs from the current one.
                    trip_ms = pdo_msg.MDH - Prev_trip_start_time;
                    lastState = this.current_state - 1;

                }
                else
                    store = false;

                if (store)
                {
                    // Shift binds tighter than &, so the mask is (MDL >> 8) & 0xFF.
                    AddBIEvent(lastState, pdo_msg.MDL>>8 & 0xFF, trip_ms, currentBIStatus,
                              BI_EVENT_Element.BI_EVENT_TYPE.EVENT);
                }
            }
        }



        /// <summary>
        /// Records the first trip in the current state. It stores trip time and source on the
        /// state, sends the VAM hold message if configured, then, unless the state only registers
        /// trips, logs a BI event and notifies the session. Later trips in the same state, trips in
        /// state 0 and trips in IGNORE states are dropped.
        /// </summary>
        private void Tpdo2Processing(PdoQmsg pdo_msg, uint CurrentBIStatus)
        {
            /* trip source & time information. */
            UInt16 tripSource = (ushort)((pdo_msg.MDL >> 8) & 0x7F1E);

            // The source is (MDL >> 8) & 0x7F1E. Example: MDL 0x200000 gives 0x2000. A result of 0
            // means no trip bit is set.
            if (tripSource == 0) return; // no trip

            int current_state = this.current_state;
            uint st;
            uint trip_ms;
            MachineState state;

            st = pdo_msg.MDH;
            if (current_state == 0)
                return;
            /* Get sverker state for source information */
            state = this.States[current_state];
            if (state.Property.do_on_trip == MachineState.TRIP_TYPE.IGNORE)
                return;

            // Unsigned subtraction. Example: start 1000 and st 1250 give 250 ms. A stamp before
            // the start wraps around and is caught by the signed test below.
            trip_ms = st - this.Curr_trip_start_time;
            // A nonzero trip_source means this state already has a trip, so only the first trip is
            // recorded.
            if (state.Property.trip_source == 0)
            {
                state.Property.trip_time = (float)trip_ms;
                // Example: st 900 with start 1000 reads as -100 when cast to int. trip_time then
                // becomes -1000 and trip_ms 0.
                if ((int)trip_ms < 0)
                {
                    state.Property.trip_time = -1000;
                    trip_ms = 0;
                }
                state.Property.trip_source = tripSource;
                if (this.VAM_trip_hold_active)
                {
                    PdoQmsg p_hold_q_msg = new PdoQmsg(1U);
                    p_hold_q_msg.MDL = 2;
                    p_hold_q_msg.MDH = 0xFFFFFFFF;

                    P2PQ.WritePdoQAlert(h_vam_can_q, p_hold_q_msg, 100);
                }

                // REGISTER keeps the trip on the state and still sends the hold message, but
                // neither logs an event nor calls the session.
                if (state.Property.do_on_trip == MachineState.TRIP_TYPE.REGISTER)
                    return;

                if (this.BI_EVENT_ENABLED)
                {
                    currentBIStatus = CurrentBIStatus;
                    AddBIEvent(this.current_state, tripSource, trip_ms, currentBIStatus,
                              BI_EVENT_Element.BI_EVENT_TYPE.TRIP);
                }
                TestSession.StateMachineTrip(tripSource, trip_ms, current_state);
            }
        }

        /// <summary>
        /// Body of the callback thread. It waits on two queues at once: index 0 is the fatal
        /// emergency queue and index 1 the "SmCbPdoQ" subscription for transitions, trips and BI
        /// events. Emergencies stop the sequence and reach the session through
        /// StateMachineCanError. It ends on the run flag, a stop message, a read failure or an
        /// exception.
        /// </summary>
        private void ThreadProcessCallbacks()
        {
			BI_SETUP bi_setup = new BI_SETUP();
			bool gen_trip = true;

            uint [] h_q_a = new uint[2];            
			PdoQmsg pdo_msg = new PdoQmsg();
			bool first_emcy_msg = true;

            AccessWrapperCanbus.Subscibers emcy_subscribers = new AccessWrapperCanbus.Subscibers();
            // Id 697 is subscribed for emergency and trip data, and 1721 for transitions. Id 1977
            // is handled in the loop but not subscribed here.
            emcy_subscribers.Add(697, 2); // Emergency messages
            emcy_subscribers.Add(1721, 1); // Event from ADEV Transmission Trigger 

            uint h_q = P2PQ.CreatePdoQ("CanFatalEmcyQueue", 64, true );
            // The handles are stored in fields so that Exit can release them through
            // UnsubScribe_PDO_Q when this thread does not end in time.
            H_Q = h_q;
            h_q_a[0] = h_q;

            uint h_pdo_q = AccessWrapperCanbus.CANWrapper_PdoSubscribe("SmCbPdoQ", emcy_subscribers);
            H_PDO_Q = h_pdo_q;
            h_q_a[1] = h_pdo_q;

            while (this.canopen_event_thread_run)
            {
				gen_trip = true;
                // Blocks with no timeout until either queue has data. The returned index picks
                // which handle to read.
                int index = P2PQ.Wait4MultipleObjects(2, h_q_a, false, uint.MaxValue);

                if ((index >= 0) && (index <= 1))
                {
                    // A read failure throws and ends this thread, since nothing catches it here.
                    if (!P2PQ.ReadPdoQ(h_q_a[index], pdo_msg, -1))
                    {
                        throw new Exception("ThreadProcessCallbacks() returned timeout!");
                    }
                    if (!Suspended)
                    {
                        first_emcy_msg = true;
                        if (index == 0)  // CAN FATAL or EMCY MESSAGES
                        {
                            PdoQmsg n_msg = null;
                            uint stop_tmstamp = 0;


                            bool isSupply = false;
                            // Only messages whose masked MDL is 0x01001100 or 0x01001200 are
                            // cloned. MDH supplies their stop timestamp. Every other emergency
                            // stops with timestamp 0 and has no follow-up trip handling.
                            if ((pdo_msg.MDL & 0xFF00FF00) == 0x01001100 ||
                                (pdo_msg.MDL & 0xFF00FF00) == 0x01001200)
                            {
                                n_msg = pdo_msg.Clone();
                                stop_tmstamp = n_msg.MDH;
                            }

                            // Set for any emergency, including supply ones. This blocks generator
                            // activation until the next Start clears it.
                            this.EMCY_active = true;


                            if (n_msg != null)
                            {
                                // Node 7 is taken as the U4 generator. When U4 is set up as a
                                // supply, the sequence is not stopped for its emergency.
                                int gen_id = n_msg.GetCanId() & 0xF;
                                if (gen_id == 7)
                                {
                                    GENERATOR_SETUP gen_setup = new GENERATOR_SETUP();
                                    gen_setup.Reg2val("U4");
                                    if (gen_setup.isSupply)
                                    {
                                        isSupply = true;
                                    }
                                }

                            }
                            if (!isSupply)
                            {
                                /* Trip or digin emergency generated during test, trig test to stop if active! */
                                if (this.current_state != 0)
                                {
                                    this.Stop(stop_tmstamp);
                                }
                                // Worksheet 0 is requested even when no sequence runs. When one
                                // runs, this follows the same request already made by Stop.
                                this.CanOpen.ActivateWorksheet(0, stop_tmstamp);
                            }


                            if (n_msg != null)
                            {

                                // PSU overcurrent on nodes 161..164 is turned into a trip bit.
                                // Example: node 162 gives MDL 0x200000, which Tpdo2Processing
                                // turns into source 0x2000.
                                if (n_msg.GetCanId() >= 161 && n_msg.GetCanId() <= 161 + 3) 
                                {
                                    /* PSU overcurrent EMCY received, add this "Trip" to the event log i S200A!. */
                                    n_msg.MDL = (0x100000U << (n_msg.GetCanId() - 161));
                                    bi_setup.Reg2val("SOFTWARE\\Sverker900\\ExtClock");
                                    // With ExtClock trip mask bits 0x80 and 0x01 both set, the
                                    // overcurrent is logged only as a trip, and the session's CAN
                                    // error handler is skipped.
                                    if ((bi_setup.TRIP_Mask_ & 0x80) != 0 && 
                                        (bi_setup.TRIP_Mask_ & 0x01) != 0)
                                    {
                                        gen_trip = false;
                                    }
                                    uint CurrentBIStatus = currentBIStatus;
                                    Tpdo2Processing(n_msg, CurrentBIStatus);
                                }
                                else if (n_msg.GetCanId() >= 148 && n_msg.GetCanId() <= 148 + 3)
                                {
                                    ;// Always ignore OC_CC
                                }
                                else
                                {
                                    // Any other cloned node id throws, which ends this thread.
                                    throw new Exception("OC or CC error: no such node id: " + n_msg.GetCanId());
                                }
                            }
                            /* Always call the GUI handler function on this transition, it doesn't 
                             * matter if we're in test or not! If GUI is in test, it will take action,
                             * else nothing will happen. */
                            if (gen_trip)
                            {
                                // BI logging is turned off and the event list emptied. exitLoop
                                // makes a generator activation in progress give up.
                                this.TestSession.EnableBIEventLogging(false);
                                EventContainer = new BI_EVENT_Container(0, 0);
                                PdoQmsg ext_msg = pdo_msg.Clone();
                                exitLoop = true;
                                // The session receives a copy of the raw emergency message, since
                                // pdo_msg is reused for the next read.
                                this.TestSession.StateMachineCanError(ext_msg, h_q,first_emcy_msg);
                            }
                            gen_trip = true;
                        }
                        else   // TPDO received! CTT!!!!!!!!!!!!!!!!!
                        {

                            ushort cobIdTpdo = pdo_msg.GetCanId();

                            if (cobIdTpdo == 1721)
                            {
                                try
                                {
                                    // Transition handling is wrapped, so an exception from it,
                                    // such as a state index outside States, is dropped and the
                                    // loop goes on.
                                    this.Tpdo5Processing(pdo_msg);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (cobIdTpdo == 697)
                            {
                                // Bits 1..4 of the trip message's MDL are passed as the BI status
                                // to record with the trip.
                                uint CurrentBIStatus = pdo_msg.MDL & 0xFF & 0x1E;
                                Tpdo2Processing(pdo_msg, CurrentBIStatus);
                            }
                            else if (cobIdTpdo == 1977)
                            {
                                this.Tpdo6Processing(pdo_msg);
                            }
                            else if (pdo_msg.GetCanId() == STOP_THREAD)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            
            // Only the emergency queue handle is closed here. The subscription is released through
            // the wrapper.
            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(h_pdo_q);
            P2PQ.Close(h_q);        
        }
        /***** Temporary Fix, exiting SuperSverker freezes ******/
        private void UnsubScribe_PDO_Q()
        {
            // Releases the callback thread's queues from another thread. Exit calls it before
            // aborting that thread.
            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(H_PDO_Q);
            P2PQ.Close(H_Q);
        }
        /// <summary>
        /// Body of the static warning thread. It forwards each emergency warning to the current
        /// session until a message with id 0xffff arrives. A read failure throws and ends the
        /// thread.
        /// </summary>
        private void ThreadEmcyWarningProcess()
        {
            PdoQmsg pdo_msg = new PdoQmsg();

            // The same queue name is opened twice. The first handle is kept in h_CanEmcyTxQ for
            // Tpdo5Processing to write to, and the second is read in the loop below.
            h_CanEmcyTxQ = P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, false );
            uint h_q = P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, true); /* EMCY WARNINGS */

            while(true)
            {
                if (!P2PQ.ReadPdoQ(h_q, pdo_msg, -1))
                
                {
                    throw new Exception("ThreadEmcyWarningProcess() returned timeout!");
                }
                if (!Suspended)
                {
                    // Because this test sits inside the Suspended check, a stop message sent while
                    // suspended is discarded and the loop continues.
                    if (pdo_msg.GetCanId() == 0xffff)
                    {
                        break;
                    }
                    // The static session is used, so warnings go to the session of the most
                    // recently constructed state machine.
                    currentTestSession.StateMachineCanWarning(pdo_msg, h_q);
                }
            }

            P2PQ.Close(h_q);
        }
        /// <summary>
        /// Filters the collected BI events in place through the container.
        /// </summary>
        public void FilterEventList()
        {
            EventContainer.FilterEventContainer();
        }

        /// <summary>
        /// Polls up to 10 times until each generator in genList reports ctrl mode mode. It returns
        /// null when all confirmed, otherwise the generators still unconfirmed. Example: for U1 and
        /// I1 where only U1 ever confirms, it returns a list holding I1.
        /// </summary>
        private List<string> checkGeneratorMode(List<string> genList, int mode)
        {
            List<string> success = new List<string>();

            bool allActivated = false;
            int exitThreshold = 0;
            while (!allActivated && exitThreshold++ < 10)
            {
                foreach (string genId in genList)
                {
                    if (!success.Contains(genId))
                    {
                        int devMode = 0;
                        CanOpenManager COM = CanOpenManager.Instance;
                        if (COM != null)
                        {
                            // Each generator is confirmed at most once. A null manager confirms
                            // nothing, so that call returns the whole list.
                            COM.ReadCtrlMode(genId, out devMode);
                            if (devMode == mode)
                            {
                                success.Add(genId);
                            }
                                
                        }
                        // Sleep(0) yields the rest of the time slice between reads without a fixed
                        // delay.
                        Thread.Sleep(0);
                    }
                }
                allActivated = true;
                foreach (string genId in genList)
                {
                    if (!success.Contains(genId))
                    {
                        allActivated = false;
                        break;
                    }
                }
            }

            // Callers treat null as success, so an empty genList also returns null.
            if (allActivated)
                return null;
            
            // otherwise
            List<string> notActivated = new List<string>();
            foreach (string genId in genList)
            {
                if (!success.Contains(genId))
                {
                    notActivated.Add(genId);
                }
            }
            return notActivated;
        }


        /// <summary>
        /// Switches the listed generators to mode and, when activating, retries until each
        /// confirms. It throws after too many rounds. An emergency makes it return: at entry
        /// through EMCY_active, or between retries through exitLoop.
        /// </summary>
        public void setGeneratorMode(List<string> genList, bool activate, int mode, bool isSlave)
        {
            if (this.EMCY_active && activate)
                return; // activaton is not allowed during emergency
                
            List<string> actGenList  = genList; // List of generators still need to be activated 
            int activationCounter = 0; // retry only 10 times
            
            CanOpenManager COM = CanOpenManager.Instance;
            if (activate)
            {
                // Each round re-sends the mode only to generators that have not yet confirmed. The
                // round ends when checkGeneratorMode returns null.
                while (actGenList != null && actGenList.Count > 0)
                {
                    COM.ActGenerators(activate, mode, actGenList);
                    // Gives the generators 50 ms to switch before the first mode read.
                    Thread.Sleep(50);

                    // Some generators remains, so check
                    actGenList =  checkGeneratorMode(actGenList, activate ? mode : (int)GeneratorControlModes.NONE);

                    if (actGenList != null && actGenList.Count > 0)
                    {
                        // Yes some still remains
                        if (activationCounter++ > 10)
                        {
                            // aktiveringen tar inte, avbryt
                                string remaining = "";

                                foreach (string generator in actGenList)
                                {
                                    remaining += generator;
                                    if(!generator.Equals(actGenList[actGenList.Count-1]))
                                        remaining +=  ", ";
                                }
                            // Reached on the 12th unconfirmed round, since the post-increment
                            // passes 10 first. The message lists the remaining generators
                            // separated by commas.
                            throw new Exception(string.Format("setGeneratorMode : Failed to set generator mode {0} to {1}",activate ? mode : (int)GeneratorControlModes.NONE,remaining));
                        }
                        else // retry one more time
                        {
                            // If not more retrise add some time when syncrotonus units needs to catch up.
                            Thread.Sleep(100);
                            // Set by the emergency path in ThreadProcessCallbacks. It is cleared
                            // here so the next activation starts fresh.
                            if (this.exitLoop)
                            {
                                this.exitLoop = false;
                                return;
                            }
                        }
                    }
                }
            }
            else if (activate == false)
            {
                // Deactivation is sent once through the four-argument overload and is not
                // verified.
                COM.ActGenerators(true, activate, mode, actGenList);
            }
            
        }
        /// <summary>
        /// Sorts the active non-supply generators into groups by mode and device type. It clears
        /// each one's GPIO output before activating and sets it after deactivating. Groups are then
        /// switched in a fixed order: VOUT-type (slave), IOUT-type (master), GPIO, I3 by GPIO, then
        /// the rest. Activation is refused during an emergency.
        /// </summary>
        public void ActivateGenerators(bool activate)
        {
            if (this.EMCY_active && activate)
                return; // activaton is not allowed during emergency
            uint gpioPinNr = 0;
            List<string> genGPIO0List = new List<string>();
            List<string> genGPIO1List = new List<string>();
            List<string> genMode1List = new List<string>();  // Other generators
            List<string> genMode2List = new List<string>();  // Voltage Automation
            List<string> genMode4List = new List<string>();  // Current Automation
            // Controll AD Devices if our device is "Enabled"
            // ADEV deactivation mean start to consum a voltage from *mains* current, because output 
            // relay is still on.
            // When activating, we want to get generator in correct output state before actuall mode activation
            foreach (GeneratorBase device in this.ActiveDevices)
            {
                // Supply and inactive generators are left out of every group and every GPIO
                // change.
                if (device.IS_SUPPLY || !device.ACTIVE)
                {
                    continue;
                }
                // SPR 26536
                if (device.MODE != GeneratorModeEnum.NONE && activate)
                {
                    // AD devices are grouped by their PHOB modes and other devices by VOUT and
                    // IOUT. Any other mode goes into the plain CURRENT_SINK group.
                    if (device.DEVICE_TYPE == (long)DeviceTypeEnum.AD)
                    {
                        if (device.MODE == GeneratorModeEnum.VOUT_PHOB)
                        {
                            // Igen-PHOB Current Automation
                            genMode4List.Add(device.NAME);
                        }
                        else if (device.MODE == GeneratorModeEnum.IOUT_PHOB)
                        {
                            // Igen-PHOB Voltage Automation
                            genMode2List.Add(device.NAME);
                        }
                        else
                        {
                            // Other generators
                            genMode1List.Add(device.NAME);
                        }
                 
                    }
                    else
                    {
                        if (device.MODE == GeneratorModeEnum.VOUT)
                        {
                            // Current Automation
                            genMode4List.Add(device.NAME);
                        }
                        else if (device.MODE == GeneratorModeEnum.IOUT)
                        {
                            // Voltage Automation
                            genMode2List.Add(device.NAME);
                        }
                        else
                        {
                            // Other generators
                            genMode1List.Add(device.NAME);
                        }

                        
                    }
                }
                else if (activate && device.NAME.Equals("I3"))
                {
                    // Only when activating, an I3 with no mode gets its own GPIO group, switched
                    // after the other GPIO generators.
                    genGPIO1List.Add(device.NAME);
                }
                else
                {
                    // On deactivation every generator lands here, so the GPIO group is the only
                    // one switched off.
                    genGPIO0List.Add(device.NAME);
                }
            }
            // Activate the generator outherwise dirty wiring (if  generator in wrong output mode)
            // may cause wiring to exciit GPIO port on RL?, if this will happen the generators will loop until
            // test is aborted
            if (activate)
            {
                foreach (GeneratorBase devc in this.ActiveDevices)
                {
                    if (!devc.IS_SUPPLY && devc.ACTIVE)
                    {
                        // Each active generator must have an entry in the GPIO pin table. A
                        // missing name throws before any mode change is sent.
                        if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(devc.NAME, out gpioPinNr))
                        {
                            this.Gpio.ClrOutput(gpioPinNr);
                        }
                        else
                        {
                            throw new System.Exception("DeActivateGenerators - GPIO number not found");
                        }
                    }
                }
            }
            CanOpenManager COM = CanOpenManager.Instance;

            // Current Automation
            int readFromGenerator = Convert.ToInt32(GeneratorControlModes.CURRENT_SINK_SLAVE);
            if (activate && genMode4List.Count > 0)
            { setGeneratorMode(genMode4List, activate, readFromGenerator, true); }

            // Voltage Automation
            readFromGenerator = Convert.ToInt32(GeneratorControlModes.CURRENT_SINK_MASTER);
            if (activate && genMode2List.Count > 0)
            { setGeneratorMode(genMode2List, activate, readFromGenerator, false); }

            // GPIO controlled generators
            readFromGenerator = Convert.ToInt32(GeneratorControlModes.CURRENT_SINK_GPIO);
            // This is the only group also used on deactivation, and it then holds every active
            // non-supply generator.
            if (genGPIO0List.Count > 0)
            { setGeneratorMode(genGPIO0List, activate, readFromGenerator, false); }
            if (activate && genGPIO1List.Count > 0)
            { setGeneratorMode(genGPIO1List, activate, readFromGenerator, false); }

            // Other generators
            readFromGenerator = Convert.ToInt32(GeneratorControlModes.CURRENT_SINK);
            if (activate && genMode1List.Count > 0)
            { setGeneratorMode(genMode1List, activate, readFromGenerator, false); }

            // Finally set outphut state before test stop of we skipped setup of devices in wrong mode
            if (!activate)
            {
                // GPIO outputs are set only after the generators were switched off, the reverse of
                // the clearing done before activation.
                foreach (GeneratorBase devc in this.ActiveDevices)
                {
                    if (!devc.IS_SUPPLY && devc.ACTIVE)
                    {
                        if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(devc.NAME, out gpioPinNr))
                        {
                            this.Gpio.SetOutput(gpioPinNr);
                        }
                        else
                        {
                            throw new System.Exception("DeActivateGenerators - GPIO number not found");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Answers a power-off request from the event thread. When the idle event is already set,
        /// it writes the log and signals the handshake at once. Otherwise it stops the sequence and
        /// leaves the wait to a worker thread. Waiting here would block Tpdo5Transition on this
        /// same thread, which is what sets the idle event.
        /// </summary>
        private void PoffRequest(PdoQmsg pdo_msg)
        {
            // A timeout of 0 only polls. A result of 0 means the event is set and the machine is
            // idle.
            uint res = WaitForSingleObject(h_StateMachineIdleEvent, 0);
            if (res == 0)
            {
                // if state machine is not active.
                Logger.Write2file("\\SDMemory\\Logs\\SSLogFile.txt");
                EventModify(h_PoffHandShakeEvent, 3);
            }
            else
            {
                // really update power off property
                this.Stop(0);
                Thread PollThread;
                ThreadStart PollThreadRef;

                // start the poll thread
                PollThreadRef = new ThreadStart(this.Wait4GensOffWorker);
                // The worker runs at below-normal priority so that it does not compete with the
                // transition and callback threads.
                PollThread = new Thread(PollThreadRef);
                PollThread.Priority = ThreadPriority.BelowNormal;
                PollThread.Start();
            }
        }
        private void Wait4GensOffWorker()
        {
            // Waits up to 4000 ms for generators to go off. The log is written and the handshake
            // set even if the wait times out.
            WaitForSingleObject(h_StateMachineIdleEvent, 4000);
            Logger.Write2file("\\SDMemory\\Logs\\SSLogFile.txt");
            EventModify(h_PoffHandShakeEvent, 3);
        }
    }

}
