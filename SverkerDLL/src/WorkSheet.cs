/*
 * Keeps one numbered worksheet of a generator device and moves it between the registry, memory and
 * the device. WsData is the record read from and written to the registry, and WsValues is the form
 * handed to CanOpenManager and IOModule. getWSFromRegistry and saveWSToRegistry store WsData as a
 * binary value named by the worksheet number and stamp it with a magic number built from that
 * number and the device's node instance, so a record saved for another device is rejected on load.
 * The static helpers walk the application keys under SOFTWARE\Sverker900\APP to change the angle
 * or frequency of stored worksheets.
 */
using System;
using Microsoft.Win32;
using SverkerDLL.CANOpen;
using System.Collections.Generic;
using SverkerDLL.Database;
using System.Linq;
using System.Diagnostics;

namespace SverkerDLL {
    public class WorkSheet {

        /// <summary>
        /// Upper bits of every magic number; getMagicNumber ORs the worksheet and instance bytes in
        /// below them.
        /// </summary>
        public const uint MAGIC_NUMBER = 0x480000;
        /// <summary>
        /// Generator this worksheet belongs to; UpdateBoard reads CONNECTED_DEVICES from it.
        /// </summary>
        private GeneratorBase parent;

        /// <summary>
        /// Looked up in SystemDictionary for the magic number and passed to CanOpenManager and
        /// IOModule to address the device.
        /// </summary>
        private string device_name;
        private string view_name;
        private string key_name;
        /// <summary>
        /// Its decimal text is the registry value name, and its low byte goes into the magic
        /// number.
        /// </summary>
        private uint wsNumber;
        public WorkSheet_Data WsData;
        /// <summary>
        /// Updated from WsData through saveTo by the registry load and the default writers, then
        /// sent to the device by UpdateBoard.
        /// </summary>
        public WorkSheet_Values WsValues;

        /// <summary>
        /// Builds MAGIC_NUMBER | (low byte of wsNumber &lt;&lt; 8) | low byte of the device's node
        /// INSTANCE. Example: worksheet 1 on instance 2 gives 0x480000 | 0x0100 | 0x02 = 0x480102.
        /// Worksheet numbers that differ by 256 give the same value, and device_name must be known
        /// to SystemDictionary.
        /// </summary>
        private int getMagicNumber() {
            SystemDictionary sysDict = SystemDictionary.Instance;
            NodeID nodeID = sysDict.GetNodeID(device_name);
            uint instance = ((nodeID.INSTANCE) & 0x00ff);
            uint wsNr = wsNumber;
            wsNr = ((wsNr << 8) & 0xff00);
            uint magic_number = MAGIC_NUMBER;
            magic_number |= wsNr | instance;
            return (int)magic_number;
        }

        public WorkSheet() {
        }

        /**
         * Constructor with keyName, For ChannelOutMeasErrCheck object.
         * */
        public WorkSheet(String deviceName, String keyName, uint wsNumber) {
            // Leaves parent null, so getWSFromRegistry throws for this worksheet and UpdateBoard
            // has no CONNECTED_DEVICES to read.
            parent = null;
            device_name = deviceName;
            key_name = keyName;
            this.wsNumber = wsNumber;
            WsData = new WorkSheet_Data();
            WsValues = new WorkSheet_Values();
        }

        /**
         * Constructor with parent GeneratorBase
         * */
        public WorkSheet(GeneratorBase parent, String deviceName, uint wsNumber) {
            this.parent = parent;
            device_name = deviceName;
            this.wsNumber = wsNumber;
            WsData = new WorkSheet_Data();
            WsValues = new WorkSheet_Values();
        }

        /**
         * Constructor with parent GeneratorBase and keyname.
         * */
        public WorkSheet(GeneratorBase parent, String deviceName, String keyName, uint wsNumber, Boolean useDefaultData) {
            this.parent = parent;
            device_name = deviceName;
            key_name = keyName;
            this.wsNumber = wsNumber;
            WsData = new WorkSheet_Data();
            WsValues = new WorkSheet_Values();
        }

