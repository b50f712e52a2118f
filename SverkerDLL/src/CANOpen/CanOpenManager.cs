/*
 * Turns high-level requests from the rest of the program (start or stop generators, program
 * worksheets, set binary-input trips, read meters, versions, serial number and signature) into
 * CANopen SDO reads and writes, through one lazily built shared instance. Most methods either fill
 * a Command subclass's parameter array and call execute then SendSDO, or fill a CanSendSdoMsg by
 * hand and pass it to CanWrap.CanSendSDO, counting a positive return as success. Node ids are
 * looked up by name in SystemDictionary. Some state lives across calls: the shared CanWrap
 * wrapper, the heartbeat timestamp, the last binary output value and a static PDO queue handle.
 */
using

System.IO;
using System;
using System.Collections.Generic;
using System.Threading;
using SverkerDLL.Database;
using Microsoft.Win32;
using Halloween;
using LowLevel;

namespace SverkerDLL.CANOpen {
    /// <summary>
    /// Private constructor plus the Instance property make this a process-wide singleton, so every
    /// caller shares one CanWrap, one raw CAN handle and the per-instance caches below.
    /// </summary>
    public class CanOpenManager {
        private static CanOpenManager instance = null;
        /// <summary>
        /// Guards only the lazy creation in Instance; the SDO methods themselves take no lock.
        /// </summary>
        public static object CANopenLock = new object();

        /// <summary>
        /// Selector values for GetVersion's versionToFetch; any value other than 1, 2 or 3 falls
        /// through to the bootloader sub version.
        /// </summary>
        public const uint GET_APP_MAIN_VERSION = 1;
        public const uint GET_APP_SUB_VERSION = 2;
        public const uint GET_BL_MAIN_VERSION = 3;
        public const uint GET_BL_SUB_VERSION = 4;

        /// <summary>
        /// Values stored in CanSendSdoMsg.mode. LOCALMODE_SYNC (6) equals LOCALMODE_FORCE_SYNC |
        /// LOCALMODE_ASYNC_CHKABORT (2 | 4), and several methods OR LOCALMODE_FORCE_SYNC into
        /// whatever mode a Command already set.
        /// </summary>
        private const uint LOCALMODE_ASYNC = 0;
        private const uint LOCALMODE_FORCE_SYNC = 2;
        private const uint LOCALMODE_ASYNC_CHKABORT = 4;
        private const uint LOCALMODE_SYNC = 6;

        /// <summary>
        /// Object dictionary indexes used by the hand-built SDO messages below; 0x1016 and 0x1017
        /// are the standard CANopen consumer and producer heartbeat objects.
        /// </summary>
        private const uint OD_UNIT_SERIAL_NAME_INDEX_START = 0x100D;
        private const uint OD_UNIT_CODE_INDEX = 0x100E;
        private const uint OD_SIGN_INDEX_START = 0x100F;
        private const uint OD_STORE_PARAMETERS_INDEX = 0x1010;
        private const uint OD_HB_CONSUMER_INDEX = 0x1016;
        private const uint OD_HB_PRODUCER_INDEX = 0x1017;
        private const uint OD_CAL_DATE_AND_TIME_INDEX = 0x1020;
        private const uint OD_CAL_DATE_SUBINDEX = 1;
        private const uint OD_CAL_TIME_SUBINDEX = 2;
        private const uint OD_CC_MODE_INDEX = 0x2105;
        private const uint OD_ARTICLE_NUMBER_INDEX = 0x3205;
        private const uint OD_OC_TRIP_INDEX = 0x2110;
        private const uint OD_BI_FILTER_TIME_US_INDEX = 0x2127;
        private const uint OD_TEMPERATURE_INDEX = 0x2220;
        private const uint OD_MODE_INPUT_INDEX = 0x6001;
        private const uint OD_EXT_FREQ_TRIP_ENABLE_INDEX = 0x6015;
        private const uint OD_BI_CHG_INPUT_INDEX = 0x6016;
        private const uint OD_BI_NO_INPUT_INDEX = 0x6017;
        private const uint OD_BI_NC_INPUT_INDEX = 0x6018;
        private const uint OD_TPDO1_OUTPUT_ID = 0x6200;

        /// <summary>
        /// Subindexes of OD_BI_FILTER_TIME_US_INDEX: 1 to 4 carry the per-input filter times
        /// written by SetBiVoltFilterMode, 5 and 6 the external clock start and grid filter times
        /// written by EnabelExtClockInputTrip.
        /// </summary>
        private const uint BI_INPUT_EXTERN_FREQ_IDX = 1;
        private const uint BI_INPUT_TRIP_FREQ_IDX = 2;
        private const uint BI_INPUT_TRIP_OLTG_IDX = 3;
        private const uint BI_INPUT_BLOCK_IDX = 4;
        private const uint ExtClockStartFilterTimeSubIndex = 5;
        private const uint ExtGridFilterTimeSubIndex = 6;

        /// <summary>
        /// Upper bits of the token written by SetSystemVariantNr; the variant occupies only the low
        /// byte.
        /// </summary>
        private const int OD_UNIT_CODE_KEY_VALUE = 0x56415200;
        private const int OD_STORE_PARAMETERS_TOKEN = 1;
        /// <summary>
        /// SetSystemVariantNr and Store count an SDO exchange as successful only when CanSendSDO
        /// returns exactly this length.
        /// </summary>
        private const int SYNC_RESP_DEFAULT_LEN = 8;
        /// <summary>
        /// Minimum gap SetBiVoltandModefromReg enforces between the high and low trip voltage
        /// levels, in the same units as HT_Voltage and LT_Voltage.
        /// </summary>
        private const int MIN_HYSTERIS_LTG_TRIP_LVL = 2000;

        /// <summary>
        /// Codes written to object 0x2203 by SetVoltMeterRange(); each code equals the range index
        /// it is chosen for.
        /// </summary>
        private const int SDO_VM_RANGE_0_600V = 0;
        private const int SDO_VM_RANGE_0_150V = 1;
        private const int SDO_VM_RANGE_0_20V = 2;
        private const int SDO_VM_RANGE_0_2V = 3;
        private const int SDO_VM_RANGE_0_200mV = 4;

        /// <summary>
        /// Handle of the PDO queue that EnabelExtClockInputTrip writes to; 0 means the queue has
        /// not been created yet. It is static, so it is created at most once per process, not per
        /// instance.
        /// </summary>
        private static uint h_pdo5_trans_q = 0;

        CanbusManager canbus;
        SystemDictionary systemDictionary;
        AccessWrapperGpio Gpio;
        /// <summary>
        /// Shared SDO wrapper used by nearly every method; Send2All replaces it with a fresh
        /// wrapper for each node it visits.
        /// </summary>
        AccessWrapperCanbus CanWrap;
        /// <summary>
        /// SDO target for the IO board, built once in the constructor and reused by every method
        /// that talks only to the IO board.
        /// </summary>
        private CanID IO_SDORX_ID;
        /// <summary>
        /// Raw CAN handle used only by SendHeartbeat.
        /// </summary>
        private LowLevel.Can _can;

        private Timer timer = null;        

        /// <summary>
        /// Last value written by WriteBinaryOutputState; -1 means nothing has been written yet, so
        /// the first call always sends.
        /// </summary>
        private int binary_output_state = -1;

        /// <summary>
        /// Wires the shared managers, builds the IO SDO id and activates the bus manager before the
        /// raw CAN handle is created; runs once, inside the lock taken by Instance.
        /// </summary>
        private CanOpenManager() {
            canbus = CanbusManager.Instance;
            systemDictionary = SystemDictionary.Instance;
            Gpio = AccessWrapperGpio.Instance;
            CanWrap = new AccessWrapperCanbus();
            IO_SDORX_ID = new CanID(12, systemDictionary.GetNodeID("IO"));

            canbus.ActivateManager();
            _can = LowLevel.Can.Create(1000000, 1, 2047);
        }

