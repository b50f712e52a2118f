/*
 * Acts as the abstract base for test sessions. It moves binary-input setup between the stored
 * BI_SETUP values and a Recording's first state, and turns generator worksheets into report
 * generator entries. It routes incoming session messages by double dispatch to overridable
 * handlers, and turns CAN error and warning frames from the state machine into GUI indicator
 * updates, blink outputs and modal message dialogs. The error path and the end-of-test warning
 * path share the two warning dictionaries, the error-code list and the DisplayErrorWarningMsgs
 * flag: the error path sets the flag to false, and only the warning path's summary branch sets it
 * back to true. Subclasses must assign SM before the trip queries or StartErrorThread run, and
 * SessionClosed must be set before a close command arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using SuperSverker.hmi.tools;
using SuperSverker.logic.Report;
using P2pQueue;
using SuperSverker.Messages.ToGui;
using SuperSverker.Messages.ToSession;
using SuperSverker.Messages;
using Halloween;

namespace SuperSverker.logic.Sessions
{
    /// <summary> Base for handling sessions
    /// 
    /// A session is an instance of a property view window where communication with hardware can be made and
    /// a test can be run. 
    /// </summary>
    public abstract class BaseSession : ISession, IRecorder
    {
        /// <summary>
        /// Holds the handle returned by SShw.CaptureKnob while a message dialog is open, so the
        /// same value can be passed back to CaptureKnob once the dialog closes.
        /// </summary>
        private IntPtr old_knob_hwnd;
        protected bool hasResult = true;
        /// <summary>
        /// State machine shared with subclasses; GetTripTime, GetTripSourceString and
        /// StartErrorThread read it, so a subclass must assign it before calling them.
        /// </summary>
        protected TheStateMachine SM;

        /// <summary>
        /// Maps a generator node name to the warning causes it currently has. A frame with severity
        /// 0 removes its cause, and a node whose list becomes empty is dropped.
        /// </summary>
        private Dictionary<string, List<int>> ActiveWarningList;
        /// <summary>
        /// Maps a node name to every cause reported with nonzero severity since the last
        /// ClearWarnings. Clearing frames never shrink it, so it holds at least the nodes ever
        /// present in ActiveWarningList.
        /// </summary>
        private Dictionary<string, List<int>> HistoricalWarningList;
        /// <summary>
        /// Hex error codes taken from warning frames. They seed the list shown in the CAN error
        /// dialog and go into the end-of-test warning dialog, and are cleared after that dialog.
        /// </summary>
        private List<string> HistoricalErrorCodeList;

        private DevicConfiguration devConfig = new DevicConfiguration();
        /// <summary>
        /// StateMachineCanWarning drops every frame until this becomes true.
        /// </summary>
        protected Boolean sessionStarted = false;
        /// <summary>
        /// While a test runs, warnings with any severity are recorded. Outside a test, only
        /// clearing frames (severity 0) get through.
        /// </summary>
        protected bool testIsRunning = false;

        /// <summary> Triggered when a session is closed. </summary>
        public Action SessionClosed { get; set; }

        /// <summary>
        /// Gate shared by the error and warning paths. StateMachineCanError returns early while it
        /// is false and sets it false after queuing a dialog. The end-of-test branch of
        /// StateMachineCanWarning builds its summary only while it is true, and then sets it back
        /// to true.
        /// </summary>
        public bool DisplayErrorWarningMsgs = true;

        public abstract Action<MessageToGui> MessageToGuiAction { get; set; }

        public abstract event EventHandler SystemErrorEventHandler;

        public abstract event TripPanelUpdateEventHandler TripPanelUpdateHandler;

        public abstract string SESSION_NAME { get; set; }

        public abstract bool CloseTestSession();
        public abstract bool StartTestSession(string generatorviewer, string actionType);
        public abstract bool StopTestSession();
        public abstract void ReadGeneratorValues(string generatorView, object generatorValues);
        public abstract void LoadDefaultGeneratorSettings();

        /// <summary>
        /// Loads the device configuration first, because the CAN handlers read its supply flag,
        /// node lists and configuration flags.
        /// </summary>
        public BaseSession()
        {
            devConfig.Init();
            ActiveWarningList = new Dictionary<string, List<int>>();
            HistoricalWarningList = new Dictionary<string, List<int>>();
            HistoricalErrorCodeList = new List<string>();
        }

        /// <summary>
        /// Returns the T_TIME of the given state, or 0 when stateNr is 0 or not below the state
        /// count. Example: with 5 states, stateNr 5 returns 0.
        /// </summary>
        public float GetTripTime(uint stateNr)
        {
            float tripTime = 0;
            if ((stateNr > 0) && (SM.States.Length > stateNr)) {
                tripTime = SM.States[stateNr].T_TIME;
            }
            return tripTime;
        }

        /// <summary>
        /// Returns an empty string for state 0, for an out-of-range state, or when no masked
        /// trip-source bit is set.
        /// </summary>
        public string GetTripSourceString(uint stateNr)
        {
            string sourceString = "";

            if ((stateNr > 0) && (SM.States.Length > stateNr))
            {
                ushort trip_source = SM.States[stateNr].Property.trip_source;
                // Keeps only bits 1 to 4 (mask 0x1E). Example: a trip_source of 0x23 becomes 0x02,
                // and 0x01 becomes 0 and yields an empty string.
                trip_source = (ushort)(trip_source & 0x1E);
                if (trip_source != 0)
                    sourceString = MachineState.GetTripSourceString(trip_source);
            }

            return sourceString;
        }

        /// <summary>
        /// Fills Bi[0] to Bi[3] of tstRec.Settings.States[0] from the stored setup, so that state
        /// and its four Bi slots must already exist.
        /// </summary>
        protected void SaveBiSettings(String regKeyString, ref Recording tstRec)
        {
            BI_SETUP biSetup = new BI_SETUP();
            biSetup.Reg2val(regKeyString);

            // Binary input n uses bit n of each mask, not bit n-1. Example: BI 3 is tested with 1
            // << 3 = 0x08, and bit 0 is never read here.
            for (int i = 1; i <= 4; ++i)
            {
                BI biData = new BI { Nr = i };

                Boolean BiOn = (biSetup.TRIP_Mask_ & (1 << biData.Nr.GetValueOrDefault())) != 0;
                // Convert.ToInt32 turns the flag into 0 or 1, and that number is cast to the enum
                // value.
                biData.Status = (BI.STATUS)Convert.ToInt32(BiOn);

                // A BI that is off keeps only Nr and Status, and its other fields stay at their
                // defaults.
                if (biData.Status == BI.STATUS.On)
                {
                    bool tripOn   = (biSetup.TRIP_OnOff_Mask & (1 << biData.Nr.GetValueOrDefault())) != 0;

                    biData.Trip = (BI.TRIP)Convert.ToInt32(tripOn);
                    biData.Sense = BI.SENSE.Contact;
                    bool volageSense = (biSetup.VOLTAGE_Mask & (1 << biData.Nr.GetValueOrDefault())) != 0;
                    if (volageSense)
                        biData.Sense = BI.SENSE.Voltage;

                    switch (i)
                    {
                        case 1:
                            biData.Filter = biSetup.F_Time_BI1;
                            // Only BI 1 carries a threshold and hysteresis. Both are divided by
                            // 1000. Example: HT 12000 and LT 10000 give threshold 12 and
                            // hysteresis 2.
                            biData.Threshold = biSetup.HT_Voltage / 1000;
                            biData.Hysteresis = (biSetup.HT_Voltage - biSetup.LT_Voltage) / 1000;
                            break;
                        case 2:
                            biData.Filter = biSetup.F_Time_BI2;
                            break;
                        case 3:
                            biData.Filter = biSetup.F_Time_BI3;
                            break;
                        default:
                            biData.Filter = biSetup.F_Time_BI4;
                            break;
                    }

                    bool andOn      = (biSetup.AND_Mask & (1 << biData.Nr.GetValueOrDefault())) != 0;
                    biData.And = (BI.AND)Convert.ToInt32(andOn);

                    bool togLe      = (biSetup.CHG_Mask & (1 << biData.Nr.GetValueOrDefault())) != 0;
                    bool closeLe    = (biSetup.NC_Mask & (1 << biData.Nr.GetValueOrDefault())) != 0;
                    bool openLe     = (biSetup.NO_Mask & (1 << biData.Nr.GetValueOrDefault())) != 0;

                    // When several direction masks share the bit, CHG wins over NC and NC wins
                    // over NO. With none set, the direction is Undefined.
                    if (togLe)
                        biData.Direction = BI.DIRECTION.CloseOrOpen;
                    else if (closeLe)
                        biData.Direction = BI.DIRECTION.Close;
                    else if (openLe)
                        biData.Direction = BI.DIRECTION.Open;
                    else
                        biData.Direction = BI.DIRECTION.Undefined;
                }

                // Off inputs are also written, so all four slots are replaced on every call.
                tstRec.Settings.States[0].Bi[i - 1] = biData;
            }
        }

        /// <summary>
        /// Reverses SaveBiSettings. It reads the current setup, changes only the bits and times for
        /// the BIs found in state 0 of the recording, and writes the result back.
        /// </summary>
        protected void LoadBiSettings(String regKey, Recording rptTest, Boolean NewRecordingFormat)
        {
            Int32 statesCount = rptTest.Settings.States.Count;
            Int32 currState = 0;

            BI_SETUP biSetup = new BI_SETUP();
            biSetup.Reg2val(regKey);

            // With no states the setup is saved unchanged.
            if (rptTest.Settings.States.Count > 0)
            {
                BI_Settings rptBiState = rptTest.Settings.States[currState].Bi;
                for (Int32 state = 0; state < rptBiState.Count; state++)
                {
                    // Index 0 maps to BI 1, so bit positions match SaveBiSettings (sublist n uses
                    // 1 << n).
                    Int32 sublist = state + 1;
                    // In the old format, turning a BI off also clears its trip bit. In the new
                    // format only the enable bit is cleared, so the stored trip setting survives.
                    if (rptBiState[state].Status == BI.STATUS.Off)
                    {
                        if (!NewRecordingFormat)
                        {
                            biSetup.TRIP_Mask_ = (Byte)(biSetup.TRIP_Mask_ & (~(1 << sublist)));
                            biSetup.TRIP_OnOff_Mask = (Byte)(biSetup.TRIP_OnOff_Mask & (~(1 << sublist)));
                        }
                        else
                            biSetup.TRIP_Mask_ = (Byte)(biSetup.TRIP_Mask_ & (~(1 << sublist)));
                    }
                    else
                    {
                        // The old format has no per-BI trip flag, so an enabled input always gets
                        // its trip bit set. The new format copies the recording's Trip value.
                        if (!NewRecordingFormat)
                        {
                            biSetup.TRIP_Mask_ = (Byte)(biSetup.TRIP_Mask_ | (1 << sublist));
                            biSetup.TRIP_OnOff_Mask = (Byte)(biSetup.TRIP_OnOff_Mask | (1 << sublist));
                        }
                        else
                        {
                            biSetup.TRIP_Mask_ = (Byte)(biSetup.TRIP_Mask_ | (1 << sublist));
                            if (rptBiState[state].Trip == BI.TRIP.Yes)
                                biSetup.TRIP_OnOff_Mask = (Byte)(biSetup.TRIP_OnOff_Mask | (1 << sublist));
                            else
                                biSetup.TRIP_OnOff_Mask = (Byte)(biSetup.TRIP_OnOff_Mask & (~(1 << sublist)));
                        }

                        if (rptBiState[state].And == BI.AND.Yes)
                            biSetup.AND_Mask = (Byte)(biSetup.AND_Mask | (1 << sublist));
                        else
                            biSetup.AND_Mask = (Byte)(biSetup.AND_Mask & (~(1 << sublist)));

                        if (rptBiState[state].Sense == BI.SENSE.Voltage)
                            biSetup.VOLTAGE_Mask = (Byte)(biSetup.VOLTAGE_Mask | (1 << sublist));
                        else
                            biSetup.VOLTAGE_Mask = (Byte)(biSetup.VOLTAGE_Mask & (~(1 << sublist)));

                        // Exactly one of CHG, NC and NO is left set. Any direction other than
                        // CloseOrOpen or Close, including Undefined, falls through to NO.
                        if (rptBiState[state].Direction == BI.DIRECTION.CloseOrOpen)
                        {
                            biSetup.CHG_Mask = (Byte)(biSetup.CHG_Mask | (1 << sublist));
                            biSetup.NC_Mask = (Byte)(biSetup.NC_Mask & (~(1 << sublist)));
                            biSetup.NO_Mask = (Byte)(biSetup.NO_Mask & (~(1 << sublist)));
                        }
                        else if (rptBiState[state].Direction == BI.DIRECTION.Close)
                        {
                            biSetup.NC_Mask = (Byte)(biSetup.NC_Mask | (1 << sublist));
                            biSetup.CHG_Mask = (Byte)(biSetup.CHG_Mask & (~(1 << sublist)));
                            biSetup.NO_Mask = (Byte)(biSetup.NO_Mask & (~(1 << sublist)));
                        }
                        else
                        {
                            biSetup.NO_Mask = (Byte)(biSetup.NO_Mask | (1 << sublist));
                            biSetup.CHG_Mask = (Byte)(biSetup.CHG_Mask & (~(1 << sublist)));
                            biSetup.NC_Mask = (Byte)(biSetup.NC_Mask & (~(1 << sublist)));
                        }

                        // Index 0 sets BI 1's filter and voltages, and any index past the third
                        // writes BI 4's filter time.
                        if (sublist == 1)
                        {
                            biSetup.F_Time_BI1 = Convert.ToInt32(rptBiState[state].Filter);

                            Int32 threshold = Convert.ToInt32(rptBiState[state].Threshold);
                            Int32 lowThreshold = Convert.ToInt32(rptBiState[state].Threshold - rptBiState[state].Hysteresis);
                            // Keeps a gap of at least 2 between high and low threshold. Example:
                            // threshold 10 and hysteresis 1 give low 9, the gap 1 is widened so
                            // low becomes 8, and 10000 and 8000 are stored.
                            if (threshold - lowThreshold < 2)
                                lowThreshold = threshold - 2;
                            biSetup.HT_Voltage = threshold * 1000;
                            biSetup.LT_Voltage = lowThreshold * 1000;
                        }
                        else if (sublist == 2)
                            biSetup.F_Time_BI2 = Convert.ToInt32(rptBiState[state].Filter);
                        else if (sublist == 3)
                            biSetup.F_Time_BI3 = Convert.ToInt32(rptBiState[state].Filter);
                        else
                            biSetup.F_Time_BI4 = Convert.ToInt32(rptBiState[state].Filter);
                    }
                }
            }
            biSetup.Save2Reg(regKey);
        }

        /// <summary>
        /// Builds a report entry from one worksheet of the generator. It returns null when the
        /// worksheet is absent or when the generator is hidden by grouping.
        /// </summary>
        public RptGenerator AddSettings(GeneratorBase gen, uint workSheetNo, bool isVoltageGen, MachineConfig config)
        {
            RptGenerator rptGen = null;
            WorkSheet WsRef = null;

            rptGen = null;

            bool hasWs = false;
            // An exception from the lookup is treated the same as a missing worksheet, and the
            // method then returns null.
            try
            {
                hasWs = gen.wsList.TryGetValue(workSheetNo, out WsRef);
            }
            catch
            {
                hasWs = false;
            }

            if (hasWs)
            {
                string name = gen.NAME;
                rptGen = new RptGenerator();
                rptGen.Name = name;

                // When the voltage or current generators are grouped (parallel or serial), only U1
                // or I3 is reported, under the name "U" or "I"; every other generator of that kind
                // returns null.
                if (isVoltageGen && config.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Individual && config.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Undefined)
                {
                    if (name.Equals("U1"))
                        rptGen.Name = name.Substring(0, 1);
                    else
                        return null;
                }

                if ((isVoltageGen == false) && (config.CurrentGenConfig != MachineConfig.GENERATOR_CONFIG.Individual && config.CurrentGenConfig != MachineConfig.GENERATOR_CONFIG.Undefined))
                {
                    if (name.Equals("I3"))
                        rptGen.Name = gen.NAME.Substring(0, 1);
                    else
                        return null;
                }

                // A frequency of 0 marks a DC output, so the DC level and ramp are reported.
                // Otherwise the first amplitude and its ramp are reported.
                if (WsRef.WsData.frequency == 0)
                {
                    if (isVoltageGen)
                    {
                        rptGen.Amplitude = Utilities.Round_Voltage(WsRef.WsData.dc);
                        if (WsRef.WsData.dc_ramp != 0)
                            rptGen.AmpRamp = Utilities.Round_Voltage(WsRef.WsData.dc_ramp);
                    }
                    else
                    {
                        rptGen.Amplitude = Utilities.Round_Current(WsRef.WsData.dc);
                        if (WsRef.WsData.dc_ramp != 0)
                            rptGen.AmpRamp = Utilities.Round_Current(WsRef.WsData.dc_ramp);
                    }
                }
                else
                {
                    if (isVoltageGen)
                    {
                        rptGen.Amplitude = Utilities.Round_Voltage(WsRef.WsData.amp1);
                        if (WsRef.WsData.amp1_ramp != 0)
                            rptGen.AmpRamp = Utilities.Round_Voltage(WsRef.WsData.amp1_ramp);
                    }
                    else
                    {
                        rptGen.Amplitude = Utilities.Round_Current(WsRef.WsData.amp1);
                        if (WsRef.WsData.amp1_ramp != 0)
                            rptGen.AmpRamp = Utilities.Round_Current(WsRef.WsData.amp1_ramp);
                    }
                }

                // Frequency and phase are always set, so a DC generator reports frequency 0. Each
                // ramp field is set only when its ramp is nonzero.
                rptGen.Frequency = Utilities.Round_Freq(WsRef.WsData.frequency);
                if (WsRef.WsData.frequency_ramp != 0)
                    rptGen.FreqRamp = Utilities.Round_Freq(WsRef.WsData.frequency_ramp);

                rptGen.Phase = Utilities.Round_Phase(WsRef.WsData.angle);
                if (WsRef.WsData.angle_ramp != 0)
                    rptGen.PhaseRamp = Utilities.Round_Phase(WsRef.WsData.angle_ramp);

                // In expert mode three components are added. The first is fixed as order 1, and
                // the others come from the frequency multipliers divided by 1000, so a stored 3000
                // gives order 3.
                if (config.ExpertMode == MachineConfig.EXPERTMODE.ON)
                {
                    Component tC = new Component();
                    tC.Nr = 1;
                    tC.Percentage = WsRef.WsData.harmonicsBaseProcentage;
                    rptGen.Components.Add(tC);

                    tC = new Component();
                    tC.Nr = WsRef.WsData.freq_multiply2 / 1000;
                    tC.Percentage = WsRef.WsData.harmonicsThirdProcentage;
                    rptGen.Components.Add(tC);

                    tC = new Component();
                    tC.Nr = WsRef.WsData.freq_multiply3 / 1000;
                    tC.Percentage = WsRef.WsData.harmonicsFifthProcentage;
                    rptGen.Components.Add(tC);
                }
            }

            return rptGen;
        }

        /// <summary>
        /// Reports the end values of ramped quantities. Worksheet 2 decides DC or AC and which
        /// quantities ramp, and worksheet 3 supplies the values.
        /// </summary>
        public RptGenerator AddLimitSettings(GeneratorBase gen, bool isVoltageGen, MachineConfig config)
        {
            RptGenerator rptGen = null;
            // Both worksheets must exist. A missing one, or an exception during either lookup,
            // makes the method return null.
            uint limitWsNumber = 3;
            uint normalWsNumber = 2;
            WorkSheet limitWsRef = null;

            rptGen = null;

            bool hasWs;

            try
            {
                hasWs = gen.wsList.TryGetValue(limitWsNumber, out limitWsRef);
            }
            catch
            {
                return null;
            }

            if (!hasWs)
                return null;

            WorkSheet normalWsRef;
            try
            {
                hasWs = gen.wsList.TryGetValue(normalWsNumber, out normalWsRef);
            }
            catch
            {
                return null;
            }

            if (!hasWs)
                return null;

            // The DC/AC decision comes from the normal worksheet, not from the limit worksheet.
            Boolean isDCGen = normalWsRef.WsData.frequency == 0;

            rptGen = new RptGenerator();
            rptGen.Name = gen.NAME;
            if (isVoltageGen && (config.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Individual && config.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Undefined))
            {
                if (gen.NAME.Equals("U1"))
                    rptGen.Name = gen.NAME.Substring(0, 1);
                else
                    return null;
            }

            if ((isVoltageGen == false) && (config.CurrentGenConfig != MachineConfig.GENERATOR_CONFIG.Individual && config.CurrentGenConfig != MachineConfig.GENERATOR_CONFIG.Undefined))
            {
                if (gen.NAME.Equals("I3"))
                    rptGen.Name = gen.NAME.Substring(0, 1);
                else
                    return null;
            }

            // Amplitude is filled only if the matching ramp in worksheet 2 is nonzero. Example: an
            // AC generator whose only nonzero ramp is frequency_ramp reports just the worksheet 3
            // frequency.
            if (isDCGen)
            {
                if (normalWsRef.WsData.dc_ramp != 0)
                {
                    if (isVoltageGen)
                        rptGen.Amplitude = Utilities.Round_Voltage(limitWsRef.WsData.dc);
                    else
                        rptGen.Amplitude = Utilities.Round_Current(limitWsRef.WsData.dc);
                }
            }
            else
            {
                if (normalWsRef.WsData.amp1_ramp != 0)
                {
                    if (isVoltageGen)
                        rptGen.Amplitude = Utilities.Round_Voltage(limitWsRef.WsData.amp1);
                    else
                        rptGen.Amplitude = Utilities.Round_Current(limitWsRef.WsData.amp1);
                }
            }

            if (normalWsRef.WsData.frequency_ramp != 0)
                rptGen.Frequency = Utilities.Round_Freq(limitWsRef.WsData.frequency);

            if (normalWsRef.WsData.angle_ramp != 0)
                rptGen.Phase = Utilities.Round_Phase(limitWsRef.WsData.angle);

            // When nothing ramps, the entry is dropped and null is returned.
            if (rptGen.Amplitude == null && rptGen.Frequency == null && rptGen.Phase == null)
                return null;

            return rptGen;
        }

        /// <summary>
        /// Starts the error thread on the state machine before activating worksheet 0 through the
        /// CAN manager.
        /// </summary>
        public void StartErrorThread()
        {
            SM.StartErrorThread();
            CanOpenManager.Instance.ActivateWorksheet(0, 0); 
        }

        /// <summary>
        /// Double dispatch: the message's Accept calls back the SessionMessage overload for its own
        /// type. The base overloads do nothing, and subclasses override the ones they handle.
        /// </summary>
        public void ProcessMessageToSession(MessageToSession message)
        {
            message.Accept(this);
        }
        public virtual void SessionMessage(ObjectMessage message)
        { }

        public virtual void SessionMessage(MeasureMessage message)
        { }

        public virtual void SessionMessage(SetStateMessage message)
        { }

        public virtual void SessionMessage(SetActiveStateFromArmedStateMessage message)
        { }

        public virtual void SessionMessage(SetArmedStateFromActiveStateMessage message)
        { }

        /// <summary>
        /// Closes the test session and then invokes SessionClosed, which must have been assigned or
        /// the invocation throws.
        /// </summary>
        public virtual void SessionMessage(CloseSessionCommand message)
        {
            CloseTestSession();
            SessionClosed();
        }

        public virtual void SessionMessage(CalcRampTime message)
        { }

        public virtual void SessionMessage(MainOffTimeStopGeneratorStartTime message)
        { }

        public virtual void SessionMessage(GeneratorTableUpdateMessage message)
        { }

        public virtual void SessionMessage(StopMessage message)
        { }

        public virtual void StateMachineIdle(int state_nr)
        { }

        public virtual void EnableBIEventLogging(Boolean enabled)
        { }

        /// <summary>
        /// Adds an error code at most once and returns the same list it was given, after changing
        /// it in place.
        /// </summary>
        public static List<String> AddErrorTo_ErrorCodeList(PdoQmsg CanErr, List<String> errorCodeList)
        {
            // The low 4 bits of the CAN ID give the node. Only nodes 1 to 7 and 9 that have a name
            // in the system dictionary are accepted.
            Int32 nodeNo = CanErr.GetCanId() & 0x0F;
            if (nodeNo > 9 || nodeNo == 8 || nodeNo < 1)
                return errorCodeList;

            UInt32 timeOfAccess = 0;
            String nodeName = null;
            nodeName = SverkerDLL.CANOpen.SystemDictionary.Instance.GetNodeName((UInt32)nodeNo, out timeOfAccess);
            if (nodeName == null)
                return errorCodeList;

            // Byte 1 of MDL is the worksheet number, byte 2 the cause and byte 3 the severity.
            // Example: MDL 0x02050300 gives worksheet 3, cause 5 and severity 2.
            Int32 wsNo = (Int32)(CanErr.MDL >> 8 & 0xFF);
            Int32 cause = (Int32)(CanErr.MDL >> 16 & 0xFF);
            Int32 severity = (Int32)(CanErr.MDL >> 24 & 0xFF);

            // Frames for worksheet 4 are skipped.
            if (wsNo == 4)
                return errorCodeList;

            // Only severity 2 with a nonzero cause adds a code. The code is MDH in uppercase hex,
            // so 0x1A3 becomes "1A3".
            if (severity == 2 && cause != 0)
            {
                String errorCode = CanErr.MDH.ToString("X");
                if (!errorCodeList.Contains(errorCode))
                {
                    errorCodeList.Add(errorCode);
                }
            }

            return errorCodeList;
        }

        /// <summary>
        /// Uses the same node and worksheet filters as AddErrorTo_ErrorCodeList. It records the
        /// byte-1 value under the node name, once per value, and returns the same dictionary after
        /// changing it.
        /// </summary>
        public static Dictionary<String, List<Int32>> AddErrorTo_NodeErrorList(PdoQmsg CanErr, Dictionary<String, List<Int32>> nodeErrorList)
        {
            Int32 nodeNo = CanErr.GetCanId() & 0x0F;
            if (nodeNo > 9 || nodeNo == 8 || nodeNo < 1)
                return nodeErrorList;

            UInt32 timeOfAccess = 0;
            String nodeName = null;
            nodeName = SverkerDLL.CANOpen.SystemDictionary.Instance.GetNodeName((UInt32)nodeNo, out timeOfAccess);
            if (nodeName == null)
                return nodeErrorList;
            
            Int32 wsNo = (Int32)(CanErr.MDL >> 8 & 0xFF);
            Int32 cause = (Int32)(CanErr.MDL >> 16 & 0xFF);
            Int32 severity = (Int32)(CanErr.MDL >> 24 & 0xFF);

            if (wsNo == 4)
                return nodeErrorList;

            List<Int32> listOfCauses;
            // An existing entry is removed and re-added with the same list instance, now holding
            // the new value.
            if (nodeErrorList.TryGetValue(nodeName, out listOfCauses))
            {
                if (!listOfCauses.Contains(wsNo))
                {
                    nodeErrorList.Remove(nodeName);
                    listOfCauses.Add(wsNo);
                    nodeErrorList.Add(nodeName, listOfCauses);
                }
            }
            else
            {
                listOfCauses = new List<Int32>();
                listOfCauses.Add(wsNo);
                nodeErrorList.Add(nodeName, listOfCauses);
            }

            return nodeErrorList;
        }

        /// <summary>
        /// Handles a CAN error frame. Further frames waiting on queue h_q are drained, and one
        /// error dialog is queued; later errors are then ignored until the warning path sets
        /// DisplayErrorWarningMsgs back to true.
        /// </summary>
        virtual public void StateMachineCanError(PdoQmsg CanErr, UInt32 h_q, Boolean clearTripPanel)
        {
            Int32 node = (CanErr.GetCanId() & 0x0F);
            Int32 cause = (Int32)(CanErr.MDL);
            Boolean IsSupply = devConfig.VG4_IsSupply;

            // On a device configured with a supply output, an error from node 7 takes the supply
            // dialog path. That path ignores DisplayErrorWarningMsgs.
            if (IsSupply && node == 7)
            {
                DisplaySupplyError(CanErr);
                return;
            }

            if (DisplayErrorWarningMsgs == false)
                return;

            Dictionary<String, List<Int32>> tmpErrorList = new Dictionary<String, List<Int32>>();
            // Starts from a copy of the codes already collected from warning frames, so the dialog
            // shows those codes together with the new ones.
            List<String> errorCodeList = ((IEnumerable<String>)HistoricalErrorCodeList).ToList<String>();

            tmpErrorList = AddErrorTo_NodeErrorList(CanErr, tmpErrorList);
            errorCodeList = AddErrorTo_ErrorCodeList(CanErr, errorCodeList);

            // Every frame still waiting on the queue (200 is the read timeout passed to ReadPdoQ)
            // adds only its error code. The node list comes from the first frame alone.
            while (P2PQ.ReadPdoQ(h_q, CanErr, 200))
            {
                errorCodeList = AddErrorTo_ErrorCodeList(CanErr, errorCodeList);
            }

            if (tmpErrorList == null && tmpErrorList.Count <= 0)
                return;

            Error_Warning_Msg eWMsg = new Error_Warning_Msg();

            // Message kind 4 is used here, while the end-of-test warning summary uses 3. Nothing
            // is shown when no message text results.
            List<String> error = eWMsg.GetWarningMsg(4, tmpErrorList,
                    devConfig.IS_NORMAL_CONFIG_CG, devConfig.IS_NORMAL_CONFIG_VG);


            if (error == null || error.Count() == 0)
                return ;

            // Set before the dialog is queued so that further error frames return early.
            DisplayErrorWarningMsgs = false;

            // Resets the GUI indicators and blink outputs of every warned node before the error
            // dialog appears.
            ClearWarnings();

            // When asked, the trip panel is reset to dashes with a stopped timer at 0.
            if (clearTripPanel == true)
            {
                TripPanelUpdateEventArgs eventArgs = new TripPanelUpdateEventArgs();
                eventArgs.trip_panel_text = "------";
                eventArgs.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
                eventArgs.timer_value = 0X00;
                MessageToGuiAction((MessageToGui)new TripPanelUpdate(eventArgs));
            }

            ErrorDisplayParameters thisCherrorDisplayParameters = new ErrorDisplayParameters(error, errorCodeList);
            WaitCallback item = new WaitCallback(this.DisplayError);
            // The dialog runs on a thread-pool thread, so this handler does not wait for the user
            // to close it.
            ThreadPool.QueueUserWorkItem(item, thisCherrorDisplayParameters);

            // Blocks the calling thread for 2 seconds after queuing the dialog.
            Thread.Sleep(2000);
        }

        /// <summary>
        /// Runs on the thread pool. It reads the system settings again each time and shows the
        /// modal error dialog only when HideWarningMsgs is 0.
        /// </summary>
        private void DisplayError(Object param)
        {
            SYSTEM_SETTINGS tmpSysSet = new SYSTEM_SETTINGS();
            tmpSysSet.Reg2val("SOFTWARE\\Sverker900");
            
            if (tmpSysSet.HideWarningMsgs == 0)
            {
                List<String> error = ((ErrorDisplayParameters)param).errorMsgList;
                List<String> errorCodeList = ((ErrorDisplayParameters)param).errorCodeList;

                using (GeneratorErrorWarningDisplay eWdlg = new GeneratorErrorWarningDisplay(4, error, errorCodeList))
                {
                    eWdlg.ShowDialog();
                }
            }
        }


        /// <summary>
        /// Shows the supply-output error dialog on the calling thread and blocks until it is
        /// closed. It returns early when HideWarningMsgs is 1 or no message text results.
        /// </summary>
        private void DisplaySupplyError(PdoQmsg CanErr)
        {
            SYSTEM_SETTINGS tmpSysSet = new SYSTEM_SETTINGS();
            tmpSysSet.Reg2val("SOFTWARE\\Sverker900");

            Dictionary<String, List<Int32>> tmpErrorList = new Dictionary<String, List<Int32>>();
            List<String> errorCodeList = new List<string>();

            tmpErrorList = AddErrorTo_NodeErrorList(CanErr, tmpErrorList);
            errorCodeList = AddErrorTo_ErrorCodeList(CanErr, errorCodeList);

            if (tmpErrorList == null && tmpErrorList.Count <= 0)
                return;

            if (tmpSysSet.HideWarningMsgs == 1)
                return;

            Error_Warning_Msg eWMsg = new Error_Warning_Msg();

            List<String> error = eWMsg.GetWarningMsg(4, tmpErrorList,
                    devConfig.IS_NORMAL_CONFIG_CG, devConfig.IS_NORMAL_CONFIG_VG);

            if (error == null || error.Count() == 0)
                return;

            // The GUI is told that "U4" is in error before the dialog opens.
            CanErrorEventArgs eventArgs = new CanErrorEventArgs(CanErrorEventArgs.ERROR_TYPE.ERROR, "U4");
            MessageToGuiAction((MessageToGui)new CanErrors(eventArgs));

            using (GeneratorErrorWarningDisplay eWdlg = new GeneratorErrorWarningDisplay(4, error, errorCodeList))
            {
                // The dialog's text panel is passed to CaptureKnob while the dialog is open, and
                // the previous handle is handed back after it closes.
                old_knob_hwnd = SShw.CaptureKnob(eWdlg.panelText.Handle);
                eWdlg.ShowDialog();
                SShw.CaptureKnob(old_knob_hwnd);
            }
        }

        /// <summary>
        /// A nonzero cmd is a live warning frame that updates the lists, indicators and blink
        /// outputs. A cmd of 0 ends the test: it shows the collected warnings, clears all state and
        /// sets DisplayErrorWarningMsgs back to true.
        /// </summary>
        virtual public void StateMachineCanWarning(PdoQmsg CanWarning, UInt32 h_q)
        {
            if (!sessionStarted)
                return;

            if (CanWarning.cmd != 0)
            {
                // Uses the same node filter as the error helpers, but a warning frame puts cause
                // in byte 1, severity in byte 2 and the blinker cause in byte 3.
                Int32 node = ((Int32)CanWarning.GetCanId() & 0x0F);
                if (node > 9 || node == 8 || node < 1)
                    return;

                UInt32 timeOfAccess = 0;
                string nodeName = null;
                nodeName = SverkerDLL.CANOpen.SystemDictionary.Instance.GetNodeName((UInt32)node, out timeOfAccess);
                if (nodeName == null)
                    return;

                int cause = (int)(CanWarning.MDL >> 8 & 0xFF);
                int severity = (int)(CanWarning.MDL >> 16 & 0xFF);
                Int32 blinkerCause = (Int16)(CanWarning.MDL >> 24) & 0xFF;
                // MDH is taken as an error code only when the blinker cause is 2.
                Int32 errorCode = (blinkerCause == 2) ? (int)CanWarning.MDH : 0;

                // Codes are recorded once each, in hex, for frames with nonzero severity, and the
                // values 0 and -1 are skipped.
                if ( (severity != 0) && (errorCode != 0) && (errorCode != -1))
                {
                    String hexErrorCode = errorCode.ToString("X");

                    if (!HistoricalErrorCodeList.Contains(hexErrorCode))
                    {
                        HistoricalErrorCodeList.Add(hexErrorCode);
                    }
                }

                // Cause 4 is recorded only as an error code and never reaches the warning lists.
                if (cause == 4)
                    return;

                Boolean testIsRunning = this.testIsRunning;

                List<GeneratorBase> tmpG = DeviceDatabase.Instance.GetActiveGenerators();
                // Warnings for generators that are not active are ignored.
                Boolean nodeIsActive = tmpG.Where(g => g.ACTIVE == true && g.NAME == nodeName).Any();

                // During a test, warnings with any severity are applied. Outside a test, only
                // clearing frames (severity 0) are applied.
                if ((testIsRunning == true) || (severity == 0))
                {
                    if (nodeIsActive == true)
                    {
                        // The active list applies clears (resetWarning true). The historical list
                        // ignores them, so it keeps every cause seen for the summary dialog.
                        ActiveWarningList = AddWarningToList(ActiveWarningList, nodeName, cause, severity, true);
                        HistoricalWarningList = AddWarningToList(HistoricalWarningList, nodeName, cause, severity, false);

                        CanErrorEventArgs eventArgs = new CanErrorEventArgs(Get_Error_Warning_TypeToSet(ActiveWarningList, nodeName), nodeName);
                        MessageToGuiAction((MessageToGui)new CanErrors(eventArgs));

                        // Cause 13 drives the node's blink outputs: on for nonzero severity, off
                        // for severity 0.
                        if (cause == 13)
                        {
                            Boolean onOff = (severity == 0) ? false : true;

                            List<Int32> nodeList = devConfig.GetNodeList_Int(node);
                            foreach (Int32 outPut in nodeList)
                            {
                                AccessWrapperGpio.Instance.SetBlinkOnOff(outPut, onOff);
                            }
                        }
                    }
                }
            }
            else
            {
                // The summary must be built before ClearWarnings, because ClearWarnings empties
                // HistoricalWarningList. When DisplayErrorWarningMsgs is false, no summary is
                // built.
                List<String> warningMsg = null;
                if (DisplayErrorWarningMsgs)
                {
                    Error_Warning_Msg eWMsg = new Error_Warning_Msg();
                    warningMsg = eWMsg.GetWarningMsg(3, HistoricalWarningList,
                        devConfig.IS_NORMAL_CONFIG_CG, devConfig.IS_NORMAL_CONFIG_VG);
                }

                ClearWarnings();

                SYSTEM_SETTINGS tmpSysSet = new SYSTEM_SETTINGS();
                tmpSysSet.Reg2val("SOFTWARE\\Sverker900");

                if (warningMsg != null)
                {
                    // Drops any message whose text contains the name of no active generator. The
                    // match is by substring.
                    List<String> toRemove = new List<string>();
                    foreach (String localMsg in warningMsg)
                    {
                        Boolean activeNode = false;
                        List<GeneratorBase> tmpG = DeviceDatabase.Instance.GetActiveGenerators();
                        foreach (GeneratorBase g in tmpG)
                        {
                            if (localMsg.Contains(g.NAME) && g.ACTIVE == true)
                                activeNode = true;
                        }
                        if (!activeNode)
                            toRemove.Add(localMsg);
                    }
                    foreach (String removeMsg in toRemove)
                    {
                        warningMsg.Remove(removeMsg);
                    }
                    warningMsg.TrimExcess();
                }

                // The dialog lists the historical error codes along with the warnings and is shown
                // only when HideWarningMsgs is 0.
                if (warningMsg != null && warningMsg.Count() > 0 && tmpSysSet.HideWarningMsgs == 0)
                {
                    using (GeneratorErrorWarningDisplay eWdlg = new GeneratorErrorWarningDisplay(3, warningMsg, HistoricalErrorCodeList))
                    {
                        old_knob_hwnd = SShw.CaptureKnob(eWdlg.panelText.Handle);
                        eWdlg.ShowDialog();
                        SShw.CaptureKnob(old_knob_hwnd);
                    }
                }

                // Clearing the codes and setting the flag back to true here lets the next test
                // start with fresh error and warning state.
                HistoricalErrorCodeList.Clear();
                DisplayErrorWarningMsgs = true;
            }
        }

        /// <summary>
        /// Sends NONE to the GUI and turns off blinking for every node in the historical list, then
        /// empties both dictionaries.
        /// </summary>
        private void ClearWarnings()
        {
            // The historical list is walked because every node added to the active list since the
            // last clear was also added to it.
            foreach (var activeWarning in HistoricalWarningList)
            {
                String nodeName = activeWarning.Key;

                List<String> nodeList = devConfig.GetNodeList_String(nodeName);

                CanErrorEventArgs eventArgs = new CanErrorEventArgs(CanErrorEventArgs.ERROR_TYPE.NONE, nodeName);
                MessageToGuiAction((MessageToGui)new CanErrors(eventArgs));

                foreach (String outPut in nodeList)
                {
                    AccessWrapperGpio.Instance.SetBlinkOnOff(outPut, false);
                }
            }
            // Both dictionaries are emptied in place, so every reference to them sees empty lists.
            ActiveWarningList.Clear();
            HistoricalWarningList.Clear();
        }

        /// <summary>
        /// Returns the dictionary with the node's cause list updated and keys ordered by
        /// String.Compare. Callers must use the returned dictionary, because it is usually a new
        /// instance.
        /// </summary>
        private Dictionary<String, List<Int32>> AddWarningToList(Dictionary<String, List<Int32>> warningList,
            String node, Int32 Cause, Int32 Severity, Boolean resetWarning)
        {
            // With resetWarning false, a clearing frame changes nothing.
            if (resetWarning == false && Severity == 0)
                return warningList;
            
            // An existing entry is taken out first and put back further down only if causes
            // remain. A list that becomes empty therefore drops the node.
            List<Int32> causeList;
            // if already exists
            if (warningList.TryGetValue(node, out causeList))
            {
                // Remove
                warningList.Remove(node);
                // Update value
                if (causeList.Contains(Cause))
                {
                    // Severity 0 removes the cause, and a nonzero severity adds it when it is
                    // absent. The list instance is changed in place.
                    if (Severity == 0)
                        causeList.Remove(Cause);
                }
                else
                {
                    // Add 
                    if(Severity != 0)
                        causeList.Add(Cause);
                }
            }
            // If it don't exist 
            else
            {
                // Add new entry if not cause zero
                if(Severity != 0)
                {
                    causeList = new List<int>();
                    causeList.Add(Cause);
                }
            }

            // Destination dictionary
            Dictionary<String, List<Int32>> tmpDict = new Dictionary<String, List<Int32>>();

            // Returned without the node when no causes remain. This also covers a new node that
            // arrives with severity 0.
            if (causeList == null || causeList.Count <= 0)
                return warningList;

            // An empty dictionary just receives the entry and is returned as is.
            if (warningList.Count() == 0)
            {
                warningList.Add(node, causeList);
                return warningList;
            }
            Boolean alreadyInList = false;
            // Copies the entries into a new dictionary and inserts the node before the first key
            // that compares greater. Example: keys "I1" and "U1" with node "I3" give I1, I3, U1.
            foreach (var kvp in warningList)
            {
                // If the key is before insert alphabetically
                if (alreadyInList == false && String.Compare(node, kvp.Key) < 0)
                {
                    tmpDict.Add(node, causeList);
                    alreadyInList = true;
                }
                tmpDict.Add(kvp.Key, kvp.Value);
            }
            // A node that sorts after every key is appended at the end.
            if (alreadyInList == false)
                tmpDict.Add(node, causeList);
            
            return tmpDict;
        }

        /// <summary>
        /// Picks the indicator type for a node: NONE with no causes, WARNING_DISTORTION when cause
        /// 13 is the only cause, and WARNING_ERROR for any other cause. Example: causes [13, 5]
        /// first give distortion, then 5 gives error and the loop stops.
        /// </summary>
        private CanErrorEventArgs.ERROR_TYPE Get_Error_Warning_TypeToSet(Dictionary<String, List<Int32>> activeWarningList, String node)
        {
            CanErrorEventArgs.ERROR_TYPE tmpType = CanErrorEventArgs.ERROR_TYPE.NONE;
            if (activeWarningList.Count() > 0)
            {
                List<Int32> causeList = new List<int>();
                if (activeWarningList.TryGetValue(node, out causeList))
                {
                    foreach (Int32 cause in causeList)
                    {
                        if (cause == 13)
                        {
                            tmpType = CanErrorEventArgs.ERROR_TYPE.WARNING_DISTORTION;
                        }
                        else
                        {
                            tmpType = CanErrorEventArgs.ERROR_TYPE.WARNING_ERROR;
                            break; // We cant do nothink more
                        }
                    }
                }
                // For a generator in a non-synchronous, non-asynchronous mode, the result is
                // replaced by the worst type over all such generators of the same device type, so
                // they share one indicator state.
                Int32 deviceType;
                if(IsSerPar(node, out deviceType) == true)
                {
                    tmpType = GetHighestErrorTypeToSend(node, activeWarningList, deviceType);
                }
            }
            return tmpType;
        }

        /// <summary>
        /// Returns WARNING_ERROR as soon as any listed generator has a cause other than 13.
        /// Otherwise it returns WARNING_DISTORTION if any has cause 13, and NONE if none does.
        /// </summary>
        private CanErrorEventArgs.ERROR_TYPE GetHighestErrorTypeToSend(String node, Dictionary<String, List<Int32>> activeWarningList, Int32 deviceType)
        {
            CanErrorEventArgs.ERROR_TYPE tmpType = CanErrorEventArgs.ERROR_TYPE.NONE;
            DeviceDatabase dDb = DeviceDatabase.Instance;
            List<GeneratorBase> genList = dDb.GetActiveGenerators();

            // Produce name list of serpar generators
            List<String> nameOfSerPars = new List<String>();
            foreach (GeneratorBase gen in genList)
            {
                // Includes generators in any mode other than Synchronous or Asynchronous.
                if (gen.Generator_Setup.deviceType == deviceType && gen.MODE != GeneratorModeEnum.Synchronous && gen.MODE != GeneratorModeEnum.Asynchronous)
                    nameOfSerPars.Add(gen.NAME);
            }

            // Loop thru active error/warning list
            List<Int32> causeList = new List<int>();
            foreach (String name in nameOfSerPars)
            {
                // Get causes
                if (activeWarningList.TryGetValue(name, out causeList))
                {
                    foreach (Int32 cause in causeList)
                    {
                        if(cause == 13)
                        {
                            tmpType = CanErrorEventArgs.ERROR_TYPE.WARNING_DISTORTION;
                        }
                        else
                        {
                            return CanErrorEventArgs.ERROR_TYPE.WARNING_ERROR; // We cant do nothink more
                        }
                    }
                }
            }
            return tmpType;
        }

        /// <summary>
        /// True for the first active generator with this name whose mode is neither Synchronous nor
        /// Asynchronous, and its device type is returned. When none matches, deviceType stays 0.
        /// </summary>
        private Boolean IsSerPar(String node, out Int32 deviceType)
        {
            deviceType = 0;
            DeviceDatabase dDb = DeviceDatabase.Instance;
            List<GeneratorBase> genList = dDb.GetActiveGenerators();
            Boolean isSerPar = false;
            foreach(GeneratorBase gen in genList)
            {
                if (node.Equals(gen.NAME) && gen.MODE != GeneratorModeEnum.Synchronous && gen.MODE != GeneratorModeEnum.Asynchronous)
                {
                    isSerPar = true;
                    deviceType = gen.Generator_Setup.deviceType; 
                    break;
                }
            }

            return isSerPar;
        }

        /// <summary>
        /// Empty hooks for subclasses. LoadMachineConfig returns false unless overridden.
        /// </summary>
        public  virtual void SaveRecording(Recording rec)
        { }

        public virtual void SaveSettings(Recording rec)
        { }
        
        public  virtual void RecordingHasBeenSaved()
        { }

        public  virtual Boolean LoadMachineConfig(Recording rec)
        { return false; }
        
        public virtual void ResetLog()
        { }
        
        public  virtual void LoadRecording(Recording rec)
        { }

        public abstract void StateMachineDone(int state_nr, uint biStatus);
        public abstract bool StateMachineTrip(ushort trip_byte, UInt32 trip_time_us, int state_nr);
        public abstract bool StateMachineStateChange(int state_nr, int old_state);
        public abstract void StateMachine_StateTimeout(int state, uint biStatus);
        virtual public void SetMachineState(String state, Boolean update)
        { }

        /// <summary>
        /// Forwards with update set to false.
        /// </summary>
        virtual public void SetMachineState(String state)
        {
            SetMachineState(state, false);
        }

        virtual public  TripLog GetTripLog()
        {
            return null;
        }

        /// <summary>
        /// The base returns null and sets name to null.
        /// </summary>
        virtual public TripLog GetTripLog(ref String name)
        {
            TripLog tripLog = null;
            name = null;
            return tripLog;
        }

        virtual public void UpdateBISettingsStates(String keyName)
        { }

        /// <summary>
        /// Hands the save to Utilities.SaveWSToRegistry.
        /// </summary>
        public void SaveWSToRegistry(String applicationName)
        {
            Utilities.SaveWSToRegistry(applicationName);
        }

        public abstract string GetInstrumentString(string sessionState);


        /// <summary>
        /// Writes the machine configuration into the recording before the subclass hook, so
        /// overrides see it already filled.
        /// </summary>
        public void BaseSaveRecording(Recording rec)
        {

            Utilities.SaveMachineConfig(rec);
            SaveRecording(rec);
        }


        /// <summary>
        /// Writes the machine configuration into the recording first, in the same order as
        /// BaseSaveRecording.
        /// </summary>
        public void BaseSaveSettings(Recording rec)
        {

            Utilities.SaveMachineConfig(rec);
            SaveSettings(rec);
        }

        /// <summary>
        /// The base returns true for either ramp value.
        /// </summary>
        virtual public bool GetRampSetupErrorInfo(bool ramp)
        {
            return true;
        }

        /// <summary>
        /// Copies worksheet srcWS into dstWs through the device database, passing false and 0x7 to
        /// the copy.
        /// </summary>
        virtual public void InitMeasModeWs(uint srcWS, uint dstWs)
        {
            DeviceDatabase.Instance.CopyWorksheet(srcWS, dstWs, false, 0x7);
        }

        /// <summary>
        /// Asks the device database for RMS values of worksheet wsNum on each active generator that
        /// is not a supply.
        /// </summary>
        virtual public void GetMeasModeValues(uint wsNum)
        {
            List<SverkerDLL.GeneratorBase> Generators = SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators();
            // Bits 0 to 3 set, giving 0xF, so four channels are requested for each generator.
            uint Channel = (uint)(1 << 0) | (uint)(1 << 1) | (uint)(1 << 2) | (uint)(1 << 3);

            Dictionary<SverkerDLL.GeneratorBase, uint> Valid = new Dictionary<SverkerDLL.GeneratorBase, uint>();
            foreach (SverkerDLL.GeneratorBase Gen in Generators)
            {
                // ACTIVE is checked again here, and supply generators are excluded.
                if (Gen.ACTIVE && Gen.IS_SUPPLY == false)
                {
                    Valid.Add(Gen, Channel);
                }
            }
            // One RetrieveRMSValues call covers every selected generator, each with its channel
            // mask.
            DeviceDatabase.Instance.RetrieveRMSValues(wsNum, 1, Valid, true);
        }
    }
}