        /// <summary>
        /// Copies amplitudes, angle, DC, frequency and their ramps, the two frequency multipliers
        /// and the harmonic percentages field by field; magicNumber is not copied and WsValues is
        /// not touched.
        /// </summary>
        public void SetWsData(WorkSheet_Data fromData) {
            WsData.amp1 = fromData.amp1;
            WsData.amp1_ramp = fromData.amp1_ramp;
            WsData.amp2 = fromData.amp2;
            WsData.amp2_ramp = fromData.amp2_ramp;
            WsData.amp3 = fromData.amp3;
            WsData.amp3_ramp = fromData.amp3_ramp;
            WsData.angle = fromData.angle;
            WsData.angle_ramp = fromData.angle_ramp;
            WsData.dc = fromData.dc;
            WsData.dc_ramp = fromData.dc_ramp;
            WsData.freq_multiply2 = fromData.freq_multiply2;
            WsData.freq_multiply3 = fromData.freq_multiply3;
            WsData.frequency = fromData.frequency;
            WsData.frequency_ramp = fromData.frequency_ramp;
            WsData.harmonicsBaseProcentage = fromData.harmonicsBaseProcentage;
            WsData.harmonicsFifthProcentage = fromData.harmonicsFifthProcentage;
            WsData.harmonicsThirdProcentage = fromData.harmonicsThirdProcentage;
        }

        public void copyToWS(WorkSheet initData, uint typeMask) {
            Boolean saveDataBeforeGet = false;
            // saveTo is called with the other worksheet's WsData and false as its flag, and
            // getFrom then fills this worksheet's WsData; both calls are limited to the types in
            // typeMask.
            WsValues.saveTo(initData.WsData, saveDataBeforeGet, typeMask);
            WsValues.getFrom(ref WsData, typeMask);
        }

        /// <summary>
        /// Reads into WsData through CanOpenManager, then multiplies the fetched DC and amp1 values
        /// by the device count. Example: with fetchMask 3 and 2 connected devices, a dc of 10
        /// becomes 20 and an amp1 of 4 becomes 8; a count of 0 turns both into 0.
        /// </summary>
        public void GetRMSvalues(uint wsToReadFrom,
            int connectedDevices,
            uint fetchMask,
            Boolean fetchMeasValues) {
            CanOpenManager canopenmanagerinstance = CanOpenManager.Instance;
            canopenmanagerinstance.GetRMSValues(this.device_name, ref this.WsData, wsToReadFrom, fetchMask, fetchMeasValues);
            // Bit 1 (value 2) of fetchMask selects DC and bit 0 (value 1) selects amp1; values of
            // types not selected stay as read.
            if ((fetchMask & 2U) > 0) {//DC and RampUpDC and AC
                this.WsData.dc = this.WsData.dc * connectedDevices;
            }
            if ((fetchMask & 1U) > 0) {//Check if AMP1 is Fetched (because 3UO will be max value and not AMP1)
                this.WsData.amp1 = this.WsData.amp1 * connectedDevices;
            }
        }