        /// <summary>
        /// Creation happens under CANopenLock so two threads asking at once cannot build two
        /// managers and activate the bus twice.
        /// </summary>
        public static CanOpenManager Instance {
            get {
                lock (CANopenLock) {
                    if (instance == null) {
                        instance = new CanOpenManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Closes the bus manager only; the raw CAN handle and the shared wrapper are left as they
        /// are.
        /// </summary>
        public void CloseInterface() {
            if (canbus != null) {
                canbus.CloseBusManager();
            }
        }

        /// <summary>
        /// Sends one SDO message to each named node in turn, rewriting its target id, timeout and
        /// mode per node. With wait set each send is synchronous and a negative result is logged
        /// and makes the method return false, while the loop still continues to the remaining
        /// nodes; without wait the sends are asynchronous and their results are ignored, so the
        /// method returns true. An empty list also returns true.
        /// </summary>
        public bool Send2All(bool wait, List<string> GenList, AccessWrapperCanbus.CanSendSdoMsg sdo_msg, uint timeout) {
            bool ret = true;
            foreach( string GenName in GenList) {
				NodeID node = systemDictionary.GetNodeID(GenName);
                // Assigns a fresh wrapper to the shared CanWrap field, so after this method
                // returns other methods use the wrapper made for the last node.
                CanWrap = new AccessWrapperCanbus();
                sdo_msg.tx_can_id = new CanID(12, node);
                sdo_msg.rx_time_out_ms = timeout;                    
                if(wait) {
                    sdo_msg.mode = LOCALMODE_SYNC;
                    int txlen2;
                    if((txlen2 = CanWrap.CanSendSDO(ref sdo_msg)) < 0) {
                        string x = String.Format("CAN Time-out error: {0} on node: {1:X}", txlen2, sdo_msg.tx_can_id.VALUE);
                        ret = false;
                        Halloween.Logger.LoggW(x);
                    }
                } else {
                    sdo_msg.mode = LOCALMODE_ASYNC;
                    CanWrap.CanSendSDO(ref sdo_msg);
                }
            }
            return ret;
        }

        /// <summary>
        /// Every Command-based reader follows the same shape: element 1 selects read or write,
        /// element 2 the module name, element 3 the data, and execute builds cmd.CanSDO before
        /// SendSDO transmits it.
        /// </summary>
        public bool GetFlashCRC( string module, ref uint boardData, bool getBootLoaderCRC) {
            String[] @params = new String[4];

            Command cmd;

            if (getBootLoaderCRC) {
                cmd = new Command_BLFlashCRC();
            } else {
                cmd = new Command_AppFlashCRC();
            }

            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            // A result of zero or below counts as failure and leaves boardData unchanged; on
            // success the CRC is taken from the high data word of the reply.
            if(cmd.SendSDO() <= 0) {
                return false;
            }
            boardData = (uint)cmd.CanSDO.MDH; 
            return true;
        }

        /// <summary>
        /// Same read pattern as GetFlashCRC; boardData keeps its old value when the send returns
        /// zero or less.
        /// </summary>
        public bool GetVoltage(string module, ref int boardData) {
            String[] @params = new String[4];

            Command cmd                 = new Command_GetVoltage();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            if (cmd.SendSDO() <= 0) {
                return false;
            }
            boardData = cmd.CanSDO.MDH;
            return true;
        }

        public bool GetCurrent(string module, ref int boardData) {
            String[] @params = new String[4];

            Command cmd = new Command_GetCurrent();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            if (cmd.SendSDO() <= 0) {
                return false;
            }
            boardData = cmd.CanSDO.MDH;
            return true;
        }
        /// <summary>
        /// The timeout is set before execute and the mode is forced synchronous after it, so the
        /// reset is sent with delay as its reply wait; peripheralType travels as the fifth
        /// parameter.
        /// </summary>
        public bool ResetBoard(string module, uint peripheralType, uint delay) {
            String[] @params = new String[5];
            int ret = 0;

            Command cmd = new Command_Reset();
            cmd.SetTimeOut(delay);
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = "";
            @params[4] = Convert.ToString(peripheralType);
            cmd.execute(@params);

            cmd.CanSDO.mode = LOCALMODE_FORCE_SYNC;
            ret = cmd.SendSDO();
            // Only -1 is treated as failure; zero or any other negative result still returns true.
            if (ret == -1) {
                // Error if -1
                return false;
            }
            return true;
        }


        /// <summary>
        /// Returns false when the read fails, or when the reply has a zero low word with a non-zero
        /// high word; every other reply counts as a good status.
        /// </summary>
        public bool GetApplicationStatus( string module) {
            String[] @params = new String[4];

            Command cmd = new Command_Status();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            if (cmd.SendSDO() <= 0) {
                return false;
            }
            // Example: MDL 0 and MDH 5 gives false, MDL 0 and MDH 0 gives true, MDL 1 with any MDH
            // gives true.
            if ((cmd.CanSDO.MDL == 0) && (cmd.CanSDO.MDH != 0)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the Command class from versionToFetch; GET_BL_SUB_VERSION and any unknown value
        /// both end in the bootloader sub version branch.
        /// </summary>
        public bool GetVersion(string module, ref uint boardData, uint versionToFetch) {
            String[] @params = new String[4];

            Command cmd = null;
            if (versionToFetch == GET_BL_MAIN_VERSION) {
                cmd = new Command_BLMainVersion();
            } else if (versionToFetch == GET_APP_MAIN_VERSION) {
                cmd = new Command_AppMainVersion();
            } else if (versionToFetch == GET_APP_SUB_VERSION) {
                cmd = new Command_AppSubVersion();
            } else {
                cmd = new Command_BLSubVersion();
            }

            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            if (cmd.SendSDO() <= 0) {
                return false;
            }
            boardData = (uint)cmd.CanSDO.MDH; 
            return true;
        }
        /// <summary>
        /// Forces a synchronous send but ignores its result, so it returns true even when the start
        /// command gets no reply.
        /// </summary>
        public bool StartPiccoloApplication(string module) {
            String[] @params = new String[5];

            Command cmd = new Command_StartApplication();
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = "";
            @params[4] = Convert.ToString((ushort)0);
            cmd.execute(@params);
            // ORs the force-sync bit into the mode execute chose, rather than replacing it.
            cmd.CanSDO.mode |= LOCALMODE_FORCE_SYNC;
            cmd.SendSDO();
            return true;
        }

        /// <summary>
        /// Shorthand that asks for asynchronous sends, so the result of each node's send is not
        /// waited for.
        /// </summary>
        public void ActGenerators(bool activate, int mode, List<string> genList) {
            ActGenerators(false, activate, mode, genList); 
        }

        public void EnableHeartbeat() {
            DownloadSdo("IO",   OD_HB_PRODUCER_INDEX, 0, 400);
            // Packs the consumer entry as CANopen lays it out: the node id shifted into bits 16 to
            // 23 and the timeout in ms in the low 16 bits, here node 0x39 and 4000 ms.
            const int hb_value = 0x39 << 16 | 4000;
            DownloadSdo("U1",   OD_HB_CONSUMER_INDEX, 1, hb_value);
            DownloadSdo("U2",   OD_HB_CONSUMER_INDEX, 1, hb_value);
            DownloadSdo("U3",   OD_HB_CONSUMER_INDEX, 1, hb_value);
            DownloadSdo("U4",   OD_HB_CONSUMER_INDEX, 1, hb_value);
            DownloadSdo("I1",   OD_HB_CONSUMER_INDEX, 1, hb_value);
            DownloadSdo("I2",   OD_HB_CONSUMER_INDEX, 1, hb_value);
            DownloadSdo("I3",   OD_HB_CONSUMER_INDEX, 1, hb_value);
            // The IO board's own consumer entry watches node 0x71 with the same 4000 ms time.
            DownloadSdo("IO",   OD_HB_CONSUMER_INDEX, 1, (0x71 << 16) | 4000);
        }

        /// <summary>
        /// Consumer entries are zeroed before the IO board's producer time, so no consumer is still
        /// watching when the producer stops; a consumer time of 0 disables monitoring under
        /// CANopen.
        /// </summary>
        public void DisableHeartbeat() {
            DownloadSdo("IO",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("U1",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("U2",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("U3",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("U4",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("I1",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("I2",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("I3",   OD_HB_CONSUMER_INDEX, 1, 0);
            DownloadSdo("IO",   OD_HB_PRODUCER_INDEX, 0, 0);
        }

        /// <summary>
        /// Order matters: when activating, heartbeats are enabled before the control mode goes out;
        /// when deactivating, the inactive mode is sent first and heartbeats are switched off
        /// afterwards. With activate false the mode argument is ignored.
        /// </summary>
        public void ActGenerators(bool wait, bool activate, int mode, List<string> genList) {
            Command gen = new Command_Ctrl();
            if(activate) {
                gen.TranslateSDO(mode);
            } else {
                gen.TranslateSDO((int)GeneratorControlModes.GenMode_Inactive);        
            }
            if (activate) {
                EnableHeartbeat();
            }
            Send2All(wait, genList, gen.CanSDO, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);
            if(!activate) {
                DisableHeartbeat();
            }
        }

		/// <summary>
		/// Stops all active generators: switches the IO board to worksheet 0, waits up to about one
		/// second for the IO board's power-off status PDO to report zero, then sends the inactive
		/// control mode synchronously to every active generator. Exceptions from that last send are
		/// swallowed and the method always returns true.
		/// </summary>
		public bool DeactiveGenerators() {
			List<string> genNameList = new List<string>();
			List<GeneratorBase> genList = DeviceDatabase.Instance.GetActiveGenerators();

			foreach (GeneratorBase uni in genList) {
				genNameList.Add(uni.NAME);
			}

			ActivateWorksheet(0);

			AccessWrapperCanbus.Subscibers cobIdSubSription = new AccessWrapperCanbus.Subscibers();
			const UInt32 POFF_DEACTIVATE_POS = 1;
            // The subscribed COB-ID is the power-off status id plus 1; the same offset is used as
            // the subscription position.
            const UInt32 POFF_DEACTIVATE_COBID = IoCobAndEvtIds.IOAPP_IO_BOARD_POFF_STATUS + POFF_DEACTIVATE_POS;
            const int timeout = 100;
            cobIdSubSription.Add((ushort)POFF_DEACTIVATE_COBID, (ushort)POFF_DEACTIVATE_POS);

            UInt32 h_deactivateQueue = AccessWrapperCanbus.CANWrapper_PdoSubscribe("POFF_DEACTIVATE_Q", cobIdSubSription);
            var pdoq_msg = new P2pQueue.PdoQmsg();
            // TickCount differences stay correct across a counter wrap because the subtraction
            // wraps as well.
            int beginTicks = System.Environment.TickCount;
            const int deactivateTimeout = 1000;
            do {
                // An empty read already waits up to 100 ms and then sleeps another 100 ms, so each
                // idle pass costs up to about 200 ms of the 1000 ms budget.
                if(P2pQueue.P2PQ.ReadPdoQ(h_deactivateQueue, pdoq_msg, timeout) == false) {
                    Thread.Sleep(timeout);
                    continue;
                }
                if(pdoq_msg.GetCanId() != POFF_DEACTIVATE_COBID) {
                    continue;
                }                  	
                // A zero low word ends the wait early; any other value keeps polling until the
                // deadline, and the deadline passing is not reported as an error.
                if(pdoq_msg.MDL == 0) {
                    break;
                }
            } while(System.Environment.TickCount - beginTicks < deactivateTimeout);
            // The subscription is dropped and the queue closed whether or not the zero status
            // arrived.
            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(h_deactivateQueue);
            P2pQueue.P2PQ.Close(h_deactivateQueue);

			Command gen = new Command_Ctrl();
			gen.TranslateSDO((int)GeneratorControlModes.GenMode_Inactive);

			try {
				Send2All(true, genNameList, gen.CanSDO, SystemSettings.SDO_RX_TIMEOUT);
			} catch (Exception) {

			}

			return true;
		}

        /// <summary>
        /// Sends isDC only for a supply; a non-supply always sends 0. Example: isSupply false and
        /// isDC true give "0", isSupply true and isDC true give "1". The send result is ignored and
        /// the method always returns true.
        /// </summary>
        public bool SetSupplyMode(String module, bool isSupply, bool isDC) {
			String[] @params = new String[4];

			Command cmd = new Command_SetSupplyMode();

			@params[0] = "";
			@params[1] = "WR";
			@params[2] = module;
			@params[3] = Convert.ToString(Convert.ToUInt32((isSupply == false) ? false : isDC));
			cmd.execute(@params);
			cmd.SendSDO();
			return true;
		}

        /// <summary>
        /// Every listed device gets the setting with application emergency on, and the IO board is
        /// always handled last, even when the list is empty.
        /// </summary>
        public void EnableEmergency(bool enable, List<GeneratorBase> currentlyActiveDevices) {
            foreach (GeneratorBase uni in currentlyActiveDevices) {
                EnableEmergency(enable, uni.NAME, true);
            }

            EnableEmergency(enable, "IO", true);
        }

        public void EnableEmergency(bool enable, List<GeneratorBase> currentlyActiveDevices, bool enableApplicationEmergency) {
            foreach (GeneratorBase uni in currentlyActiveDevices) {
                EnableEmergency(enable, uni.NAME, enableApplicationEmergency);
            }

            EnableEmergency(enable, "IO", enableApplicationEmergency);
        }

        /// <summary>
        /// An enabled request sends "1" as data and a disabled one an empty string; the application
        /// flag goes as "TRUE" or "FALSE" in the fifth parameter.
        /// </summary>
        public void EnableEmergency(bool enable, string module, bool enableApplicationEmergency) {
            String[] @params = new String[5];

            Command cmd = new Command_Emergency();
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = enable ? "1" : "";
            @params[4] = enableApplicationEmergency ? "TRUE" : "FALSE";
            cmd.execute(@params);
            cmd.SendSDO();
        }


        /// <summary>
        /// IO broadcasting (TPDO 1) is set first, then reception (RPDO 1) only on listed devices
        /// that are active and not supplies.
        /// </summary>
        public void EnableSystemStateRelay(bool enable, List<GeneratorBase> currentlyActiveDevices) {
            EnableSystemStateRelayBroadcasting(enable);
            foreach (GeneratorBase uni in currentlyActiveDevices) {
                if(uni.IS_SUPPLY == false && uni.ACTIVE) {
                    EnableSystemStateRelayReception(enable, uni.NAME);
                }
            }
        }

        public void EnableSystemStateRelayReception(bool enable, String module) {
            String[] @params = new String[4];

            Command cmd = new Command_RPDO(1);
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = enable ? "1" : "";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        /// <summary>
        /// The IO-board TPDO toggles below differ only in the TPDO number: 6 here, 5 for relay
        /// response, 1 for relay broadcasting, 2 for binary trip and 3 for VAM broadcasting.
        /// Disabling sends an empty data string.
        /// </summary>
        public void EnableTPDO6(bool enable) {
            String[] @params = new String[4];

            Command cmd = new Command_TPDO(6);
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = enable ? "1" : "";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        public void EnableSystemStateRelayResponse(bool enable) {
            String[] @params = new String[4];

            Command cmd = new Command_TPDO(5);
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = enable ? "1" : "";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        public void EnableSystemStateRelayBroadcasting(bool enable) {
            String[] @params = new String[4];

            Command cmd = new Command_TPDO(1);
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = enable ? "1" : "";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        public void EnableBinaryTripBroadcasting(bool enable) {
            String[] @params = new String[4];

            Command cmd = new Command_TPDO(2);
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = enable ? "1" : "";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        /// <summary>
        /// Unlike the TPDO toggles, disabling here sends "0" rather than an empty string.
        /// </summary>
        public void EnableSynch(bool enable) {
            String[] @params = new String[4];

            Command cmd = new Command_StartSynch();
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = enable ? "1" : "0";
            cmd.execute(@params);
            cmd.SendSDO();
        }
        public void EnableVAMBroadcasting(bool enable) {
            String[] @params = new String[4];

            Command cmd = new Command_TPDO(3);
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = enable ? "1" : "";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        /// <summary>
        /// With waitForResponse the force-sync bit is ORed into the mode set by execute; otherwise
        /// the command goes out in the mode execute chose.
        /// </summary>
        public void ActivateControlMode(String module, int mode, bool waitForResponse) {
            String[] @params = new String[4];

            Command cmd = new Command_Ctrl();
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = Convert.ToString(mode);
            cmd.execute(@params);
            if (waitForResponse) {
                cmd.CanSDO.mode |= LOCALMODE_FORCE_SYNC;
            }
            cmd.SendSDO();
        }

        /// <summary>
        /// Writes range 0 to the module; the same force-sync rule as ActivateControlMode applies.
        /// </summary>
        public void ActivateCoarseOutputRange(String module, bool waitForResponse)
        {
            String[] @params = new String[4];

            Command cmd = new Command_OutputRange();
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = "0";
            cmd.execute(@params);
            if (waitForResponse) {
                cmd.CanSDO.mode |= LOCALMODE_FORCE_SYNC;
            }
            cmd.SendSDO();
        }

        /// <summary>
        /// Synchronous read of one object entry. data receives the reply's high word even when the
        /// read fails, so callers must check the return value before trusting it.
        /// </summary>
        public bool UploadSdo(ref int data, String device, uint index, uint subindex) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(device);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_UPLOAD_SERVICE_CODE;
            sdo_msg.sdo_index = index;
            sdo_msg.sdo_subindex = subindex;
            Int32 txlen3 = CanWrap.CanSendSDO(ref sdo_msg);
            data = sdo_msg.MDH;
			if (txlen3 > 0) {
                return true;
            } else {
                return false;
            }
        }


        /// <summary>
        /// Reads the article number words of a generator from object 0x3205: subindex 0 holds how
        /// many words follow, each read from its own subindex. Only the first read decides the
        /// result; peripheralType is not used.
        /// </summary>
        public bool getGeneratorArticleNumber(string module, uint peripheralType, ref List<UInt32> boardData) {
            int used = 0, word = 0;
            bool ok = UploadSdo(ref used, module, OD_ARTICLE_NUMBER_INDEX, 0);
            if (ok && used > 0) {
                // Subindexes 1 to used are read in turn, so used = 3 appends three words; a failed
                // later read appends whatever value word still holds from before.
                for (uint i = 1; i <= used; i++) {
                    UploadSdo(ref word, module, OD_ARTICLE_NUMBER_INDEX, i);
                    boardData.Add((UInt32)word);
                }
            } else
                boardData.Add((UInt32)used);
            return ok;
        }
        
        /// <summary>
        /// Tick count of the last transmitted heartbeat; starts at 0, so the first call sends once
        /// TickCount has reached HEARTBEAT_TIME.
        /// </summary>
        private int previousHeartbeatTimestamp = 0;

        /// <summary>
        /// Rate-limited single-byte send on the raw CAN handle: calls arriving before
        /// HEARTBEAT_TIME has passed since the last send do nothing, otherwise up to three attempts
        /// are made 10 ms apart, each failure being logged.
        /// </summary>
        public void SendHeartbeat(Int32 nodeId, byte data) {
            Int32 noAttemps = 0;
            bool success = false;
            if (previousHeartbeatTimestamp + (long)SystemSettings.HEARTBEAT_TIME <= Environment.TickCount) {
                // The timestamp is updated before the attempts, so even when all three fail the
                // next call still waits a full period.
                previousHeartbeatTimestamp = Environment.TickCount;
                do {
                    try {
                        _can.Tx(nodeId, new byte[]{data});
                        success = true;

                    } catch (Exception e) {
                        noAttemps++;
                        success = false;
                        Logger.LoggW(String.Format("Error: {0} try {1}", e.Message, noAttemps, e.StackTrace));
                        Thread.Sleep(10);
                    }
                } while (!success && noAttemps < 3);
            }
        }

        /// <summary>
        /// Synchronous write of one 32-bit value, returning true only on a positive result;
        /// EnableHeartbeat and DisableHeartbeat rely on it and ignore that result.
        /// </summary>
        public bool DownloadSdo(String device, UInt32 index, UInt32 subindex, Int32 data) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(device);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = subindex;
            sdo_msg.sdo_index = index;
            sdo_msg.sdo_data = data;
            Int32 txlen3 = CanWrap.CanSendSDO(ref sdo_msg);
            if (txlen3 > 0) {
                    return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// An empty module name targets the IO board; vamToCalibrate travels as the fifth parameter
        /// and the send result is ignored.
        /// </summary>
        public void CalibrateBoard(String module, uint vamToCalibrate) {
            String[] @params = new String[5];

            Command cmd = new Command_Calibrate();
            @params[0] = "";
            @params[1] = "WR";
            if (module == "")
            {
                @params[2] = "IO";
            }
            else
            {
                @params[2] = module;
            }
            @params[3] = "0";
            @params[4] = Convert.ToString(vamToCalibrate);
            cmd.execute(@params);
            cmd.SendSDO();
        }

        /// <summary>
        /// Writes 0 to object 0x2102 subindex 0 in the asynchronous abort-checking mode and does
        /// not look at the result.
        /// </summary>
        public void ResetWorksheet(string deviceName) {        
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_ASYNC_CHKABORT;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = 0;
            sdo_msg.sdo_index = 0x2102;
            sdo_msg.sdo_data = 0;
            CanWrap.CanSendSDO(ref sdo_msg);
        }

        /// <summary>
        /// Reads back parts of a worksheet, or live measured values, selected by fetchMask: bit 0
        /// amplitude, bit 1 DC, bit 2 angle, bit 3 frequency. With fetchMeasValues the amplitude
        /// and DC use subindex 0 and meter objects (0x2209/0x2208 on the IO board, 0x2201/0x2200
        /// elsewhere); otherwise they use worksheet objects at subindex wsNumber. A failed read
        /// stores the negative send result in the field.
        /// </summary>
        public void GetRMSValues(string deviceName, ref WorkSheet_Data wsData, uint wsNumber, uint fetchMask, bool fetchMeasValues) {
            uint subIndex = fetchMeasValues ? 0 : wsNumber;
            int txlen;
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_FORCE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_UPLOAD_SERVICE_CODE;
            if((fetchMask & (1u << 0)) > 0) {
                if (fetchMeasValues) {
                    if (nodeId.PERIPHTYPE == PeripheralType.IO) {
                        sdo_msg.sdo_index = 0x2209;
                    } else {
                        sdo_msg.sdo_index = 0x2201;
                    }
                } else {
                    sdo_msg.sdo_index = 0x2008;
                }
                sdo_msg.sdo_data = 0;

                sdo_msg.sdo_subindex = subIndex;
                int amp1 = -1;

                if ((txlen = CanWrap.CanSendSDO(ref sdo_msg)) > 0) {
                    if (fetchMeasValues) {
                        amp1 = Convert.ToInt32(Math.Round(Convert.ToDouble(sdo_msg.MDH), 3));
                    } else {
                        // Worksheet amplitude is divided by 1.414 after scaling by 1000; example:
                        // MDH 1414 gives 1414000 / 1414 = 1000.
                        amp1 = Convert.ToInt32(Math.Round((Convert.ToDouble(sdo_msg.MDH * 1000) / Convert.ToDouble(1414))));
                    }
                } else if ((txlen = CanWrap.CanSendSDO(ref sdo_msg)) > 0) { // time-out. Try again
                    if (fetchMeasValues) {
                        amp1 = Convert.ToInt32(Math.Round((Convert.ToDouble(sdo_msg.MDH))));
                    } else {
                        amp1 = Convert.ToInt32(Math.Round((Convert.ToDouble(sdo_msg.MDH * 1000) / Convert.ToDouble(1414))));
                    }
                } else {
                    amp1 = txlen;
                }
                wsData.amp1 = amp1;
            }
            if((fetchMask & (1u << 1)) > 0) {
                if (fetchMeasValues) {
                    if (nodeId.PERIPHTYPE == PeripheralType.IO) {
                        sdo_msg.sdo_index = 0x2208;
                    } else {
                        sdo_msg.sdo_index = 0x2200;
                    }
                } else {
                    sdo_msg.sdo_index = 0x2000;
                }
                sdo_msg.sdo_data = 0;
                sdo_msg.sdo_subindex = subIndex;
                Int32 dc = -1;
                // DC reads get the same single retry as the amplitude.
                if ((txlen = CanWrap.CanSendSDO(ref sdo_msg)) > 0) {
                    dc = sdo_msg.MDH;
                } else if ((txlen = CanWrap.CanSendSDO(ref sdo_msg)) > 0) { // time-out. Try again
                    dc = sdo_msg.MDH;
                } else {
                    dc = txlen;
                }
                wsData.dc = dc;
            }
            if((fetchMask & (1u << 2)) > 0) {
                bool try_again = true;
                double angle = 0;
                
                // Both branches clear try_again, so the body runs a single pass.
                do {
                    sdo_msg.sdo_subindex = wsNumber;
                    sdo_msg.sdo_index = 0x200C;
                    sdo_msg.sdo_data = 0;
                    txlen = CanWrap.CanSendSDO(ref sdo_msg);
                    if(txlen > 0) {
                        try_again = false;                                                
                        // Converts from the board's sixtieths to thousandths. Example: MDH 5400
                        // gives 5400 * 1000 / 60 = 90000.
                        angle = sdo_msg.MDH  * 1000 / 60.0;      	    
                    } else {
                        fetchMeasValues = false;
                        try_again = false;
                        angle = txlen;
                    }                                        
                } while(try_again);
                // Negative angles are wrapped into 0 to 360000; example: MDH -600 gives -10000,
                // stored as 350000.
                if(angle < 0){
                    angle = 360000+angle;
                }
                // Rounds to one decimal of the thousandths-scaled value before scaling back, so
                // 90016.7 becomes 90.0 then 90000.
                wsData.angle = Convert.ToInt32(Math.Round((Convert.ToDouble(angle) / 1000.0), 1) * 1000.0);
            } 
            if((fetchMask & (1u << 3)) > 0) {
                if (fetchMeasValues) {
                    sdo_msg.sdo_index = 0x200A;
                } else {
                    sdo_msg.sdo_index = 0x200A;
                }
                sdo_msg.sdo_data = 0;
                sdo_msg.sdo_subindex = wsNumber;
                int frequency = 0;
                // The first send's result is discarded; frequency comes from the second send.
                CanWrap.CanSendSDO(ref sdo_msg);
                if ((txlen = CanWrap.CanSendSDO(ref sdo_msg)) > 0) {
                    frequency = sdo_msg.MDH;
                } else {
                    frequency = txlen;
                }
                wsData.frequency = frequency;
            }
        }

        /// <summary>
        /// Reads ampere-meter RMS and mean (divided by 1000) and voltmeter RMS and mean (raw) from
        /// objects 0x2209, 0x2208, 0x2201 and 0x2200. Each read runs only if the one before
        /// succeeded, so on false some outputs may already be written and the rest keep their old
        /// values.
        /// </summary>
        public bool GetAmVm(string deviceName, ref double am_rms, ref double am_mean, ref int vm_rms, ref int vm_mean) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_FORCE_SYNC ;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_UPLOAD_SERVICE_CODE;

            sdo_msg.sdo_index = 0x2209;
            sdo_msg.sdo_data = 0;
            sdo_msg.sdo_subindex = 0x00;
            if (CanWrap.CanSendSDO(ref sdo_msg)> 0) {
                am_rms = Convert.ToDouble(sdo_msg.MDH) / 1000.0;

                sdo_msg.sdo_index = 0x2208;
                sdo_msg.sdo_data = 0;
                sdo_msg.sdo_subindex = 0x00;
                if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                    am_mean = Convert.ToDouble(sdo_msg.MDH) / 1000.0;

                    sdo_msg.sdo_index = 0x2201;
                    sdo_msg.sdo_data = 0;
                    sdo_msg.sdo_subindex = 0x00;
                    if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                        vm_rms = sdo_msg.MDH;

                        sdo_msg.sdo_index = 0x2200;
                        sdo_msg.sdo_data = 0;
                        sdo_msg.sdo_subindex = 0x00;
                        if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                            vm_mean = sdo_msg.MDH;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the date to subindex 1 and then the time to subindex 2; the time is not sent when
        /// the date write fails, and true means both writes got a positive result.
        /// </summary>
        public bool SetCalibrationDateAndTime(string deviceName, uint date, uint time) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC ;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_index = OD_CAL_DATE_AND_TIME_INDEX;
            sdo_msg.sdo_data = (Int32)(date);
            sdo_msg.sdo_subindex = OD_CAL_DATE_SUBINDEX;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                sdo_msg.sdo_index = OD_CAL_DATE_AND_TIME_INDEX;
                sdo_msg.sdo_data = (Int32)(time);
                sdo_msg.sdo_subindex = OD_CAL_TIME_SUBINDEX;
                if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Reads date then time with the same chaining; date may be updated even when the method
        /// returns false because the time read failed.
        /// </summary>
        public bool GetCalibrationDateAndTime(string deviceName, ref uint date, ref uint time) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_FORCE_SYNC ;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_UPLOAD_SERVICE_CODE;
            sdo_msg.sdo_index = OD_CAL_DATE_AND_TIME_INDEX;
            sdo_msg.sdo_data = 0;
            sdo_msg.sdo_subindex = OD_CAL_DATE_SUBINDEX;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                date = (uint)sdo_msg.MDH;
                sdo_msg.sdo_index = OD_CAL_DATE_AND_TIME_INDEX;
                sdo_msg.sdo_data = 0;
                sdo_msg.sdo_subindex = OD_CAL_TIME_SUBINDEX;
                if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                    time = (uint)sdo_msg.MDH;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filter coefficients live at object 0x2128 and VAM micro resolution at 0x2129; both pairs
        /// of setters and getters share the two helpers below.
        /// </summary>
        public void SetFilterCoefficients(string deviceName, Dictionary<uint, uint> subIndexList) {
            SetIndexSubindexValues(deviceName, 0x2128, subIndexList);
        }

        public void SetVamMicroResolution(string deviceName, Dictionary<uint, uint> subIndexList) {
            SetIndexSubindexValues(deviceName, 0x2129, subIndexList);
        }

        /// <summary>
        /// deviceName is not used: every write goes to the IO board id built in the constructor,
        /// each dictionary key becoming the subindex and its value the data. Results of the writes
        /// are ignored.
        /// </summary>
        private void SetIndexSubindexValues(string deviceName, ushort index, Dictionary<uint, uint> subIndexList) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = index;
            foreach (var filterSetting in subIndexList) {
                sdo_msg.sdo_subindex = filterSetting.Key;
                sdo_msg.sdo_data = (int)filterSetting.Value;
                CanWrap.CanSendSDO(ref sdo_msg);
            }
        }
        public Dictionary<uint, uint> GetFilterCoefficients(string deviceName, List<uint> subIndexList) {
            return GetIndexSubindexValues(deviceName, 0x2128, subIndexList);
        }

        public Dictionary<uint, uint> GetVamMicroResultion(string deviceName, List<uint> subIndexList) {
            return GetIndexSubindexValues(deviceName, 0x2129, subIndexList);
        }

        /// <summary>
        /// Reads each listed subindex from the IO board; subindexes whose read fails are simply
        /// absent from the result. A subindex listed twice makes Dictionary.Add throw
        /// ArgumentException once both reads succeed.
        /// </summary>
        private Dictionary<uint, uint> GetIndexSubindexValues(string deviceName, ushort index, List<uint> subIndexList) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetRxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = index;
 
            Dictionary<uint, uint> retValues = new Dictionary<uint, uint>();
            foreach (var filterSetting in subIndexList) {
                sdo_msg.sdo_subindex = filterSetting;
                if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                    retValues.Add(filterSetting, (uint)sdo_msg.MDH);
                }               
            }
            return retValues;
        }

        /// <summary>
        /// Sends only the worksheet fields marked dirty, clearing each flag once its value is sent,
        /// all to subindex wsNumber in the asynchronous abort-checking mode. Amplitude-derived and
        /// DC values are split evenly across connectedDevices when it is above zero, so each device
        /// produces its share.
        /// </summary>
        public void DownloadWorksheet(string deviceName, ref WorkSheet_Values wsData, uint wsNumber, Int32 connectedDevices) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_ASYNC_CHKABORT;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = wsNumber;
            if(wsData.amp1.dirty || wsData.harmonicsBaseProcentage.dirty) {
                // Amplitude is multiplied by 1.414 and split; example: amp1 10000 with 2 devices
                // and base percentage 100 gives 10000 * 1.414 / 2 = 7070 written to 0x2008.
                // Convert.ToInt32 rounds to the nearest integer, ties to even.
                double value = Convert.ToDouble(wsData.amp1.value) * 1.414;
                if(connectedDevices > 0) {
                    value = value / connectedDevices;
                }
                double baseHarmonics = (value) * Convert.ToDouble(wsData.harmonicsBaseProcentage.value) / 100.0;
                sdo_msg.sdo_index = 0x2008;
                sdo_msg.sdo_data = Convert.ToInt32(baseHarmonics);
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.harmonicsBaseProcentage.dirty = false;
            }
            // A changed amplitude also rescales the third and fifth harmonics, but each is only
            // sent when its percentage is non-zero or has itself changed; a zero, unchanged
            // percentage sends nothing.
            if(wsData.amp1.dirty || wsData.harmonicsThirdProcentage.dirty) {
               if(wsData.harmonicsThirdProcentage.value != 0 || wsData.harmonicsThirdProcentage.dirty == true) {
                   double value = Convert.ToDouble(wsData.amp1.value) * 1.414;
                   if(connectedDevices > 0) {
                       value = value / connectedDevices;
                   }
                   double thirdHarmonics = (value) * Convert.ToDouble(wsData.harmonicsThirdProcentage.value) / 100.0;
                   sdo_msg.sdo_index = 0x2010;
                   sdo_msg.sdo_data = Convert.ToInt32(thirdHarmonics);
                   CanWrap.CanSendSDO(ref sdo_msg);
                   wsData.harmonicsThirdProcentage.dirty = false;
               }
            }
            if(wsData.amp1.dirty || wsData.harmonicsFifthProcentage.dirty) {
                if(wsData.harmonicsFifthProcentage.value != 0 || wsData.harmonicsFifthProcentage.dirty == true) {
                    double value = Convert.ToDouble(wsData.amp1.value) * 1.414;
                    if(connectedDevices > 0) {
                        value = value / connectedDevices;
                    }
                    double fifthHarmonics = (value) * Convert.ToDouble(wsData.harmonicsFifthProcentage.value) / 100.0;
                    sdo_msg.sdo_index = 0x2018;
                    sdo_msg.sdo_data = Convert.ToInt32(fifthHarmonics);
                    CanWrap.CanSendSDO(ref sdo_msg);
                    wsData.harmonicsFifthProcentage.dirty = false;
                }
            }
            // The amplitude flag is cleared only here, after all three harmonic blocks have had
            // the chance to react to it.
            wsData.amp1.dirty = false;
            if(wsData.dc.dirty) {
                double value = Convert.ToDouble(wsData.dc.value);
                if(connectedDevices > 0) {
                    value = value / connectedDevices;
                }
                sdo_msg.sdo_index = 0x2000;
                sdo_msg.sdo_data = Convert.ToInt32(value); 
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.dc.dirty = false;
            }
            // Angle goes from thousandths to the board's sixtieths; example: 120000 becomes 120
            // then 7200.
            if(wsData.angle.dirty) {
                sdo_msg.sdo_index = 0x200C;
                double angle = Convert.ToDouble(wsData.angle.value);
                angle = angle / 1000;
                sdo_msg.sdo_data = Convert.ToInt32(angle * 60);
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.angle.dirty = false;
            }
            if(wsData.frequency.dirty) {
                sdo_msg.sdo_index = 0x200A;
                sdo_msg.sdo_data = Convert.ToInt32(Convert.ToDouble(wsData.frequency.value));
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.frequency.dirty = false;
            }
            if(wsData.dc_ramp.dirty) {
                double value = Convert.ToDouble(wsData.dc_ramp.value);
                if(connectedDevices > 0) {
                    value = value / connectedDevices;
                }
                sdo_msg.sdo_index = 0x2001;
                sdo_msg.sdo_data = Convert.ToInt32(value); 
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.dc_ramp.dirty = false;
            }
            if(wsData.amp1_ramp.dirty) {
                double value = Convert.ToDouble(wsData.amp1_ramp.value) * 1.414;
                if(connectedDevices > 0) {
                    value = value / connectedDevices;
                }
                sdo_msg.sdo_index = 0x2009;
                sdo_msg.sdo_data = Convert.ToInt32(value); 
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.amp1_ramp.dirty = false;
            }
            if(wsData.angle_ramp.dirty) {
                sdo_msg.sdo_index = 0x200D;
                double angle = Convert.ToDouble(wsData.angle_ramp.value);
                angle = angle / 1000;
                sdo_msg.sdo_data = Convert.ToInt32(angle * 60);
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.angle_ramp.dirty = false;
            }
            if(wsData.frequency_ramp.dirty) {
                sdo_msg.sdo_index = 0x200B;
                sdo_msg.sdo_data = Convert.ToInt32(Convert.ToDouble(wsData.frequency_ramp.value));
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.frequency_ramp.dirty = false;
            }
            if(wsData.freq_multiply2.dirty) {
                sdo_msg.sdo_index = 0x2016;
                // Frequency multipliers are divided by 1000 before sending; example: 2000 becomes
                // 2.
                sdo_msg.sdo_data = Convert.ToInt32(Convert.ToDouble(wsData.freq_multiply2.value) / 1000);
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.freq_multiply2.dirty = false;
            }
            if(wsData.freq_multiply3.dirty) {
                sdo_msg.sdo_index = 0x201E;
                sdo_msg.sdo_data = Convert.ToInt32(Convert.ToDouble(wsData.freq_multiply3.value) / 1000);
                CanWrap.CanSendSDO(ref sdo_msg);
                wsData.freq_multiply3.dirty = false;
            }
        }

        /// <summary>
        /// Reads the voltmeter setup through Reg2val and writes its range to object 0x2203 on the
        /// IO board. Ranges 0 to 4 map to codes equal to themselves; any other value throws before
        /// anything is sent.
        /// </summary>
        public void SetVoltMeterRange()
        {
            VOLTMETER_SETUP VoltAmpSetup = new VOLTMETER_SETUP();
            VoltAmpSetup.Reg2val();
            int sdomsg;
            switch (VoltAmpSetup.VOLTAGE_Range)
            {
                case 0:
                    sdomsg = SDO_VM_RANGE_0_600V;
                    break;
                case 1:
                    sdomsg = SDO_VM_RANGE_0_150V;
                    break;
                case 2:
                    sdomsg = SDO_VM_RANGE_0_20V;
                    break;
                case 3:
                    sdomsg = SDO_VM_RANGE_0_2V;
                    break;
                case 4:
                    sdomsg = SDO_VM_RANGE_0_200mV;
                    break;
                default:
                    throw new Exception("No such voltage range!");
            }
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = 0x2203;
            sdo_msg.sdo_data = sdomsg;
            CanWrap.CanSendSDO(ref sdo_msg);
        }

        /// <summary>
        /// Writes the given range to object 0x220B on the IO board without checking it.
        /// </summary>
        public void SetAmpereMeterRange(int range)
        {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = 0x220B;
            sdo_msg.sdo_data = range;
            CanWrap.CanSendSDO(ref sdo_msg);
    	}

        /// <summary>
        /// Writes the range straight to object 0x2203, skipping the 0 to 4 check done by the
        /// parameterless overload.
        /// </summary>
        public void SetVoltMeterRange(int range)
        {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = 0x2203;
            sdo_msg.sdo_data = range;
            CanWrap.CanSendSDO(ref sdo_msg);
        }
        /// <summary>
        /// Writes control mode "0" to the module and ignores the result.
        /// </summary>
        public void DeActivateControlMode(String module)
        {
            String[] @params = new String[4];

            Command cmd = new Command_Ctrl();
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = "0";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        /// <summary>
        /// Switches worksheet through the relay-state command on the IO board, with the timestamp
        /// as fifth parameter; the single-argument overload sends "0" as the timestamp.
        /// </summary>
        public void ActivateWorksheet(int worksheet_index, uint timeStamp)
        {
            String[] @params = new String[5];

            Command cmd = new Command_RelayState();
            @params[0] = "RELAY";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = worksheet_index.ToString();
            @params[4] = timeStamp.ToString();
            cmd.execute(@params);
            cmd.SendSDO();
        }

        /// <summary>
        /// Sends a per-module sheet command to each module in turn, unlike the relay-state
        /// overloads that address only the IO board.
        /// </summary>
        public void ActivateWorksheet(List<String> moduleList, int worksheet_index)
        {
            foreach (String uni in moduleList)
            {
                String[] @params = new String[4];

                Command cmd = new Command_Sheet();
                @params[0] = "";
                @params[1] = "WR";
                @params[2] = uni;
                @params[3] = worksheet_index.ToString();
                cmd.execute(@params);
                cmd.SendSDO();
            }
        }

        public void ActivateWorksheet(int worksheet_index)
        {
            String[] @params = new String[5];

            Command cmd = new Command_RelayState();
            @params[0] = "RELAY";
            @params[1] = "WR";
            @params[2] = "IO";
            @params[3] = worksheet_index.ToString();
            @params[4] = "0";
            cmd.execute(@params);
            cmd.SendSDO();
        }

        /// <summary>
        /// The READ_INPUT variant is chosen when readInput is set. The send result is not checked,
        /// so rdvalue is the low byte of whatever high word the message holds.
        /// </summary>
        public void ReadBinaryInputStatus(out byte rdvalue, bool readInput)
        {
            String[] @params = new String[4];

            Command cmd;       

            String module = "IO";
            if (readInput) {
                cmd = new Command_BinaryInput("READ_INPUT");
            }
            else { 
                cmd = new Command_BinaryInput();
            }
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";   // Data parameter not used for this command
            cmd.execute(@params);
            cmd.SendSDO();
            rdvalue = (byte)(cmd.CanSDO.MDH & 0xff);
        }

        /// <summary>
        /// When enabling, loads the external clock setup from the registry; if its trip mask has
        /// any external input bit, programs the IO board's input mode, change/NO/NC masks and two
        /// filter times, then the trip enable flag. Finally it posts the trip mask to a PDO queue
        /// for others to read. Disabling skips the setup and sends trip enable 0 and mask 0.
        /// </summary>
        public void EnabelExtClockInputTrip(bool enable_trip)
        {
            bool do_trip = enable_trip;
            BI_SETUP BiSetup = new BI_SETUP();

            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            // Subindex 1 set here stays in force for the mode and mask writes below, until the
            // filter-time writes change it.
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 1);

            if (enable_trip) {
                BiSetup.Reg2val("SOFTWARE\\Sverker900\\ExtClock");
                if ((BiSetup.TRIP_Mask_ & IntSystemConst.ExtInputMaskAll) != 0) {
                    sdo_msg.sdo_index = OD_MODE_INPUT_INDEX;
                    // The cast binds before the OR, so only the low byte of the inverted voltage
                    // mask is kept; example: a voltage mask with low byte 0x0F gives 0xF0 | 0x6000
                    // = 0x60F0.
                    sdo_msg.sdo_data = (byte)~BiSetup.VOLTAGE_Mask | 0x6000;
                    CanWrap.CanSendSDO(ref sdo_msg);


                    // Enable bi input trip on all trip inputs beeing masked for trip 
                    sdo_msg.sdo_index = OD_BI_CHG_INPUT_INDEX;
                    sdo_msg.sdo_data = (int)(BiSetup.CHG_Mask) & IntSystemConst.ExtInputMaskAll;
                    CanWrap.CanSendSDO(ref sdo_msg);
                    
                    sdo_msg.sdo_index = OD_BI_NO_INPUT_INDEX;
                    sdo_msg.sdo_data = BiSetup.NO_Mask & IntSystemConst.ExtInputMaskAll;
                    CanWrap.CanSendSDO(ref sdo_msg);

                    sdo_msg.sdo_index = OD_BI_NC_INPUT_INDEX;
                    sdo_msg.sdo_data = BiSetup.NC_Mask & IntSystemConst.ExtInputMaskAll;
                    CanWrap.CanSendSDO(ref sdo_msg);

                    //Set filter time
                    sdo_msg.sdo_index = OD_BI_FILTER_TIME_US_INDEX;
                    sdo_msg.sdo_subindex = ExtClockStartFilterTimeSubIndex;
                    sdo_msg.sdo_data = BiSetup.F_Time_Start;
                    CanWrap.CanSendSDO(ref sdo_msg);

                    sdo_msg.sdo_subindex = ExtGridFilterTimeSubIndex;
                    sdo_msg.sdo_data = BiSetup.F_Time_Stop;
                    CanWrap.CanSendSDO(ref sdo_msg);

                    // Trip is enabled only when the setup actually had external inputs masked for
                    // trip; otherwise the flag goes out as 0 even though enabling was asked for.
                    do_trip = true;
                }
                else { // If no active Bi input set no trip
                    do_trip = false;
                }
            }

            sdo_msg.sdo_index = OD_EXT_FREQ_TRIP_ENABLE_INDEX;
            sdo_msg.sdo_data = do_trip ? 1 : 0;
            // Subindex is reset to 0 here because the filter-time writes left it at 6.
            sdo_msg.sdo_subindex = 0;
            CanWrap.CanSendSDO(ref sdo_msg);


            // The queue is created on first use and then reused for every later call, across
            // instances, since the handle is static.
            if (h_pdo5_trans_q == 0) {
                h_pdo5_trans_q = P2pQueue.P2PQ.CreatePdoQ( "SmPdoQ", 64, false);
            }

            var pdoq_msg = new P2pQueue.PdoQmsg(IoCobAndEvtIds.EXT_TRIP_ENABLE);
            pdoq_msg.MDL     = enable_trip ? (uint)BiSetup.TRIP_Mask_ : 0;

            // Only bits 0 and 7 of the trip mask are passed on; example: a trip mask of 0x83 posts
            // 0x81.
            pdoq_msg.MDL &= 0x81;

            P2pQueue.P2PQ.WritePdoQ(h_pdo5_trans_q, pdoq_msg, 200);
        }

        /// <summary>
        /// Sets up external clock event logging
        /// </summary>
        /// <param name="enable_trip">If true, trip inputs selcted. Else only NO/NC 
        ///  inputs selected for Event logging</param>
        /// <param name="reg_key">Regtistry key where BI Event logg is defined</param>
        /// <returns>always true</returns>
        public bool EnabelBIEventLogging(bool enable_trip, string reg_key)
        {
            BI_SETUP BiTripSetup = new BI_SETUP();
            BI_SETUP BiEventSetup = new BI_SETUP();

            BiTripSetup.Reg2val("SOFTWARE\\Sverker900\\ExtClock");
            BiEventSetup.Reg2val(reg_key);

            // Filter mode counts as used when the external clock trip mask has any external input
            // bit set.
            bool filterModeBeeingUsed = ((BiTripSetup.TRIP_Mask_ & IntSystemConst.ExtInputMaskAll) != 0);

            byte no_input, nc_input, chg_trip;

            bool maskUpToDate;
            if (enable_trip) {
                //Compine trip and event setup
                byte tripmask_upper_bits = (byte)(BiEventSetup.TRIP_Mask_ & 0x1E);
                no_input = (byte)(BiTripSetup.NO_Mask & IntSystemConst.ExtInputMaskAll);
                nc_input = (byte)(BiTripSetup.NC_Mask & IntSystemConst.ExtInputMaskAll);
                chg_trip = (byte)(tripmask_upper_bits | (BiTripSetup.CHG_Mask & IntSystemConst.ExtInputMaskAll));
                maskUpToDate = !filterModeBeeingUsed;
            }
            else {
                // Without trip, the full trip-setup masks are written and the setup read from
                // reg_key is not used.
                no_input = BiTripSetup.NO_Mask;
                nc_input = BiTripSetup.NC_Mask;
                chg_trip = BiTripSetup.CHG_Mask;
                maskUpToDate = filterModeBeeingUsed;
            }

            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 1);

            sdo_msg.sdo_index = OD_BI_CHG_INPUT_INDEX;
            sdo_msg.sdo_data = chg_trip;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = OD_BI_NO_INPUT_INDEX;
            sdo_msg.sdo_data = no_input;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = OD_BI_NC_INPUT_INDEX;
            sdo_msg.sdo_data = nc_input;
            CanWrap.CanSendSDO(ref sdo_msg);

            // The trip enable flag is only written when filter mode is unused, and then
            // maskUpToDate works out to true in the enable_trip branch and false in the other, so
            // the board receives 1 or 0 according to enable_trip.
            if (!filterModeBeeingUsed) {
                sdo_msg.sdo_index = OD_EXT_FREQ_TRIP_ENABLE_INDEX;
                sdo_msg.sdo_data = maskUpToDate ? 1 : 0;
                sdo_msg.sdo_subindex = 0;
                CanWrap.CanSendSDO(ref sdo_msg);
            }
            return true;
        }


        /// <summary>
        /// Programs the four trip masks, the next worksheet and its delay for one worksheet, all at
        /// the given subindex. Each of change, NO, NC and AND masks is ANDed with TRIP_Mask_ and
        /// TRIP_OnOff_Mask when enabled, or sent as 0 when disabled.
        /// </summary>
        public void SetBinaryInputTrip(bool enable_trip, BI_SETUP BiSetup,
             UInt32 subindex, int next_ws, int next_ws_delay)
        {
            // Mask out any binary inputs set as ext freq clock inputs
            BiSetup.TRIP_OnOff_Mask = BiSetup.TRIP_OnOff_Mask & 0x1E;

            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, subindex);
            sdo_msg.sdo_index = 0x2044;
            // Example: change mask 0x06, trip mask 0x0E and on/off mask 0x1F (cut to 0x1E above)
            // give 0x06 & 0x0E = 0x06.
            sdo_msg.sdo_data = (int)((uint)(BiSetup.CHG_Mask) & (enable_trip ? 
                BiSetup.TRIP_Mask_ & BiSetup.TRIP_OnOff_Mask : 0));
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x2045;
            sdo_msg.sdo_data = (int)((uint)(BiSetup.NO_Mask) & (enable_trip ?
                BiSetup.TRIP_Mask_ & BiSetup.TRIP_OnOff_Mask : 0));
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x2046;
            sdo_msg.sdo_data = (int)((uint)(BiSetup.NC_Mask) & (enable_trip ?
                BiSetup.TRIP_Mask_ & BiSetup.TRIP_OnOff_Mask : 0));
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x2047;
            sdo_msg.sdo_data = (int)((uint)(BiSetup.AND_Mask) & (enable_trip ?
                BiSetup.TRIP_Mask_ & BiSetup.TRIP_OnOff_Mask : 0));
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x2040;
            sdo_msg.sdo_data = next_ws;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x2041;
            sdo_msg.sdo_data = next_ws_delay;
            CanWrap.CanSendSDO(ref sdo_msg);

        }

        /// <summary>
        /// Writes high and low trip voltages, the input mode word and the four binary-input filter
        /// times to the IO board.
        /// </summary>
        public void SetBiVoltFilterMode(BI_SETUP BiSetup)
        {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 1);
            sdo_msg.sdo_index = 0x2124;
            sdo_msg.sdo_data = BiSetup.HT_Voltage;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x2125;
            sdo_msg.sdo_data = BiSetup.LT_Voltage;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = OD_MODE_INPUT_INDEX;
            // Same low-byte rule as in EnabelExtClockInputTrip, combined here with 0x1E00;
            // example: low byte 0x0F gives 0x1EF0.
            sdo_msg.sdo_data = (byte)~BiSetup.VOLTAGE_Mask | 0x1E00;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = OD_BI_FILTER_TIME_US_INDEX;
            sdo_msg.sdo_subindex = BI_INPUT_EXTERN_FREQ_IDX;
            sdo_msg.sdo_data = BiSetup.F_Time_BI1;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_subindex = BI_INPUT_TRIP_FREQ_IDX;
            sdo_msg.sdo_data = BiSetup.F_Time_BI2;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_subindex = BI_INPUT_TRIP_OLTG_IDX;
            sdo_msg.sdo_data = BiSetup.F_Time_BI3;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_subindex = BI_INPUT_BLOCK_IDX;
            sdo_msg.sdo_data = BiSetup.F_Time_BI4;
            CanWrap.CanSendSDO(ref sdo_msg);

        }

        /// <summary>
        /// Loads a binary-input setup from the named registry key, pulls the low trip level down
        /// when it is too close to the high one, writes the corrected setup back, and then sends
        /// the voltages and input mode to the IO board. Filter times are not sent here.
        /// </summary>
        public void SetBiVoltandModefromReg(string RegKey)
        {
            BI_SETUP BiSetup = new BI_SETUP();
            BiSetup.Reg2val("SOFTWARE\\Sverker900\\" + RegKey);

			// Add some hysteris to LOW Trip level.	
			bool belowMinHysteris = false;
			// Example: HT 10000 and LT 9000 differ by only 1000, so LT becomes 8000 and the key is
			// rewritten.
			if (BiSetup.HT_Voltage - BiSetup.LT_Voltage < MIN_HYSTERIS_LTG_TRIP_LVL) {
				BiSetup.LT_Voltage = BiSetup.HT_Voltage - MIN_HYSTERIS_LTG_TRIP_LVL;
				belowMinHysteris = true;
			}

			if ( belowMinHysteris ) {
				BiSetup.Save2Reg("SOFTWARE\\Sverker900\\" + RegKey);
			}

			AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 1);
            sdo_msg.sdo_index = 0x2124;
            sdo_msg.sdo_data = BiSetup.HT_Voltage;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x2125;
            sdo_msg.sdo_data = BiSetup.LT_Voltage;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = OD_MODE_INPUT_INDEX;
            sdo_msg.sdo_data = (byte)~BiSetup.VOLTAGE_Mask | 0x1E00;
            CanWrap.CanSendSDO(ref sdo_msg);
        }

        /// <summary>
        /// Writes 1 or 0 to object 0x6005 on the IO board.
        /// </summary>
        public void SetGlobalBiTrip(bool enable_trip)
        {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = 0x6005;
            sdo_msg.sdo_data = enable_trip ? 1 : 0;
            CanWrap.CanSendSDO(ref sdo_msg);
        }

        /// <summary>
        /// Both the timeout (0x2049) and the follow-on worksheet (0x204A) are stored at subindex
        /// ws_nr, so each worksheet has its own pair.
        /// </summary>
        public void SetWorksheetTimeout(uint ws_nr,uint next_ws_nr, int time_out_us)
        {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = 0x2049;
            sdo_msg.sdo_subindex = ws_nr;
            sdo_msg.sdo_data = time_out_us;
            CanWrap.CanSendSDO(ref sdo_msg);

            sdo_msg.sdo_index = 0x204A;
            sdo_msg.sdo_subindex = ws_nr;
            sdo_msg.sdo_data = (int)next_ws_nr;
            CanWrap.CanSendSDO(ref sdo_msg);
        }

        /// <summary>
        /// The send result is not checked; the status is bits 16 to 23 of the reply's high word.
        /// </summary>
        public void ReadBinaryOutputStatus( String module, out byte rdvalue)
        {
            String[] @params = new String[4];
            Command cmd = new Command_BinaryOutput();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";   // Data parameter not used for this command
            cmd.SetSubIndex(0); // Don't care use subindex 0!
            cmd.execute(@params);
            cmd.SendSDO();
            // Example: MDH 0x00AB1234 gives 0xAB.
            rdvalue = (byte)((cmd.CanSDO.MDH >> 16) & 0xff);
        }

        /// <summary>
        /// Skips the send when the value matches the last one written. The cache is updated before
        /// the send, so a failed send is not retried by calling again with the same value; the LED
        /// is set after the write.
        /// </summary>
        public void WriteBinaryOutputState( bool wrvalue)
        {
            int set_value = wrvalue ? 1 : 0;
            if (binary_output_state == set_value) // Dont set same value twice..
                return;
            binary_output_state = set_value;
            //  Set can bi_output
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 1);
            sdo_msg.sdo_data = set_value;
            sdo_msg.sdo_index = OD_TPDO1_OUTPUT_ID;
            CanWrap.CanSendSDO(ref sdo_msg);

            // The Set LED on
            Gpio.ForceBinaryLEDOutputState(wrvalue);
        }

        /// <summary>
        /// mode holds the reply's high word on a positive send result, otherwise -1.
        /// </summary>
        public void ReadCtrlMode(String module, out int mode)
        {
            String[] @params = new String[4];

            Command cmd = new Command_Ctrl();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "0";
            cmd.execute(@params);
            mode = cmd.SendSDO();
            if (mode > 0)
            {
                mode = cmd.CanSDO.MDH;
                return;
            }
            else
            {
                mode = -1; 
            }
        }

        /// <summary>
        /// Reads the DC offset from subindex 1, then the control mode and sheet; state stays "OFF"
        /// unless the mode is standalone and sheet 1 is selected. Only a zero result from the first
        /// read returns early, and the results of the later two reads are not checked.
        /// </summary>
        public void ReadDCOutputSettings(String module, out double value, out string state)
        {
            String[] @params = new String[4];
            state = "OFF";
            value = 0;

            Command cmd = new Command_DCOffset();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            cmd.SetSubIndex(1);
            int ret = cmd.SendSDO();
            if (ret != 0)
            {
                // The offset is scaled down by 1000; example: MDH 1500 gives 1.5.
                value = cmd.CanSDO.MDH / 1000.0;
            }
            else
            {
                return;
            }

            cmd = new Command_Ctrl();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            ret = cmd.SendSDO();
            int genMode = cmd.CanSDO.MDH;

            cmd = new Command_Sheet();
            @params[0] = "";
            @params[1] = "RD";
            @params[2] = module;
            @params[3] = "";
            cmd.execute(@params);
            ret = cmd.SendSDO();
            int ws = cmd.CanSDO.MDH;

            if (genMode == Convert.ToInt32((GeneratorControlModes.GenMode_Standalone)) && ws == 1) {
                state = "ON";
            } 
        }

        /// <summary>
        /// Always writes the peak amplitude and frequency to worksheet 1 first; then "OFF" turns
        /// the sheet and control mode off and resets the worksheet, while "ON" with genMode "OFF"
        /// selects standalone mode and sheet 1. Any other genMode with state on only updates
        /// amplitude and frequency. Comparisons ignore case.
        /// </summary>
        public void WriteACOutputSettings(String module, double value, int freq, string state, string genMode)
        {
            String[] @params = new String[4];
            Command cmd;

            double peakValue = value * 1.414;
            // Example: value 10 gives peak 14.14, sent as 14140 to the worksheet amplitude object.
            SetBoardAmplitude(module, true, 1, Convert.ToInt32(Math.Round(peakValue, 3) * 1000));
            SetBoardFrequency(module, 1, freq);

            int genModeState = Convert.ToInt32((GeneratorControlModes.GenMode_Inactive));

            if (state.ToUpper().Equals("OFF"))
            {
                //for old protocol turn off sheet first (not to get any peak), and turn of sheet for new protocol
                //(worksheet will be turned off in ctrl command)
                cmd = new Command_Sheet();
                @params[0] = "";
                @params[1] = "WR";
                @params[2] = module;
                @params[3] = "";
                cmd.execute(@params);
                cmd.SendSDO();

                genModeState = Convert.ToInt32((GeneratorControlModes.GenMode_Inactive));
                cmd = new Command_Ctrl();
                @params[0] = "";
                @params[1] = "WR";
                @params[2] = module;
                @params[3] = Convert.ToString(genModeState);
                cmd.execute(@params);
                cmd.SendSDO();

                // Resets the worksheet only in the off path, after the inactive control mode has
                // been sent.
                ResetWorksheet(module);
            }
            else //state on
            {
                if (genMode.ToUpper().Equals("OFF")) //for OLD protocol
                {
                    genModeState = Convert.ToInt32((GeneratorControlModes.GenMode_Standalone));
                    cmd = new Command_Ctrl();
                    @params[0] = "";
                    @params[1] = "WR";
                    @params[2] = module;
                    @params[3] = Convert.ToString(genModeState);
                    cmd.execute(@params);
                    cmd.SendSDO();

                    //turn on sheet here (for old protocol)
                    cmd = new Command_Sheet();
                    @params[0] = "";
                    @params[1] = "WR";
                    @params[2] = module;
                    @params[3] = "1";
                    cmd.execute(@params);
                    cmd.SendSDO();
                }
            }
        }

        /// <summary>
        /// Same on/off handling as WriteACOutputSettings, but the DC offset is written through the
        /// DCOffset command at subindex 1 instead of setting amplitude and frequency, and the off
        /// path does not reset the worksheet.
        /// </summary>
        public void WriteDCOutputSettings(String module, double value, string state, string genMode)
        {
            String[] @params = new String[4];
            Command cmd;

            int genModeState = Convert.ToInt32((GeneratorControlModes.GenMode_Inactive));
            cmd = new Command_DCOffset();
            @params[0] = "";
            @params[1] = "WR";
            @params[2] = module;
            @params[3] = value.ToString();
            cmd.SetSubIndex(1);
            cmd.execute(@params);
            cmd.SendSDO();
            if (state.ToUpper().Equals("OFF")) // New mode means sheet0 selected = only dc offset, no ac output
            {
                //for old protocol turn off sheet first (not to get any peak), and turn of sheet for new protocol
                //(worksheet will be turned off in ctrl command)
                cmd = new Command_Sheet();
                @params[0] = "";
                @params[1] = "WR";
                @params[2] = module;
                @params[3] = "";
                cmd.execute(@params);
                cmd.SendSDO();

                genModeState = Convert.ToInt32((GeneratorControlModes.GenMode_Inactive));
                cmd = new Command_Ctrl();
                @params[0] = "";
                @params[1] = "WR";
                @params[2] = module;
                @params[3] = Convert.ToString(genModeState);
                cmd.execute(@params);
                cmd.SendSDO();
            }
            else //state on
            {
                if (genMode.ToUpper().Equals("OFF")) //for OLD protocol
                {
                    genModeState = Convert.ToInt32((GeneratorControlModes.GenMode_Standalone));
                    cmd = new Command_Ctrl();
                    @params[0] = "";
                    @params[1] = "WR";
                    @params[2] = module;
                    @params[3] = Convert.ToString(genModeState);
                    cmd.execute(@params);
                    cmd.SendSDO();

                    //turn on sheet here (for old protocol)
                    cmd = new Command_Sheet();
                    @params[0] = "";
                    @params[1] = "WR";
                    @params[2] = module;
                    @params[3] = "1";
                    cmd.execute(@params);
                    cmd.SendSDO();
                }
            } 
        }

        /// <summary>
        /// Writes SetUpTab to consecutive subindexes of object cmd on a fixed CAN id, starting at
        /// element 1; element 0 is never sent, so a five-element table writes subindexes 1 to 4.
        /// </summary>
        public void SetBiWsProperty(uint cmd, ref uint[] SetUpTab) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_ASYNC_CHKABORT;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            sdo_msg.tx_can_id = new CanID(0x639);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_index = cmd;
            for( uint subIndex = 1; subIndex < SetUpTab.Length; ++subIndex) {
                sdo_msg.sdo_subindex = subIndex;
                sdo_msg.sdo_data = (int) SetUpTab[subIndex];
                CanWrap.CanSendSDO(ref sdo_msg);
            }
        }
    
        /// <summary>
        /// Reads ZXOnOff from the registry and writes that one value to subindexes 1 to 16 of
        /// object 0x2048 on the IO board.
        /// </summary>
        public void SetZXatStateChange() {
            SYSTEM_SETTINGS syssettings = new SYSTEM_SETTINGS();
            syssettings.Reg2val("SOFTWARE\\Sverker900");

            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_index = 0x2048;
            sdo_msg.sdo_data = (int)syssettings.ZXOnOff;
            for (uint subindex = 1; subindex <= 16; subindex++) {
                sdo_msg.sdo_subindex = subindex;
                CanWrap.CanSendSDO(ref sdo_msg);
            }
        }

        /// <summary>
        /// Reads ZX_OFF from the GeneratorDefault key (1 when missing; CreateSubKey creates the key
        /// if absent) and sends it to object 0x2104 on each listed generator. The value must be
        /// stored as a DWORD, or the cast throws InvalidCastException.
        /// </summary>
        public void SetZXatGenerationEnd(List<string> GenList) {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sverker900\\GeneratorDefault");
            Int32 ZXatStop = (Int32)(key.GetValue("ZX_OFF", 1));
            key.Close();
            
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.sdo_index = 0x2104;
            // Send2All rewrites the target id, mode and timeout per node, so the id given here
            // does not reach the bus.
            sdo_msg.SetTxChkAbortMode(new CanID(0), 0);
            sdo_msg.sdo_data = ZXatStop;
            Instance.Send2All(true, GenList, sdo_msg, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);
        }
                        
        /// <summary>
        /// Same as the registry overload but sends 1 or 0 from enable.
        /// </summary>
        public void SetZXatGenerationEnd(List<string> GenList, bool enable) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.sdo_index = 0x2104;
            sdo_msg.SetTxChkAbortMode(new CanID(0), 0);
            sdo_msg.sdo_data = enable ? 1 : 0;
            Instance.Send2All(true, GenList, sdo_msg, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);
        }

        /// <summary>
        /// Reads the system serial number from the IO board: subindex 0 gives the word count, and
        /// each later subindex holds up to four characters. The count read is tried up to 10 times
        /// with a 1 ms pause, and the method throws when all tries fail.
        /// </summary>
        public String GetSystemSerialNumber() {
            int nameIdx = 0;
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetRxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = OD_UNIT_SERIAL_NAME_INDEX_START;
            int ret = -1;                   
            for(int retryCounter = 0; (ret < 0) && (retryCounter < 10); ++retryCounter) {
                ret = CanWrap.CanSendSDO(ref sdo_msg);
                if(ret < 0) {
                    System.Threading.Thread.Sleep(1);
                }
            }
            if(ret < 0) {
                throw new Exception("Get system serial number failed!");
            }
            int lenOfName = sdo_msg.MDH;
            // Four bytes per word are reserved, enough for the full length when no zero byte
            // appears.
            Byte[] nameBytes = new Byte[sizeof(int) * lenOfName];
            for (int idx = 0; idx < lenOfName; ++idx) {
                sdo_msg.sdo_subindex = (uint)idx + 1;
                ret = CanWrap.CanSendSDO(ref sdo_msg);
                // Bytes are taken from index 3 down to 0, most significant byte first on a
                // little-endian machine; the first zero byte ends the name at once.
                Byte[] dataBytes = BitConverter.GetBytes(sdo_msg.MDH);
                for (int uniStringIdx = 3; uniStringIdx >= 0; --uniStringIdx) {
                    if(dataBytes[uniStringIdx] == 0) {
                        return System.Text.Encoding.ASCII.GetString(nameBytes, 0, nameIdx);
                    }
                    nameBytes[nameIdx++] = dataBytes[uniStringIdx];
                }               
            }
            return System.Text.Encoding.ASCII.GetString(nameBytes, 0, nameIdx);
        }

        /// <summary>
        /// Returns the reply's high word without checking the send result.
        /// </summary>
        public int GetSystemVariantNr() {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetRxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = OD_UNIT_CODE_INDEX;
            CanWrap.CanSendSDO(ref sdo_msg);
            return sdo_msg.MDH;
        }

        /// <summary>
        /// Writes a key-tagged token to the unit code object and returns the reply's high word, or
        /// -1 unless the synchronous reply has exactly the default length.
        /// </summary>
        public int SetSystemVariantNr(int variant) {
            // Only the low byte of variant survives; example: variant 0x1234 contributes 0x34.
            int token = OD_UNIT_CODE_KEY_VALUE | (variant & 0xFF);
            SYSTEM_SETTINGS syssettings = new SYSTEM_SETTINGS();
            syssettings.Reg2val("SOFTWARE\\Sverker900");

            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_index = OD_UNIT_CODE_INDEX;
            sdo_msg.sdo_data = token;
            sdo_msg.sdo_subindex = 0;
            int ret = CanWrap.CanSendSDO(ref sdo_msg);
            if (ret != SYNC_RESP_DEFAULT_LEN) {
                return -1;
            }
            return sdo_msg.MDH;
        }

        /// <summary>
        /// Writes the store token to object 0x1010 at subIndex on the named module and returns the
        /// reply's high word, or -1 unless the reply has the default length.
        /// </summary>
        public int Store(String module, uint subIndex) {
            int token = OD_STORE_PARAMETERS_TOKEN;
            SYSTEM_SETTINGS syssettings = new SYSTEM_SETTINGS();
            syssettings.Reg2val("SOFTWARE\\Sverker900");

            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            NodeID nodeId = systemDictionary.GetNodeID(module);
            CanID tx_can_id = new CanID(12, nodeId);
            sdo_msg.SetTxChkAbortMode(tx_can_id, 0);
            sdo_msg.mode = LOCALMODE_SYNC ;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_index = OD_STORE_PARAMETERS_INDEX;
            sdo_msg.sdo_data = token;
            sdo_msg.sdo_subindex = subIndex;
            int ret = CanWrap.CanSendSDO(ref sdo_msg);
            if (ret != SYNC_RESP_DEFAULT_LEN) {
                return -1;
            }
            return sdo_msg.MDH;
        }

        /// <summary>
        /// Reads the signature like the serial number, but keeps every byte including zeros, so the
        /// result always holds four bytes per word. The length and word reads are not checked.
        /// </summary>
        public byte[] GetSystemSignature() {
            int signIdx = 0;
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetRxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = OD_SIGN_INDEX_START;
            CanWrap.CanSendSDO(ref sdo_msg);
            int lenOfSignature = sdo_msg.MDH;
            Byte[] signatureBytes = new Byte[sizeof(int) * lenOfSignature];
            for (uint idx = 1; idx <= lenOfSignature; ++idx) {
                sdo_msg.sdo_subindex = idx;
                CanWrap.CanSendSDO(ref sdo_msg);
                Byte[] dataBytes = BitConverter.GetBytes(sdo_msg.MDH);
                for (int uniStringIdx = 3; uniStringIdx >= 0; --uniStringIdx) {
                    signatureBytes[signIdx++] = dataBytes[uniStringIdx];
                }
            }
            return signatureBytes;
        }
        
        /// <summary>
        /// Splits active devices by type: inverter supplies get object 0x6601, every other active
        /// type 0x6701, both with 1 or 0 and synchronous sends; inactive devices are skipped.
        /// </summary>
        public void SetSRCOnOff(List<GeneratorBase> GenList, bool on_off) {
            List<string> GenNameList = new List<string>();
            List<string> PSUNameList = new List<string>();
            foreach (GeneratorBase gen in GenList) {
                if(gen.ACTIVE == true) {
                    if (gen.DEVICE_TYPE == SupplyControllerConst.INV_SUPPLY_TYPE) {
                        GenNameList.Add(gen.NAME);
                    } else {
                        PSUNameList.Add(gen.NAME);
                    }
                }
            }
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.sdo_index = 0x6601;
            sdo_msg.SetTxChkAbortMode(new CanID(0), 0);
            sdo_msg.sdo_data = on_off ? 1 : 0;
            Instance.Send2All(true, GenNameList, sdo_msg, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);
            sdo_msg.sdo_index = 0x6701;
            Instance.Send2All(true, PSUNameList, sdo_msg, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);
        }

        /// <summary>
        /// Sends the worksheet limit to object 0x2025 on active devices of generator or inverter
        /// type only.
        /// </summary>
        public void SetMaxUsedWorksheets(List<GeneratorBase> GenList, int max_ws_nr)
        {
            List<string> GenNameList = new List<string>();
            foreach( GeneratorBase gen in GenList) {
                if(gen.ACTIVE == true) { 
                    if(gen.DEVICE_TYPE == SupplyControllerConst.GEN_SUPPLY_TYPE || gen.DEVICE_TYPE == SupplyControllerConst.INV_SUPPLY_TYPE) {
                        GenNameList.Add(gen.NAME);
                    }
                }
            }
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.sdo_index = 0x2025;
            sdo_msg.SetTxChkAbortMode(new CanID(0), 0);
            sdo_msg.sdo_data = max_ws_nr;
            Instance.Send2All(true, GenNameList, sdo_msg, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);
        }

        /// <summary>
        /// Synchronous write of the frequency to object 0x200A at the worksheet subindex; true only
        /// on a positive result.
        /// </summary>
        public bool SetBoardFrequency(string deviceName, uint worksheet, int freq) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = worksheet;
            sdo_msg.sdo_index = 0x200A;
            sdo_msg.sdo_data = freq;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                return true;
            }
            return false;        	            
        }

        /// <summary>
        /// Current mean and voltage mean use subindex 0 of 0x2208 and 0x2200, the same objects
        /// GetAmVm reads; the readers set the output to 0 on failure.
        /// </summary>
        public bool SetCurrentMean(string deviceName, int current) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = 0x00;
            sdo_msg.sdo_index = 0x2208;
            sdo_msg.sdo_data = current;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                return true;
            }
            return false;        	            
        }

        public bool ReadCurrentMean(string deviceName, out int current) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_UPLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = 0x00;
            sdo_msg.sdo_index = 0x2208;
            sdo_msg.sdo_data = 0;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                current = sdo_msg.MDH;
                return true;
            }
            current = 0;
            return false;
        }

        public bool SetVoltageMean(string deviceName, int voltage) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = 0x00;
            sdo_msg.sdo_index = 0x2200;
            sdo_msg.sdo_data = voltage;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                return true;
            }
            return false;        	            
        }

        public bool ReadVoltageMean(string deviceName, out int voltage) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_UPLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = 0x00;
            sdo_msg.sdo_index = 0x2200;
            sdo_msg.sdo_data = 0;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                voltage = sdo_msg.MDH;
                return true;
            }
            voltage = 0;
            return false;        	            
        }

