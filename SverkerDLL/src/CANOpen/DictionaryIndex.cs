/*
 * Gathers the CANopen object dictionary indexes used to address device objects, for example as the
 * index of an SDO transfer. Values from 0x1000 to 0x1FFF follow the standard communication profile
 * layout. Values from 0x2000 to 0x5FFF hold device-specific waveform, meter, worksheet and binary
 * input objects. Values from 0x6000 upwards hold digital I/O, calibration, board and generator
 * control objects. The constants are grouped by function rather than sorted by value, and a few
 * values appear under two names.
 */
using System;

namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// This class contains the constant values for the dictionary indexes
  /// </summary>
  public class DictionaryIndex
  {
    /// <summary>
    /// Error register, heartbeat times, store parameters and emergency object sit at their standard
    /// CANopen communication indexes.
    /// </summary>
    public const ushort ERROR_REGISTER = 0x1001;
    public const ushort STATUS_REGISTER = 0x1002;
    public const ushort ENABLE_SYNCH = 0x1005;
    public const ushort SW_MAIN_VERSION = 0x100A;
    public const ushort SW_SUB_VERSION = 0x100B;
    public const ushort SYS_TYPE = 0x100C;
    public const ushort SYS_SERIAL_NR = 0x100D;
    public const ushort SYS_VARIANT_NR = 0x100E;
    public const ushort SYS_SIGNATURE = 0x100F;
    public const ushort STORE_PARAMETERS = 0x1010;
    public const ushort EMERGENCY = 0x1014;
    public const ushort CONSUMER_HEARTBEAT_TIME = 0x1016;
    public const ushort PRODUCER_HEARTBEAT_TIME = 0x1017;
    public const ushort CALIBRATE_DATE_TIME = 0x1020;
    public const ushort OS_COMMAND = 0x1023;
    public const ushort OS_PROMPT = 0x1026;
    /// <summary>
    /// Receive PDO communication parameters occupy consecutive indexes, so RPDOn is 0x1400 + n - 1;
    /// for example RPDO3 is 0x1402.
    /// </summary>
    public const ushort RPDO1 = 0x1400;
    public const ushort RPDO2 = 0x1401;
    public const ushort RPDO3 = 0x1402;
    public const ushort RPDO4 = 0x1403;
    /// <summary>
    /// Each PDO mapping index is its communication index plus 0x200, so RPDO2 at 0x1401 maps at
    /// 0x1601. Transmit PDOs follow the same rule, with 0x1800 for parameters and 0x1A00 for
    /// mappings.
    /// </summary>
    public const ushort RPDO1_MAPPING = 0x1600;
    public const ushort RPDO2_MAPPING = 0x1601;
    public const ushort RPDO3_MAPPING = 0x1602;
    public const ushort RPDO4_MAPPING = 0x1603;
    public const ushort TPDO1 = 0x1800;
    public const ushort TPDO2 = 0x1801;
    public const ushort TPDO3 = 0x1802;
    public const ushort TPDO4 = 0x1803;
    public const ushort TPDO5 = 0x1804;
    public const ushort TPDO6 = 0x1805;
    public const ushort TPDO1_MAPPING = 0x1A00;
    public const ushort TPDO2_MAPPING = 0x1A01;
    public const ushort TPDO3_MAPPING = 0x1A02;
    public const ushort TPDO4_MAPPING = 0x1A03;
    public const ushort OBJ_SCANNER_LIST = 0x1FA0;
    public const ushort CHG_ONLY_ON_ZX = 0x2104;
    /// <summary>
    /// BI_HIGH_TH and BI_LOW_TH carry the same values as BI_UPPER_THRESHOLD and BI_LOWER_THRESHOLD
    /// further down, so either name addresses the same object.
    /// </summary>
    public const ushort BI_HIGH_TH = 0x2124;
    public const ushort BI_LOW_TH = 0x2125;
    public const ushort BI_INPUT_FILTER = 0x2127;
    /// <summary>
    /// Digital input objects from 0x6000 follow the standard 8-bit digital I/O profile layout;
    /// WRITE_OUTPUT_8BIT at 0x6200 is the matching output object.
    /// </summary>
    public const ushort READ_INPUT_8BIT = 0x6000;
    public const ushort READ_MODE_8BIT = 0x6001;
    public const ushort POLARITY_IN_8BIT = 0x6002;
    public const ushort FILTER_CONST_8BIT = 0x6003;
    public const ushort GLOB_INTR_EN_8BIT = 0x6005;
    public const ushort INTR_MASK_ANY_8BIT = 0x6006;
    public const ushort INTR_MASK_LH_8BIT = 0x6007;
    public const ushort INTR_MASK_HL_8BIT = 0x6008;
    public const ushort BI_AND_MASK = 0x6009;
    /// <summary>
    /// Each _CLOCK interrupt index is its plain counterpart plus 0x10; for example
    /// GLOB_INTR_EN_8BIT 0x6005 becomes 0x6015.
    /// </summary>
    public const ushort GLOB_INTR_EN_8BIT_CLOCK = 0x6015;
    public const ushort INTR_MASK_ANY_8BIT_CLOCK = 0x6016;
    public const ushort INTR_MASK_LH_8BIT_CLOCK = 0x6017;
    public const ushort INTR_MASK_HL_8BIT_CLOCK = 0x6018;
    public const ushort WRITE_OUTPUT_8BIT = 0x6200;
    /// <summary>
    /// Offset entries start at 0x2000, and each sine component gets a block of eight indexes, at
    /// 0x2008, 0x2010 and 0x2018. Every value is followed by its ramp variant at the next index.
    /// </summary>
    public const ushort OFFSET_AMPLITUDE = 0x2000;
    public const ushort OFFSET_RAMP_AMPL = 0x2001;
    public const ushort PEAK_SINE_AMPL_1 = 0x2008;
    public const ushort PEAK_SINE_RAMP_AMPL_1 = 0x2009;
    public const ushort FREQUENCY_1 = 0x200A;
    public const ushort FREQUENCY_RAMP_1 = 0x200B;
    public const ushort PHASE_1 = 0x200C;
    public const ushort PHASE_RAMP_1 = 0x200D;
    public const ushort PEAK_SINE_AMPL_2 = 0x2010;
    public const ushort PEAK_SINE_RAMP_AMPL_2 = 0x2011;
    /// <summary>
    /// Components 2 and 3 have a frequency multiplier at block start plus 6 instead of their own
    /// frequency and phase; for example 0x2010 + 6 = 0x2016.
    /// </summary>
    public const ushort FREQUENCY_MULITP_2 = 0x2016;
    public const ushort PEAK_SINE_AMPL_3 = 0x2018;
    public const ushort PEAK_SINE_RAMP_AMPL_3 = 0x2019;
    public const ushort FREQUENCY_MULITP_3 = 0x201E;
    public const ushort MAX_USED_WORKSHEET_NR = 0x2025;
    public const ushort ACTIVE_WORKSHEET = 0x2100;
    /// <summary>
    /// Index for control regime.
    /// </summary>
    public const ushort CONTROL_REGIME = 0x2101;
    public const ushort CLEAR_WORKSHEET = 0x2102;
    public const ushort SLAVE_ENABLE = 0x2103;
    public const ushort CCMODE_ENABLE = 0x2105;
    public const ushort OC_TRIP_ENABLE = 0x2110;
    public const ushort BI_UPPER_THRESHOLD = 0x2124;
    public const ushort BI_LOWER_THRESHOLD = 0x2125;
    public const ushort VAM_FILTER_COEFFICIENTS = 0x2128;
    public const ushort VAM_MICRO_RESOLUTION = 0x2129;
    /// <summary>
    /// Each ammeter reading index is the matching voltmeter index plus 8; for example
    /// VM_VOLTAGE_RMS is 0x2201 and AM_CURRENT_RMS is 0x2209.
    /// </summary>
    public const ushort VM_VOLTAGE_MEAN = 0x2200;
    public const ushort VM_VOLTAGE_RMS = 0x2201;
    public const ushort VM_VOLTAGE_FREQUENCY = 0x2202;
    public const ushort VM_VOLTAGE_RANGE = 0x2203;
    public const ushort AM_CURRENT_MEAN = 0x2208;
    public const ushort AM_CURRENT_RMS = 0x2209;
    public const ushort AM_CURRENT_FREQUENCY = 0x220A;
    public const ushort AM_CURRENT_RANGE = 0x220B;
    public const ushort VAM_PHASE_ANGLE = 0x2210;
    public const ushort BOARD_TEMPERATURE = 0x2220;
    public const ushort RELAY_SYSTEM_STATE = 0x2300;
    /// <summary>
    /// The entries from 0x2040 to 0x204A lie numerically below ACTIVE_WORKSHEET at 0x2100, although
    /// they are listed after it.
    /// </summary>
    public const ushort BI_TRIP_CHG_WS = 0x2040;
    public const ushort BI_TRIP_CHG_DELAY = 0x2041;
    public const ushort BO_STATE = 0x2042;
    public const ushort READ_MODE_8BIT_WS = 0x2043;
    public const ushort INTR_MASK_ANY_8BIT_WS = 0x2044;
    public const ushort INTR_MASK_LH_8BIT_WS = 0x2045;
    public const ushort INTR_MASK_HL_8BIT_WS = 0x2046;
    public const ushort INTR_MASK_AND_WS = 0x2047;
    public const ushort SET_ZX_ON_OFF = 0x2048;
    public const ushort WORKSHEET_TIMEOUT = 0x2049;
    public const ushort CHG_TO_WS_ON_TIMEOUT = 0x204A;
    public const ushort OFFSET_CALIBRATE = 0x6125;
    /// <summary>
    /// Board reset, application start, and the bootloader and application CRC and version queries
    /// share the 0x63xx block.
    /// </summary>
    public const ushort RESET_BOARD = 0x6300;
    public const ushort START_APPLICATION = 0x6301;
    public const ushort READ_BL_FLASH_CRC = 0x6302;
    public const ushort READ_APP_FLASH_CRC = 0x6303;
    public const ushort READ_APP_VER = 0x6304;
    public const ushort READ_BL_MAJOR_VER = 0x6305;
    public const ushort READ_BL_MINOR_VER = 0x6307;
    /// <summary>
    /// Voltage generator objects use 0x66xx and current generator objects use 0x67xx.
    /// </summary>
    public const ushort VG_SRC_ON_OFF = 0x6601;
    public const ushort VG_SET_FIXED_DUTY = 0x6602;
    public const ushort VG_SUPPLY_ON_OFF = 0x6640;
    public const ushort CG_SRC_ON_OFF = 0x6701;
    public const ushort CG_SET_OUPUT_RANGE = 0x6712;
    /// <summary>
    /// The CG_PRELIM entries sit in their own 0xE000 block, above every other range here.
    /// </summary>
    public const ushort CG_PRELIM_MUTE = 0xE000;
    public const ushort CG_PRELIM_RELAY = 0xE001;
    public const ushort CG_PRELIM_RANGE = 0xE003;
    public const ushort CG_PRELIM_BIAS = 0xE004;
    public const ushort CG_PRELIM_TRIM = 0xE005;
    public const ushort CG_PRELIM_START = 0xE006;
    /// <summary>
    /// These two values, 0 and 1, lie far below every other constant and fall in none of the ranges
    /// above.
    /// </summary>
    public const ushort CG_OUTPUT_COARSE = 0x0000;
    public const ushort CG_OUTPUT_FINE = 0x0001;
  }
}