        /// <summary>
        /// Needs a parent, whose CONNECTED_DEVICES goes to both calls; the worksheet is downloaded
        /// first and only then passed to IOModule.ChkCngWs.
        /// </summary>
        public void UpdateBoard() {
            CanOpenManager canopenmanagerinstance = CanOpenManager.Instance;
            canopenmanagerinstance.DownloadWorksheet(this.device_name, ref this.WsValues, wsNumber, parent.CONNECTED_DEVICES);

            IOModule.Instance.ChkCngWs(device_name, ref this.WsValues, wsNumber, parent.CONNECTED_DEVICES);
        }
        /// <summary>
        /// This function will read or write to the registry.
        /// <para />Doing a write operation will return frequency given as function parameter,
        /// in this case freqToWrite, <para />Doing a read operation will return the
        /// frequency in Hz.
        /// </summary>
        /// <param name="regKeyApplicationName">Name of SverkerSuite application to be
        /// used in the RegistryKeys, example: TestSlv</param> <param name="devName">Device
        /// name for example U1</param> <param name="doWrite">Indicate true for write
        /// false for read</param> <param name="freqToWrite">Write the frequency as uint
        /// used only when doWrite is true</param> <returns>The read or write
        /// frequency</returns>
        public static uint ReadWrite_FrequencyFromRegistry(String regKeyApplicationName, String devName, Boolean doWrite, uint freqToWrite) {
            // 50000 is returned whenever the device is not found or not enabled, worksheet 1
            // cannot be loaded, or any step throws, because the empty catch below swallows every
            // exception.
            uint frequency = 50000;
            Boolean isActive = false;
            String deviceKeyRegPath = "SOFTWARE\\Sverker900\\APP\\" + regKeyApplicationName + "\\Devices\\" + devName;
            IDatabase Database = DeviceDatabase.Instance;

            try {
                List<GeneratorBase> activeGenerators = Database.GetActiveGenerators();

                GeneratorBase temp_gen = null;
                // Only the first active generator with this name counts; if it is disabled the
                // loop ends without marking the device active.
                foreach(GeneratorBase generator in activeGenerators) {
                    if(generator.NAME.Equals(devName)) {
                        if(generator.IS_ENABLED == false) {
                            break; //Device must be in setup and active to be able to read WS
                        }

                        isActive = true;
                        temp_gen = generator;
                        break;
                    }
                }

                if(isActive == true) {
                    // Always works on worksheet 1 of the device.
                    WorkSheet temp_ws = new WorkSheet(temp_gen, devName, 0x1);
                    if(getWSFromRegistry(temp_ws, deviceKeyRegPath) == true) {
                        if(doWrite == false) {
                            // A negative stored frequency makes Convert.ToUInt32 throw, so the
                            // caller gets 50000.
                            frequency = Convert.ToUInt32(temp_ws.WsData.frequency);
                        }
                        else {
                            // A freqToWrite above int.MaxValue makes Convert.ToInt32 throw, and a
                            // failed save throws too; both end in the 50000 default, since
                            // frequency is assigned only after saveWSToRegistry returns.
                            temp_ws.WsData.frequency = Convert.ToInt32(freqToWrite);
                            saveWSToRegistry(temp_ws, deviceKeyRegPath);
                            frequency = freqToWrite;
                        }
                    }
                }
            }
            catch {
            }
            return frequency;
        }
        public static Boolean getWSFromRegistry(WorkSheet ws, String key_name) {
            Boolean returnValue = true;
            // The parent check sits outside the try, so this exception reaches the caller instead
            // of turning into false.
            if(ws.parent != null) {
            }
            else {
                throw new Exception("getWSFromRegistry: Parent is not GeneratorBase");
            }
            try {
                UInt32 hKey = RegBinaryAccessGeneratorWS.RegCreateKey(key_name);

                string str_wsNumber = Convert.ToString(ws.wsNumber);

                // The value name is the worksheet number in decimal, for example "3" for worksheet
                // 3; any non-zero return code from RegReadValue counts as failure.
                if(RegBinaryAccessGeneratorWS.RegReadValue(hKey, str_wsNumber, ws.WsData) != 0) {
                    //Read from registry failed.
                    returnValue = false;
                }
                else {
                    //Validate magic number
                    if(ws.WsData.magicNumber != ws.getMagicNumber()) {
                        //Downloaded ws is probably from another generator
                        returnValue = false;
                    }
                    else {
                        // WsValues is updated only when both the read and the magic-number check
                        // succeed; otherwise it keeps its earlier contents.
                        ws.WsValues.saveTo(ws.WsData, true, SystemSettings.DATA_TYPE_ALL);
                    }
                }

                RegBinaryAccessGeneratorWS.RegCloseKey(hKey);
            }
            catch(Exception) {//If Exception occur retrun false;
                // Any exception inside the try gives false, and RegCloseKey is then skipped.
                returnValue = false;
            }
            return returnValue;
        }