        /// <summary>
        /// Selects generator-type devices whether or not they are active, then sends the flag to
        /// the CC mode object on each.
        /// </summary>
        public void SetCCMode(List<GeneratorBase> GenList, bool enable) {
            List<string> GenNameList = new List<string>();
            foreach (GeneratorBase gen in GenList) {
                if (gen.DEVICE_TYPE == SupplyControllerConst.GEN_SUPPLY_TYPE) {
                    GenNameList.Add(gen.NAME);
                }
            }
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.sdo_index = OD_CC_MODE_INDEX;
            sdo_msg.SetTxChkAbortMode(new CanID(0), 0);
            sdo_msg.sdo_data = enable ? 1 : 0;
            Instance.Send2All(true, GenNameList, sdo_msg, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);                        
        }

        /// <summary>
        /// Same selection as SetCCMode, sent to the overcurrent trip object.
        /// </summary>
        public void SetOCTrip(List<GeneratorBase> GenList, bool enable) {
            List<string> GenNameList = new List<string>();
            foreach (GeneratorBase gen in GenList) {
                if (gen.DEVICE_TYPE == SupplyControllerConst.GEN_SUPPLY_TYPE) {
                    GenNameList.Add(gen.NAME);
                }
            }
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.sdo_index = OD_OC_TRIP_INDEX;
            sdo_msg.SetTxChkAbortMode(new CanID(0), 0);
            sdo_msg.sdo_data = enable ? 1 : 0;
            Instance.Send2All(true, GenNameList, sdo_msg, SystemSettings.SDO_SEND_ALL_RX_TIMEOUT);                        
        }

