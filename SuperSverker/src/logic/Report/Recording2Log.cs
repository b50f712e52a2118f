/*
 * Fills a TripLog table from a test Recording by first defining the log's columns and then writing
 * one row per result record or per BI event, optionally followed by total-time rows. All the work
 * runs inside the constructor. It reads the time-unit setting, picks one of three paths by the
 * recording's mode (on-time hold, prefault MTT or the default), and calls that path's Init method
 * before its Add method. Rows are stored by column index, so each row writer must emit values in
 * exactly the order its Init method defined the columns. The on-time-hold and prefault paths share
 * a name-to-column map that the Init step fills and the row step reads back. Times are handled in
 * milliseconds and, in cycle mode, converted with the network frequency just before they are
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Languages;
using SuperSverker;

namespace SuperSverker.logic.Report
{
    /// <summary>
    /// Has no public members besides the constructor, so building an instance is the only way to
    /// use it, and the caller's TripLog is filled as a side effect.
    /// </summary>
    public class Recording2Log
    {
        /// <summary>
        /// Source of settings, machine configuration, result records and event records; every
        /// method reads it and none changes it.
        /// </summary>
        private Recording m_recording;
        /// <summary>
        /// The caller's log; each Init method adds column definitions to it and each Add method
        /// appends rows to it.
        /// </summary>
        private TripLog m_tripLog;
        /// <summary>
        /// Selects the event-row layout in InitResultLog and AddResultToLog, and hides the BI value
        /// inside generator info when set.
        /// </summary>
        private bool m_BIEventsExists;
        private bool m_hasTripTime;
        private bool m_hasBO;
        private bool m_includeGeneratorInfo;
        private bool m_addTotalStateTimeToLog;
        private bool m_includeEventInfo;
        /// <summary>
        /// Header text of the state-number column: the longer translated word for CSV output and
        /// the short one otherwise.
        /// </summary>
        private string m_stateString;
        /// <summary>
        /// True only when the setting asks for cycles and the machine configuration gives a known
        /// network frequency; the constructor clears it otherwise.
        /// </summary>
        private bool m_timeInCycles;
        /// <summary>
        /// Network frequency in Hz used to turn seconds into cycles; it stays 50 unless the
        /// constructor finds a 16.667 or 60 Hz configuration.
        /// </summary>
        private double m_frequency;
        /// <summary>
        /// Maps each distinct generator name to 1 for a voltage generator or 2 for any other, as
        /// built by GetGeneratorsFromRecording.
        /// </summary>
        private Dictionary<string, int> GeneratorList;
        private int m_noGenOnTimeHold;
        /// <summary>
        /// Maps a generator name (or the shared "U" or "I" name) to the first of its three columns
        /// in on-time-hold rows, such as 0, 3 and 6 for three generators.
        /// </summary>
        private Dictionary<string, int> m_logColumnsOnTimeHold;
        /// <summary>
        /// Same layout map as m_logColumnsOnTimeHold, used by the prefault MTT path.
        /// </summary>
        private Dictionary<string, int> m_logColumnsPrefaultMTT;


        /// <summary>
        /// The TripLog reference is kept in a field, and all columns and rows are written into that
        /// same object before the constructor returns. IsCSV affects only the state column's header
        /// text.
        /// </summary>
        public Recording2Log(
            Recording rec, 
            ref TripLog tripLog, 
            bool BIEventsExists, 
            bool hasTripTime, 
            bool hasBO, 
            bool includeGeneratorInfo, 
            bool addTotalStateTimeToLog, 
            bool includeEventInfo,
        	bool IsCSV)
        {
            this.m_stateString = (IsCSV ? Translate.T("State") : Translate.T("S"));
            this.m_recording = rec;
            this.m_BIEventsExists = BIEventsExists;
            this.m_hasTripTime = hasTripTime;
            this.m_hasBO = hasBO;
            this.m_includeGeneratorInfo = includeGeneratorInfo;
            this.m_tripLog = tripLog;
            this.m_addTotalStateTimeToLog = addTotalStateTimeToLog;
            this.m_includeEventInfo = includeEventInfo;

            // Loads the system settings by the given key path; only its TimeInCycles flag is used
            // here.
            SverkerDLL.SYSTEM_SETTINGS settings = new SverkerDLL.SYSTEM_SETTINGS();
            settings.Reg2val("SOFTWARE\\Sverker900");
            this.m_timeInCycles = (settings.TimeInCycles == 1) ? true : false;
            this.m_frequency = 50;
            this.m_noGenOnTimeHold = 0;

            m_logColumnsOnTimeHold = new Dictionary<string, int>();
            m_logColumnsPrefaultMTT = new Dictionary<string, int>();

            // Cycle mode needs a known net frequency. A missing machine configuration or an
            // unlisted frequency turns cycle mode off, so those times are shown in milliseconds.
            if (this.m_timeInCycles == true)
            {
                if (this.m_recording.HasMachineConfig)
                {
                    if (this.m_recording.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        this.m_frequency = 16.667;
                    }
                    else if (this.m_recording.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        this.m_frequency = 50;
                    }
                    else if (this.m_recording.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        this.m_frequency = 60;
                    }
                    else
                    {
                        this.m_timeInCycles = false;
                    }
                }
                else
                {
                    this.m_timeInCycles = false;
                }
            }

            // Each mode pairs an Init method, which defines the columns, with an Add method, which
            // fills rows by index into them. The Init call must come first because the Add methods
            // for on-time hold and prefault read the column map that their Init fills.
            if (rec.Settings.Mode.Equals(SuperSverker.hmi.HMISettings.MODE_ONTIME_HOLD))
            {
                this.InitResultLogOnTimeHold();
                this.AddResultToLogOnTimeHold();
             
            }
            else if (rec.Settings.Mode.Equals(SuperSverker.hmi.HMISettings.MODE_PREFAULT_MTT))
            {
                this.InitResultLogPrefaultMTT();
                this.AddResultToLogPrefaultMTT();            
            }
            else
            {
                this.InitResultLog();
                this.AddResultToLog();
            }
        }


        /// <summary>
        /// Scans every generator of every result record and keeps each name once, at its first
        /// occurrence. Returns an empty map when there is no result or no records.
        /// </summary>
        private Dictionary<string, int> GetGeneratorsFromRecording()
        {
            Dictionary<string, int> generators = new Dictionary<string, int>();
            if (this.m_recording.HasResult && this.m_recording.Result.Records.Count > 0)
            {
                int resNo;
                for (resNo = 0; resNo < this.m_recording.Result.Records.Count; resNo++)
                {
                    ResultRecord rec = this.m_recording.Result.Records[resNo];

                    int genNo;
                    for (genNo = 0; genNo < rec.Generators.Count; genNo++)
                    {
                        RptGenerator gen = rec.Generators[genNo];

                        if (!generators.ContainsKey(gen.Name))
                        {
                            // A name counts as voltage when it occurs inside one of these strings,
                            // for example "U2" or "3Uo"; any other name, such as a current
                            // generator, gets type 2.
                            if ("U1".Contains(gen.Name) ||
                                "U2".Contains(gen.Name) ||
                                "U3".Contains(gen.Name) ||
                                "U4".Contains(gen.Name) ||
                                "3Uo".Contains(gen.Name))
                            {
                                generators.Add(gen.Name, 1);
                            }
                            else
                            {
                                generators.Add(gen.Name, 2);
                            }
                        }
                    }
                }
            }
            return generators;
        }


        /// <summary>
        /// Defines the on-time-hold columns: three columns (value, phase, frequency) per generator,
        /// then BI, and then the optional Time and BO columns. It also records where each
        /// generator's three columns start, so row writing can find them again.
        /// </summary>
        private void InitResultLogOnTimeHold()
        {

            MachineConfig.GENERATOR_CONFIG voltageGenType = this.m_recording.MachineConfig.VoltageGenConfig;
            MachineConfig.GENERATOR_CONFIG currentGenType = this.m_recording.MachineConfig.CurrentGenConfig;

            if (this.m_includeGeneratorInfo)
            {
                this.GeneratorList = GetGeneratorsFromRecording();
                var logIndex = 0;

                foreach (KeyValuePair<string, int> genPair in GeneratorList)
                {
                    string genName = genPair.Key;
                    int genType = genPair.Value;

                    if (genType == 1)
                    {
                        // When voltage generators are not configured individually, they share the
                        // single name "U" for both the header and the map key. Current generators
                        // likewise share "I" further down.
                        if (voltageGenType == MachineConfig.GENERATOR_CONFIG.Individual)
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, Utilities.GetGenDisplayName(genName), 90);
                        }
                        else
                        {
                            genName = "U";
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, Utilities.GetGenDisplayName(genName), 90);
                        }
                    }
                    else
                    {
                        if (currentGenType == MachineConfig.GENERATOR_CONFIG.Individual)
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, Utilities.GetGenDisplayName(genName), 90);
                        }
                        else
                        {
                            genName = "I";
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, Utilities.GetGenDisplayName(genName), 90);
                        }
                    }

                    // The key maps to the index of the generator's first column, and logIndex then
                    // moves past the phase and frequency columns, so the next generator starts
                    // three columns later: 0, 3, 6 and so on.
                    this.m_logColumnsOnTimeHold.Add(genName, logIndex++);
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, Utilities.GetGenDisplayName(genName), 45);
                    logIndex++;
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Frequency, Utilities.GetGenDisplayName(genName), 125);
                    logIndex++;
                }
            }
            // The BI column is always defined on this path, after the generator columns.
            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, Translate.T("BI"), 80);
            if (this.m_hasTripTime)
            {
                this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, Translate.T("Time"), 125);
            }
            if (this.m_hasBO)
            {
                this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BO, Translate.T("BO"), 40);
            }
        }


        /// <summary>
        /// Same column layout and column-map building as InitResultLogOnTimeHold, but filling
        /// m_logColumnsPrefaultMTT for the prefault MTT mode.
        /// </summary>
        private void InitResultLogPrefaultMTT()
        {

            MachineConfig.GENERATOR_CONFIG voltageGenType = this.m_recording.MachineConfig.VoltageGenConfig;
            MachineConfig.GENERATOR_CONFIG currentGenType = this.m_recording.MachineConfig.CurrentGenConfig;

            if (this.m_includeGeneratorInfo)
            {
                this.GeneratorList = GetGeneratorsFromRecording();
                var logIndex = 0;

                foreach (KeyValuePair<string, int> genPair in GeneratorList)
                {
                    string genName = genPair.Key;
                    int genType = genPair.Value;

                    if (genType == 1)
                    {
                        if (voltageGenType == MachineConfig.GENERATOR_CONFIG.Individual)
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, Utilities.GetGenDisplayName(genName), 90);
                        }
                        else
                        {
                            genName = "U";
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, Utilities.GetGenDisplayName(genName), 90);
                        }
                    }
                    else
                    {
                        if (currentGenType == MachineConfig.GENERATOR_CONFIG.Individual)
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, Utilities.GetGenDisplayName(genName), 90);
                        }
                        else
                        {
                            genName = "I";
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, Utilities.GetGenDisplayName(genName), 90);
                        }
                    }

                    // Stores the first of this generator's three column indexes, with logIndex
                    // advancing by three per generator.
                    this.m_logColumnsPrefaultMTT.Add(genName, logIndex++);
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, Utilities.GetGenDisplayName(genName), 45);
                    logIndex++;
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Frequency, Utilities.GetGenDisplayName(genName), 125);
                    logIndex++;
                }
            }
            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, Translate.T("BI"), 80);
            if (this.m_hasTripTime)
            {
                this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, Translate.T("Time"), 125);
            }
            if (this.m_hasBO)
            {
                this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BO, Translate.T("BO"), 40);
            }
        }


        /// <summary>
        /// Default layout. The columns are: the state number (only with BI events), generator
        /// columns taken from the first result record, and then either the event columns (record
        /// time, state time, one per active BI, record type, BO) or the plain BI, Time and BO
        /// columns. AddBIEventsToLog and AddResultToLog emit values in this same order.
        /// </summary>
        private void InitResultLog()
        {
            MachineConfig.GENERATOR_CONFIG voltageGenType = this.m_recording.MachineConfig.VoltageGenConfig;
            MachineConfig.GENERATOR_CONFIG currentGenType = this.m_recording.MachineConfig.CurrentGenConfig;

            // The "#" suffix is added to the state header only when the trip log has no state
            // conversion list.
            if (this.m_BIEventsExists)
            {
                if (this.m_tripLog.HAS_STATE_CONVERTION_LIST)
                {
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.State, m_stateString, 10);
                }
                else
                {
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.State, m_stateString + "#", 10);
                }
            }

            // The generator columns follow Records[0] alone. Later rows line up with them only if
            // each record lists its generators in the same order and each keeps the same AC or DC
            // kind.
            if (this.m_includeGeneratorInfo && this.m_recording.HasResult && this.m_recording.Result.Records.Count > 0)
            {
                for (int genNo = 0; genNo < this.m_recording.Result.Records[0].Generators.Count; genNo++)
                {
                    RptGenerator gen = this.m_recording.Result.Records[0].Generators[genNo];
                    // A generator is treated as AC when it has a frequency above zero; DC
                    // generators get a wider DC-typed value column and no phase or frequency
                    // column.
                    bool hasFreq = ((gen.Frequency.HasValue && gen.Frequency > 0) && gen.Frequency.HasValue);
                
                    if("U1".Contains(gen.Name) ||
                        "U2".Contains(gen.Name) ||
                        "U3".Contains(gen.Name) ||
                        "U4".Contains(gen.Name) ||
                        "3Uo".Contains(gen.Name))
                    {
                        if (hasFreq) // is AC
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Voltage, Utilities.GetGenDisplayName(gen.Name), 90);
                        }
                        else
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.VoltageDC, Utilities.GetGenDisplayName(gen.Name), 100); 
                        }
                    }
                    else
                    {
                        if (hasFreq) // is AC
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, Utilities.GetGenDisplayName(gen.Name), 90);
                        }
                        else
                        {
                            this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.CurrentDC, Utilities.GetGenDisplayName(gen.Name), 100);
                        }
                    }

                    if (hasFreq) // is AC
                    {
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, Utilities.GetGenDisplayName(gen.Name), 45);
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Frequency, Utilities.GetGenDisplayName(gen.Name), 125);
                    }
                }
            }
            if (this.m_BIEventsExists)
            {
                if (this.m_hasTripTime)
                {
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, Translate.T("Record Time"), 125);
                    // The per-state time column appears only when there is more than one result or
                    // event record. AddBIEventsToLog applies the same test, so the header and the
                    // rows agree.
                    if( (this.m_recording.HasResult && this.m_recording.Result.Records.Count > 1) ||
                        (this.m_recording.HasEventResult && this.m_recording.Events.Records.Count > 1))
                    {
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, "/" + Translate.T("State Time"), 125);
                    }

                    // One BI column is defined for each of the four BIs that is On in the first
                    // state. These match the entries AddBIEventToLog writes, since it skips values
                    // of -1.
                    if (this.m_recording.Settings.States[0].Bi[0].Status == BI.STATUS.On)
                    {
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI_String, Translate.T("BI") + "1", 80);
                    }
                    if (this.m_recording.Settings.States[0].Bi[1].Status == BI.STATUS.On)
                    {
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI_String, Translate.T("BI") + "2", 80);
                    }
                    if (this.m_recording.Settings.States[0].Bi[2].Status == BI.STATUS.On)
                    {
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI_String, Translate.T("BI") + "3", 80);
                    }
                    if (this.m_recording.Settings.States[0].Bi[3].Status == BI.STATUS.On)
                    {
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI_String, Translate.T("BI") + "4", 80);
                    }
                    if (this.m_includeEventInfo)
                    {
                        this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.String, Translate.T("Record Type"), 125);
                    }
                }
                if (this.m_hasBO)
                {
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BO, Translate.T("BO"), 40);
                }
            }
            else
            {
                this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, Translate.T("BI"), 80);

                if (this.m_hasTripTime)
                {
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, Translate.T("Time"), 125);
                }
                if (this.m_hasBO)
                {
                    this.m_tripLog.DefineColumn(TRIP_LOG_FIELD_TYPE.BO, Translate.T("BO"), 40);
                }
            }
        }
        
        
        /// <summary>
        /// Writes one row per result record for on-time hold. Trip time and BO are always taken
        /// from state 0, and the loop stops after a record whose generator info reports a break.
        /// </summary>
        private void AddResultToLogOnTimeHold()
        {
            bool breakList = false;
            int recCount = 0;

            if (this.m_recording.HasResult)
            {
                int recNo;
                for (recNo = 0; recNo < this.m_recording.Result.Records.Count; recNo++)
                {
                    recCount++;
                    ResultRecord record = this.m_recording.Result.Records[recNo];
                    int column = 0;

                    // A tripping word of 0 means no BI tripped. GetRecordTripTime then falls back
                    // to the state's MaxDuration, and the time column below shows -1 instead.
                    int tripWord = Utilities.GetBiFromString(record.TrippingBi);
                    int state = 0;
                    double tripTime = this.GetRecordTripTime(record, tripWord, state);

                    // Each row starts at column 0, which is the index InitResultLogOnTimeHold gave
                    // the first generator, so the column-map lookup in the generator writer lines
                    // up.
                    this.m_tripLog.AddRow();
                    column = 0;
           
                    if (this.m_includeGeneratorInfo)
                    {
                        bool displayBI = !(this.m_BIEventsExists);
                        breakList = this.AddGenartorInfoToTripLogOnTimeHold(record, ref column, displayBI);
                    }
                    if (this.m_hasTripTime)
                    {
                        if (this.m_timeInCycles)
                        {
                            if (tripWord == 0)
                            {
                                tripTime = -1;
                            }
                            else
                            {
                                // The millisecond time is divided by 1000 to get seconds,
                                // converted with the network frequency, and rounded to one
                                // decimal.
                                tripTime = Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(((float)tripTime/1000), this.m_frequency)), 1);
                            }
                            this.m_tripLog.StoreColumnData(column++, tripTime);
                        }
                        else
                        {
                            if (tripWord == 0)
                            {
                                tripTime = -1;
                            }
                            // In millisecond mode the time is stored as a whole number; a value of
                            // -1 marks a row without a trip.
                            this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(tripTime));
                        }
                        if (this.m_hasBO)
                        {
                            this.AddBOToTripLog(state, ref column);
                        }
                    }
                    // The break flag comes from the generator writer, so it can be set only when
                    // generator info is included.
                    if (breakList)
                    {
                        break;
                    }
                }
            }        
        }


        /// <summary>
        /// Same row logic as AddResultToLogOnTimeHold, but it writes generator info through the
        /// prefault MTT column map.
        /// </summary>
        private void AddResultToLogPrefaultMTT()
        {
            bool breakList = false;
            int recCount = 0;

            if (this.m_recording.HasResult)
            {
                int recNo;
                for (recNo = 0; recNo < this.m_recording.Result.Records.Count; recNo++)
                {
                    recCount++;
                    ResultRecord record = this.m_recording.Result.Records[recNo];
                    int column = 0;

                    int tripWord = Utilities.GetBiFromString(record.TrippingBi);
                    int state = 0;
                    double tripTime = this.GetRecordTripTime(record, tripWord, state);

                    this.m_tripLog.AddRow();
                    column = 0;

                    if (this.m_includeGeneratorInfo)
                    {
                        bool displayBI = !(this.m_BIEventsExists);
                        breakList = this.AddGenartorInfoToTripLogPrefaultMTT(record, ref column, displayBI);
                    }
                    if (this.m_hasTripTime)
                    {
                        if (this.m_timeInCycles)
                        {
                            if (tripWord == 0)
                            {
                                tripTime = -1;
                            }
                            else
                            {
                                tripTime = Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(((float)tripTime / 1000), this.m_frequency)), 1);
                            }
                            this.m_tripLog.StoreColumnData(column++, tripTime);
                        }
                        else
                        {
                            if (tripWord == 0)
                            {
                                tripTime = -1;
                            }
                            this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(tripTime));
                        }
                        if (this.m_hasBO)
                        {
                            this.AddBOToTripLog(state, ref column);
                        }
                    }
                    if (breakList)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Writes the default-mode rows. With BI events and event records, it writes one row per BI
        /// event through AddBIEventsToLog; otherwise it writes one row per result record. It may
        /// then append one or two total-time rows labelled "Σt -S1" and "Σt".
        /// </summary>
        private void AddResultToLog()
        {
            int totalStateTime = 0;
            int firstCol = 0;
            bool breakList = false;
            int stateCount = 0;

            // Event rows need all three conditions; otherwise the code falls back to result
            // records when there are any.
            bool eventRows = this.m_BIEventsExists && this.m_recording.HasEventResult && this.m_recording.Events.Records.Count > 0;
            if (eventRows)
            {
                for (int recNo = 0; recNo < this.m_recording.Events.Records.Count; recNo++)
                {
                    stateCount++;
                    EventResultRecord record = this.m_recording.Events.Records[recNo];
                    // Records with no BI events add no rows and no time to the running total.
                    if (record.BiEventList != null && record.BiEventList.Count != 0)
                    {
                    	int stateTime;
                        // The running total is passed in, so that record's event times are shown
                        // cumulatively. The returned stateTime is the time of that record's last
                        // event, which is then added to the total. For example, a last event at
                        // 100 ms in state 1 makes a 30 ms event in state 2 show as 130 ms.
                        breakList = this.AddBIEventsToLog(record, recNo, totalStateTime, out stateTime);
                        totalStateTime += stateTime;
                    }
                }
            }
            else if (this.m_recording.HasResult)
            {
                for (int recNo = 0; recNo < this.m_recording.Result.Records.Count; recNo++)
                {
                    stateCount++;
                    ResultRecord record = this.m_recording.Result.Records[recNo];
                    int column = 0;

                    int tripWord = Utilities.GetBiFromString(record.TrippingBi);
                    // Here the record index is also the state index, so trip time and BO come from
                    // the matching state's settings.
                    double tripTime = this.GetRecordTripTime(record, tripWord, recNo);

                    this.m_tripLog.AddRow();
                    column = 0;
           
                    if (this.m_includeGeneratorInfo)
                    {
                        bool displayBI = !(this.m_BIEventsExists);
                        breakList = this.AddGenartorInfoToTripLog(record, ref column, displayBI);
                    }
                    if (this.m_hasTripTime)
                    {
                        // Remembers the column of the time value, so the total rows can put their
                        // sums in the same column.
                        if (firstCol == 0)
                        {
                            firstCol = column;
                        }
                        if (this.m_timeInCycles)
                        {
                            tripTime =  Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(((float)tripTime/1000), this.m_frequency)), 1);
                            this.m_tripLog.StoreColumnData(column++, tripTime);
                            // Cycle values are rounded to the nearest integer before summing, and
                            // Convert.ToInt32 rounds halves to even, so 7.5 cycles adds 8 and 2.5
                            // adds 2.
                            totalStateTime += Convert.ToInt32(tripTime);
                        }
                        else
                        {
                            // GetRecordTripTime never returns a negative recorded time, so the
                            // unsigned conversion receives either a clamped trip time or the
                            // state's MaxDuration.
                            this.m_tripLog.StoreColumnData(column++, Convert.ToUInt32(tripTime));
                            totalStateTime += Convert.ToInt32(tripTime);
                        }
                        if (this.m_hasBO)
                        {
                            this.AddBOToTripLog(recNo, ref column);
                        }
                    }
                    if (breakList)
                    {
                        break;
                    }
                }
            }


            if(this.m_addTotalStateTimeToLog && totalStateTime > 0 )
            {
                // When no time column was found during row writing, such as on the event path, the
                // trip log is asked for its time column instead.
                if (firstCol == 0)
                {
                    firstCol = this.m_tripLog.GetTimeColumn();
                }

                int showTime = totalStateTime;
                // With more than one state and a short BI response, state 1's MaxDuration is
                // subtracted and shown as "Σt -S1". The full sum follows on a second "Σt" row. For
                // example, states of 100, 30 and 20 ms give 50 and then 150. Result rows in cycle
                // mode sum cycles, so there MaxDuration is converted to cycles as their rows are.
                if (stateCount > 1 && this.m_recording.Settings.States[0].Bi.BI_Response == BI_Settings.BI_ACTION.None)
                {
                    // In cycle mode, event-based totals stay in milliseconds because
                    // AddEventTimeToLog converts only the value it stores, so MaxDuration is
                    // converted only for result rows.
                    double firstStateTime = Convert.ToDouble(this.m_recording.Settings.States[0].MaxDuration);
                    if (this.m_timeInCycles && !eventRows)
                    {
                        firstStateTime = Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(((float)firstStateTime/1000), this.m_frequency)), 1);
                    }
                    showTime -= Convert.ToInt32(firstStateTime);
                }
                
                this.m_tripLog.AddRow();
                this.m_tripLog.StoreColumnData(firstCol, Convert.ToUInt32(showTime));
                // The second row is added only when a nonzero first-state duration was actually
                // subtracted; otherwise a single "Σt" row holds the full sum.
                if (showTime != totalStateTime)
                {
                    this.m_tripLog.AddLastRowCol1Label("Σt -S1");
                    this.m_tripLog.AddRow();
                    this.m_tripLog.StoreColumnData(firstCol, Convert.ToUInt32(totalStateTime));
                }
                this.m_tripLog.AddLastRowCol1Label("Σt");
            }
        }


        /// <summary>
        /// Returns the row's time in milliseconds. With no tripping BI (tripWord 0), this is the
        /// state's configured MaxDuration; otherwise it is the recorded time, with negatives
        /// clamped to 0. For example, a record time of -3 gives 0, and an untripped state with
        /// MaxDuration 200 gives 200.
        /// </summary>
        private double GetRecordTripTime(ResultRecord resultRecord, int tripWord, int state)
        {
            double tripTime = Convert.ToDouble(this.m_recording.Settings.States[state].MaxDuration);
            if (tripWord != 0)
            {
                tripTime = Convert.ToDouble(resultRecord.Time);
                if (tripTime < 0)
                {
                    tripTime = 0;
                }
            }
            return tripTime;
        }


        /// <summary>
        /// Writes one row per BI event in the record, using the column order InitResultLog defines
        /// for event rows. The state column shows the record index plus one. stateTime ends as the
        /// time of the last event, or 0 when trip time is not included.
        /// </summary>
        private bool AddBIEventsToLog(EventResultRecord rec, int state, double totalStateTime, out int stateTime)
        {
            bool breakList = false;
            stateTime = 0;
                        
            DynamicList<BI_Event> eventList = rec.BiEventList;
            List<bool> BIOn = new List<bool>();
            
            // Builds four flags from the first state's BI statuses; they tell
            // GetBiStatusFromString which BIs are active.
            for (int i = 0; i < 4; i++)
            {
                if(this.m_recording.Settings.States[0].Bi[i].Status == BI.STATUS.On )
                {
                    BIOn.Add(true);
                }
                else
                {
                    BIOn.Add(false);
                }
            }

            int eventCount;
            // An empty list returns early without adding any row.
            if ((eventCount = eventList.Count()) == 0)
            {
                return false;
            }

            for (int curEvent = 0; curEvent < eventCount; curEvent++)
            {
               BI_Event BIev = eventList[curEvent];
               
               int column = 0;
               this.m_tripLog.AddRow();
               this.m_tripLog.StoreColumnData(column++, state + 1);

                ResultRecord ResultRec = null;
                
                // Generator values come from the result record with the same index, and only if it
                // exists and has generators. The BI value is not written here because the event
                // row shows the BIs in their own columns.
                if(this.m_recording.HasResult && this.m_includeGeneratorInfo)
                {
                    if (this.m_recording.Result.Records.Count > state && 
                        this.m_recording.Result.Records[state].Generators.Count > 0)
                    {
                        ResultRec = this.m_recording.Result.Records[state];
                    }
                    if(ResultRec != null)
                    {
                        breakList = this.AddGenartorInfoToTripLog(ResultRec, ref column, false);
                    }
                }
                if (this.m_hasTripTime)
                {
					stateTime = BIev.EventTime.Value;
					// The event time is shown offset by the total of all earlier states, giving a
					// time measured from the start of the recording.
					this.AddEventTimeToLog((uint)stateTime, ref column, totalStateTime);
                    if((this.m_recording.HasResult && this.m_recording.Result.Records.Count > 1) ||
                        (this.m_recording.HasEventResult && this.m_recording.Events.Records.Count > 1))
                    {
                        // The uncumulated event time fills the per-state column, under the same
                        // more-than-one-record condition the header used.
                        this.AddStateTimeToLog(ref column, Convert.ToDouble(stateTime));
                    }
                    this.AddBIEventToLog(ref column, Utilities.GetBiStatusFromString(BIev.BI_Status, BIOn));

                    if(this.m_includeEventInfo)
                    {
                        this.AddEventInfoToLog(ref column, BIev);
                    }
                }
                if (this.m_hasBO)
                {
                    this.AddBOToTripLog(state, ref column);
                }
            }
            return breakList;
        }


        /// <summary>
        /// Writes one text cell for the "Record Type" column. The five listed event types get their
        /// text from EventTypeToString, and any other type gets an empty string, so the row still
        /// has a value in that column.
        /// </summary>
        private void AddEventInfoToLog(ref int column, BI_Event biEvent)
        {
            string strRes = biEvent.EventTypeToString();

            switch (biEvent.EventType)
            {
                case BI.BI_EVENT_TYPE.Trip:
                case BI.BI_EVENT_TYPE.Event:
                case BI.BI_EVENT_TYPE.Timeout:
                case BI.BI_EVENT_TYPE.Stop:
                case BI.BI_EVENT_TYPE.Start:
                    this.m_tripLog.StoreColumnData(column++, strRes);
                    break;
                default:
                    this.m_tripLog.StoreColumnData(column++, string.Empty);
                    break;
            }
        }


        /// <summary>
        /// Writes 1 when the given state's BO setting is On and 0 otherwise; the state index must
        /// be valid for Settings.States.
        /// </summary>
        private void AddBOToTripLog(int state, ref int column)
        {
            int BO = ((this.m_recording.Settings.States[state].BO == State.BO_STATUS.On) ? 1 : 0);

            this.m_tripLog.StoreColumnData(column++, BO);
        }


        /// <summary>
        /// Writes one text cell per BI status and skips entries equal to -1, so only the statuses
        /// that are not -1 take columns, matching the one BI column per active BI that
        /// InitResultLog defines.
        /// </summary>
        private void AddBIEventToLog(ref int column, List<int> biStatus)
        {
            foreach(int statVal in biStatus)
            {
                if (statVal != -1)
                {
                    this.m_tripLog.StoreColumnData(column++, statVal.ToString());
                }
            }
        }


        /// <summary>
        /// Adds the event's millisecond timestamp to the earlier states' total and stores the sum,
        /// converted to cycles and rounded to one decimal when cycle mode is on. For example, 30 ms
        /// after a 100 ms total stores 130.
        /// </summary>
        private void AddEventTimeToLog(uint timestamp, ref int column, double prevStateTotalTime)
        {
            double tripTime = Convert.ToDouble(timestamp) + prevStateTotalTime;
            
            if (this.m_timeInCycles)
            {
                tripTime =  Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(((float)tripTime/1000), this.m_frequency)), 1);
                this.m_tripLog.StoreColumnData(column++, tripTime);
            }
            else
            {
                this.m_tripLog.StoreColumnData(column++, Convert.ToUInt32(tripTime));
            }
        }


        /// <summary>
        /// Stores the event time within its own state, in cycles rounded to one decimal or as whole
        /// milliseconds.
        /// </summary>
        private void AddStateTimeToLog(ref int column, double TripTime)
        {
            if (this.m_timeInCycles)
            {
                TripTime =  Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(((float)TripTime/1000), this.m_frequency)), 1);
                this.m_tripLog.StoreColumnData(column++, TripTime);
            }
            else
            {
                this.m_tripLog.StoreColumnData(column++, Convert.ToUInt32(TripTime));
            }
        }


        /// <summary>
        /// Writes the generator part of an on-time-hold row, three cells per logged generator, and
        /// then the optional BI value. It returns true when the tripping word is one of the three
        /// listed values, which stops the caller's row loop.
        /// </summary>
        private bool AddGenartorInfoToTripLogOnTimeHold(ResultRecord record, ref int column, bool displayBI)
        {
            bool breakList = false;

            MachineConfig.GENERATOR_CONFIG voltageGenType = this.m_recording.MachineConfig.VoltageGenConfig;
            MachineConfig.GENERATOR_CONFIG currentGenType = this.m_recording.MachineConfig.CurrentGenConfig;

            int noOfGenValsLog = this.m_logColumnsOnTimeHold.Count();

            // Collects the logged names that also occur among this record's generators; a record
            // may lack some of the generators found across the whole recording.
            List<string> genPairList = new List<string>();

            RptGenerator gen = null;
            int valNo;
            for (valNo = 0; valNo < noOfGenValsLog; valNo++)
            {
                string generatorName = this.m_logColumnsOnTimeHold.ElementAt(valNo).Key;

                int genNo;
                for (genNo = 0; genNo < record.Generators.Count; genNo++)
                {
                    gen = record.Generators[genNo];

                    int genValNo;
                    for (genValNo = 0; genValNo < noOfGenValsLog; genValNo++)
                    {
                        if (generatorName.Equals(gen.Name))
                        {
                            genPairList.Add(generatorName);
                            break;
                        }
                    }
                }
            }

            // Each pass finds the name whose first-column index equals the current column. This
            // works because the row starts at column 0 and each generator advances it by three.
            // For example, with the map U1→0 and I1→3 and a record holding only I1, column 0
            // writes -1, -1, -1 and column 3 writes I1's values.
            for (valNo = 0; valNo < noOfGenValsLog; valNo++)
            {
                string curGenName = null;
                foreach(KeyValuePair<string, int> logGenKey in this.m_logColumnsOnTimeHold)
                {
                    if(logGenKey.Value == column)
                    {
                        curGenName = logGenKey.Key;
                        break;
                    }
                }
                if (curGenName == null)
                {
                    // Thrown when no logged name starts at the current column, meaning the row's
                    // column count and the map are out of step.
                    throw new Exception("Didnt find generator name");
                }
                if (genPairList.Contains(curGenName))
                {
                    int genNo;
                    for (genNo = 0; genNo < record.Generators.Count; genNo++)
                    {
                        // vi kan fortfarande inte vara säker på att record innehåller alla värden
                        gen = record.Generators[genNo];

                        if (curGenName.Equals(gen.Name))
                        {
                            // Values are scaled by 1000 and rounded to integers, so 57.7 is stored
                            // as 57700. DC generators store -1 for phase and frequency, keeping
                            // three cells per generator.
                            this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Amplitude * 1000));
                            if (gen.Frequency.HasValue && (gen.Frequency > 0) && (gen.Frequency.HasValue))
                            {
                                this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Phase * 1000));
                                this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Frequency * 1000));
                            }
                            else
                            {
                                this.m_tripLog.StoreColumnData(column++, -1);
                                this.m_tripLog.StoreColumnData(column++, -1);
                            }
                            break;
                        }
                    }
                }
                else
                {
					// A logged generator absent from this record still gets its three cells, all
					// set to -1, so later generators stay under their headers.
					this.m_tripLog.StoreColumnData(column++, -1);
					this.m_tripLog.StoreColumnData(column++, -1);
					this.m_tripLog.StoreColumnData(column++, -1);
                }
            }
            int tripWord = Utilities.GetBiFromString(record.TrippingBi);
            // The listed tripping words store the raw TrippingBi text instead of the number and
            // set the break flag. The BI cell itself is written only when displayBI is true.
            if (tripWord.Equals(4096) || tripWord.Equals(8192) || tripWord.Equals(16384))
            {
                if (displayBI)
                {
                    this.m_tripLog.StoreColumnData(column++, record.TrippingBi);
                }
                breakList = true;
            }
            else
            {
                if (displayBI)
                {
                    this.m_tripLog.StoreColumnData(column++, tripWord);
                }
            }
            return breakList;
        }


        /// <summary>
        /// Prefault MTT version of AddGenartorInfoToTripLogOnTimeHold: the same
        /// three-cells-per-generator layout, the same -1 fillers and the same break rule, but
        /// driven by m_logColumnsPrefaultMTT.
        /// </summary>
        private bool AddGenartorInfoToTripLogPrefaultMTT(ResultRecord record, ref int column, bool displayBI)
        {
            bool breakList = false;

            MachineConfig.GENERATOR_CONFIG voltageGenType = this.m_recording.MachineConfig.VoltageGenConfig;
            MachineConfig.GENERATOR_CONFIG currentGenType = this.m_recording.MachineConfig.CurrentGenConfig;

            int noOfGenValsLog = this.m_logColumnsPrefaultMTT.Count();

            List<string> genPairList = new List<string>();

            RptGenerator gen = null;
            int valNo;
            for (valNo = 0; valNo < noOfGenValsLog; valNo++)
            {
                string generatorName = this.m_logColumnsPrefaultMTT.ElementAt(valNo).Key;

                int genNo;
                for (genNo = 0; genNo < record.Generators.Count; genNo++)
                {
                    gen = record.Generators[genNo];

                    int genValNo;
                    for (genValNo = 0; genValNo < noOfGenValsLog; genValNo++)
                    {
                        if (generatorName.Equals(gen.Name))
                        {
                            genPairList.Add(generatorName);
                            break;
                        }
                    }
                }
            }

            // The current column must equal a stored first-column index; each generator advances
            // it by three, so the lookups run 0, 3, 6 for a row that starts at column 0.
            for (valNo = 0; valNo < noOfGenValsLog; valNo++)
            {
                string curGenName = null;
                foreach (KeyValuePair<string, int> logGenKey in this.m_logColumnsPrefaultMTT)
                {
                    if (logGenKey.Value == column)
                    {
                        curGenName = logGenKey.Key;
                        break;
                    }
                }
                if (curGenName == null)
                {
                    throw new Exception("Didnt find generator name");
                }
                if (genPairList.Contains(curGenName))
                {
                    int genNo;
                    for (genNo = 0; genNo < record.Generators.Count; genNo++)
                    {
                        // vi kan fortfarande inte vara säker på att record innehåller alla värden
                        gen = record.Generators[genNo];

                        if (curGenName.Equals(gen.Name))
                        {
                            this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Amplitude * 1000));
                            if (gen.Frequency.HasValue && (gen.Frequency > 0) && (gen.Frequency.HasValue))
                            {
                                this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Phase * 1000));
                                this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Frequency * 1000));
                            }
                            else
                            {
                                this.m_tripLog.StoreColumnData(column++, -1);
                                this.m_tripLog.StoreColumnData(column++, -1);
                            }
                            break;
                        }
                    }
                }
                else
                {
                    this.m_tripLog.StoreColumnData(column++, -1);
                    this.m_tripLog.StoreColumnData(column++, -1);
                    this.m_tripLog.StoreColumnData(column++, -1);
                }
            }
            int tripWord = Utilities.GetBiFromString(record.TrippingBi);
            if (tripWord.Equals(4096) || tripWord.Equals(8192) || tripWord.Equals(16384))
            {
                if (displayBI)
                {
                    this.m_tripLog.StoreColumnData(column++, record.TrippingBi);
                }
                breakList = true;
            }
            else
            {
                if (displayBI)
                {
                    this.m_tripLog.StoreColumnData(column++, tripWord);
                }
            }
            return breakList;
        }


        /// <summary>
        /// Default-mode generator writer: it writes the scaled amplitude for each generator in
        /// record order, and phase and frequency only for AC generators, matching the column layout
        /// InitResultLog builds from the first record. It then writes the BI value when displayBI
        /// is true and returns the break flag for the three listed tripping words.
        /// </summary>
        private bool AddGenartorInfoToTripLog(ResultRecord record, ref int column, bool displayBI)
        {
            bool breakList = false;

            for (int genNo = 0; genNo < record.Generators.Count; genNo++)
            {
                RptGenerator gen = record.Generators[genNo];

                this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Amplitude * 1000));
                if (gen.Frequency.HasValue && (gen.Frequency > 0) && (gen.Frequency.HasValue))
                {
                    this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Phase * 1000));
                    this.m_tripLog.StoreColumnData(column++, Convert.ToInt32(gen.Frequency * 1000));
                }    
            }
            int tripWord = Utilities.GetBiFromString(record.TrippingBi);
            // When displayBI is false, as on event rows, nothing is written for BI, but the break
            // flag is still returned.
            if (tripWord.Equals(4096) || tripWord.Equals(8192) || tripWord.Equals(16384))
            {
                if (displayBI)
                {
                    this.m_tripLog.StoreColumnData(column++, record.TrippingBi);
                }
                breakList = true;
            }
            else
            {
                if (displayBI)
                {
                    this.m_tripLog.StoreColumnData(column++, tripWord);
                }
            }
            return breakList;
        }
    }
}