        public static void saveWSToRegistry(WorkSheet wsToSave, String key_name) {
            try {
                UInt32 hKey = RegBinaryAccessGeneratorWS.RegCreateKey(key_name);

                String str_wsNumber = Convert.ToString(wsToSave.wsNumber);
                // Stamped before writing so that getWSFromRegistry later accepts the record for
                // this device and worksheet number.
                wsToSave.WsData.magicNumber = wsToSave.getMagicNumber();
                int result = RegBinaryAccessGeneratorWS.RegSetValue(hKey, str_wsNumber, wsToSave.WsData);

                // The key is closed before the result is checked, so it is released even when the
                // write fails.
                RegBinaryAccessGeneratorWS.RegCloseKey(hKey);

                if(result != 0) {
                    throw new Exception("Error: saveWSToRegistry: RegBinaryAccessGeneratorWS.RegSetValue Failed: regkey:" + key_name);
                }
            }
            catch(Exception e) {
                // Every failure, the one thrown just above included, becomes a new Exception that
                // keeps only the message text.
                throw new Exception("Error: saveWSToRegistry: " + e.Message);
            }
        }

        /// <summary>
        /// Overwrites the angle in every stored worksheet of the named generator, across all
        /// applications under SOFTWARE\Sverker900\APP. Nothing happens when no active generator has
        /// that name, and a missing APP key throws.
        /// </summary>
        public static void SetAngle(int angle,
            String genName) {
            IDatabase Database = DeviceDatabase.Instance;
            List<GeneratorBase> activeGenerators = Database.GetActiveGenerators();

            GeneratorBase temp_gen = null;
            foreach(GeneratorBase generator in activeGenerators) {
                if(generator.NAME.Equals(genName)) {
                    temp_gen = generator;
                    break;
                }
            }

            if(temp_gen == null) {
                return;
            }

            RegistryKey testSlvKey;
            String testSlvKeyPath = "SOFTWARE\\Sverker900\\APP";
            if((testSlvKey = Registry.LocalMachine.OpenSubKey(testSlvKeyPath)) != null) {
                int testSlvKeyNumberOfSubKeys = testSlvKey.SubKeyCount;
                String[] testSlvSubKeyString;
                testSlvSubKeyString = testSlvKey.GetSubKeyNames();
                // Each application subkey is visited; the device is handled in it only if its
                // Devices key has a subkey whose name equals genName exactly.
                for(int testSlvKeyI = 0; testSlvKeyI < testSlvKeyNumberOfSubKeys; testSlvKeyI++) {
                    String appName = testSlvSubKeyString[testSlvKeyI];
                    RegistryKey AppKey;
                    if((AppKey = testSlvKey.OpenSubKey(testSlvSubKeyString[testSlvKeyI])) != null) {
                        RegistryKey AppKey_Devices = AppKey.OpenSubKey("Devices");
                        int AppKey_DevicesNumberOfSubKeys = AppKey_Devices.SubKeyCount;
                        String[] AppKey_Devices_SubKeyString;
                        AppKey_Devices_SubKeyString = AppKey_Devices.GetSubKeyNames();
                        Boolean isDeviceEnabled = false;
                        for(int AppKey_DevicesSubKeysInx = 0; AppKey_DevicesSubKeysInx < AppKey_DevicesNumberOfSubKeys; AppKey_DevicesSubKeysInx++) {
                            if(genName.Equals(AppKey_Devices_SubKeyString[AppKey_DevicesSubKeysInx])) {
                                isDeviceEnabled = true;
                                break;
                            }
                        }

                        if(isDeviceEnabled == true) {
                            RegistryKey devices_AppKey;
                            if((devices_AppKey = AppKey_Devices.OpenSubKey(genName)) != null) {
                                int devices_AppKeyNumberOfValues = devices_AppKey.ValueCount;
                                String[] devices_AppKeySubKeyValues;
                                devices_AppKeySubKeyValues = devices_AppKey.GetValueNames();
                                for(int appKeyValueIndex = 0; appKeyValueIndex < devices_AppKeyNumberOfValues; appKeyValueIndex++) {
                                    // Every value name under the device key is read as a worksheet
                                    // number; a name that is not a decimal number makes
                                    // Convert.ToUInt32 throw out of this method.
                                    uint appKeyValue_Name = Convert.ToUInt32(devices_AppKeySubKeyValues[appKeyValueIndex]);

                                    // Worksheets 3 and 4 are skipped only under the application
                                    // named RAMPING; the same numbers are edited in every other
                                    // application.
                                    if(appName.Equals("RAMPING") && ((appKeyValue_Name == 3) || (appKeyValue_Name == 4))) {
                                        continue; //Special worksheet used while ramping. It shall not be edited.
                                    }

                                    WorkSheet ws = new WorkSheet(temp_gen, genName, appKeyValue_Name);

                                    // Worksheets that fail to load or carry another device's magic
                                    // number are left unchanged.
                                    if(getWSFromRegistry(ws, testSlvKeyPath + "\\" + appName + "\\Devices\\" + genName) == true) {
                                        // A worksheet is rewritten only when its frequency is
                                        // non-zero, and it goes back under the same path it was
                                        // read from.
                                        if(ws.WsData.frequency != 0) {
                                            ws.WsData.angle = angle;
                                            saveWSToRegistry(ws, testSlvKeyPath + "\\" + appName + "\\Devices\\" + genName);
                                        }
                                        //else we shall not store that data, Not displayed freq value
                                    }
                                }
                                devices_AppKey.Close();
                            }
                        }
                        AppKey_Devices.Close();
                    }
                    AppKey.Close();
                }
                testSlvKey.Close();
            }
            else {
                throw new Exception("Error: OpenSubKey: " + testSlvKeyPath);
            }
        }

