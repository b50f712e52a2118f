using System;
using System.Collections.Generic;
using System.Linq;
using SverkerDLL.CANOpen;

namespace SverkerDLL.Database
{
    /// <summary>
    /// Contains the list of available generators (devices) in the system. It initializes all available generators.
    /// also contains methods for changing the active/inactive status for the generators.
    /// </summary>
    public class DeviceDatabase : IDatabase
    {
        private List<GeneratorBase> GeneratorList;
        private List<string> ActiveGeneratorList = new List<string>();
        private List<int> defaultSetupVG = new List<int>();
        private List<int> defaultSetupCG = new List<int>();

        /// <summary>
        /// The constructor builds the generator list before checking setup consistency, and the
        /// consistency check works only on registry records, so the in-memory generators keep the
        /// values they were built with.
        /// </summary>
        private DeviceDatabase()
        {
            //Convert with default setup according to Nodes in the System Instance
            CreateSystemGenerators();
            CheckSetupConsistancy();
        }

        /// <summary>
        /// Get singleton instance of itself.
        /// </summary>
        private static DeviceDatabase instance = null;
        private static object DBLock = new object();
        /// <summary>
        /// Creation happens under DBLock, so concurrent first callers share one instance and the
        /// registry consistency pass runs only once per process.
        /// </summary>
        public static DeviceDatabase Instance
        {
            get
            {
                lock (DBLock)
                {
                    if (instance == null)
                        instance = new DeviceDatabase();

                    return instance;
                }
            }
        }

        /// <summary>
        /// Voltage generators are checked before current generators; each group saves its own
        /// registry records and may reset worksheet angles for its device type.
        /// </summary>
        private void CheckSetupConsistancy()
        {
            CheckSetupConsistancyVG();
            CheckSetupConsistancyCG();
        }

        /// <summary>
        /// U1 leads the voltage group: its stored mode decides the mode and connected count of U2
        /// and U3, and of U4 when U4 is enabled and not a supply.
        /// </summary>
        private void CheckSetupConsistancyVG()
        {
            GENERATOR_SETUP Upar = new GENERATOR_SETUP();
            GENERATOR_SETUP User = new GENERATOR_SETUP();
            GENERATOR_SETUP U3 = new GENERATOR_SETUP();
            GENERATOR_SETUP Usup = new GENERATOR_SETUP();

            Upar.Reg2val("U1");
            User.Reg2val("U2");
            U3.Reg2val("U3");
            Usup.Reg2val("U4");
            bool fixWorksheets = false;

            // Grouped modes are kept only when U1, U2 and U3 are all enabled; a record with any
            // other isEnabled value matches neither branch and is left unchanged.
            if(Upar.isEnabled == 1 && User.isEnabled == 1 && U3.isEnabled == 1)
            {
                if(Upar.mode == GeneratorModeEnum.Normal)        //normal mode
                {
                    if(User.mode != GeneratorModeEnum.Normal || U3.mode != GeneratorModeEnum.Normal)
                        fixWorksheets = true;

                    Upar.connectedDevices = 0;
                    User.mode = GeneratorModeEnum.Normal;
                    User.connectedDevices = 0;
                    U3.mode = GeneratorModeEnum.Normal;
                    U3.connectedDevices = 0;

                    if(Usup.isEnabled == 1 && (Usup.isSupply == false))
                    {
                        if (Usup.mode != GeneratorModeEnum.Normal)
                            fixWorksheets = true;
                        
                        Usup.mode = GeneratorModeEnum.Normal;
                        Usup.connectedDevices = 0;
                    }
                }
                else if(Upar.mode == GeneratorModeEnum.Serial)       //serial mode
                {
                    // In serial mode each linked voltage generator records the size of the chain:
                    // 3 without U4, 4 when U4 joins as a serial slave.
                    Upar.connectedDevices = 3;
                    User.mode = GeneratorModeEnum.SerialSlave;
                    User.connectedDevices = 3;
                    U3.mode = GeneratorModeEnum.SerialSlave;
                    U3.connectedDevices = 3;

                    if(Usup.isEnabled == 1 && (Usup.isSupply == false))
                    {
                        Usup.mode = GeneratorModeEnum.SerialSlave;
                        Upar.connectedDevices = 4;
                        User.connectedDevices = 4;
                        U3.connectedDevices = 4;
                        Usup.connectedDevices = 4;
                    }
                }
                else if(Upar.mode == GeneratorModeEnum.Parallel) //parallel mode
                {
                    // Parallel mode records zero connected devices, unlike serial mode, which
                    // records the chain size.
                    Upar.connectedDevices = 0;
                    User.mode = GeneratorModeEnum.ParallelSlave;
                    User.connectedDevices = 0;
                    U3.mode = GeneratorModeEnum.ParallelSlave;
                    U3.connectedDevices = 0;

                    if(Usup.isEnabled == 1 && (Usup.isSupply == false))
                    {
                        Usup.mode = GeneratorModeEnum.ParallelSlave;
                        Usup.connectedDevices = 0;
                    }
                }
            }
            else if(Upar.isEnabled == 0 || User.isEnabled == 0 || U3.isEnabled == 0)
            {
                if(Upar.mode != GeneratorModeEnum.Normal || User.mode != GeneratorModeEnum.Normal || U3.mode != GeneratorModeEnum.Normal || Usup.mode != GeneratorModeEnum.Normal)
                    fixWorksheets = true;
                
                Upar.mode = GeneratorModeEnum.Normal;
                Upar.connectedDevices = 0;
                User.mode = GeneratorModeEnum.Normal;
                User.connectedDevices = 0;
                U3.mode = GeneratorModeEnum.Normal;
                U3.connectedDevices = 0;
                Usup.mode = GeneratorModeEnum.Normal;
                Usup.connectedDevices = 0;
            }

            // A disabled U4 always becomes a Normal supply; if it was still in a grouped mode, the
            // other voltage generators are returned to Normal as well.
            if(Usup.isEnabled == 0)
            {
                GeneratorModeEnum lastMode = Usup.mode;
                Usup.mode = GeneratorModeEnum.Normal;
                Usup.isSupply = true;
                Usup.connectedDevices = 0;

                //If the USUPPLY has been used to set a new mode, then all other voltages shall be set to normal
                if (lastMode != GeneratorModeEnum.Normal)
                {
                    Upar.mode = GeneratorModeEnum.Normal;
                    Upar.connectedDevices = 0;
                    User.mode = GeneratorModeEnum.Normal;
                    User.connectedDevices = 0;
                    U3.mode = GeneratorModeEnum.Normal;
                    U3.connectedDevices = 0;
                    fixWorksheets = true;
                }
            }

            // All four records are written back even when nothing changed, so the registry always
            // holds the corrected combination.
            Upar.Save2Reg(Upar.nameId);
            User.Save2Reg(User.nameId);
            U3.Save2Reg(U3.nameId);
            Usup.Save2Reg(Usup.nameId);

            // Worksheet angles are reset only when a stored mode was actually forced back to
            // Normal; 1 selects the voltage device type.
            if (fixWorksheets)
            {
                WorkSheet.SetDefaultAngle(SystemSettings.DEVICE_TYPE_VG);
            }
        }