        /// <summary>
        /// isPeakValue chooses object 0x2008, the one DownloadWorksheet fills from amplitude;
        /// otherwise 0x2000, the one it fills from DC. The value goes to the worksheet subindex
        /// unchanged.
        /// </summary>
        public bool SetBoardAmplitude(string deviceName, bool isPeakValue, uint worksheet, int amplitude) {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.mode = LOCALMODE_SYNC;
            sdo_msg.rx_time_out_ms = SystemSettings.SDO_RX_TIMEOUT;
            sdo_msg.tx_length = SystemSettings.SDO_TX_LENGTH;
            NodeID nodeId = systemDictionary.GetNodeID(deviceName);
            sdo_msg.tx_can_id = new CanID(12, nodeId);
            sdo_msg.sdo_cmd = SystemSettings.SDO_DOWNLOAD_SERVICE_CODE;
            sdo_msg.sdo_subindex = worksheet;
            if(isPeakValue) {
                sdo_msg.sdo_index = 0x2008;
            } else {
                sdo_msg.sdo_index = 0x2000;
            }
            sdo_msg.sdo_data = amplitude;
            if (CanWrap.CanSendSDO(ref sdo_msg) > 0) {
                return true;
            }
            return false;        	            
        }

        /// <summary>
        /// Returns the raw temperature word without checking the send result.
        /// </summary>
        public int GetIoBoardTemp() {
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetRxChkAbortMode(IO_SDORX_ID, 0);
            sdo_msg.sdo_index = OD_TEMPERATURE_INDEX;
            CanWrap.CanSendSDO(ref sdo_msg);
            return sdo_msg.MDH;
        }