        /// <summary>
        /// For every active generator of the given device type, resets the angle of its stored
        /// worksheets to the generator's default in every application, using the same registry walk
        /// and skip rules as SetAngle.
        /// </summary>
        public static void SetDefaultAngle(uint deviceType) {
            IDatabase Database = DeviceDatabase.Instance;
            List<GeneratorBase> activeGenerators = Database.GetActiveGenerators();

            RegistryKey testSlvKey;
            String testSlvKeyPath = "SOFTWARE\\Sverker900\\APP";
            if((testSlvKey = Registry.LocalMachine.OpenSubKey(testSlvKeyPath)) != null) {
                int testSlvKeyNumberOfSubKeys = testSlvKey.SubKeyCount;
                String[] testSlvSubKeyString;
                testSlvSubKeyString = testSlvKey.GetSubKeyNames();
                for(int testSlvKeyI = 0; testSlvKeyI < testSlvKeyNumberOfSubKeys; testSlvKeyI++) {
                    String appName = testSlvSubKeyString[testSlvKeyI];
                    RegistryKey AppKey;
                    if((AppKey = testSlvKey.OpenSubKey(testSlvSubKeyString[testSlvKeyI])) != null) {
                        RegistryKey AppKey_Devices = AppKey.OpenSubKey("Devices");
                        int AppKey_DevicesNumberOfSubKeys = AppKey_Devices.SubKeyCount;
                        String[] AppKey_Devices_SubKeyString;
                        AppKey_Devices_SubKeyString = AppKey_Devices.GetSubKeyNames();
                        GeneratorBase gen = null;
                        List<int> defaultGeneratorSetup = null;
                        for(int AppKey_DevicesSubKeysInx = 0; AppKey_DevicesSubKeysInx < AppKey_DevicesNumberOfSubKeys; AppKey_DevicesSubKeysInx++) {
                            // Cleared for each device so that a default list from an earlier match
                            // is not reused; gen is not cleared but is only read when hasDevice is
                            // true.
                            defaultGeneratorSetup = null;
                            String deviceName = AppKey_Devices_SubKeyString[AppKey_DevicesSubKeysInx];
                            Boolean hasDevice = false;
                            foreach(GeneratorBase generator in activeGenerators) {
                                // A device name counts only if an active generator has both that
                                // name and deviceType.
                                if(generator.NAME.Equals(deviceName) && generator.DEVICE_TYPE == deviceType) {
                                    hasDevice = true;
                                    gen = generator;
                                    defaultGeneratorSetup = gen.defaultSetup;
                                    break;
                                }
                            }
                            if(hasDevice == true) {
                                RegistryKey devices_AppKey;
                                if((devices_AppKey = AppKey_Devices.OpenSubKey(AppKey_Devices_SubKeyString[AppKey_DevicesSubKeysInx])) != null) {
                                    int devices_AppKeyNumberOfValues = devices_AppKey.ValueCount;
                                    String[] devices_AppKeySubKeyValues;
                                    devices_AppKeySubKeyValues = devices_AppKey.GetValueNames();
                                    for(int appKeyValueIndex = 0; appKeyValueIndex < devices_AppKeyNumberOfValues; appKeyValueIndex++) {
                                        uint appKeyValue_Name = Convert.ToUInt32(devices_AppKeySubKeyValues[appKeyValueIndex]);

                                        if(appName.Equals("RAMPING") && ((appKeyValue_Name == 3) || (appKeyValue_Name == 4))) {
                                            continue; //Special worksheet used while ramping. It shall not be edited.
                                        }

                                        WorkSheet ws = new WorkSheet(gen, deviceName, appKeyValue_Name);

                                        if(getWSFromRegistry(ws, testSlvKeyPath + "\\" + appName + "\\Devices\\" + deviceName) == true) {
                                            if(ws.WsData.frequency != 0) {
                                                // Index 2 of defaultSetup holds the angle, the same
                                                // position writeDefaultData reads it from; the list
                                                // needs at least three entries.
                                                ws.WsData.angle = defaultGeneratorSetup.ElementAt(2);
                                                saveWSToRegistry(ws, testSlvKeyPath + "\\" + appName + "\\Devices\\" + deviceName);
                                            }
                                            //else we shall not store that data, Not displayed freq value inside device
                                        }
                                    }
                                    devices_AppKey.Close();
                                }
                            }
                        }
                        AppKey_Devices.Close();
                    }
                    AppKey.Close();
                }
                testSlvKey.Close();
            }
            else {
                throw new Exception("Error: OpenSubKey: " + testSlvKeyPath);
            }
        }