        /// <summary>
        /// For current generators I3 leads, the reverse of the voltage group, and the counts are
        /// swapped: parallel records 3, serial records 0.
        /// </summary>
        private void CheckSetupConsistancyCG()
        {
            GENERATOR_SETUP Ipar = new GENERATOR_SETUP();
            GENERATOR_SETUP Iser = new GENERATOR_SETUP();
            GENERATOR_SETUP I3 = new GENERATOR_SETUP();
            Ipar.Reg2val("I1");     
            Iser.Reg2val("I2");
            I3.Reg2val("I3");
            bool fixWorksheets = false;

            if(Ipar.isEnabled == 1 && Iser.isEnabled == 1 && I3.isEnabled == 1)
            {
                if(I3.mode == GeneratorModeEnum.Normal)
                {
                    if(Iser.mode != GeneratorModeEnum.Normal || Ipar.mode != GeneratorModeEnum.Normal)
                        fixWorksheets = true;

                    I3.connectedDevices = 0;
                    Ipar.mode = GeneratorModeEnum.Normal;
                    Ipar.connectedDevices = 0;
                    Iser.mode = GeneratorModeEnum.Normal;
                    Iser.connectedDevices = 0;
                }
                else if(I3.mode == GeneratorModeEnum.Parallel)
                {
                    I3.connectedDevices = 3;
                    Ipar.mode = GeneratorModeEnum.ParallelSlave;
                    Ipar.connectedDevices = 3;
                    Iser.mode = GeneratorModeEnum.ParallelSlave;
                    Iser.connectedDevices = 3;
                }
                else if(I3.mode == GeneratorModeEnum.Serial)
                {
                    I3.connectedDevices = 0;
                    Ipar.mode = GeneratorModeEnum.SerialSlave;
                    Ipar.connectedDevices = 0;
                    Iser.mode = GeneratorModeEnum.SerialSlave;
                    Iser.connectedDevices = 0;
                }
            }
            else if(Ipar.isEnabled == 0 || Iser.isEnabled == 0 || I3.isEnabled == 0)
            {
                if(Ipar.mode != GeneratorModeEnum.Normal || Iser.mode != GeneratorModeEnum.Normal || I3.mode != GeneratorModeEnum.Normal)
                    fixWorksheets = true;

                Ipar.mode = GeneratorModeEnum.Normal;
                Ipar.connectedDevices = 0;
                Iser.mode = GeneratorModeEnum.Normal;
                Iser.connectedDevices = 0;
                I3.mode = GeneratorModeEnum.Normal;
                I3.connectedDevices = 0;
            }

            Ipar.Save2Reg(Ipar.nameId);
            Iser.Save2Reg(Iser.nameId);
            I3.Save2Reg(I3.nameId);

            if (fixWorksheets)
            {
                // 2 selects the current device type, matching the device type used by
                // GetDefaultGeneratorValues and ConnectionDependentPrep.
                WorkSheet.SetDefaultAngle(SystemSettings.DEVICE_TYPE_CG);
            }
        }

        #region System Dependant Code
        /// <summary>
        /// Read when the default generator list is built, so it must be set before Instance is
        /// first used to take effect.
        /// </summary>
        private static bool SetDefaultRMSToZero = false;
        public static bool DEFAULT_RMS_ZERO { get { return SetDefaultRMSToZero; } set { SetDefaultRMSToZero = value; } }