        /// <summary>
        /// For each worksheet 1 to count, bit n of Changed selects object 0x200A + n (n from 0 to
        /// 3) to be written from IoWS values[n]. Both arrays are indexed from 1, so they need count
        /// + 1 entries.
        /// </summary>
        public void SetIoWs(int count, 
                             ref byte[] Changed, 
                             ref IoWS_Data[] IoWS) {
    
            AccessWrapperCanbus.CanSendSdoMsg sdo_msg = new AccessWrapperCanbus.CanSendSdoMsg();
            sdo_msg.SetTxChkAbortMode(IO_SDORX_ID, 0);

            for (uint subindex = 1; subindex <= count; subindex++) {
                if (Changed[subindex] != 0) {
                    byte v = Changed[subindex];
                    for (uint cidx = 0; cidx < 4; cidx++) {
                        if ((v & 0x01) != 0) {
                            sdo_msg.sdo_index = 0x200A + cidx;
                            sdo_msg.sdo_subindex = subindex;
                            sdo_msg.sdo_data = IoWS[subindex].values[cidx];
                            // Entries 2 and 3 are scaled from thousandths to sixtieths, matching
                            // DownloadWorksheet's angle writes; example: 90000 becomes 5400.
                            if (cidx >= 2) {
                                sdo_msg.sdo_data = (int)(sdo_msg.sdo_data * 60f / 1000f);
                            }
                            CanWrap.CanSendSDO(ref sdo_msg);
                        }
                        // The mask is shifted as it is walked and the loop stops once no set bits
                        // remain; example: Changed 0x05 writes entries 0 and 2 and stops after
                        // entry 2.
                        v = (byte)(v >> 1);
                        if (v == 0) {
                            break;
                        }
                    }
                }
            }
        }
    }
}