        /// <summary>
        /// Fills WsData from DefaultGeneratorValues by position: 0 amp1, 1 frequency, 2 angle, 3
        /// and 4 the two frequency multipliers, so the list needs at least five entries or
        /// ElementAt throws. The ramps, amp2, amp3 and dc are set to 0, the harmonics get their
        /// defaults and WsValues is updated; nothing is written to the registry here.
        /// </summary>
        public static void writeDefaultData(WorkSheet ws, List<int> DefaultGeneratorValues) {
            //Fill in manually all data that shall be default.
            ws.WsData.magicNumber = ws.getMagicNumber();

            ws.WsData.amp1 = DefaultGeneratorValues.ElementAt(0);
            ws.WsData.frequency = DefaultGeneratorValues.ElementAt(1);
            ws.WsData.angle = DefaultGeneratorValues.ElementAt(2);
            ws.WsData.freq_multiply2 = DefaultGeneratorValues.ElementAt(3);
            ws.WsData.freq_multiply3 = DefaultGeneratorValues.ElementAt(4);
            ws.WsData.amp1_ramp = 0;
            ws.WsData.amp2 = 0;
            ws.WsData.amp2_ramp = 0;
            ws.WsData.amp3 = 0;
            ws.WsData.amp3_ramp = 0;
            ws.WsData.angle_ramp = 0;
            ws.WsData.dc = 0;
            ws.WsData.dc_ramp = 0;
            ws.WsData.frequency_ramp = 0;

            //Set base to 100%
            SetHarmonicsDefaultValues(ws);

            ws.WsValues.saveTo(ws.WsData, true, SystemSettings.DATA_TYPE_ALL);
        }
        /// <summary>
        /// Sets the base percentage to 100 and the third and fifth harmonics to 0, then updates
        /// WsValues with every data type.
        /// </summary>
        public static void SetHarmonicsDefaultValues(WorkSheet ws) {
            Debug.Assert(ws != null);
            ws.WsData.harmonicsBaseProcentage = 100;
            ws.WsData.harmonicsFifthProcentage = 0;
            ws.WsData.harmonicsThirdProcentage = 0;
            ws.WsValues.saveTo(ws.WsData, true, SystemSettings.DATA_TYPE_ALL);
        }
    }
}