        private void CreateSystemGenerators()
        {
            GeneratorList = new List<GeneratorBase>();
            // Only generators with a node in SystemDictionary end up in the list; the order is I1,
            // I2, I3, U1, U2, U3, U4.
            CreateDefaultGeneratorList(ref GeneratorList);

            //Check if Devices is active
            foreach (GeneratorBase gb in GeneratorList)
            {
                if (gb.ACTIVE)
                    ActiveGeneratorList.Add(gb.NAME);
            }
        }

        /// <summary>
        /// Gets a generator device.
        /// </summary>
        /// <param name="nameId">A string with the devices name id, for example "U1"</param>
        /// <returns>Returns null if the device is not found</returns>
        public GeneratorBase GetGenerator(string nameId)
        {
            // find the device in collection
            foreach (GeneratorBase generator in GeneratorList)
            {
                // The match is case-sensitive, so "u1" does not find U1.
                if (generator.NAME.Equals(nameId))
                    return generator;
            }
            return null;
        }

        /// <summary>
        /// Supply generators are skipped here and in most worksheet methods, because a supply does
        /// not carry worksheet data.
        /// </summary>
        public void SetRmsValuesToZero(uint wsNumber)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (!generator.IS_SUPPLY)
                {
                    generator.SetRmsValuesToZero(wsNumber);
                }
            }
        }

        public void LoadDefaultWorksheet(uint worksheet)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (!generator.IS_SUPPLY)
                {
                    generator.loadDefault(worksheet);
                }
            }

        }

        /// <summary>
        /// Read rms values from the board for the devices in the fetch list.
        /// </summary>
        /// <param name="wsNumber">The worksheet number.</param>
        /// <param name="wsToReadFrom">The worksheet number to read from.</param>
        /// <param name="fetchList">The devices to read, with their values.</param>
        /// <param name="fetchMeasValues">True if measurement values shall be fetched.</param>
        public void RetrieveRMSValues(uint wsNumber, uint wsToReadFrom, Dictionary<GeneratorBase, uint> fetchList, bool fetchMeasValues)
        {
            // Each generator reads with its own value from the dictionary; generators not in
            // fetchList are not touched.
            foreach (System.Collections.Generic.KeyValuePair<GeneratorBase, uint> item in fetchList)
            {
                GeneratorBase generator = item.Key;
                generator.RetrieveRMSValues(wsNumber, wsToReadFrom, item.Value, fetchMeasValues);
            }
        }

        public void ReloadDeviceSettings()
        {
            //Restore active flags from registry
            foreach (GeneratorBase generator in GeneratorList)
            {
                generator.getGeneratorSetup();
            }
        }

        /// <summary>
        /// Method for writing the retrieved wsdata back to the board
        /// </summary>
        /// <param name="device">The device related to the wsData</param>
        /// <param name="wsNumber">The worksheet number to write to</param>
        /// <param name="data">The data to write (typed as a worksheet_data)</param>
        public void ReloadWS(GeneratorBase device, uint wsNumber, WorkSheet_Data data)
        {
            //Make sure that the current selected worksheet on the board is also selected
            if (wsNumber != device.currentWSNumber)
                device.setCurrentWorksheet(false, wsNumber, true);

            device.writeWSData(data);
        }

        /// <summary>
        /// Method for writing the retrieved wsdata back to the board
        /// </summary>
        /// <param name="deviceName">The name of the device related to the wsData</param>
        /// <param name="wsNumber">The worksheet number to write to</param>
        /// <param name="data">The data to write (typed as a worksheet_data)</param>
        public void ReloadWS(string deviceName, uint wsNumber, object data)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (generator.NAME.Equals(deviceName))
                {
                    // Matches by name and stops at the first match; if the name is unknown,
                    // nothing is written.
                    if (generator.currentWSNumber != wsNumber)
                        generator.setCurrentWorksheet(false, wsNumber, true);

                    // The cast throws InvalidCastException if data is not a WorkSheet_Data.
                    generator.writeWSData((WorkSheet_Data)data);
                    break;
                }
            }
        }

        public Dictionary<string, WorkSheet> GetCurrentWS()
        {
            Dictionary<string, WorkSheet> wsDataList = new Dictionary<string, WorkSheet>();

            WorkSheet worksheet;
            WorkSheet retWorksheet;
            foreach(GeneratorBase generator in GeneratorList)
            {
                // When the current worksheet number has no entry, an empty worksheet is used in
                // its place, so each generator still gets an entry.
                bool found = generator.wsList.TryGetValue(generator.currentWSNumber, out worksheet);

                if (!found)
                    //If the entry hasn't been fetched according to the current WS-number (common bug) 
                    worksheet = new WorkSheet(generator, generator.NAME, generator.currentWSNumber);

                // The returned worksheets are fresh copies, so callers can change them without
                // touching the generators' own worksheets.
                retWorksheet = new WorkSheet(generator, generator.NAME, generator.currentWSNumber);
                retWorksheet.copyToWS(worksheet, SystemSettings.DATA_TYPE_ALL);

                // Add throws on a duplicate name; generator names are unique by construction.
                wsDataList.Add(generator.NAME, retWorksheet);
            }
            return wsDataList;
        }

        public void UpdateCurrentWS(Dictionary<string, WorkSheet> wsList)
        {
            WorkSheet oldWorksheet;
            foreach (GeneratorBase generator in GeneratorList)
            {
                // Generators absent from wsList keep their current worksheet.
                if (!generator.IS_SUPPLY && wsList.TryGetValue(generator.NAME, out oldWorksheet))
                {
                    generator.currentWS.copyToWS(oldWorksheet, SystemSettings.DATA_TYPE_ALL);
                }
            }
        }

        /// <summary>
        /// Copies a worksheet from one preset number to another. Data from the source worksheet
        /// is written to the destination worksheet. No other objects change. Can also set the
        /// dirty bit for the destination worksheet.
        /// </summary>
        /// <param name="fromWsNumber">The number of the source worksheet.</param>
        /// <param name="toWsNumber">The number of the destination worksheet.</param>
        /// <param name="setDirtyBit">True if the destination worksheet shall have its dirty bit set.</param>
        public void CopyWorksheet(uint fromWsNumber, uint toWsNumber, bool setDirtyBit, bool WriteToBoard, uint dataType)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (!generator.IS_SUPPLY)
                {
                    generator.copyWorksheet(fromWsNumber, toWsNumber, setDirtyBit, WriteToBoard, dataType);
                }
            }
        }

        /// <summary>
        /// Shortcut that always writes to the board.
        /// </summary>
        public void CopyWorksheet(uint fromWsNumber, uint toWsNumber, bool setDirtyBit, uint dataType)
        {
            CopyWorksheet(fromWsNumber, toWsNumber, setDirtyBit, true, dataType);
        }

        /// <summary>
        /// Method for writing the application datawsData to board. NONE of the above data will
        /// be written back to the application. The worksheets list will not be read either in
        /// this method.
        /// </summary>
        public void WriteApplicationDataToBoard()
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (!generator.IS_SUPPLY)
                {
                    generator.writeWorksheets();
                }
            }
        }

        /// <summary>
        /// Method for writing one selected preset to all boards (application level). This method will only write
        /// the preset to the boards until all boards has been setup. Then the dirty bit will be set for that preset.
        /// That way the worksheet will be saved to eeprom when changing worksheet number. A worksheet can also be
        /// uploaded immediately.
        /// </summary>
        /// <param name="wsNumber">The worksheet number to write to board</param>
        /// <param name="setDirtyBit">True if the worksheet shall be marked as dirty (for later download to eeprom)</param>
        public void WriteWorksheetToBoard(uint wsNumber, bool setDirtyBit)
        {
            bool initBoard = false;     //False = write to APP, not the board
            setCurrentWorksheet(initBoard, wsNumber, setDirtyBit); 
        }

        /// <summary>
        /// Method for connection dependent prep. Limits the amplitude and DC values of the worksheets
        /// to the maximum values available for the current connection mode of the voltage and current generators.
        /// </summary>
        /// <param name="wsList"></param>
        public void ConnectionDependentPrep(List<uint> wsList)
        {
            // Each device type tries Normal limits first, then the grouped mode where values go to
            // the chained units, then the other grouped mode. Voltage (1): 300000 normal, 900000
            // serial (3 × 300000), 300000 parallel.
            if (! connectionPrep_Normal(wsList, SystemSettings.DEVICE_TYPE_VG, 300000, 300000)) //Normal state
            {
                if (!connectionPrep_VGSer_CGPar(wsList, GeneratorModeEnum.Serial, SystemSettings.DEVICE_TYPE_VG, 900000, 900000))        //Serial/Parallel CHECK
                {
                    connectionPrep_VGPar_CGSer(wsList, GeneratorModeEnum.Parallel, GeneratorModeEnum.ParallelSlave, SystemSettings.DEVICE_TYPE_VG, 300000, 300000); //Parallel/Serial CHECK
                }
            }

            // Current (2): 35000 normal, 105000 parallel (3 × 35000), 18000 serial.
            if (! connectionPrep_Normal(wsList, SystemSettings.DEVICE_TYPE_CG, 35000, 35000))
            {
                if (! connectionPrep_VGSer_CGPar(wsList, GeneratorModeEnum.Parallel, SystemSettings.DEVICE_TYPE_CG, 105000, 105000))
                {
                    connectionPrep_VGPar_CGSer(wsList, GeneratorModeEnum.Serial, GeneratorModeEnum.SerialSlave, SystemSettings.DEVICE_TYPE_CG, 18000, 18000);
                }
            }
        }

        /// <summary>
        /// Method for performing the connection dependent prep for VG Serial + CG Parallel
        /// </summary>
        /// <param name="wsList">The worksheet list</param>
        /// <param name="mode">The mode to check for (either seria a parallel)</param>
        /// <param name="devicetype">The device type (VG or CG)</param>
        /// <param name="maxAmplitude">The max amplitude to check for</param>
        /// <param name="maxDc">The max amplitude available in parallel or serial mode</param>
        /// <returns>True or false indicating if further actions are required after the call to this method</returns>
        private bool connectionPrep_VGSer_CGPar(List<uint> wsList, GeneratorModeEnum mode, uint devicetype, int maxAmplitude, int maxDc)
        {
            bool retVal = false;

            GeneratorBase generator_first = null;
            List<GeneratorBase> generator_disabled = new List<GeneratorBase>();
            foreach (GeneratorBase _generator in GeneratorList)
            {
                if (_generator.ACTIVE && _generator.IS_ENABLED && _generator.DEVICE_TYPE == devicetype && _generator.CONNECTED_DEVICES > 0 && _generator.IS_SUPPLY == false)
                {
                    if (_generator.MODE == mode)
                        generator_first = _generator;
                    else
                        generator_disabled.Add(_generator);
                }
            }

            // With no master or no linked generator nothing is clamped, and the caller moves on to
            // the other grouped mode.
            if (generator_disabled.Count() > 0 && generator_first != null)
            {
                retVal = true;
                foreach (GeneratorBase disabledGenerator in generator_disabled)
                {
                    foreach (uint wsNumber in wsList)
                    {
                        bool fixValues = false;
                        // Switches every non-supply generator to this worksheet before the
                        // master's worksheet is read.
                        setCurrentWorksheet(false, wsNumber, false);
                        WorkSheet ws = generator_first.getWorksheet();

                        // Limits are inclusive: a value equal to the maximum is kept.
                        if (ws.WsData.amp1 > maxAmplitude)
                        {
                            fixValues = true;
                            ws.WsData.amp1 = maxAmplitude;
                        }
                        if (ws.WsData.dc > maxDc)
                        {
                            fixValues = true;
                            ws.WsData.dc = maxDc;
                        }

                        if (fixValues)
                            ws.WsValues.saveTo(disabledGenerator.currentWS.WsData, true, SystemSettings.DATA_TYPE_ALL);

                        //Need to save it to waveForms too
                        disabledGenerator.currentWS.SetWsData(ws.WsData);
                        disabledGenerator.currentWS.WsValues.saveTo(disabledGenerator.currentWS.WsData, true, SystemSettings.DATA_TYPE_ALL);
                    }
                }
            }

            return retVal;
            }

        /// <summary>
        /// Method for performing the connection dependent prep for VG and CG in Normal mode
        /// </summary>
        /// <param name="wsList">The worksheet list</param>
        /// <param name="devicetype">The device type (VG or CG)</param>
        /// <param name="maxAmplitude">The max amplitude to check for</param>
        /// <param name="maxDc">The max amplitude available in parallel or serial mode</param>
        /// <returns>True or false indicating if further actions are required after the call to this method</returns>
        private bool connectionPrep_Normal(List<uint> wsList, uint devicetype, int maxAmplitude, int maxDc)
        {
            bool fixValues = false;
            bool foundDevice = false;
            
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (generator.ACTIVE && generator.IS_ENABLED && generator.DEVICE_TYPE == devicetype && !generator.IS_SUPPLY && generator.MODE == GeneratorModeEnum.Normal)
                {
                    foundDevice = true;

                    //For each active available device

                    foreach (uint wsNumber in wsList)
                    {
                        generator.setCurrentWorksheet(false, wsNumber, false);
                        WorkSheet ws = generator.getWorksheet();

                        if (ws != null)
                        {
                            if (ws.WsData.amp1 > maxAmplitude)
                            {
                                fixValues = true;
                                ws.WsData.amp1 = maxAmplitude;
                            }
                            if (ws.WsData.dc > maxDc)
                            {
                                fixValues = true;
                                ws.WsData.dc = maxDc;
                            }

                            // fixValues is never reset inside the loops, so after one clamp every
                            // later worksheet is saved as well.
                            if (fixValues)
                                generator.currentWS.WsValues.saveTo(generator.currentWS.WsData, true, SystemSettings.DATA_TYPE_ALL);
                        }
                    }
                }
            }

            return foundDevice;
            }

        /// <summary>
        /// Method for performing the connection dependent prep for VG and CG in Parallel or Serial mode
        /// </summary>
        /// <param name="wsList">The worksheet list</param>
        /// <param name="mode1">The first valid mode</param>
        /// <param name="mode2">The second valid mode</param>
        /// <param name="devicetype">The device type (VG or CG)</param>
        /// <param name="maxAmplitude">The max amplitude to check for</param>
        /// <param name="maxDc">The max amplitude available in parallel or serial mode</param>
        private void connectionPrep_VGPar_CGSer(List<uint> wsList, GeneratorModeEnum mode1, GeneratorModeEnum mode2, uint devicetype, int maxAmplitude, int maxDc)
        {
            bool fixValues = false;

            foreach (GeneratorBase generator in GeneratorList)
            {
                if (generator.ACTIVE && generator.IS_ENABLED && generator.DEVICE_TYPE == devicetype && !generator.IS_SUPPLY)
                {
                    if (generator.MODE == mode1 || generator.MODE == mode2)
                    {
                        foreach (uint wsNumber in wsList)
                        {
                            // Reset per worksheet, so only clamped worksheets are saved back.
                            fixValues = false;
                            setCurrentWorksheet(false, wsNumber, false);
                            WorkSheet ws = generator.getWorksheet();

                            if (ws != null)
                            {
                                if (ws.WsData.amp1 > maxAmplitude)
                                {
                                    fixValues = true;
                                    ws.WsData.amp1 = maxAmplitude;
                                }
                                if (ws.WsData.dc > maxDc)
                                {
                                    fixValues = true;
                                    ws.WsData.dc = maxDc;
                                }

                                if (fixValues)
                                    generator.currentWS.WsValues.saveTo(generator.currentWS.WsData, true, SystemSettings.DATA_TYPE_ALL);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the worksheet on every non-supply generator without default data or board
        /// initialisation.
        /// </summary>
        public void SetCurrentWorksheet(uint wsNumber)
        {
            bool useDefaultData = false;
            bool initBoards = false;

            setCurrentWorksheet(initBoards, wsNumber, useDefaultData);
        }

        /// <summary>
        /// Gets a reference to the current worksheet selected for a specified device.
        /// </summary>
        /// <param name="nameId">The name id of the wanted device</param>
        /// <returns>A reference to the wanted worksheet - null if the device is wrong / not found</returns>
        public WorkSheet GetCurrentWorksheet(string nameId)
        {
            WorkSheet ws = null;
            // The loop does not stop at a match, so the last generator with that name wins; null
            // if none matches.
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (generator.NAME.Equals(nameId))
                {
                    ws = generator.currentWS;
                }
            }
            return ws;
        }

        private void setCurrentWorksheet(bool useDefaultData, uint wsNumber, bool initBoard)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (!generator.IS_SUPPLY)
                {
                    //Set new worksheet
                    generator.setCurrentWorksheet(useDefaultData, wsNumber, initBoard);
                }
            }
        }

        private void setCurrentWorksheet(uint wsNumber, bool initBoard, bool useDefaultData)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (!generator.IS_SUPPLY)
                {
                    //Set new worksheet
                    generator.setCurrentWorksheet(useDefaultData, wsNumber, initBoard);
                }
            }
        }

        /// <summary>
        /// Supply generators are constructed with a false enable flag and a true supply flag; only
        /// U4 is built that way.
        /// </summary>
        private void CreateDefaultGeneratorList(ref List<GeneratorBase> deviceList)
        {
            GeneratorBase gb;
            List<int> defaultSetup;

            SystemDictionary sysDevice = SystemDictionary.Instance;

            defaultSetup = GetDefaultGeneratorValues(SystemSettings.DEVICE_TYPE_CG, "I1", SetDefaultRMSToZero);
            gb = new GeneratorCurrent(true, "I1", true, GeneratorModeEnum.Normal, false, 0, defaultSetup);
            if(sysDevice.GetNodeID("I1") != null)
                deviceList.Add(gb);

            defaultSetup = GetDefaultGeneratorValues(SystemSettings.DEVICE_TYPE_CG, "I2", SetDefaultRMSToZero);
            gb = new GeneratorCurrent(true, "I2", true, GeneratorModeEnum.Normal, false, 0, defaultSetup);
            if (sysDevice.GetNodeID("I2") != null)
                deviceList.Add(gb);

            defaultSetup = GetDefaultGeneratorValues(SystemSettings.DEVICE_TYPE_CG, "I3", SetDefaultRMSToZero);
            gb = new GeneratorCurrent(true, "I3", true, GeneratorModeEnum.Normal, false, 0, defaultSetup);
            if (sysDevice.GetNodeID("I3") != null)
                deviceList.Add(gb);

            defaultSetup = GetDefaultGeneratorValues(SystemSettings.DEVICE_TYPE_VG, "U1", SetDefaultRMSToZero);
            gb = new GeneratorVoltage(true, "U1", true, GeneratorModeEnum.Normal, false, 0, defaultSetup);
            if (sysDevice.GetNodeID("U1") != null)
                deviceList.Add(gb);

            defaultSetup = GetDefaultGeneratorValues(SystemSettings.DEVICE_TYPE_VG, "U2", SetDefaultRMSToZero);
            gb = new GeneratorVoltage(true, "U2", true, GeneratorModeEnum.Normal, false, 0, defaultSetup);
            if (sysDevice.GetNodeID("U2") != null)
                deviceList.Add(gb);

            defaultSetup = GetDefaultGeneratorValues(SystemSettings.DEVICE_TYPE_VG, "U3", SetDefaultRMSToZero);
            gb = new GeneratorVoltage(true, "U3", true, GeneratorModeEnum.Normal, false, 0, defaultSetup);
            if (sysDevice.GetNodeID("U3") != null)
                deviceList.Add(gb);

            defaultSetup = GetDefaultGeneratorValues(SystemSettings.DEVICE_TYPE_VG, "U4", SetDefaultRMSToZero);
            gb = new GeneratorVoltage(true, "U4", false, GeneratorModeEnum.Normal, true, 0, defaultSetup);
            if (sysDevice.GetNodeID("U4") != null)
                deviceList.Add(gb);
        }

        /// <summary>
        /// Returns seven values: 0 rms, 1 frequency, 2 phase, 3 second frequency multiplier, 4
        /// third multiplier, 5 sequence rms, 6 unused (0). Each slot is replaced by RemoveAt then
        /// Insert, so the count stays 7.
        /// </summary>
        public static List<int> GetDefaultGeneratorValues(uint deviceType, string nameID, bool setRmsToZero)
        {
            DEFAULT_GENERATOR_SETUP val;
            val = new DEFAULT_GENERATOR_SETUP();
            val.Reg2val();

            List<int> defaultSetup = new List<int>{ 0, 0, 0, 0, 0, 0, 0 };

            defaultSetup.Capacity = 7;
            if (deviceType == SystemSettings.DEVICE_TYPE_CG)
            {
                // When rms is forced to zero, slot 0 keeps its 0.
                if(!setRmsToZero)
                {
                    defaultSetup.RemoveAt(0);
                    defaultSetup.Insert(0, System.Convert.ToInt32(val.CG_rms));
                }
                
                defaultSetup.RemoveAt(2);
                if (nameID.Equals("I1")){
                    defaultSetup.Insert(2, System.Convert.ToInt32(val.phase_1));
                }else if(nameID.Equals("I2")){
                    defaultSetup.Insert(2, System.Convert.ToInt32(val.phase_2));
                }else{
                    // Any current name other than I1 or I2 gets phase 3.
                    defaultSetup.Insert(2, System.Convert.ToInt32(val.phase_3));
                }
                
                defaultSetup.RemoveAt(5);
                defaultSetup.Insert(5, System.Convert.ToInt32(val.CG_rms_sequence));
            }
            else
            {
                if (!setRmsToZero)
                {
                    defaultSetup.RemoveAt(0);
                    defaultSetup.Insert(0, System.Convert.ToInt32(val.VG_rms));
                }

                defaultSetup.RemoveAt(2);
                if (nameID.Equals("U1"))
                {
                    defaultSetup.Insert(2, System.Convert.ToInt32(val.phase_1));
                }
                else if (nameID.Equals("U2"))
                {
                    defaultSetup.Insert(2, System.Convert.ToInt32(val.phase_2));
                }
                else if (nameID.Equals("U3"))
                {
                    defaultSetup.Insert(2, System.Convert.ToInt32(val.phase_3));
                }
                else
                {
                    // U4 and any unknown voltage name take phase 1.
                    defaultSetup.Insert(2, System.Convert.ToInt32(val.phase_1));
                }

                defaultSetup.RemoveAt(5);
                defaultSetup.Insert(5, System.Convert.ToInt32(val.VG_rms_sequence));
            }

            defaultSetup.RemoveAt(1);
            defaultSetup.Insert(1, System.Convert.ToInt32(val.frequency));
            defaultSetup.RemoveAt(3);
            defaultSetup.Insert(3, System.Convert.ToInt32(val.freq_multiplyer_2));
            defaultSetup.RemoveAt(4);
            defaultSetup.Insert(4, System.Convert.ToInt32(val.freq_multiplyer_3));


            return defaultSetup;
        }

        /// <summary>
        /// Returns null when the list is empty. When the device is not running, each generator's
        /// flags are first reloaded from its registry record.
        /// </summary>
        private System.Collections.Generic.List<GeneratorBase> GetActiveGenerators(bool isDeviceRunning)
        {
            if (GeneratorList != null && GeneratorList.Count() > 0)
            {
                if (isDeviceRunning == false)
                {
                    //Restore active flags from registry
                    GENERATOR_SETUP genSetup;
                    foreach (GeneratorBase generator in GeneratorList)
                    {
                        genSetup = new GENERATOR_SETUP();
                        genSetup.Reg2val(generator.NAME);
                        generator.ACTIVE = genSetup.isActive;
                        generator.IS_ENABLED = System.Convert.ToBoolean(genSetup.isEnabled);
                        generator.MODE = genSetup.mode;
                        generator.IS_SUPPLY = genSetup.isSupply;
                    }
                }
                return GeneratorList;
            }
            return null;
        }

        public System.Collections.Generic.List<GeneratorBase> GetActiveGenerators()
        {
            return GetActiveGenerators(false);
        }

        public GeneratorBase GetGeneratorObject(string nameId)
        {
            if (GeneratorList != null)
            {
                foreach (GeneratorBase generator in GeneratorList)
                {
                    if (generator.NAME.Equals(nameId))
                    {
                        return generator;
                    }
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// In a grouped mode one generator cannot be switched alone: the loop stops without saving,
        /// and the status is then applied to every non-supply generator of the same device type.
        /// </summary>
        public void SetActiveGenerators(bool status, string name)
        {
            GeneratorModeEnum currentMode = GeneratorModeEnum.Normal;
            // 99 matches no device type; it is used only when a grouped mode was found, and by
            // then it holds the real type.
            uint filter = 99;
            foreach (GeneratorBase generatorBase in GeneratorList)
            {
                if (!generatorBase.IS_SUPPLY && generatorBase.NAME.Equals(name))
                {
                    generatorBase.getGeneratorSetup();
                    filter = (uint)generatorBase.DEVICE_TYPE;

                    if (GeneratorModeEnum.Normal != (currentMode = generatorBase.MODE))
                        break;

                    generatorBase.ACTIVE = status;
                    generatorBase.saveGeneratorSetup();
                    break;
                }
            }

            if (GeneratorModeEnum.Normal != currentMode)
            {
                foreach (GeneratorBase generatorBase in GeneratorList)
                {
                    if (!generatorBase.IS_SUPPLY && generatorBase.DEVICE_TYPE == filter)
                    {
                        generatorBase.getGeneratorSetup();
                        generatorBase.ACTIVE = status;
                        generatorBase.saveGeneratorSetup();
                    }
                }
            }
        }

        public void ReadGeneratorValues(uint worksheet, object values)
        {
            // Values of any other type are ignored. Add throws on a name already in the
            // dictionary, and only ArgumentNullException is caught.
            if (values is System.Collections.Generic.Dictionary<string, WorkSheet>)
            {
                try
                {
                    //Covert generics to actual
                    System.Collections.Generic.Dictionary<string, WorkSheet> valuesList = (System.Collections.Generic.Dictionary<string, WorkSheet>)values;

                    GeneratorBase generatorBase;
                    WorkSheet wsDataList;

                    foreach (GeneratorBase generator in GeneratorList)
                    {
                        if (!generator.IS_SUPPLY)
                        {
                            generatorBase = generator;
                            wsDataList = generatorBase.getWorksheet();
                            valuesList.Add(generatorBase.NAME, wsDataList);
                        }
                    }
                }
                catch (ArgumentNullException) { }
            }
        }

        public void ReadGeneratorValues(string generatorView, object values, List<string> devicesToUpdate)
        {
            if (values is System.Collections.Generic.Dictionary<string, WorkSheet>)
            {
                try
                {
                    //Covert generics to actual
                    System.Collections.Generic.Dictionary<string, WorkSheet> valuesList = (System.Collections.Generic.Dictionary<string, WorkSheet>)values;

                    System.Collections.Generic.List<GeneratorBase> generatorList = GeneratorList;
                    // The view change is never used afterwards.
                    if (generatorView.Equals("SEQUENCE"))
                        generatorView = "PREFAULT";

                    bool isToUpdate;
                    GeneratorBase generatorBase;
                    WorkSheet wsDataList;

                    foreach (GeneratorBase generator in generatorList)
                    {
                        if (!generator.IS_SUPPLY && generator.ACTIVE)
                        {
                            isToUpdate = false;
                            generatorBase = generator;
                            // Only active, non-supply generators named in devicesToUpdate are
                            // added.
                            foreach (string devices in devicesToUpdate)
                            {
                                if (generatorBase.NAME.Equals(devices))
                                {
                                    isToUpdate = true;
                                    break;
                                }
                            }

                            //Contains relevant list of obj to view
                            if (isToUpdate)
                            {
                                wsDataList = generatorBase.getWorksheet();
                                valuesList.Add(generatorBase.NAME, wsDataList);
                            }
                        }
                    }
                }
                catch (ArgumentNullException) { }
            }
        }

        public void ReadGeneratorValues(string generatorView, object values)
        {
            if (values is System.Collections.Generic.Dictionary<string, WorkSheet>)
            {
                try
                {
                    //Covert generics to actual
                    System.Collections.Generic.Dictionary<string, WorkSheet> valuesList = (System.Collections.Generic.Dictionary<string, WorkSheet>)values;

                    System.Collections.Generic.List<GeneratorBase> generatorList = GeneratorList;
                    if (generatorView.Equals("SEQUENCE"))
                        generatorView = "PREFAULT";

                    GeneratorBase generatorBase;
                    WorkSheet wsDataList;

                    foreach (GeneratorBase generator in generatorList)
                    {
                        if (!generator.IS_SUPPLY)
                        {
                            generatorBase = generator;
                            wsDataList = generatorBase.getWorksheet();
                            valuesList.Add(generatorBase.NAME, wsDataList);
                        }
                    }
                }
                catch (ArgumentNullException) { }
            }
        }

        public void WriteWorksheetToBoards(uint wsNumber, bool setDirtyBit)
        {
            bool initBoard = false;

            foreach (GeneratorBase generator in GeneratorList)
            {
                if (!generator.IS_SUPPLY)
                {
                    generator.WriteWorksheetToBoard(initBoard, wsNumber, setDirtyBit);
                }
            }
        }

        public void WriteGeneratorValues(string nameId, uint workSheet, double dc, double dcRamp, double amp, double ampRamp, double angle, double angleRamp, double freq, double freqRamp)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                // Only the first generator with a matching name is written.
                if (generator.NAME.Equals(nameId))
                {
                    generator.WriteGenData(workSheet, dc, dcRamp, amp, ampRamp, angle, angleRamp, freq, freqRamp);
                    break;
                }
            }
        }



        
        #endregion

        /// <summary>
        /// Method for setting the board setup for a specific generator
        /// </summary>
        /// <param name="nameId">Generator name id</param>
        /// <param name="active">Active flag setup</param>
        /// <param name="mode">Generator mode</param>
        /// <param name="boardsConnected">The number of boards connected (for types parallel and serial)</param>
        /// <param name="supply">Supply flag (is the generator supply or not)</param>
        public void BoardSetup(string nameId, bool active, GeneratorModeEnum mode, uint boardsConnected, bool supply)
        {
            foreach (GeneratorBase generator in GeneratorList)
            {
                if (nameId.Equals(generator.NAME))
                {
                    generator.ACTIVE = active;
                    generator.MODE = mode;
                    generator.CONNECTED_DEVICES = (int)boardsConnected;
                    generator.IS_SUPPLY = supply;
                    break;
                }
            }
        }

    }


}
