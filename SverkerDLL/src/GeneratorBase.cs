/*
 * Models one signal generator. Its setup flags are mirrored between properties and a
 * GENERATOR_SETUP object, which is saved with Save2Reg under NAME. Its output settings live in
 * numbered WorkSheet objects kept in wsList, and one of them is selected through currentWS and
 * currentWSNumber. Write methods parse text or doubles, round to three decimals, store most
 * quantities as integers scaled by 1000 in WsValues, mark a field dirty when it differs from the
 * stored copy, and finish with UpdateBoard. Read methods turn the scaled integers back into
 * strings in the same field order, so getRMSProperties output can be passed back to
 * writeProperties. Some methods restore the previous worksheet selection afterwards and others
 * leave the new one selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

namespace SverkerDLL
{
    public class GeneratorBase
    {
        public const int DEFAULT_INDEX_RMS = 0;
        public const int DEFAULT_INDEX_FREQUENCY = 1 ;
        /// <summary>What a frequency field shows for a DC output.</summary>
        public const string ENUM_DC = "DC";
        public const int DEFAULT_INDEX_PHASE = 2;
        public const int DEFAULT_INDEX_MULTIPLIER_2 = 3;
        public const int DEFAULT_INDEX_MULTIPLIER_3 = 4;
        public const int DEFAULT_INDEX_RMS_SEQUENZE = 5;
        public const int DEFAULT_INDEX_ZX_OFF= 6;
        public const int DEFAULT_INDEX_CAPACITY = 7;

        /// <summary>
        /// SetRmsValuesToZero builds this many "0" strings, which fill the four leading fields
        /// writeRMSProperties reads (dc, amplitude, angle, frequency); with exactly four entries
        /// its harmonic block is skipped.
        /// </summary>
        public const UInt32 NUMBER_OF_RMS_VALUES = 4;
        public virtual bool SET_ACTIVE { get; set; }
        public virtual string NAME { get; set; }
        /// <summary>
        /// Setting ACTIVE saves immediately once Generator_Setup exists. During construction it is
        /// still null, so the first assignment only sets SET_ACTIVE.
        /// </summary>
        public virtual bool ACTIVE
        {
            get { return SET_ACTIVE; }
            set
            {
                if (Generator_Setup != null)
                {
                    Generator_Setup.isActive = value;
                    Generator_Setup.Save2Reg(NAME);
                }
                SET_ACTIVE = value;
            }
        }
        public bool IS_ENABLED{ get; set; }
        bool isAc;
        /// <summary>
        /// Unlike ACTIVE, this setter and the IS_SUPPLY, MODE and CONNECTED_DEVICES setters use
        /// Generator_Setup without a null check, so they need the constructor to have created it.
        /// Each assignment calls Save2Reg(NAME).
        /// </summary>
        public virtual bool IS_AC
        {
            get { return isAc; }
            set
            {
                Generator_Setup.isAc = value;
                Generator_Setup.Save2Reg(NAME);
                isAc = value;
            }

        }
        bool isSupply;
        public virtual bool IS_SUPPLY
        {
            get { return isSupply; }
            set
            {
                Generator_Setup.isSupply = value;
                Generator_Setup.Save2Reg(NAME);
                isSupply = value;
            }
        }
        GeneratorModeEnum mode;
        public virtual GeneratorModeEnum MODE
        {
            get { return mode; }
            set
            {
                Generator_Setup.mode = value;
                Generator_Setup.Save2Reg(NAME);
                mode = value;
            }
        }
        #region GENERATOR_SETUP
        int connectedDevices;
        public virtual int CONNECTED_DEVICES
        {
            get { return connectedDevices; }
            set
            {
                Generator_Setup.connectedDevices = value;
                Generator_Setup.Save2Reg(NAME);
                connectedDevices = value;
            }
        }
        bool canBeMaster;
        /// <summary>
        /// CAN_BE_MASTER and CAN_BE_SLAVE change only the local field and are not copied to
        /// Generator_Setup or saved. Their values come from Generator_Setup only in the
        /// constructor.
        /// </summary>
        public virtual bool CAN_BE_MASTER
        {
            get { return canBeMaster; }
            set
            {
                canBeMaster = value;
            }
        }
        bool canBeSlave;
        public virtual bool CAN_BE_SLAVE
        {
            get { return canBeSlave; }
            set
            {
                canBeSlave = value;
            }
        }
        /// <summary>
        /// Loaded by getGeneratorSetup and compared with the SystemSettings device types in
        /// RetrieveRMSValues; assigning it does not save anything.
        /// </summary>
        public virtual int DEVICE_TYPE { get; set; }
        #endregion

        public string regKeyApp;
        /// <summary>
        /// Number of the selected worksheet. It starts at 0 with currentWS null, so methods that
        /// act on currentWS without selecting one first need an earlier selection.
        /// </summary>
        public UInt32 currentWSNumber;
        public WorkSheet currentWS;
        /// <summary>
        /// Worksheets by number. Entries are added on demand by the selecting methods and by
        /// setupWS, and removed only when setupWS replaces one.
        /// </summary>
        public Dictionary<UInt32, WorkSheet> wsList = new Dictionary<uint,WorkSheet>();
        public List<int> defaultSetup;
        public GENERATOR_SETUP Generator_Setup;
        #region Methods
        #region Constructor
        /// <summary>
        /// Order matters here. ACTIVE is assigned before Generator_Setup exists, so nothing is
        /// saved at that point. NAME must be set before getGeneratorSetup, which runs Reg2val(NAME)
        /// and replaces active, AC, mode, supply and device count with whatever Generator_Setup
        /// then holds. canBeMaster and canBeSlave are read last, after that reload.
        /// </summary>
        public GeneratorBase(bool active, string name, bool ac, GeneratorModeEnum mode, bool isSupply, int connectedDevices, List<int> DefaultSetup)
        {
            //Defaults
            ACTIVE = active;
            NAME = name;
            defaultSetup = DefaultSetup;
            Generator_Setup = new GENERATOR_SETUP(active, ac, mode, isSupply, connectedDevices);

            getGeneratorSetup();

            if (currentWS != null)
            {
                currentWS = null;
            }
            currentWSNumber = 0;
            regKeyApp = null;
            canBeMaster = Convert.ToBoolean(Generator_Setup.canBeMaster);
            canBeSlave = Convert.ToBoolean(Generator_Setup.canBeSlave);
        }
        #endregion
        #region setupWorkSheet
        /// <summary>
        /// Registers ws under wsNum and replaces any worksheet already stored under that number, so
        /// Dictionary.Add never sees a duplicate key. currentWS is not changed, so if wsNum is the
        /// selected number the selection still points at the old object.
        /// </summary>
        public void setupWS(WorkSheet ws, UInt32 wsNum)
        {
            if (wsList.Count > 0)
            {
                try
                {
                    WorkSheet w;
                    if (wsList.TryGetValue(wsNum, out w))
                    {
                        wsList.Remove(wsNum);
                    }
                }
                catch
                {
                }
            }
            wsList.Add(wsNum, ws);
        }
        #endregion
        #region Register help

        /// <summary>
        /// Maps a four-letter application code to its full key name by exact, case-sensitive match.
        /// Any other code, e.g. "ramp", gives an empty string, and a null appName throws
        /// NullReferenceException.
        /// </summary>
        string getKey(string appName)
        {
            if (appName.Equals("MAIN"))
            {
                return "MAIN";
            }
            if (appName.Equals("PR_F"))
            {
                return "PREFAULT";
            }
            if (appName.Equals("CT_M"))
            {
                return "CT_MAGNETIZATION";
            }
            if (appName.Equals("RAMP"))
            {
                return "RAMPING";
            }
            if (appName.Equals("SEQR"))
            {
                return "SEQUENCER";
            }
            return "";
        }
        #endregion
        #region Main_Application

        public void SwitchAcDcAllWS(string Freq, string AmplitudeRamp, string DcRamp, string FreqRamp)
        {
            Int32 freq = Convert.ToInt32(Math.Round(Convert.ToDouble(Freq), 3) * 1000);
            // amp and dc hold the level taken from the opposite field: amp is written into dc and
            // dc into amp1. Example: for DC, amp1 230000 becomes dc 230000 and amp1 0; for AC, dc
            // 230000 becomes amp1 230000 and dc 0.
            Int32 amp = 0;
            Int32 dc = 0;
            WorkSheet ws;
            foreach (KeyValuePair<UInt32, WorkSheet> pair in wsList)
            {
                ws = pair.Value;
                if (freq == 0)//Dc
                {
                    amp = ws.WsValues.amp1.value;
                    dc = 0;
                }
                else//Ac
                {
                    dc = ws.WsValues.dc.value;
                    amp = 0;
                }
                ws.WsValues.dc.value = amp;
                // Unlike writeRMSProperties, this path copies each changed value into WsData right
                // away, next to setting the dirty flag.
                if (ws.WsValues.dc.value != ws.WsData.dc)
                {
                    ws.WsValues.dc.dirty = true;
                    ws.WsData.dc = amp;
                }

                ws.WsValues.amp1.value = dc;
                if (ws.WsValues.amp1.value != ws.WsData.amp1)
                {
                    ws.WsValues.amp1.dirty = true;
                    ws.WsData.amp1 = dc;
                }

                ws.WsValues.frequency.value = freq;
                if (ws.WsValues.frequency.value != ws.WsData.frequency)
                {
                    ws.WsValues.frequency.dirty = true;
                    ws.WsData.frequency = freq;
                }
                //Ramping
                if (DcRamp != "")
                {
                    // An empty ramp string leaves that ramp unchanged. Any other text is parsed
                    // and scaled like the frequency, e.g. "0.5" gives 500.
                    ws.WsValues.dc_ramp.value = Convert.ToInt32(Math.Round(Convert.ToDouble(DcRamp), 3) * 1000);
                    if (ws.WsValues.dc_ramp.value != ws.WsData.dc_ramp)
                    {
                        ws.WsValues.dc_ramp.dirty = true;
                        ws.WsData.dc_ramp = ws.WsValues.dc_ramp.value;
                    }
                }
                if (AmplitudeRamp != "")
                {
                    ws.WsValues.amp1_ramp.value = Convert.ToInt32(Math.Round(Convert.ToDouble(AmplitudeRamp), 3) * 1000);
                    if (ws.WsValues.amp1_ramp.value != ws.WsData.amp1_ramp)
                    {
                        ws.WsValues.amp1_ramp.dirty = true;
                        ws.WsData.amp1_ramp = ws.WsValues.amp1_ramp.value;
                    }
                }
                if (FreqRamp != "")
                {
                    ws.WsValues.frequency_ramp.value = Convert.ToInt32(Math.Round(Convert.ToDouble(FreqRamp), 3) * 1000);
                    if (ws.WsValues.frequency_ramp.value != ws.WsData.frequency_ramp)
                    {
                        ws.WsValues.frequency_ramp.dirty = true;
                        ws.WsData.frequency_ramp = ws.WsValues.frequency_ramp.value;
                    }
                }
                // UpdateBoard runs for every worksheet, whether or not a field changed.
                ws.UpdateBoard();
            }
        }
        /*
         * Makes every worksheet follow the AC or DC kind of the first worksheet
         * */
        public UInt32 Check_AC_DC_Consistancy()
        {
            // The reference kind comes from the first entry in wsList's enumeration order:
            // frequency 0 means DC, anything else means AC. An empty wsList makes ElementAt throw
            // ArgumentOutOfRangeException. The first worksheet always matches itself and is never
            // rewritten.
            int DCFreq = wsList.ElementAt<KeyValuePair<UInt32, WorkSheet>>(0).Value.WsValues.frequency.value;
            WorkSheet ws;
            int wsFreq;
            DEFAULT_GENERATOR_SETUP result;
            Int32 defaultFreq;
            foreach (KeyValuePair<UInt32, WorkSheet> pair in wsList)
            {
                ws = pair.Value;
                wsFreq = ws.WsValues.frequency.value;
                // The default frequency is reloaded with Reg2val on every pass; it is used only
                // when a DC worksheet must become AC.
                result = new DEFAULT_GENERATOR_SETUP();
                result.Reg2val();
                defaultFreq = result.frequency;

                // Only worksheets whose kind differs from the reference are rewritten. For
                // example, reference 50000 and worksheet frequency 0 is a DC worksheet that must
                // turn AC.
                if ((DCFreq != 0 && wsFreq == 0) || (DCFreq == 0 && wsFreq != 0))
                {
                    Int32 defaultOfWrongKind = 0;
                    Int32 ac, dc, dcR, ampR, frq, frqR;
                    ac = dc = frq = dcR = ampR = frqR = 0;

                    // AC to DC: the old amp1 goes to dc, amp1 and frequency become 0, and the dc
                    // and amp1 ramps are cleared.
                    if (DCFreq == 0)//AC to DC
                    {
                        ac = ws.WsValues.amp1.value;
                        dc = 0;
                        frq = 0;

                        dcR = 0;
                        ampR = 0;
                        frqR = 0;
                    }
                    else//DC to AC
                    {
                        // DC to AC: frequency takes the stored default, the old dc goes to amp1,
                        // and dc becomes 0.
                        frq = defaultOfWrongKind = defaultFreq;
                        dc = ws.WsValues.dc.value;
                        ampR = 0;

                        ac = 0;
                        dcR = 0;
                        frqR = 0;
                    }

                    // ac and dc again name the source field: ac is written into dc, and dc into
                    // amp1.
                    ws.WsValues.dc.value = ac;
                    if (ws.WsValues.dc.value != ws.WsData.dc)
                    {
                        ws.WsValues.dc.dirty = true;
                        ws.WsData.dc = ac;
                    }

                    ws.WsValues.amp1.value = dc;
                    if (ws.WsValues.amp1.value != ws.WsData.amp1)
                    {
                        ws.WsValues.amp1.dirty = true;
                        ws.WsData.amp1 = dc;
                    }

                    // defaultOfWrongKind is 0 on the AC to DC path and the default frequency on
                    // the DC to AC path. The frequency ramp is left as it was on both paths.
                    ws.WsValues.frequency.value = defaultOfWrongKind;
                    if (ws.WsValues.frequency.value != ws.WsData.frequency)
                    {
                        ws.WsValues.frequency.dirty = true;
                        ws.WsData.frequency = defaultOfWrongKind;
                    }

                    ws.WsValues.dc_ramp.value = dcR;
                    if (ws.WsValues.dc_ramp.value != ws.WsData.dc_ramp)
                    {
                        ws.WsValues.dc_ramp.dirty = true;
                        ws.WsData.dc_ramp = ws.WsValues.dc_ramp.value;
                    }

                    ws.WsValues.amp1_ramp.value = ampR;
                    if (ws.WsValues.amp1_ramp.value != ws.WsData.amp1_ramp)
                    {
                        ws.WsValues.amp1_ramp.dirty = true;
                        ws.WsData.amp1_ramp = ws.WsValues.amp1_ramp.value;
                    }
                }
                // UpdateBoard runs for every worksheet, including unchanged ones.
                ws.UpdateBoard();
            }
            // The selection is not touched, so the current worksheet number is returned unchanged.
            return this.currentWSNumber;
        }

        #endregion
        #region Main
        /// <summary>
        /// Pushes every stored worksheet through UpdateBoard without touching dirty flags or the
        /// selection.
        /// </summary>
        public void writeWorksheets()
        {
            foreach (KeyValuePair<UInt32, WorkSheet> pair in wsList)
            {
                pair.Value.UpdateBoard();
            }
        }

        /// <summary>
        /// Selects wsNumber only when it differs from the current number or nothing is selected,
        /// and setDirtyBit takes effect only on that path. After a switch, setCurrentWorksheet has
        /// already called UpdateBoard once before the call below. The new worksheet stays selected
        /// afterwards.
        /// </summary>
        public void WriteWorksheetToBoard(Boolean useDefaultData, UInt32 wsNumber, Boolean setDirtyBit)
        {
            if (currentWSNumber != wsNumber || currentWS == null)
            {
                setCurrentWorksheet(useDefaultData, wsNumber, setDirtyBit);
            }
            currentWS.UpdateBoard();
        }

        /// <summary>
        /// Temporarily selects wsNumber, creating and storing an empty WorkSheet if none exists,
        /// and has it fetch values for board worksheet wsToReadFrom through GetRMSvalues. It then
        /// restores the previous selection. If GetRMSvalues or saveTo throws, the restore lines are
        /// skipped and wsNumber stays selected; a newly created worksheet stays in wsList either
        /// way.
        /// </summary>
        public void RetrieveRMSValues(UInt32 wsNumber, UInt32 wsToReadFrom, UInt32 fetchMask, Boolean fetchMeasValues)
        {
            UInt32 prev = currentWSNumber;
            WorkSheet prevWs = currentWS;
            currentWSNumber = wsNumber;

            bool exists = false;
            WorkSheet ws = null;
            exists = wsList.TryGetValue(currentWSNumber, out ws);
            if (exists)
            {
                currentWS = ws;
            }
            else
            {
                currentWS = new WorkSheet(this, NAME, wsNumber);
                if (currentWS == null)
                {
                    throw new Exception("Error: currentWS empty: " + NAME);
                }
                wsList.Add(currentWSNumber, currentWS);
            }

            // The device count is CONNECTED_DEVICES only for a VG device in a serial mode or a CG
            // device in a parallel mode. For example, a CG device in Serial mode passes 1.
            int devices = 1;
            if ((DEVICE_TYPE == SystemSettings.DEVICE_TYPE_VG && (MODE == GeneratorModeEnum.Serial || MODE == GeneratorModeEnum.SerialSlave))
                || (DEVICE_TYPE == SystemSettings.DEVICE_TYPE_CG && (MODE == GeneratorModeEnum.Parallel || MODE == GeneratorModeEnum.ParallelSlave)))
            {
                devices = CONNECTED_DEVICES;
            }
            currentWS.GetRMSvalues(wsToReadFrom, devices, fetchMask, fetchMeasValues);
            currentWS.WsValues.saveTo(currentWS.WsData, false, SystemSettings.DATA_TYPE_ALL);
            currentWSNumber = prev;
            currentWS = prevWs;
        }

        /// <summary>
        /// Replaces the selected worksheet's WsData with data, then calls saveTo into that same
        /// object with true, then UpdateBoard. A worksheet must already be selected, or currentWS
        /// is null and this throws NullReferenceException.
        /// </summary>
        public void writeWSData(WorkSheet_Data data)
        {
            currentWS.WsData = data;
            currentWS.WsValues.saveTo(data, true, SystemSettings.DATA_TYPE_ALL);
            currentWS.UpdateBoard();
        }

        /// <summary>
        /// Makes wsNumber the selection and accepts any number: a new number gets an empty
        /// WorkSheet that is added to wsList. With initBoard, every field listed in setDirtyBitOn
        /// is marked dirty first. UpdateBoard is called in either case.
        /// </summary>
        public void setCurrentWorksheet(Boolean useDefaultData, UInt32 wsNumber, Boolean initBoard)
        {
            currentWS = null;
            currentWSNumber = wsNumber;

            bool exists = false;
            WorkSheet ws = null;
            exists = wsList.TryGetValue(currentWSNumber, out ws);
            if (exists)
            {
                currentWS = ws;
            }
            else
            {
                currentWS = new WorkSheet(this, NAME, wsNumber);
                if (currentWS == null)
                {
                    throw new Exception("Error: currentWS empty: " + NAME);
                }
                wsList.Add(currentWSNumber, currentWS);
            }
            if (initBoard)
            {
                setDirtyBitOn();
            }
            currentWS.UpdateBoard();
        }

        /// <summary>
        /// Writes up to eight settings into worksheet workSheet, which is selected and left
        /// selected, and NaN leaves a setting unchanged. Each value is rounded to three decimals
        /// and scaled by 1000, e.g. amp 1.23456 gives 1235. A field is marked dirty only when the
        /// new value differs from the one already in WsValues. If workSheet equals currentWSNumber
        /// no selection happens here, so a worksheet must already be loaded under that number.
        /// </summary>
        public void WriteGenData(UInt32 workSheet, Double dc, Double dcRamp, Double amp, Double ampRamp, Double angle, Double angleRamp, Double freq, Double freqRamp)
        {
            if (currentWSNumber != workSheet)
            {
                setCurrentWorksheet(false, workSheet, false);
            }
            // Double.Equals, unlike ==, treats NaN as equal to NaN, so this comparison does detect
            // a NaN argument.
            if (dc.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(dc, 3) * 1000);
                if (v != currentWS.WsValues.dc.value)
                {
                    currentWS.WsValues.dc.value = v;
                    currentWS.WsValues.dc.dirty = true;
                }
            }
            if (dcRamp.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(dcRamp, 3) * 1000);
                if (v != currentWS.WsValues.dc_ramp.value)
                {
                    currentWS.WsValues.dc_ramp.value = v;
                    currentWS.WsValues.dc_ramp.dirty = true;
                }
            }
            if (amp.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(amp, 3) * 1000);
                if (v != currentWS.WsValues.amp1.value)
                {
                    currentWS.WsValues.amp1.value = v;
                    currentWS.WsValues.amp1.dirty = true;
                }
            }
            if (ampRamp.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(ampRamp, 3) * 1000);
                if (v != currentWS.WsValues.amp1_ramp.value)
                {
                    currentWS.WsValues.amp1_ramp.value = v;
                    currentWS.WsValues.amp1_ramp.dirty = true;
                }
            }
            if (angle.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(angle, 3) * 1000);
                if (v != currentWS.WsValues.angle.value)
                {
                    currentWS.WsValues.angle.value = v;
                    currentWS.WsValues.angle.dirty = true;
                }
            }
            if (angleRamp.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(angleRamp, 3) * 1000);
                if (v != currentWS.WsValues.angle_ramp.value)
                {
                    currentWS.WsValues.angle_ramp.value = v;
                    currentWS.WsValues.angle_ramp.dirty = true;
                }
            }
            if (freq.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(freq, 3) * 1000);
                if (v != currentWS.WsValues.frequency.value)
                {
                    currentWS.WsValues.frequency.value = v;
                    currentWS.WsValues.frequency.dirty = true;
                }
            }
            if (freqRamp.Equals(Double.NaN) == false)
            {
                Int32 v = Convert.ToInt32(Math.Round(freqRamp, 3) * 1000);
                if (v != currentWS.WsValues.frequency_ramp.value)
                {
                    currentWS.WsValues.frequency_ramp.value = v;
                    currentWS.WsValues.frequency_ramp.dirty = true;
                }
            }
            // getFrom receives WsData by reference with the type argument 3 here, where the other
            // write paths pass DATA_TYPE_ALL.
            currentWS.WsValues.getFrom(ref currentWS.WsData, 3);
            currentWS.UpdateBoard();
        }

        /// <summary>
        /// Selects wsNumber by a linear search of wsList, creating it if absent, and leaves it
        /// selected. It then passes NUMBER_OF_RMS_VALUES "0" strings to writeRMSProperties, which
        /// sets dc, amplitude, angle and frequency to 0, skips the harmonic block because there are
        /// only four entries, and ends with UpdateBoard.
        /// </summary>
        public void SetRmsValuesToZero(UInt32 wsNumber)
        {
            currentWS = null;
            currentWSNumber = wsNumber;

            bool exists = false;
            foreach (KeyValuePair<UInt32, WorkSheet> pair in wsList)
            {
                if (pair.Key.Equals(currentWSNumber))
                {
                    currentWS = pair.Value;
                    exists = true;
                    break;
                }
            }
            if (exists == false)
            {
                currentWS = new WorkSheet(this, NAME, wsNumber);
                if (currentWS == null)
                {
                    throw new Exception("Error: currentWS empty: " + NAME);
                }
                wsList.Add(currentWSNumber, currentWS);
            }
            List<string> data = new List<string>();
            for (int i = 0; i < NUMBER_OF_RMS_VALUES; ++i)
                data.Add("0");
            writeRMSProperties(data);
         
        }
        /// <summary>
        /// Marks the fourteen amplitude, angle, dc, frequency, multiplier and ramp fields of the
        /// selected worksheet dirty; the three harmonic percentage fields are not included. Needs a
        /// non-null currentWS.
        /// </summary>
        void setDirtyBitOn()
        {
            currentWS.WsValues.amp1.dirty = true;
            currentWS.WsValues.amp1_ramp.dirty = true;
            currentWS.WsValues.amp2.dirty = true;
            currentWS.WsValues.amp2_ramp.dirty = true;
            currentWS.WsValues.amp3.dirty = true;
            currentWS.WsValues.amp3_ramp.dirty = true;
            currentWS.WsValues.angle.dirty = true;
            currentWS.WsValues.angle_ramp.dirty = true;
            currentWS.WsValues.dc.dirty = true;
            currentWS.WsValues.dc_ramp.dirty = true;
            currentWS.WsValues.freq_multiply2.dirty = true;
            currentWS.WsValues.freq_multiply3.dirty = true;
            currentWS.WsValues.frequency.dirty = true;
            currentWS.WsValues.frequency_ramp.dirty = true;
        }

        /// <summary>
        /// Selects the worksheet with both flags true, so every field in setDirtyBitOn is marked
        /// dirty before UpdateBoard. A new number gets a newly constructed WorkSheet.
        /// </summary>
        public void loadDefault(UInt32 worksheet)
        {
            bool useDefault = true;
            bool initBoard = true;
            setCurrentWorksheet(useDefault, worksheet, initBoard);
        }

        /// <summary>
        /// Copies worksheet fromWS into toWs through copyToWS with typeMask, creating either
        /// worksheet if missing; created worksheets stay in wsList. The previous selection is
        /// restored at the end, but not if an exception is thrown first. fromWS and toWs must
        /// differ: with equal numbers only the first branch matches, so toWs counts as missing and
        /// Dictionary.Add throws ArgumentException for the existing key.
        /// </summary>
        public void copyWorksheet(UInt32 fromWS, UInt32 toWs, bool initBoard, bool updateBoard, UInt32 typeMask)
        {
            WorkSheet savePreviousWorksheet = currentWS;
            UInt32 savePreviousWorksheetNumber = currentWSNumber;

            currentWS = null;
            currentWSNumber = toWs;
            
            bool fromWSExists = false;
            bool toWsExists = false;
            WorkSheet tempWSS = null;
            foreach (KeyValuePair<UInt32, WorkSheet> pair in wsList)
            {
                if (pair.Key == fromWS)
                {
                    tempWSS = pair.Value;
                    fromWSExists = true;
                }
                else if (pair.Key == toWs)
                {
                    currentWS = pair.Value;
                    toWsExists = true;
                }
            }
            if (fromWSExists == false)
            {
                tempWSS = new WorkSheet(this, NAME, fromWS);
                wsList.Add(fromWS, tempWSS);
            }
            if (toWsExists == false)
            {
                currentWS = new WorkSheet(this, NAME, toWs);
                wsList.Add(toWs, currentWS);
            }
            if (tempWSS == null)
            {
                throw new Exception("Error: tempWSS empty: " + NAME);
            }
            if (currentWS == null)
            {
                throw new Exception("Error: currentWS empty: " + NAME);
            }
            
            currentWS.copyToWS(tempWSS, typeMask);
            if (initBoard)
            {
                // setDirtyBitOn acts on currentWS, which at this point is the destination
                // worksheet.
                setDirtyBitOn();   
            }
            if (updateBoard)
            {
                currentWS.UpdateBoard();
            }
            currentWS = savePreviousWorksheet;
            currentWSNumber = savePreviousWorksheetNumber;
        }


        /// <summary>
        /// Reads five strings from data in fixed order: base, third and fifth harmonic percentages,
        /// then the two frequency multipliers; fewer entries make ElementAt throw. It writes into
        /// the currently selected worksheet. Percentages are rounded but not scaled, while
        /// multipliers are scaled by 1000, e.g. "2.5" gives 2500. Returns true if any field differs
        /// from WsData; dirty flags are only set here, never cleared.
        /// </summary>
        public bool writeHarmonicsProperties(string applicationName, UInt32 worksheet, List<string> data)
        {
            bool dirty = false;
            // Convert.ToInt32 rounds half to even, so a percentage of 12.5 becomes 12 and 13.5
            // becomes 14.
            currentWS.WsValues.harmonicsBaseProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(0)), 3));
            if (currentWS.WsValues.harmonicsBaseProcentage.value != currentWS.WsData.harmonicsBaseProcentage)
            {
                currentWS.WsValues.harmonicsBaseProcentage.dirty = true;
                dirty = true;
            }
            currentWS.WsValues.harmonicsThirdProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(1)), 3));
            if (currentWS.WsValues.harmonicsThirdProcentage.value != currentWS.WsData.harmonicsThirdProcentage)
            {
                currentWS.WsValues.harmonicsThirdProcentage.dirty = true;
                dirty = true;
            }
            currentWS.WsValues.harmonicsFifthProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(2)), 3));
            if (currentWS.WsValues.harmonicsFifthProcentage.value != currentWS.WsData.harmonicsFifthProcentage)
            {
                currentWS.WsValues.harmonicsFifthProcentage.dirty = true;
                dirty = true;
            }
            currentWS.WsValues.freq_multiply2.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(3)) * 1000, 3));
            if (currentWS.WsValues.freq_multiply2.value != currentWS.WsData.freq_multiply2)
            {
                currentWS.WsValues.freq_multiply2.dirty = true;
                dirty = true;
            }
            currentWS.WsValues.freq_multiply3.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(4)) * 1000, 3));
            if (currentWS.WsValues.freq_multiply3.value != currentWS.WsData.freq_multiply3)
            {
                currentWS.WsValues.freq_multiply3.dirty = true;
                dirty = true;
            }
            // The comparisons with WsData are made before getFrom is called with WsData, so they
            // see the values held before this call.
            currentWS.WsValues.getFrom(ref currentWS.WsData, SystemSettings.DATA_TYPE_ALL);
            currentWS.UpdateBoard();
            return dirty;
        }
        /// <summary>
        /// Sends a property list to the ramping writer or the RMS writer. Only the code "RAMP"
        /// together with worksheet WORKSHEET_INDEX_RAMPING takes the ramping path, with sign
        /// checking on; every other combination is handled as RMS data. Empty entries become "0.00"
        /// first, so the empty-string checks in writeRMSProperties never skip a field on this path.
        /// A null entry makes val.Equals throw NullReferenceException.
        /// </summary>
        public bool writeProperties(string applicationName, UInt32 worksheet, List<string> data)
        {
            List<string> l = new List<string>();
            //Check for missing values, if there are any, we fill them up with 0's
            bool dirty = false;
            foreach (string val in data)
            {
                if (val.Equals(""))
                    l.Add("0.00");
                else
                    l.Add(val);
            }
            //check if ramping
            if (applicationName == "RAMP" && worksheet == SystemSettings.WORKSHEET_INDEX_RAMPING)
                dirty=writeRampingProperties(l,true);
            else//Assume RMS
                dirty = writeRMSProperties(l);

            return dirty;
        }

        /// <summary>
        /// Resets harmonic defaults on worksheet numbers 1 up to wsList.Count - 1; with four stored
        /// worksheets it visits 1, 2 and 3 and skips 0. Numbers come from counting, not from the
        /// keys, so with keys 0, 5 and 9 it visits 1 and 2 and creates them. Each selection already
        /// calls UpdateBoard once, and a second call follows only when the generator is not a
        /// supply. The previous number is selected again at the end, which calls UpdateBoard as
        /// well.
        /// </summary>
        public void setHarmonicsDefault()
        {
            UInt32 worksheetIterator = 1;//First index in WS list
            UInt32 prev = currentWSNumber;
            UInt32 numberOfWS = (UInt32)wsList.Count<KeyValuePair<UInt32, WorkSheet>>();
            for (worksheetIterator = 1; worksheetIterator < numberOfWS; ++worksheetIterator)
            {
                setCurrentWorksheet(false, worksheetIterator, false);

                WorkSheet worksheet = currentWS;
                WorkSheet.SetHarmonicsDefaultValues(worksheet);
                if (isSupply==false)
                {
                    worksheet.UpdateBoard();
                }
            }
            setCurrentWorksheet(false, prev, false);
        }
        /// <summary>
        /// Writes the selected worksheet from data in fixed order: dc, amplitude, angle, frequency,
        /// then optionally the base, third and fifth harmonic percentages and the two multipliers.
        /// At least four entries are needed, and more than four means all nine must be present, or
        /// ElementAt throws. An empty string leaves that field as it was. Returns true if any
        /// written field differs from WsData.
        /// </summary>
        bool writeRMSProperties(List<string> data)
        {
            bool dirty = false;
            //DC
            if ((data.ElementAt<string>(0)) != "")
            {
                // Parsed with the current culture, rounded to three decimals and scaled, e.g.
                // "12.3456" becomes 12346.
                currentWS.WsValues.dc.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(0)), 3) * 1000);
                if (currentWS.WsValues.dc.value != currentWS.WsData.dc)
                {
                    currentWS.WsValues.dc.dirty = true;
                    dirty = true;
                }
            }
            //AMPLITUDE
            if ((data.ElementAt<string>(1)) != "")
            {
                currentWS.WsValues.amp1.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(1)), 3) * 1000);
                if (currentWS.WsValues.amp1.value != currentWS.WsData.amp1)
                {
                    currentWS.WsValues.amp1.dirty = true;
                    dirty = true;
                }
            }
            //ANGLE
            if ((data.ElementAt<string>(2)) != "")
            {
                currentWS.WsValues.angle.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(2)), 3) * 1000);
                if (currentWS.WsValues.angle.value != currentWS.WsData.angle)
                {
                    currentWS.WsValues.angle.dirty = true;
                    dirty = true;
                }
            }
            //FREQUENCY
            if ((data.ElementAt<string>(3)) != "")
            {
                currentWS.WsValues.frequency.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(3)), 3) * 1000);
                if (currentWS.WsValues.frequency.value != currentWS.WsData.frequency)
                {
                    currentWS.WsValues.frequency.dirty = true;
                    dirty = true;
                }
            }
            if (data.Count > 4)
            {
                //HB
                if ((data.ElementAt<string>(4)) != "")
                {
                    // Harmonic percentages are rounded but stored without scaling.
                    currentWS.WsValues.harmonicsBaseProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(4)), 3));
                    if (currentWS.WsValues.harmonicsBaseProcentage.value != currentWS.WsData.harmonicsBaseProcentage)
                    {
                        currentWS.WsValues.harmonicsBaseProcentage.dirty = true;
                        dirty = true;
                    }
                }
                //H3
                if ((data.ElementAt<string>(5)) != "")
                {
                    currentWS.WsValues.harmonicsThirdProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(5)), 3));
                    if (currentWS.WsValues.harmonicsThirdProcentage.value != currentWS.WsData.harmonicsThirdProcentage)
                    {
                        currentWS.WsValues.harmonicsThirdProcentage.dirty = true;
                        dirty = true;
                    }
                }
                //H5
                if ((data.ElementAt<string>(6)) != "")
                {
                    currentWS.WsValues.harmonicsFifthProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(6)), 3));
                    if (currentWS.WsValues.harmonicsFifthProcentage.value != currentWS.WsData.harmonicsFifthProcentage)
                    {
                        currentWS.WsValues.harmonicsFifthProcentage.dirty = true;
                        dirty = true;
                    }
                }  
                //K2
                if ((data.ElementAt<string>(7)) != "")
                {
                    // Multipliers are scaled before rounding, e.g. "3" gives 3000.
                    currentWS.WsValues.freq_multiply2.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(7)) * 1000, 3));
                    if (currentWS.WsValues.freq_multiply2.value != currentWS.WsData.freq_multiply2)
                    {
                        currentWS.WsValues.freq_multiply2.dirty = true;
                        dirty = true;
                    }
                }  
                //K3
                if ((data.ElementAt<string>(8)) != "")
                {
                    currentWS.WsValues.freq_multiply3.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(8)) * 1000, 3));
                    if (currentWS.WsValues.freq_multiply3.value != currentWS.WsData.freq_multiply3)
                    {
                        currentWS.WsValues.freq_multiply3.dirty = true;
                        dirty = true;
                    }
                }
            }
            
            currentWS.WsValues.getFrom(ref currentWS.WsData, SystemSettings.DATA_TYPE_ALL);
            currentWS.UpdateBoard();
            return dirty;
        }
        bool writeRampingProperties(List<string> data,bool checkSign)
        {
            bool dirty = false;
            int temp = currentWS.WsValues.dc_ramp.value;
            currentWS.WsValues.dc_ramp.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(0)), 3) * 1000);
            // With checkSign, the new rate takes the sign of the stored one, because
            // getRampingProperties hands out magnitudes: stored -500 and input "0.3" give -300. A
            // stored 0 has sign 0, so input "0.3" then also becomes -300, while an input of 0
            // stays 0.
            if (checkSign && Math.Sign(temp) != Math.Sign(currentWS.WsValues.dc_ramp.value))
                currentWS.WsValues.dc_ramp.value *= (-1);

            if (currentWS.WsValues.dc_ramp.value != currentWS.WsData.dc_ramp)
            {
                currentWS.WsValues.dc_ramp.dirty = true;
                dirty = true;
            }
            temp = currentWS.WsValues.amp1_ramp.value;
            currentWS.WsValues.amp1_ramp.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(1)), 3) * 1000);

            if (checkSign && Math.Sign(temp) != Math.Sign(currentWS.WsValues.amp1_ramp.value))
                currentWS.WsValues.amp1_ramp.value *= (-1);

            if (currentWS.WsValues.amp1_ramp.value != currentWS.WsData.amp1_ramp)
            {
                currentWS.WsValues.amp1_ramp.dirty = true;
                dirty = true;
            }
            // The angle ramp keeps its given sign; no sign check applies to it.
            currentWS.WsValues.angle_ramp.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(2)), 3) * 1000);
            if (currentWS.WsValues.angle_ramp.value != currentWS.WsData.angle_ramp)
            {
                currentWS.WsValues.angle_ramp.dirty = true;
                dirty = true;
            }
            temp = currentWS.WsValues.frequency_ramp.value;
            currentWS.WsValues.frequency_ramp.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(3)), 3) * 1000);

            if (checkSign && Math.Sign(temp) != Math.Sign(currentWS.WsValues.frequency_ramp.value))
                currentWS.WsValues.frequency_ramp.value *= (-1);

            if (currentWS.WsValues.frequency_ramp.value != currentWS.WsData.frequency_ramp)
            {
                currentWS.WsValues.frequency_ramp.dirty = true;
                dirty = true;
            }
            if (data.Count > 4)
            {
                currentWS.WsValues.harmonicsBaseProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(4)), 3));
                if (currentWS.WsValues.harmonicsBaseProcentage.value != currentWS.WsData.harmonicsBaseProcentage)
                {
                    currentWS.WsValues.harmonicsBaseProcentage.dirty = true;
                    dirty = true;
                }
                currentWS.WsValues.harmonicsThirdProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(5)), 3));
                if (currentWS.WsValues.harmonicsThirdProcentage.value != currentWS.WsData.harmonicsThirdProcentage)
                {
                    currentWS.WsValues.harmonicsThirdProcentage.dirty = true;
                    dirty = true;
                }
                currentWS.WsValues.harmonicsFifthProcentage.value = Convert.ToInt32(Math.Round(Convert.ToDouble(data.ElementAt<string>(6)), 3));
                if (currentWS.WsValues.harmonicsFifthProcentage.value != currentWS.WsData.harmonicsFifthProcentage)
                {
                    currentWS.WsValues.harmonicsFifthProcentage.dirty = true;
                    dirty = true;
                }
            }
            currentWS.WsValues.getFrom(ref currentWS.WsData, SystemSettings.DATA_TYPE_ALL);
            currentWS.UpdateBoard();
            return dirty;
        }
        /// <summary>
        /// Runs only when worksheet 1 or 3 is selected, and sets the direction of the ramp rates
        /// stored in worksheet 2 from worksheets 1 and 3. Each of the dc, amplitude and frequency
        /// ramps keeps its magnitude: it becomes positive when worksheet 1's value is at most
        /// worksheet 3's and negative otherwise, and zero stays zero. The angle ramp passes through
        /// unchanged.
        /// </summary>
        public void UpdateRampingValues()
        {
            if (currentWSNumber == 0x01 || currentWSNumber == 0x03)
            {
                UInt32 prev = currentWSNumber;
                WorkSheet thisWs = currentWS;
                WorkSheet WorkSheetWithHighestAmplitude = currentWS;
                WorkSheet WorkSheetWithLowestAmplitude = currentWS;
                List<string> data = new List<string>();
                if (currentWSNumber == 0x01)
                {
                    WorkSheetWithHighestAmplitude = currentWS;
                    // Each setCurrentWorksheet call here also runs UpdateBoard on the worksheet it
                    // selects.
                    setCurrentWorksheet(false, 3, false);
                    WorkSheetWithLowestAmplitude = getWorksheet();
                }
                else if (currentWSNumber == 0x03)
                {
                    WorkSheetWithLowestAmplitude = currentWS;
                    setCurrentWorksheet(false, 1, false);
                    WorkSheetWithHighestAmplitude = getWorksheet();
                }
                setCurrentWorksheet(false, 2, false);
                thisWs = getWorksheet();

                Int32 temp = thisWs.WsValues.dc_ramp.value;
                if (temp != 0)
                {
                    // Example: worksheet 1 dc 10000, worksheet 3 dc 5000 and a ramp of 200 give
                    // -200; with the two dc values swapped, the result is 200.
                    if (WorkSheetWithHighestAmplitude.WsValues.dc.value <= WorkSheetWithLowestAmplitude.WsValues.dc.value)
                    {
                        temp *= Math.Sign(temp);
                    }
                    else
                    {
                        temp = (temp * Math.Sign(temp)) * (-1);
                    }
                }
                // Values go back to unscaled text, e.g. -200 becomes -0.2, because
                // writeRampingProperties scales by 1000 again. Sign checking is off for that call,
                // so these signs are kept.
                data.Add(Convert.ToString(Convert.ToDouble(temp) / 1000));

                temp = thisWs.WsValues.amp1_ramp.value;
                if (temp != 0)
                {
                    if (WorkSheetWithHighestAmplitude.WsValues.amp1.value <= WorkSheetWithLowestAmplitude.WsValues.amp1.value)
                    {
                        temp *= Math.Sign(temp);
                    }
                    else
                    {
                        temp = (temp * Math.Sign(temp)) * (-1);
                    }
                }
                data.Add(Convert.ToString(Convert.ToDouble(temp) / 1000));

                temp = thisWs.WsValues.angle_ramp.value;
                data.Add(Convert.ToString(Convert.ToDouble(temp) / 1000));

                temp = thisWs.WsValues.frequency_ramp.value;
                if (temp != 0)
                {
                    if (WorkSheetWithHighestAmplitude.WsValues.frequency.value <= WorkSheetWithLowestAmplitude.WsValues.frequency.value)
                    {
                        temp *= Math.Sign(temp);
                    }
                    else
                    {
                        temp = (temp * Math.Sign(temp)) * (-1);
                    }
                }
                data.Add(Convert.ToString(Convert.ToDouble(temp) / 1000));
                writeRampingProperties(data, false);
                // prev is 1 or 3 and worksheet 2 is selected here, so this restore always runs.
                if (prev != currentWSNumber)
                {
                    setCurrentWorksheet(false, prev, false);
                }
            }
        }
        /// <summary>
        /// Returns the selected worksheet, which is null until something is selected.
        /// </summary>
        public WorkSheet getWorksheet()
        {
            return currentWS;
        }
        /// <summary>
        /// true gives the four ramp values from getRampingProperties, false the nine RMS values
        /// from getRMSProperties.
        /// </summary>
        public List<string> getPropertyList(bool getRampProperties)
        {
            if (getRampProperties)
            {
                return getRampingProperties();
            }
            else
            {
                return getRMSProperties();
            }
        }
        public List<string> getRMSProperties()
        {
            List<string> data = new List<string>();
            Double v = Math.Round(Convert.ToDouble(currentWS.WsValues.dc.value), 3);
            v = v / 1000;

            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.amp1.value), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.angle.value), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.frequency.value), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.harmonicsBaseProcentage.value), 3);
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.harmonicsThirdProcentage.value), 3);
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.harmonicsFifthProcentage.value), 3);
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.freq_multiply2.value), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.freq_multiply3.value), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));
            return data;
        }
        /// <summary>
        /// Returns the dc, amplitude and frequency ramps as magnitudes, e.g. -250 gives 0.25, and
        /// the angle ramp with its sign. writeRampingProperties with checkSign restores the stored
        /// sign when these values are written back.
        /// </summary>
        public List<string> getRampingProperties()
        {
            List<string> data = new List<string>();

            Double v = Math.Round(Convert.ToDouble(Math.Abs(currentWS.WsValues.dc_ramp.value)), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(Math.Abs(currentWS.WsValues.amp1_ramp.value)), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(currentWS.WsValues.angle_ramp.value), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            v = Math.Round(Convert.ToDouble(Math.Abs(currentWS.WsValues.frequency_ramp.value)), 3);
            v = v / 1000;
            data.Add(Convert.ToString(v));

            return data;
        }

   

        /// <summary>
        /// Loads the setup with Reg2val(NAME) and copies it into the properties. ACTIVE and
        /// CONNECTED_DEVICES go through their setters, which call Save2Reg(NAME) again. The AC,
        /// mode and supply values go to the backing fields, which does not save. canBeMaster and
        /// canBeSlave are not reloaded here.
        /// </summary>
        public void getGeneratorSetup()
        {
            Generator_Setup.Reg2val(NAME);
            ACTIVE = Generator_Setup.isActive;
            isAc = Generator_Setup.isAc;
            mode = Generator_Setup.mode;
            isSupply = Generator_Setup.isSupply;
            IS_ENABLED = Convert.ToBoolean(Generator_Setup.isEnabled);
            DEVICE_TYPE = Generator_Setup.deviceType;
            CONNECTED_DEVICES = Generator_Setup.connectedDevices;
        }



        /// <summary>
        /// Copies active, AC, mode and supply back into Generator_Setup and saves under NAME.
        /// Connected devices are not copied here; the CONNECTED_DEVICES setter saves them on
        /// assignment.
        /// </summary>
        public void saveGeneratorSetup()
        {
            Generator_Setup.isActive = ACTIVE;
            Generator_Setup.isAc = isAc;
            Generator_Setup.mode = mode;
            Generator_Setup.isSupply = isSupply;
            Generator_Setup.Save2Reg(NAME);
        }
        public void getDefaultPropertyList(string generatorView)
        {
        }

        public void saveDefaultPropertyList(string generatorView)
        {
        }
        #endregion

        #endregion
    }
}
