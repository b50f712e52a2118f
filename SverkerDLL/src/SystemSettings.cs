/*
 * Holds process-wide settings for the instrument software: calibration factors, slave-option flags
 * and SDO timing as mutable statics, plus constants for registry key and value names, generator
 * and application ids, worksheet indexes, bit masks, queue and event names, and limits. Three
 * shared lookup tables live here too, but only GpioPinNumber goes through the lock-guarded
 * SafeDictionary. CANopenEventArgs carries one received CAN frame, prints it as hex, and splits
 * its identifier and payload into parts. GetVariantString turns a variant number, as VARIANT
 * defines it, into display text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SverkerDLL
{
    public class SystemSettings
    {
        /// <summary>
        /// Per-generator calibration factors that start at 1. They are public static fields, not
        /// constants, so any code in the process can overwrite them at run time.
        /// </summary>
        public static double VG1_CALIBRATE = 1;
        public static double VG2_CALIBRATE = 1;
        public static double VG3_CALIBRATE = 1;
        public static double CG1_CALIBRATE = 1;
        public static double CG2_CALIBRATE = 1;
        public static double CG3_CALIBRATE = 1;

        /// <summary>
        /// Same text as APP_MAIN_ID and REG_KEY_APP_MAIN, but each is a separate constant, so
        /// editing one does not change the others.
        /// </summary>
        public const string APPLICATION_ON_START = "MAIN";
        /// <summary>
        /// SDO settings are statics, not consts, so they can be changed at run time. 8 is the
        /// largest data length of a classic CAN frame.
        /// </summary>
        public static UInt32 SDO_TX_LENGTH = 8;
        public static UInt32 SDO_RX_TIMEOUT = 2000;
        public static UInt32 SDO_SEND_ALL_RX_TIMEOUT = 4000;
        /// <summary>
        /// 0x22 and 0x40 are the first-byte command specifiers of a CANopen SDO expedited download
        /// request (size not indicated) and an initiate upload request.
        /// </summary>
        public static UInt32 SDO_DOWNLOAD_SERVICE_CODE = 0x22;
        public static UInt32 SDO_UPLOAD_SERVICE_CODE = 0x40;
        public static UInt32 HEARTBEAT_TIME = 400;   //heartbeat_time (indicates if external app is alive)

        /// <summary>
        /// Default slave-option flags: VG1 and CG3 start false and the other five start true. Like
        /// the calibration factors, they are writable statics.
        /// </summary>
        public static bool VG1_slave_option = false;
        public static bool VG2_slave_option = true;
        public static bool VG3_slave_option = true;
        public static bool DC_slave_option = true;
        public static bool CG1_slave_option = true;
        public static bool CG2_slave_option = true;
        public static bool CG3_slave_option = false;

        /// <summary>
        /// A subkey path with no hive in it. The verbatim string keeps the backslash literal
        /// instead of treating it as an escape.
        /// </summary>
        public const string DEVICE_REGISTRY = @"SOFTWARE\Sverker900";
        public const string REG_KEY_VOLT_METER_SETTINGS = @"VOLTMETER_SETTINGS";
        public const string REG_KEY_AMP_METER_SETTINGS = @"AMPEREMETER_SETTINGS";
        public const string REG_KEY_SYSTEM_SETTINGS = @"SYSTEM_SETTINGS";
        public const string REG_KEY_SYSTEM_SETTINGS_ZX = @"SYSTEM_SETTINGS_ZX_ON_OFF";
        public const string REG_KEY_SYSTEM_SETTINGS_ZX_REFERENCE = @"SYSTEM_SETTINGS_ZX_REFERENCE";
        public const string REG_KEY_SYSTEM_SETTINGS_KEYBOARD_LAYOUT = @"SYSTEM_SETTINGS_KB_LAYOUT";
        public const string REG_KEY_SYSTEM_SETTINGS_U_CHARACTER = @"U_CHARACTER_ON_OFF";
        public const string REG_KEY_SYSTEM_SETTINGS_TIME_IN_CYCLES = @"SYSTEM_SETTINGS_TIME_IN_CYCLES_ON_OFF";

        public const string REG_KEY_HIDE_WARNING_MSG_BOX = @"SYSTEM_SETTINGS_HIDE_WARNING_MSG_BOX_ON_OFF";
        public const string REG_KEY_SYSTEM_SETTINGS_SHOW3UO = @"SYSTEM_SETTINGS_SHOW3UO_ON_OFF";
        public const string REG_KEY_SYSTEM_SETTINGS_CCMODE = @"SYSTEM_SETTINGS_CCMODE_ON_OFF";
        public const string REG_KEY_SYSTEM_SETTINGS_CCMODE_AVAILABLE = @"SYSTEM_SETTINGS_CCMODE_AVAILABLE_Enabled_Disabled";
        public const string REG_KEY_SYSTEM_SETTINGS_INTERNALAMPMETER = @"SYSTEM_SETTINGS_INTERNALAMPMETER";

        public const string REG_KEY_GENERATOR_DEFAULT = @"GeneratorDefault";
        public const string REG_KEY_SUPPLY = @"Supply";
        public const string REG_KEY_CG_RMS = @"CG_RMS";
        public const string REG_KEY_REPORT_SETUP = @"ReportSetup";
        public const string REG_KEY_CG_RMS_SEQUENZE = @"CG_RMS_SEQUENZE";
        public const string REG_KEY_VG_RMS = @"VG_RMS";
        public const string REG_KEY_VG_RMS_SEQUENZE = @"VG_RMS_SEQUENZE";
        public const string REG_KEY_FREQUENCY = @"FREQUENCY";
        public const string REG_KEY_PHASE_1 = @"PHASE_1";
        public const string REG_KEY_PHASE_2 = @"PHASE_2";
        public const string REG_KEY_PHASE_3 = @"PHASE_3";
        public const string REG_KEY_FREQ_MULTIPLIER_2 = @"FREQ_MULTIPLIER_2";
        public const string REG_KEY_FREQ_MULTIPLIER_3 = @"FREQ_MULTIPLIER_3";
        public const string REG_KEY_ZX_OFF = @"ZX_OFF";

        public const string REG_KEY_ON_TIME_HOLD_MAX_TIME_ENABLED = @"OnTimeHoldMaxTimerEnabled";
        public const string REG_KEY_APP_TIMER_SETTINGS = @"AppTimers";
        public const string REG_KEY_APP_GUI_VALUES_CHANGED = @"GUIValuesChanges";

        public const string REG_KEY_BI_SETTINGS = @"BiSettings";
        public const string REG_KEY_SEQUENCER_SETTINGS = @"Sequencer";
        public const string REG_KEY_MAIN_SETTINGS = @"Main";
        public const string REG_KEY_PREFAULT_SETTINGS = @"Prefault";
        public const string REG_KEY_RAMPING_SETTINGS = @"Ramping";
        public const string REG_KEY_CTMAGNETIZATION_SETTINGS = @"CTMagnetization";
        public const string REG_KEY_EXT_CLOCK_SETTINGS = @"ExtClock";
        public const string REG_KEY_LANGUAGE_SETTINGS = @"LANGUAGE";
        public const string REG_KEY_VAM_SETTINGS = @"VAM";
        public const string REG_KEY_EXT_CLOCK_SAVE_TO_REPORT = @"SaveToReport";

        /// <summary>
        /// The three MEASURED_* values are unit symbols (A, V, Hz), not key words like the other
        /// names in this group.
        /// </summary>
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS = @"REFERENCEGRAPHDATA";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_MEASURED = @"MEASURED";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_MEASURED_I = @"A";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_MEASURED_U = @"V";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_MEASURED_F = @"Hz";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_I_SET = @"I_SET";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_TM = @"TM";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_DEFTIME = @"DEFTIME";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_MINTIME = @"MINTIME";
        public const string REG_KEY_PREFAULT_REFERENCEGRAPH_SETTINGS_TYPE = @"TYPE";

        public const string REG_KEY_IEC = @"IEC";
        public const string REG_KEY_IEEE_45 = @"IEEE";
        public const string REG_KEY_IEEE_30 = @"IEEE_30";

        public const string REG_KEY_DEVICES = @"Devices";
        public const string REG_KEY_DEVICE_U1 = @"U1";
        public const string REG_KEY_DEVICE_U2 = @"U2";
        public const string REG_KEY_DEVICE_U3 = @"U3";
        public const string REG_KEY_DEVICE_U4 = @"U4";
        public const string REG_KEY_DEVICE_I1 = @"I1";
        public const string REG_KEY_DEVICE_I2 = @"I2";
        public const string REG_KEY_DEVICE_I3 = @"I3";
        public const string REG_KEY_DEVICE_IO = @"IO";

        public const string REG_KEY_APPLICATION = @"APP";
        public const string REG_KEY_APP_MAIN = @"MAIN";
        public const string REG_KEY_APP_PREFAULT = @"PREFAULT";
        public const string REG_KEY_APP_RAMPING = @"RAMPING";
        public const string REG_KEY_APP_SEQUENCER = @"SEQUENCER";
        public const string REG_KEY_APP_CT_MAGNETIZATION = @"CT_MAGNETIZATION";
        public const string REG_KEY_APP_IMPEDANCE = @"IMPEDANCE";

        public const string REG_VALUE_DEVICE_NAME = @"NAME";
        public const string REG_VALUE_DEVICE_ID = @"ID";
        public const string REG_VALUE_DEVICE_INSTANCE = @"INSTANCE";
        public const string REG_VALUE_DEVICE_TYPE = @"TYPE";
        public const string REG_VALUE_DEVICE_AVAILABLE = @"AVAILABLE";
        public const string REG_VALUE_DEVICE_SLAVEOPTION = @"SLAVEOPTION";
        public const string REG_VALUE_DEVICE_MASTEROPTION = @"MASTEROPTION";
        public const string REG_VALUE_DEVICE_SETUP = @"DEVICE_SETUP";
        public const string REG_VALUE_SUPPLY_ON_OFF = @"ON_OFF";
        public const string REG_VALUE_SUPPLY_VOLTAGE = @"VOLTAGE";
        public const string REG_VALUE_SUPPLY_IS_DC_SUPPLY = @"IS_DC_SUPPLY";

        public const string REG_VALUE_REPORT_FIELD1 = @"Field1";
        public const string REG_VALUE_REPORT_FIELD2 = @"Field2";
        public const string REG_VALUE_REPORT_FIELD3 = @"Field3";
        public const string REG_VALUE_REPORT_FIELD4 = @"Field4";
        public const string REG_VALUE_REPORT_QUICKSAVE = @"QuickSave";
        public const string REG_KEY_REPORT = @"Report";
        public const string REG_KEY_REPORT_GO_TO_SAVE_TEST = @"GoToSaveTest";

        /// <summary>
        /// These ids hold the same text as REG_KEY_DEVICE_U1 and the names that follow it, but are
        /// declared apart. The DC generator uses the id "U4", so it shares the U prefix with the
        /// voltage generators.
        /// </summary>
        public const string VG1_NAME_ID = "U1";
        public const string VG2_NAME_ID = "U2";
        public const string VG3_NAME_ID = "U3";
        public const string CG1_NAME_ID = "I1";
        public const string CG2_NAME_ID = "I2";
        public const string CG3_NAME_ID = "I3";
        public const string DC_NAME_ID = "U4";
        public const string IO_NAME_ID = "IO";
        public const string HOST1_NAME_ID = "HOST1";
        public const string HOST15_NAME_ID = "HOST15";
        public const string RESIDUALVOLTAGE_NAME_ID = "3Uo";
        // The same ids under the names the main program's generator table uses.
        public const string VG1_NAME = VG1_NAME_ID, VG2_NAME = VG2_NAME_ID, VG3_NAME = VG3_NAME_ID,
            VG4_NAME = DC_NAME_ID, CG1_NAME = CG1_NAME_ID, CG2_NAME = CG2_NAME_ID,
            CG3_NAME = CG3_NAME_ID, RESIDUALVOLTAGE_ID = RESIDUALVOLTAGE_NAME_ID;

        /// <summary>
        /// Two letters are available for each generator kind, but VG_ID and CG_ID are fixed to U
        /// and I.
        /// </summary>
        public const string VG_CHAR_V = @"V";
        public const string VG_CHAR_U = @"U";
        public const string CG_CHAR_I = @"I";
        public const string CG_CHAR_A = @"A";
        public const string VG_ID = VG_CHAR_U, CG_ID = CG_CHAR_I;

        /// <summary>
        /// NO_VALUE_STRING is three dashes and TRIP_PANEL_NO_TIME is six, so the two placeholders
        /// are not interchangeable in text comparisons.
        /// </summary>
        public const string NO_VALUE_STRING = "---";

        public const UInt32 DEVICE_TYPE_VG = 1;
        public const UInt32 DEVICE_TYPE_CG = 2;
        public const UInt32 DEVICE_TYPE_IO = 3;

        public const string BOR_NAME_ID = "BO_R";
        public const string BOL_NAME_ID = "BO_L";
        public const string BI1_NAME_ID = "BI1";
        public const string BI2_NAME_ID = "BI2";
        public const string BI3_NAME_ID = "BI3";
        public const string BI4_NAME_ID = "BI4";
        public const string TSTOP_NAME_ID = "TIMER_STOP";
        public const string TSTART_NAME_ID = "TIMER_START";
        public const string RED_RING_NAME_ID = "RED_RING";
        public const string PFC_SENSE_NAME_ID = "PFC_SENSE";
        public const string PFC_RELAY_NAME_ID = "PFC_RELAY";

        public const string APP_MAIN_ID = "MAIN";
        public const string APP_PREFAULT_ID = "PR_F";
        public const string APP_RAMPING_ID = "RAMP";
        public const string APP_DIFFERENTIAL_ID = "DIFF";
        public const string APP_CT_MAGNETIZATION_ID = "CT_M";
        public const string APP_SEQUENCER_ID = "SEQR";
        // The application ids under the names the generator table uses; live editing while armed
        // is the prefault-fault test's.
        public const string ID_MAIN = APP_MAIN_ID, ID_RAMPING = APP_RAMPING_ID,
            ID_SEQUENCER = APP_SEQUENCER_ID, ID_PASS_FAIL = APP_PREFAULT_ID;
        public const string PREFAULT_MTT_ID = "PR_F_MTT";
        public const string PREFAULT_MTT_REFERENCE_ID = "PR_F_MTT_REFERENCE";
        public const string APP_IMPEDANCE_ID = "IMPE";
        public const string VIEWER_ID = "VIEWER";
        public const string APP_DCOUT_ID = "SUPPLY";
        public const string APP_VIEW_PREFAULT = "PREFAULT";
        public const string APP_VIEW_FAULT = "FAULT";
        public const string APP_VIEW_RAMPING = "RAMPING";
        public const string APP_VIEW_RAMP_LIMITS = "LIMITS";
        public const string APP_VIEW_HARMONICS = "HARMONICS";
        public const string APP_VIEW_SEQUENCE = "SEQUENCE";
        public const string APP_VIEW_PREFAULT_MTT = "MTT";

        /// <summary>
        /// OFF_TIME, FAULT and RAMPING all equal 2. A C# switch cannot list two of them as case
        /// labels, because duplicate case values do not compile.
        /// </summary>
        public const Int32 WORKSHEET_INDEX_ZERO = 0;
        public const Int32 WORKSHEET_INDEX_PREFAULT = 1;
        public const Int32 WORKSHEET_INDEX_OFF_TIME = 2;
        public const Int32 WORKSHEET_INDEX_FAULT = 2;
        public const Int32 WORKSHEET_INDEX_OFF_DELAY = 3;
        public const Int32 WORKSHEET_INDEX_RAMPING = 2;
        public const Int32 WORKSHEET_INDEX_RAMP_RESULT = 4;

        /// <summary>
        /// Each of these enums starts at 1 and the following members count up by one. For example,
        /// HOLD_WS_INDEXES.MEAS_MODE is 4 and RAMP_WS_INDEXES.RESULT is 4, the same as
        /// WORKSHEET_INDEX_RAMP_RESULT.
        /// </summary>
        public enum HOLD_WS_INDEXES
        {
            START = 1,
            TRIP_RUN,
            PRE_TRIP,
            MEAS_MODE
        }

        public enum ONTIME_HOLD_WS_INDEXES
        {
            TRIP_RUN = 1,
            OFF_DELAY,
            ZERO_WS
        }

        public enum PREFAULT_FAULT_MTT_WS_INDEXES
        {
            PREFAULT = 1,
            TRIP_RUN,
            OFF_DELAY,
            ZERO_WS
        }

        public enum RAMP_WS_INDEXES
        {
            PREFAULT = 1,
            RAMP,
            LIMITS,
            RESULT,
            MEAS_MODE
        }

        /// <summary>
        /// Both of these tables are plain Dictionary instances with no lock, unlike GpioPinNumber
        /// below. They start empty and are filled outside this class.
        /// </summary>
        public static Dictionary<string, double> GeneratorCalibration = new Dictionary<string, double>();
        public static Dictionary<string, int> GeneratorViewWorksheetIndex = new Dictionary<string, int>();
        /// <summary>
        /// Reads and writes go through SafeDictionary's lock. SyncRoot is static, so every
        /// SafeDictionary&lt;String, UInt32&gt; shares this one lock object.
        /// </summary>
        public static SafeDictionary<String, UInt32> GpioPinNumber = new SafeDictionary<String, UInt32>();

        //BurstInput 16 bit Mask
        public const UInt16 BINARY_INPUT_1_MASK = 0x0002;
        /// <summary>
        /// Bits 1 to 4 hold the four binary inputs, so BINARY_INPUT_MASK is 0x001E. Bits 0, 5, 6
        /// and 7 are the start/stop bits, so BINARY_INPUT_START_STOP_MASK is 0x00E1. The two masks
        /// together cover the whole low byte, 0xFF.
        /// </summary>
        public const UInt16 BINARY_INPUT_2_MASK = 0x0004;
        public const UInt16 BINARY_INPUT_3_MASK = 0x0008;
        public const UInt16 BINARY_INPUT_4_MASK = 0x0010;
        public const UInt16 BINARY_INPUT_MASK = (BINARY_INPUT_1_MASK | BINARY_INPUT_2_MASK | BINARY_INPUT_3_MASK | BINARY_INPUT_4_MASK);
        public const UInt16 BINARY_INPUT_START_MASK = 0x0020;
        public const UInt16 BINARY_INPUT_STOP_MASK = 0x0040;
        public const UInt16 BINARY_INPUT_START_INTERNAL_MASK = 0x0001;
        public const UInt16 BINARY_INPUT_STOP_INTERNAL_MASK = 0x0080;
        public const UInt16 BINARY_INPUT_START_STOP_MASK = (BINARY_INPUT_START_MASK | BINARY_INPUT_STOP_MASK | BINARY_INPUT_START_INTERNAL_MASK | BINARY_INPUT_STOP_INTERNAL_MASK);

        //ComCommand 16 bit Mask
        public const UInt16 CC_INPUT_1_MASK = 0x0100;
        /// <summary>
        /// CC inputs take bits 8 to 11 (0x0F00) and OC inputs take bits 12 to 14 (0x7000), so
        /// OC_CC_INPUT_MASK is 0x7F00. None of the masks here uses bit 15.
        /// </summary>
        public const UInt16 CC_INPUT_2_MASK = 0x0200;
        public const UInt16 CC_INPUT_3_MASK = 0x0400;
        public const UInt16 CC_INPUT_4_MASK = 0x0800;

        //OC_INPUT 16 bit Mask
        public const UInt16 OC_INPUT_1_MASK = 0x1000;
        public const UInt16 OC_INPUT_2_MASK = 0x2000;
        public const UInt16 OC_INPUT_3_MASK = 0x4000;
        public const UInt16 OC_CC_INPUT_MASK = (OC_INPUT_1_MASK | OC_INPUT_2_MASK | OC_INPUT_3_MASK | CC_INPUT_1_MASK | CC_INPUT_2_MASK | CC_INPUT_3_MASK | CC_INPUT_4_MASK);

        //MDL 16 bit Mask
        public const UInt16 MDL_ERROR_INPUT_POWER = 0x0A00;
        public const UInt16 MDL_ERROR_OPEN_CIRCUIT = 0x0E00;
        public const UInt16 MDL_ERROR_SHORT_CIRCUIT = 0x0F00;
        public const UInt16 MDL_ERROR_CAUSE_MASK = 0xFF00;

        //MDH 32 bit Mask
        public const UInt32 MDL_MDH_CONTENT_MASK = 0xFF000000;
        public const UInt32 MDL_MDH_CONTENT_TS_MASK = 0x1000000;

        /// <summary>
        /// Range codes are numbered in order of declaration, not size: LOW_LOW is 4 and comes after
        /// HIGH.
        /// </summary>
        public const byte VAM_RANGE_AUTO = 0;
        public const byte VAM_RANGE_LOW = 1;
        public const byte VAM_RANGE_MIDDLE = 2;
        public const byte VAM_RANGE_HIGH = 3;
        public const byte VAM_RANGE_LOW_LOW = 4;

        public const byte VAM_AC = 0;
        public const byte VAM_DC = 1;

        public const byte VAM_VOLT_METER = 0;
        public const byte VAM_AMPERE_METER = 1;
        public const byte VAM_VOLT_AMPERE_METER = 2;

        public const byte VAM_AUTO_CALIBRATION_ON = 1;
        public const byte VAM_AUTO_CALIBRATION_OFF = 0;

        public const double VAM_MAX_FRQ = 10000.0;
        public const double VAM_MIN_FRQ = 5.0;
        public const double VAM_MAX_CURRENT_RMS = 10.2;
        public const int VAM_MAX_CURRENT_DC = 15;

        /// <summary>
        /// Several names share one value (ADVANCED, FREJA_807 and SVERKER_45XXXXXX are all 4).
        /// Because of this, Enum.ToString on such a value may return any of its names, so use
        /// GetVariantString for display text.
        /// </summary>
        public enum VARIANT
        {
            UNINITIALIZED = -1,
            BASIC = 1,
            DEMO = 2,
            EXTENDED = 3,
            STANDARD = 4,
            // The licence level between BASIC and EXTENDED (RAMP, SEQUENCER and CTMAG without
            // IMPEDANCE), as License names it.
            ADVANCED = STANDARD,
            // The hardware variants SSModel.CheckVariantNumber accepts: the unit code of the IO
            // board holds one of the variant numbers above.
            SVERKER_25XXXXXX = BASIC,
            FREJA_804_805_806 = DEMO,
            SVERKER_65XX = EXTENDED,
            SVERKER_45XXXXXX = STANDARD,
            FREJA_807 = STANDARD,
            // What SystemSetup shows for an unprogrammed variant, read as BASIC like License does.
            STS5 = BASIC
        };

        /// <summary>
        /// Each mode takes its own bit, and ALL is 1+2+4+8 = 15, so modes can be combined with |
        /// and tested with &amp;. Without a [Flags] attribute, a combined value such as 3 prints as
        /// "3".
        /// </summary>
        public enum RAMP_FETCH
        {
            AC = 1,
            DC = 2,
            ANGLE = 4,
            FREQ = 8,
            ALL = 15
        };

        /// <summary>
        /// All the on/off settings below use 1 for on or enabled and 0 for off or disabled.
        /// </summary>
        public const byte EXPERT_MODE_ON = 1;
        public const byte EXPERT_MODE_OFF = 0;

        public const byte ZX_ON = 1;
        public const byte ZX_OFF = 0;

        public const byte SHOW3UO_ON = 1;
        public const byte SHOW3UO_OFF = 0;

        public const byte CCMODE_ON = 1;
        public const byte CCMODE_OFF = 0;

        public const byte CCMODE_ENABLED = 1;
        public const byte CCMODE_DISABLED = 0;

        /// <summary>
        /// These are plain name strings. Anything that looks up a queue or event by one of these
        /// names must use exactly the same text.
        /// </summary>
        public const string APP_MESURE_VIEW_Q = "AppMeasureViewQ";
        public const string CAN_BUS_MANAGER_RX_Q = "CanbusManagerCanRxQ";

        public const string SM_PDO_Q = "SmPdoQ";
        public const string SM_CB_PDO_Q = "SmCbPdoQ";

        public const string VAM_CAN_RX_Q = "VamCanRxQ";

        public const string CAN_WARNING_EMCY_Q = "CanWarningEmcyQueue";
        public const string CAN_FATAL_EMCY_Q = "CanFatalEmcyQueue";

        public const string SIGNAL_IDLE_EVENT = "StateMachineIdleEvent";
        public const string SIGNAL_POFF_HAND_SHAKE_EVENT = "PoffHandShakeEvent";

        public const int CAN_STOP_GENS_PDO_CMD = 0x0FFF;
        /// <summary>
        /// Values repeat across these commands. START_STOP_GENS and VAM_ACTIVE are both 2, and
        /// FORCE_EXT_TIMER and SET_INT_TRIGGERS are both 3, so the number alone does not show which
        /// command is meant.
        /// </summary>
        public const UInt32 FAKE_PDO_CMD_START_STOP_GENS = 0x00000002;
        public const UInt32 FAKE_PDO_CMD_FORCE_EXT_TIMER = 0x00000003;
        public const UInt32 FAKE_VAM_HALT_CMD = 0x00000001;
        public const UInt32 FAKE_VAM_ACTIVE_CMD = 0x00000002;
        public const UInt32 FAKE_PDO_CMD_SET_INT_TRIGGERS = 0x00000003;

        /// <summary>
        /// These display names have no initializer, so they stay null until something assigns them.
        /// </summary>
        static public string CG1_DISPLAY_NAME;
        static public string CG2_DISPLAY_NAME;
        static public string CG3_DISPLAY_NAME;
        static public string VG1_DISPLAY_NAME;
        static public string VG2_DISPLAY_NAME;
        static public string VG3_DISPLAY_NAME;
        static public string VG4_DISPLAY_NAME;
        static public string RESIDUALVOLTAGE_DISPLAY_NAME;

        public const string LOG_SM_FILE_NAME = "SSLoggerSHmemory";
        public const String LOG_FILE_NAME = @"\SDMemory\Logs\SSLogFile.txt";
        public const UInt32 LOG_FILE_SIZE = 1024;

        public const uint PROP_MAX_VOLTAGE_AMP = 300;
        public const uint PROP_MAX_VOLTAGE_DC = 300;
        public const uint PROP_MAX_CURRENT_AMP = 35;
        public const uint PROP_MAX_CURRENT_SERIAL = 18;
        public const uint PROP_MAX_CURRENT_DC = 35;
        public const uint PROP_MAX_FREQ = 600;
        public const uint PROP_MIN_FREQ = 10;
        public const uint PROP_MAX_TOTAL_VOLTAGE_RMS = 900;
        public const double PROP_MAX_ANGLE = 359.94;
        public const uint ANGLE_VALUE_MAX_TO_ZERO = 360;
        public const uint PROP_NUMBER_OF_DECIMAL_DIGITS_ANGLE = 1;
        public const uint PROP_NUMBER_OF_DECIMAL_DIGITS_FREQUENCY = 3;

        /// <summary>
        /// OK is zero and every other status is a single bit, so a device status can combine
        /// several bits. A status equals DEVICE_STATUS_OK only when no bit is set.
        /// </summary>
        public const uint DEVICE_STATUS_OK = 0x00000000;
        public const uint DEVICE_STATUS_NOT_AVAILABLE = 0x00000001;
        public const uint DEVICE_STATUS_NOT_ACATIVE = 0x00000002;
        public const uint DEVICE_STATUS_NOT_SUPPLY = 0x00000004;
        public const uint DEVICE_STATUS_AC = 0x00000008;
        public const uint DEVICE_STATUS_DC = 0x00000010;

        public const uint DATA_TYPE_RMS = 0x00000001;
        public const uint DATA_TYPE_RAMP = 0x00000002;
        public const uint DATA_TYPE_HARMONICS = 0x00000004;
        /// <summary>
        /// DATA_TYPE_ALL works out to 1 | 2 | 4 = 7.
        /// </summary>
        public const uint DATA_TYPE_ALL = DATA_TYPE_RMS | DATA_TYPE_RAMP | DATA_TYPE_HARMONICS;

        /// <summary>
        /// 0x80000002 is the Win32 predefined handle value for HKEY_LOCAL_MACHINE, and 3 is the
        /// Win32 REG_BINARY value type code.
        /// </summary>
        public const uint HKEY_LOCAL_MACHINE = 0x80000002;
        public const uint REG_BINARY = 3;

        /// <summary>
        /// MS_TIME_RUN_FOEVER is -1, which lies outside the range up to MAX_MS_TIME_VALUE, so it
        /// can act as a sentinel without clashing with a real time.
        /// </summary>
        public const float MAX_MS_TIME_VALUE = 2100.0f;
        public const float MS_TIME_RUN_FOEVER = (-1.0f);

        public const string TRIP_PANEL_NO_TIME = "------";
        
        public const float HOLD_NO_VALUE = 99999.0f;

        public const string MODE_ON = "ON";     //Viewer Mode_on
        public const string MODE_OFF = "OFF";   //Viewer Mode_off

        /// <summary>
        /// 0x10 is 16.
        /// </summary>
        public const int MAX_NO_MACHINE_STATES = 0x10;

        /// <summary>
        /// Matches on the raw int, so callers pass (int) of a VARIANT value. Aliases resolve
        /// through their shared number: for example, (int)VARIANT.FREJA_807 is 4 and returns
        /// "STANDARD". The value -1 returns "UNPROGRAMMED", not the enum name UNINITIALIZED. Any
        /// other number, including 0, returns "UNKNOWN".
        /// </summary>
        public static string GetVariantString(int variant)
        {
            switch (variant)
            {
                case -1:
                    return "UNPROGRAMMED";
                case 1:
                    return "BASIC";
                case 2:
                    return "DEMO";
                case 3:
                    return "EXTENDED";
                case 4:
                    return "STANDARD";
                default:
                    return "UNKNOWN";
            }
        }
    }

    /// <summary>
    /// Wraps a private Dictionary and runs each operation under SyncRoot. Only Add, TryGetValue and
    /// ContainsKey are exposed; there is no remove and no indexer. A ContainsKey call followed by
    /// Add is two separate lock sections, so another thread can add the same key in between unless
    /// the caller holds SyncRoot around both calls.
    /// </summary>
    public class SafeDictionary<TKey, TValue>
    {
        private Dictionary<TKey, TValue> d = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Static in a generic class, so there is one lock object per closed type, shared by all
        /// instances of that type. Because it is public, callers can lock it themselves to group
        /// several calls.
        /// </summary>
        static public object SyncRoot = new Object();

        public void Add(TKey key, TValue value)
        {
            lock (SyncRoot)
            {
                // Dictionary.Add throws ArgumentException for a key that is already present and
                // ArgumentNullException for a null key. The exception leaves the lock normally.
                d.Add(key, value);
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            bool ret_value;
            lock (SyncRoot)
            {
                // Both the result and the out value are taken inside the lock, so they come from
                // the same dictionary state.
                ret_value = d.TryGetValue(key, out value);
            }
            return ret_value;
        }

        public bool ContainsKey(TKey key)
        {
            bool ret_value;
            lock (SyncRoot)
            {
                ret_value = d.ContainsKey(key);
            }
            return ret_value;
        }
    }

    /// <summary>
    /// Id and Data are public fields. The constructor stores the caller's array reference without
    /// copying it, so later changes to that array show up here.
    /// </summary>
    public class CANopenEventArgs : EventArgs
    {
        public UInt32 Id;
        public Byte[] Data;

        public CANopenEventArgs(UInt32 id, Byte[] data)
        {
            Id = id;
            Data = data;
        }

        /// <summary>
        /// Prints Id as at least three upper-case hex digits, then each payload byte as a space and
        /// two hex digits. For example, Id 0x181 with data {0x01, 0xFF} gives "181 01 FF". A null
        /// Data throws when Length is read.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            
            str.AppendFormat("{0:X3}", Id);
            for(int i = 0; i < Data.Length; i++) {
                str.AppendFormat(" {0:X2}", Data[i]);
            }
            return str.ToString();
        }

        public UInt32 MDL
        {
            // Reads bytes 0 to 3 as one UInt32 in the machine's byte order; on a little-endian
            // host, Data[0] is the lowest byte. BitConverter throws if Data has fewer than 4
            // bytes.
            get { return BitConverter.ToUInt32(Data, 0); }
        }

        public UInt32 MDH
        {
            // Reads bytes 4 to 7 the same way as MDL, so Data must hold at least 8 bytes.
            get { return BitConverter.ToUInt32(Data, 4); }
        }

        public UInt32 FunctionCode
        {
            // In the CANopen 11-bit identifier, the bits above the low seven form the function
            // code. For example, 0x181 >> 7 is 3.
            get { return Id >> 7; }
        }
        public UInt32 NodeId
        {
            // The low seven bits are the node id, 0 to 127. For example, 0x181 & 0x7F is 1.
            get { return Id & 0x7F; }
        }
    }
}
