/*
 * Runs an impedance test on the hardware layer through numbered worksheets: 1 pre-fault, 2 fault,
 * 3 off delay, 4 zero voltage and 5 post-fault, with 0 as idle. The constructor resets and
 * configures generators and binary inputs and loads saved settings. Each Start* method programs
 * worksheet timeouts and trip routing, then a thread-pool job downloads values, powers the
 * generators and activates the first worksheet. Hardware events move State forward, run the busy
 * timer shown in Status, and add trip results to Test.Results. While Live, settings edits are
 * pushed to the running worksheet. Close saves the settings and restores the zero-crossing flags
 * that the constructor saved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Numerics;
using SverkerDLL;
using SuperLanledex.logic.Sessions;

namespace SuperSverker.logic.Sessions {
    public class SessionImpedance : NotifyPropertyChanged {
        public readonly ISverkerHal hal;
        private readonly IMachineConfig machineConfig;
        /// <summary>
        /// Latest trip seen while armed, with its time relative to epoch. It is cleared whenever
        /// the idle, pre-fault or fault state is entered.
        /// </summary>
        private Trip trip;
        /// <summary>
        /// Hardware time at which worksheet 2 (fault) was entered; trip times are measured from it.
        /// </summary>
        private double epoch;
        /// <summary>
        /// True only during the fault state. Trips at other times still update Status but are not
        /// recorded.
        /// </summary>
        private bool armed;
        /// <summary>
        /// Copy of the settings taken when a sequence starts or a pulse fires, stored with the
        /// result so later edits don't change a recorded point.
        /// </summary>
        private ImpedanceSettings snapshot;
        private Timer busyTimer;
        /// <summary>
        /// The sign selects the timer's direction: a negative value is the negated start time of a
        /// count-up, and a positive value is the end time of a countdown, both in seconds.
        /// </summary>
        private double busyEpoch;
        private SessionImpedanceMode mode;
        /// <summary>
        /// Set by StartPulsing so the first entry into pre-fault records no pulse, because none has
        /// been fired yet.
        /// </summary>
        private bool ignore;
        /// <summary>
        /// Set by Stop. StartProc checks it after its start delay, and the transition handler
        /// checks it so that no result is recorded for an aborted run.
        /// </summary>
        private bool aborted;
        private ImpedanceTest test;
        private bool valid;

        private SessionImpedanceState state = SessionImpedanceState.Stopped;

        public SessionImpedanceState State {
            get { return this.state; }
            protected set {
                if (value == this.state) return;

                this.state = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// Switches off the six phase generators, and U4 only when it is a reference. It then stops
        /// the heartbeat, drops the binary output and ends in Stopped. Both Stop and the transition
        /// to idle call it.
        /// </summary>
        protected virtual void OnStopped(EventArgs e) {
            hal.ActivateGenerator(hal.U1, false);
            hal.ActivateGenerator(hal.U2, false);
            hal.ActivateGenerator(hal.U3, false);
            hal.ActivateGenerator(hal.I1, false);
            hal.ActivateGenerator(hal.I2, false);
            hal.ActivateGenerator(hal.I3, false);
            if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                hal.ActivateGenerator(hal.U4, false);
            }

            hal.DisableHeartbeat();
            hal.WriteBinaryOutputState(false);
            hal.ReadBinaryInputStatus();
            State = SessionImpedanceState.Stopped;
        }

        /// <summary>
        /// Zero-crossing-at-generation-end flag for each device, read before the constructor clears
        /// them and written back by Close.
        /// </summary>
        private Dictionary<object, bool> zxAtGenerationEnd = new Dictionary<object, bool>();
        private string status = "-----";

        public SessionImpedance(ISverkerHal hal, IMachineConfig machineConfig) {
            this.hal = hal;
            this.machineConfig = machineConfig;

            hal.ResetWorksheet(hal.IO);
            hal.ResetWorksheet(hal.U1);
            hal.ResetWorksheet(hal.U2);
            hal.ResetWorksheet(hal.U3);
            hal.ResetWorksheet(hal.I1);
            hal.ResetWorksheet(hal.I2);
            hal.ResetWorksheet(hal.I3);
            // The U4 worksheet is left untouched only when U4 is configured for measurement and
            // the supply is on.
            if(machineConfig.U4Config != U4_USAGE.MEASUREMENT || !machineConfig.SupplyOn) {
                hal.ResetWorksheet(hal.U4);
            }

            hal.SetGlobalBiTrip(true);
            hal.EnableSystemStateRelayBroadcasting(true);
            hal.EnableSystemStateRelayReception(true, hal.U1);
            hal.EnableSystemStateRelayReception(true, hal.U2);
            hal.EnableSystemStateRelayReception(true, hal.U3);
            hal.EnableSystemStateRelayReception(true, hal.I1);
            hal.EnableSystemStateRelayReception(true, hal.I2);
            hal.EnableSystemStateRelayReception(true, hal.I3);
            // U4 takes part in the system state relay only when it serves as the reference
            // voltage.
            if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                hal.EnableSystemStateRelayReception(true, hal.U4);
            }
            else {
                hal.EnableSystemStateRelayReception(false, hal.U4);
            }

            // All seven flags are saved, U4 included whatever its role, but U4's flag is cleared
            // only when it is a reference. Close restores U4 under the same condition.
            zxAtGenerationEnd[hal.U1] = hal.GetZxAtGenerationEnd(hal.U1);
            zxAtGenerationEnd[hal.U2] = hal.GetZxAtGenerationEnd(hal.U2);
            zxAtGenerationEnd[hal.U3] = hal.GetZxAtGenerationEnd(hal.U3);
            zxAtGenerationEnd[hal.I1] = hal.GetZxAtGenerationEnd(hal.I1);
            zxAtGenerationEnd[hal.I2] = hal.GetZxAtGenerationEnd(hal.I2);
            zxAtGenerationEnd[hal.I3] = hal.GetZxAtGenerationEnd(hal.I3);
            zxAtGenerationEnd[hal.U4] = hal.GetZxAtGenerationEnd(hal.U4);
            hal.SetZxAtGenerationEnd(hal.U1, false);
            hal.SetZxAtGenerationEnd(hal.U2, false);
            hal.SetZxAtGenerationEnd(hal.U3, false);
            hal.SetZxAtGenerationEnd(hal.I1, false);
            hal.SetZxAtGenerationEnd(hal.I2, false);
            hal.SetZxAtGenerationEnd(hal.I3, false);
            if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                hal.SetZxAtGenerationEnd(hal.U4, false);
            }
            hal.SetZxAtStateChange(1, false);
            hal.SetZxAtStateChange(2, false);
            hal.SetZxAtStateChange(3, false);
            hal.SetZxAtStateChange(4, false);

            hal.SetBiSense(hal.BI1, Sense.NORMAL_OPEN);
            hal.SetBiSense(hal.BI2, Sense.NORMAL_OPEN);
            hal.SetBiSense(hal.BI3, Sense.NORMAL_OPEN);
            hal.SetBiSense(hal.BI4, Sense.NORMAL_OPEN);

            hal.SetBiChange(hal.BI1, Change.ANY);
            hal.SetBiChange(hal.BI2, Change.ANY);
            hal.SetBiChange(hal.BI3, Change.ANY);
            hal.SetBiChange(hal.BI4, Change.ANY);

            hal.WriteBinaryOutputState(false);
            hal.ReadBinaryInputStatus();

            // Worksheets 1–3 get true and 4–5 get false. This matches the transition handler,
            // which drives the binary output high in states 1–3 and low in states 4 and 5.
            hal.SetBoWsProperty(1, true);
            hal.SetBoWsProperty(2, true);
            hal.SetBoWsProperty(3, true);
            hal.SetBoWsProperty(4, false);
            hal.SetBoWsProperty(5, false);

            hal.ClearBinaryInputAndMask();

            hal.Transitioned += hal_Transitioned;
            hal.Tripped += hal_Tripped;
            hal.Error += hal_Error;

            try {
                // Uses \SDMemory when that directory exists, and otherwise the working directory;
                // Close saves to the same choice.
                Test = ImpedanceTest.LoadXml(Directory.Exists(@"\SDMemory") ? @"\SDMemory\Impedance.xml" : "Impedance.xml", false);
                // Binary input 1's hysteresis is raised to at least 2 after loading.
                if(Test.Settings.BinaryInputs[0].Hysteresis < 2) {
                    Test.Settings.BinaryInputs[0].Hysteresis = 2;
                }

            }
            catch(Exception) {
                Test = new ImpedanceTest(false);
            }

            // These three values always come from the machine configuration and override whatever
            // the file held; Close writes the frequencies back.
            Test.Settings.Uref = machineConfig.U4Config == U4_USAGE.REFERENCE;
            Test.Settings.Frequency = machineConfig.ImpedanceFrequency;
            Test.Settings.UrefFrequency = machineConfig.ImpedanceUrefFrequency;

            // Created stopped. BusyTimerUp or BusyTimerDown starts it, and only while State is
            // Busy.
            busyTimer = new Timer(busyTimer_Tick, null, Timeout.Infinite, Timeout.Infinite);
        }

        private void hal_Error(object sender, SverkerDLL.ErrorEventArgs e) {
            // Only severity 4 stops the session; all other errors are ignored here.
            if(e.Severity == 4) {
                Stop();
            }
        }

        public void LedIndication(int node, bool faultOn) {
            hal.SetGeneratorLedBlink_OnOff(node, faultOn);
        } 

        private void hal_Tripped(object sender, TripEventArgs e) {
            // Sources above 4 are ignored. A trip's time is relative to fault entry: with the
            // fault at 10.000 and a trip at 10.045, the time is 0.045 s.
            if(e.Source > 4) return;
            hal.ReadBinaryInputStatus();
            if(armed) {
                trip = new Trip(e.Time - epoch, e.Source);
            }

            // In Busy states Status belongs to the timer, so the trip text is shown only while
            // Live.
            if(State == SessionImpedanceState.Live) {
                Status = string.Format("TRIP[{0}]", e.Source);
            }
        }

        private const int GeneratorStartDelayMs = 2000;

        public string Status {
            get { return status; }
            set {
                if(value == status) return;

                status = value;
                OnPropertyChanged("Status");
            }
        }
        
        /// <summary>
        /// Runs when the hardware enters a worksheet. e.State is that worksheet's number, and any
        /// value above 5 throws from this handler.
        /// </summary>
        private void hal_Transitioned(object sender, TransitionEventArgs e) {
            Trace.WriteLine(string.Format("{0}.hal_Transitioned({1}, {2})", this, sender, e.State));
            hal.ReadBinaryInputStatus();
            switch(e.State) {
                case 0: // Idle.
                    // OnStopped then sets Stopped, so None is passed through only briefly.
                    State = SessionImpedanceState.None;
                    OnStopped(EventArgs.Empty);
                    BusyTimerOff();
                    // Resulted runs after BusyTimerOff, so its TRIP or NO TRIP text replaces the
                    // "-----" rather than being replaced by it. A null trip is recorded as no
                    // trip.
                    if(mode == SessionImpedanceMode.Sequence && !aborted) {
                        Test.Results.Sequences.Add(new ImpedancePoint(snapshot, Resulted(trip)));
                    }
                    trip = null;
                    break;
                case 1: // Pre-fault.
                    armed = false;
                    // In Sequence mode this state is timed and shown as Busy. In every other mode
                    // it is Live and the timer stays off.
                    State = mode == SessionImpedanceMode.Sequence ? SessionImpedanceState.Busy : SessionImpedanceState.Live;
                    if(mode == SessionImpedanceMode.Pulsing) {
                        BusyTimerOff();
                    }
                    // In pulsing, re-entering pre-fault means the last pulse has ended. Its trip
                    // is stored with that pulse's snapshot, except on the first entry (ignore) or
                    // after Stop.
                    if(mode == SessionImpedanceMode.Pulsing) {
                        if(!aborted && !ignore) {
                            Test.Results.Pulses.Add(new ImpedancePoint(snapshot, trip));
                        }
                    }
                    if(mode == SessionImpedanceMode.Pulsing) {
                        // Fault values are downloaded to worksheet 2 again so the next pulse uses
                        // the current settings.
                        DownloadFault(2);
                    }
                    trip = null;
                    ignore = false;
                    hal.WriteBinaryOutputState(true);
                    // Counts down the pre-fault time, but only in Sequence mode, since only that
                    // mode is Busy here.
                    BusyTimerDown(Test.Settings.PrefaultTime);
                    break;
                case 2: // Fault.
                    // Hardware time of fault entry; trips are measured from it and only recorded
                    // while armed.
                    epoch = e.Time;
                    trip = null;
                    armed = true;
                    // Fault mode holds this state Live for adjustment. Sequence and Pulsing modes
                    // show Busy and count up the elapsed fault time.
                    State = mode == SessionImpedanceMode.Fault ? SessionImpedanceState.Live : SessionImpedanceState.Busy;
                    hal.WriteBinaryOutputState(true);
                    BusyTimerUp();
                    break;
                case 3: // Off delay.
                    armed = false;
                    State = SessionImpedanceState.Busy;
                    hal.WriteBinaryOutputState(true);
                    // The countdown covers all remaining phases: an off delay of 0.1, zero voltage
                    // of 0.2 and post-fault of 0.5 give 0.8 s.
                    BusyTimerDown(Test.Settings.OffDelay + Test.Settings.ZeroVoltage + Test.Settings.PostFault);
                    break;
                case 4: // Zero voltage.
                    armed = false;
                    State = SessionImpedanceState.Busy;
                    // From zero voltage onward the binary output is low.
                    hal.WriteBinaryOutputState(false);
                    BusyTimerDown(Test.Settings.ZeroVoltage + Test.Settings.PostFault);
                    break;
                case 5: // Post-fault.
                    armed = false;
                    State = SessionImpedanceState.Busy;
                    hal.WriteBinaryOutputState(false);
                    BusyTimerDown(Test.Settings.PostFault);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Shows seconds with three decimals and a dot separator. A count-up shows now minus start;
        /// a countdown shows end minus now, never below 0. For example, a countdown set to 21.5 s
        /// shows "0.800" at 20.7 s.
        /// </summary>
        private void busyTimer_Tick(object state) {
            double now = Environment.TickCount/1000.0;
            Status = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F3}", Math.Max(busyEpoch < 0 ? busyEpoch + now : busyEpoch - now, 0));
        }

        private void BusyTimerUp() {
            busyEpoch = -Environment.TickCount/1000.0;
            // A due time of 0 starts 100 ms ticks at once, while Infinite keeps the timer stopped
            // when State is not Busy.
            busyTimer.Change(State == SessionImpedanceState.Busy ? 0 : Timeout.Infinite, 100);
        }

        private void BusyTimerDown(double from) {
            // Stores the end time: with TickCount 20000 and from 1.5, busyEpoch is 21.5.
            busyEpoch = Environment.TickCount/1000.0 + from;
            busyTimer.Change(State == SessionImpedanceState.Busy ? 0 : Timeout.Infinite, 100);
        }

        private Trip Resulted(Trip trip) {
            // Sets the final status text and returns the trip unchanged, so it can be used inline
            // when a result is recorded.
            Status = trip != null ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "TRIP[{0}] {1:F3} s", trip.Source, trip.Time) : "NO TRIP";
            return trip;
        }

        private void BusyTimerOff() {
            busyTimer.Change(Timeout.Infinite, Timeout.Infinite);
            Status = "-----";
        }

        public void Close() {
            // Saves to the same path the constructor loaded from, then writes the test's
            // frequencies back to the machine configuration.
            Test.SaveXml(Directory.Exists(@"\SDMemory") ? @"\SDMemory\Impedance.xml" : "Impedance.xml");
            machineConfig.ImpedanceFrequency = Test.Settings.Frequency;
            machineConfig.ImpedanceUrefFrequency = Test.Settings.UrefFrequency;

            hal.SetZxAtGenerationEnd(hal.U1, zxAtGenerationEnd[hal.U1]);
            hal.SetZxAtGenerationEnd(hal.U2, zxAtGenerationEnd[hal.U2]);
            hal.SetZxAtGenerationEnd(hal.U3, zxAtGenerationEnd[hal.U3]);
            hal.SetZxAtGenerationEnd(hal.I1, zxAtGenerationEnd[hal.I1]);
            hal.SetZxAtGenerationEnd(hal.I2, zxAtGenerationEnd[hal.I2]);
            hal.SetZxAtGenerationEnd(hal.I3, zxAtGenerationEnd[hal.I3]);
            // U4's flag is restored under the same condition in which the constructor cleared it.
            if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                hal.SetZxAtGenerationEnd(hal.U4, zxAtGenerationEnd[hal.U4]);
            }
        }

        public void StartSequence() {
            // Arguments are worksheet, next worksheet and time. Pre-fault moves to fault after
            // PrefaultTime, and fault returns to idle after MaxTime if nothing trips.
            hal.SetWorksheetTimeout(1, 2, Test.Settings.PrefaultTime);
            hal.SetWorksheetTimeout(2, 0, Test.Settings.MaxTime);
            // A trip in the fault state jumps to the first later phase whose time is non-zero. For
            // example, OffDelay 0 with ZeroVoltage 0.2 goes to 4. When all three times are 0, the
            // trip goes straight to idle.
            hal.SetBinaryInputTrip(true, 2, Test.Settings.OffDelay > 0 ? 3 : Test.Settings.ZeroVoltage > 0 ? 4 : Test.Settings.PostFault > 0 ? 5 : 0, 0);
            // Each later phase also skips zero-length successors, so worksheets that last no time
            // are never entered.
            hal.SetWorksheetTimeout(3, Test.Settings.ZeroVoltage > 0 ? 4 : Test.Settings.PostFault > 0 ? 5 : 0, Test.Settings.OffDelay);
            hal.SetWorksheetTimeout(4, Test.Settings.PostFault > 0 ? 5 : 0, Test.Settings.ZeroVoltage);
            hal.SetWorksheetTimeout(5, 0, Test.Settings.PostFault);
            // The snapshot is taken before starting, so the recorded point reflects the settings
            // the run began with.
            snapshot = Test.Settings.Clone() as ImpedanceSettings;
            mode = SessionImpedanceMode.Sequence;
            // Starts directly in the fault state when there is no pre-fault time.
            Start(Test.Settings.PrefaultTime == 0 ? 2 : 1);
        }

        public void StartPulsing() {
            // Pre-fault is held with no timeout, and the fault state returns to pre-fault on
            // either timeout or trip. Each pulse is therefore a round trip from 1 to 2 and back to
            // 1.
            hal.SetWorksheetTimeout(1, 0, -1);
            hal.SetWorksheetTimeout(2, 1, Test.Settings.MaxTime);
            hal.SetBinaryInputTrip(true, 2, 1, 0);

            mode = SessionImpedanceMode.Pulsing;
            ignore = true;

            Start(1);
        }

        /// <summary>
        /// Acts only while pre-fault is Live in pulsing mode. The result is recorded when the
        /// hardware comes back to worksheet 1.
        /// </summary>
        public void Pulse() {
            if(mode == SessionImpedanceMode.Pulsing && State == SessionImpedanceState.Live) {
                Trace.WriteLine("PULSE!");
                snapshot = Test.Settings.Clone() as ImpedanceSettings;
                DownloadFault(2);
                hal.ActivateWorksheet(2, 0);
            }
        }

        public void StartPrefault() {
            // Pre-fault is held indefinitely so that live setting edits apply to worksheet 1.
            hal.SetWorksheetTimeout(1, 0, -1);
            hal.SetBinaryInputTrip(true, 1, -1, 0);

            mode = SessionImpedanceMode.Prefault;
            Start(1);
        }

        public void StartFault() {
            // Fault is held indefinitely so that live setting edits apply to worksheet 2.
            hal.SetWorksheetTimeout(2, 0, -1);
            hal.SetBinaryInputTrip(true, 2, -1, 0);

            mode = SessionImpedanceMode.Fault;
            Start(2);
        }

        /// <summary>
        /// The parameter is the worksheet to activate. The slow start work runs on the thread pool
        /// so the caller is not blocked by the generator delay.
        /// </summary>
        private void Start(int state) {
            Trace.Assert(Valid);

            Status = "-----";
            State = SessionImpedanceState.None;
            ThreadPool.QueueUserWorkItem(StartProc, state);
        }

        private void StartProc(object state) {
            aborted = false;

            // Phase count limits which outputs are enabled: with Phases 1 only U1, I1 and IO are
            // enabled, and I2 also needs its own setting.
            hal.EnableEmergency(hal.U1, true);
            hal.EnableEmergency(hal.U2, Test.Settings.Phases > 1);
            hal.EnableEmergency(hal.U3, Test.Settings.Phases > 2);
            if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                hal.EnableEmergency(hal.U4, Test.Settings.Uref);
            }
            hal.EnableEmergency(hal.I1, true);
            hal.EnableEmergency(hal.I2, Test.Settings.Phases > 1 && Test.Settings.I2);
            hal.EnableEmergency(hal.I3, Test.Settings.Phases > 2);
            hal.EnableEmergency(hal.IO, true);

            // Every worksheet from 1 to 5 is filled before the generators start: 1 pre-fault, 2–3
            // fault, 4 zeros, 5 pre-fault voltages with zero currents.
            DownloadFrequency(1);
            DownloadFrequency(2);
            DownloadFrequency(3);
            DownloadFrequency(4);
            DownloadFrequency(5);
            DownloadPrefault(1);
            DownloadFault(2);
            DownloadFault(3);
            DownloadZeroVoltage(4);
            DownloadPrefaultVoltage(5);
            if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                DownloadReference(1);
                DownloadReference(2);
                DownloadReference(3);
                DownloadReference(4);
                DownloadReference(5);
            }

            hal.EnableHeartbeat();
            hal.ActivateGenerator(hal.U1, true);
            hal.ActivateGenerator(hal.U2, Test.Settings.Phases > 1);
            hal.ActivateGenerator(hal.U3, Test.Settings.Phases > 2);
            hal.ActivateGenerator(hal.I1, true);
            hal.ActivateGenerator(hal.I2, Test.Settings.Phases > 1 && Test.Settings.I2);
            hal.ActivateGenerator(hal.I3, Test.Settings.Phases > 2);
            if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                hal.ActivateGenerator(hal.U4, Test.Settings.Uref);
            }

            // Waits for the generators to start. A Stop during this wait is detected just below.
            Thread.Sleep(GeneratorStartDelayMs);

            // Stop set aborted during the delay, so the generators just switched on are switched
            // off again and no worksheet is activated.
            if(aborted) {
                hal.ActivateGenerator(hal.U1, false);
                hal.ActivateGenerator(hal.U2, false);
                hal.ActivateGenerator(hal.U3, false);
                hal.ActivateGenerator(hal.I1, false);
                hal.ActivateGenerator(hal.I2, false);
                hal.ActivateGenerator(hal.I3, false);
                if(machineConfig.U4Config == U4_USAGE.REFERENCE) {
                    hal.ActivateGenerator(hal.U4, false);
                }
                hal.DisableHeartbeat();
                return;
            }
            hal.ActivateWorksheet((int)state, 0);
        }

        public void Stop() {
            // aborted is set first so that the idle transition and StartProc both skip recording
            // and starting.
            aborted = true;
            hal.ActivateWorksheet(0, 0);
            OnStopped(EventArgs.Empty);
            BusyTimerOff();
        }

        public ImpedanceTest Test {
            get { return test; }
            set {
                // A reference comparison, so assigning the same instance raises no notifications.
                if((object)value == (object)test) return;

                test = value;
                OnTestChanged(EventArgs.Empty);
            }
        }
        
        public bool Valid {
            get { return valid; }
            protected set {
                if(value == valid) return;

                valid = value;
                OnPropertyChanged("Valid");
            }
        }

        protected virtual void OnTestChanged(EventArgs e) {
            // Replaying a change with a null name attaches the Settings handler and applies the
            // binary-input configuration for the new test.
            Test.PropertyChanged += Test_PropertyChanged;
            Test_PropertyChanged(Test, new System.ComponentModel.PropertyChangedEventArgs(null));

            Valid = IsValid(Test);
            Status = "-----";
            OnPropertyChanged("Test");
        }

        public bool IsValid(ImpedanceTest test) {
            // Both generator groups must be EACH_SECONDARY. Then, with Uref on, U4 must be a
            // reference; with it off, any U4 use except NONE passes. For example, Uref off with U4
            // MEASUREMENT is valid.
            if(machineConfig.CurrentGenConfig == GENERATOR_CONFIG.EACH_SECONDARY && machineConfig.VoltageGenConfig == GENERATOR_CONFIG.EACH_SECONDARY) {
                return test.Settings.Uref ? machineConfig.U4Config == U4_USAGE.REFERENCE : machineConfig.U4Config != U4_USAGE.NONE;
            }
            return false;
        }

        private void Test_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // A null or empty name counts as a full refresh, just like a replaced Settings object.
            if(string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Settings") {
                Test.Settings.PropertyChanged += Settings_PropertyChanged;
                Settings_PropertyChanged(Test.Settings, new System.ComponentModel.PropertyChangedEventArgs(null));
            }
        }

        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            var s = Test.Settings;
            // A null or empty name means a full refresh, so validity and the binary-input setup
            // are both recomputed.
            if(string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Uref") {
                Valid = IsValid(Test);
            }
            // Live edits go to the worksheet that is running: worksheet 1 in Prefault mode, and
            // worksheet 2 in Fault mode. Pulsing also refreshes worksheet 1 for Ih and Upe.
            if(State == SessionImpedanceState.Live) {
                switch(e.PropertyName) {
                    case "UrefFrequency":
                    case "UrefMagnitude":
                    case "UrefPhase":
                        if(mode == SessionImpedanceMode.Prefault) {
                            DownloadReference(1);
                        }
                        break;
                    case "Frequency":
                        if(mode == SessionImpedanceMode.Prefault) {
                            DownloadFrequency(1);
                        }
                        else if(mode == SessionImpedanceMode.Fault) {
                            DownloadFrequency(2);
                        }
                        break;
                    // Either value leads to a full download of the pre-fault voltages and
                    // currents.
                    case "Ih":
                    case "Upe":
                        if(mode == SessionImpedanceMode.Prefault || mode == SessionImpedanceMode.Pulsing) {
                            DownloadPrefault(1);
                        }
                        break;
                    case "U1f":
                        if(mode == SessionImpedanceMode.Fault) {
                            DownloadU1(hal.U1, s.U1f, 2);
                        }
                        break;
                    case "U2f":
                        if(mode == SessionImpedanceMode.Fault) {
                            DownloadU1(hal.U2, s.U2f, 2);
                        }
                        break;
                    case "U3f":
                        if(mode == SessionImpedanceMode.Fault) {
                            DownloadU1(hal.U3, s.U3f, 2);
                        }
                        break;
                    case "I1f":
                        if(mode == SessionImpedanceMode.Fault) {
                            DownloadI1(hal.I1, s.I1f, 2);
                        }
                        break;
                    case "I2f":
                        if(mode == SessionImpedanceMode.Fault) {
                            DownloadI1(hal.I2, s.I2f, 2);
                        }
                        break;
                    case "I3f":
                        if(mode == SessionImpedanceMode.Fault) {
                            DownloadI1(hal.I3, s.I3f, 2);
                        }
                        break;
                }
            }
            if(string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "BinaryInputs") {
                // Expects at least four inputs. Only input 1 gets voltage levels, and an input
                // that is off gets Change.NONE so it cannot trip.
                List<BinaryInput> bs = s.BinaryInputs;
                hal.SetBiVoltageLevels(hal.BI1, bs[0].Hysteresis, bs[0].Threshold);
                hal.SetBiFilterTime(hal.BI1, bs[0].Time);
                hal.SetBiFilterTime(hal.BI2, bs[1].Time);
                hal.SetBiFilterTime(hal.BI3, bs[2].Time);
                hal.SetBiFilterTime(hal.BI4, bs[3].Time);
                hal.SetBiSense(hal.BI1, bs[0].Sense);
                hal.SetBiSense(hal.BI2, bs[1].Sense);
                hal.SetBiSense(hal.BI3, bs[2].Sense);
                hal.SetBiSense(hal.BI4, bs[3].Sense);
                hal.SetBiChange(hal.BI1, bs[0].On ? bs[0].Change : Change.NONE);
                hal.SetBiChange(hal.BI2, bs[1].On ? bs[1].Change : Change.NONE);
                hal.SetBiChange(hal.BI3, bs[2].On ? bs[2].Change : Change.NONE);
                hal.SetBiChange(hal.BI4, bs[3].On ? bs[3].Change : Change.NONE);
                hal.ReadBinaryInputStatus();
            }
        }

        /// <summary>
        /// U4 is left out; DownloadReference sets its frequency.
        /// </summary>
        private void DownloadFrequency(int wsNumber) {
            var s = Test.Settings;
            hal.DownloadFrequency(hal.U1, s.Frequency, wsNumber);
            hal.DownloadFrequency(hal.U2, s.Frequency, wsNumber);
            hal.DownloadFrequency(hal.U3, s.Frequency, wsNumber);
            hal.DownloadFrequency(hal.I1, s.Frequency, wsNumber);
            hal.DownloadFrequency(hal.I2, s.Frequency, wsNumber);
            hal.DownloadFrequency(hal.I3, s.Frequency, wsNumber);
        }

        private void DownloadPrefault(int wsNumber) {
            var s = Test.Settings;
            DownloadU1(hal.U1, s.U1h, wsNumber);
            DownloadU1(hal.U2, s.U2h, wsNumber);
            DownloadU1(hal.U3, s.U3h, wsNumber);
            DownloadI1(hal.I1, s.I1h, wsNumber);
            DownloadI1(hal.I2, s.I2h, wsNumber);
            DownloadI1(hal.I3, s.I3h, wsNumber);
        }

        private void DownloadZeroVoltage(int wsNumber) {
            DownloadU1(hal.U1, 0, wsNumber);
            DownloadU1(hal.U2, 0, wsNumber);
            DownloadU1(hal.U3, 0, wsNumber);
            DownloadI1(hal.I1, 0, wsNumber);
            DownloadI1(hal.I2, 0, wsNumber);
            DownloadI1(hal.I3, 0, wsNumber);
        }

        /// <summary>
        /// Keeps the pre-fault voltages while all currents are zero; StartProc uses it for
        /// worksheet 5.
        /// </summary>
        private void DownloadPrefaultVoltage(int wsNumber) {
            var s = Test.Settings;
            DownloadU1(hal.U1, s.U1h, wsNumber);
            DownloadU1(hal.U2, s.U2h, wsNumber);
            DownloadU1(hal.U3, s.U3h, wsNumber);
            DownloadI1(hal.I1, 0, wsNumber);
            DownloadI1(hal.I2, 0, wsNumber);
            DownloadI1(hal.I3, 0, wsNumber);
        }

        private void DownloadFault(int wsNumber) {
            var s = Test.Settings;
            DownloadU1(hal.U1, s.U1f, wsNumber);
            DownloadU1(hal.U2, s.U2f, wsNumber);
            DownloadU1(hal.U3, s.U3f, wsNumber);
            DownloadI1(hal.I1, s.I1f, wsNumber);
            DownloadI1(hal.I2, s.I2f, wsNumber);
            DownloadI1(hal.I3, s.I3f, wsNumber);
        }

        private void DownloadU1(object device, Complex z, int wsNumber) {
            // Converts the complex setting to magnitude and phase, with the phase in radians
            // between -π and π.
            hal.DownloadAmp1(device, z.Magnitude, wsNumber);
            hal.DownloadAngle(device, z.Phase, wsNumber);
        }

        private void DownloadI1(object device, Complex z, int wsNumber) {
            // Negating turns the phase by π: 2∠0 becomes 2∠π, while the magnitude stays the same.
            if(Test.Settings.Goofy) {
                z = -z;
            }
            hal.DownloadAmp1(device, z.Magnitude, wsNumber);
            hal.DownloadAngle(device, z.Phase, wsNumber);
        }

        private void DownloadReference(int wsNumber) {
            var s = Test.Settings;
            // U4 uses its own frequency, magnitude and phase settings rather than a complex value.
            hal.DownloadFrequency(hal.U4, s.UrefFrequency, wsNumber);
            hal.DownloadAmp1(hal.U4, s.UrefMagnitude, wsNumber);
            hal.DownloadAngle(hal.U4, s.UrefPhase, wsNumber);
        }
    }
}
