/*
 * Named object-dictionary indices used when building SDO requests. Groups cover communication
 * settings, PDO configuration, 8-bit digital I/O, board control, waveform generation, binary-input
 * thresholds, meter readings and CG-board objects. All values fit in the 16 bits that
 * SDOObject.INDEX keeps.
 */
using System;

namespace SuperSverker.logic.CANOpen
{
	class DictionaryIndex
	{
		public const UInt16 ERROR_REGISTER = 0x1000;
        public const UInt16 STATUS_REGISTER = 0x1002;
		public const UInt16 ENABLE_SYNCH = 0x1005;
		public const UInt16 SOFTWARE_VERSION = 0x100A;
		public const UInt16 STORE_PARAMETERS = 0x1010;
		public const UInt16 OS_COMMAND = 0x1023;
		public const UInt16 OS_PROMPT = 0x1026;
		/// <summary>
		/// The RPDO communication entries run from 0x1400 and their mappings from 0x1600, while the
		/// TPDO entries run from 0x1800 and 0x1A00; PDO n sits at base + n - 1.
		/// </summary>
		public const UInt16 RPDO1 = 0x1400;
		public const UInt16 RPDO2 = 0x1401;
		public const UInt16 RPDO3 = 0x1402;
		public const UInt16 RPDO4 = 0x1403;
		public const UInt16 RPDO1_MAPPING = 0x1600;
		public const UInt16 RPDO2_MAPPING = 0x1601;
		public const UInt16 RPDO3_MAPPING = 0x1602;
		public const UInt16 RPDO4_MAPPING = 0x1603;
		public const UInt16 TPDO1 = 0x1800;
		public const UInt16 TPDO2 = 0x1801;
		public const UInt16 TPDO3 = 0x1802;
		public const UInt16 TPDO4 = 0x1803;
		public const UInt16 TPDO1_MAPPING = 0x1A00;
		public const UInt16 TPDO2_MAPPING = 0x1A01;
		public const UInt16 TPDO3_MAPPING = 0x1A02;
		public const UInt16 TPDO4_MAPPING = 0x1A03;

		public const UInt16 OBJ_SCANNER_LIST = 0x1FA0;
        /// <summary>
        /// BI_LOW_TH and BI_UPPER_THRESHOLD are both 0x2124, and BI_HIGH_TH and BI_LOWER_THRESHOLD
        /// are both 0x2125, so each pair reaches the same object.
        /// </summary>
        public const UInt16 BI_LOW_TH = 0x2124;
        public const UInt16 BI_HIGH_TH = 0x2125;

		/// <summary>
		/// Object block for the 8-bit digital I/O group.
		/// </summary>
		public const UInt16 READ_INPUT_8BIT = 0x6000;
		public const UInt16 READ_MODE_8BIT = 0x6001;
		public const UInt16 POLARITY_IN_8BIT = 0x6002;
		public const UInt16 FILTER_CONST_8BIT = 0x6003;
		public const UInt16 GLOB_INTR_EN_8BIT = 0x6005;
		public const UInt16 INTR_MASK_ANY_8BIT = 0x6006;
		public const UInt16 INTR_MASK_LH_8BIT = 0x6007;
		public const UInt16 INTR_MASK_HL_8BIT = 0x6008;
		public const UInt16 WRITE_OUTPUT_8BIT = 0x6200;

		/// <summary>
		/// Object block for board-control operations, such as reset, application start, CRC reads
		/// and software type.
		/// </summary>
		public const UInt16 RESET_BOARD = 0x6300;
		public const UInt16 START_APPLICATION = 0x6301;
		public const UInt16 READ_BL_FLASH_CRC = 0x6302;
		public const UInt16 READ_APP_FLASH_CRC = 0x6303;
		public const UInt16 SOFTWARE_TYPE = 0x6308;

		public const UInt16 OFFSET_AMPLITUDE = 0x2000;
		public const UInt16 OFFSET_RAMP_AMPL = 0x2001;

		/// <summary>
		/// Each further sine set starts 8 higher than the one before: set 1 at 0x2008, set 2 at
		/// 0x2010 and set 3 at 0x2018.
		/// </summary>
		public const UInt16 PEAK_SINE_AMPL_1 = 0x2008;
		public const UInt16 PEAK_SINE_RAMP_AMPL_1 = 0x2009;
		public const UInt16 FREQUENCY_1 = 0x200A;
		public const UInt16 FREQUENCY_RAMP_1 = 0x200B;
		public const UInt16 PHASE_1 = 0x200C;
		public const UInt16 PHASE_RAMP_1 = 0x200D;

		public const UInt16 PEAK_SINE_AMPL_2 = 0x2010;
		public const UInt16 PEAK_SINE_RAMP_AMPL_2 = 0x2011;
		public const UInt16 FREQUENCY_MULITP_2 = 0x2016;

		public const UInt16 PEAK_SINE_AMPL_3 = 0x2018;
		public const UInt16 PEAK_SINE_RAMP_AMPL_3 = 0x2019;
		public const UInt16 FREQUENCY_MULITP_3 = 0x201E;

		public const UInt16 ACTIVE_WORKSHEET = 0x2100;
		public const UInt16 CONTROL_REGIME = 0x2101;
		public const UInt16 POWER_STATE = 0x2102;

        public const UInt16 BI_UPPER_THRESHOLD = 0x2124;
        public const UInt16 BI_LOWER_THRESHOLD = 0x2125;
        
        // Voltmeter
		public const UInt16 VM_VOLTAGE_MEAN = 0x2200;
		public const UInt16 VM_VOLTAGE_RMS = 0x2201;
		public const UInt16 VM_VOLTAGE_FREQUENCY = 0x2202;
		public const UInt16 VM_VOLTAGE_RANGE = 0x2203;
		/// <summary>
		/// The current readings follow the same layout as the voltage readings, 8 higher: mean
		/// 0x2208 against 0x2200.
		/// </summary>
		public const UInt16 AM_CURRENT_MEAN = 0x2208;
		public const UInt16 AM_CURRENT_RMS = 0x2209;
		public const UInt16 AM_CURRENT_FREQUENCY = 0x220A;
		public const UInt16 VAM_PHASE_ANGLE = 0x2210;

		public const UInt16 RELAY_SYSTEM_STATE = 0x2300;

		// CG Board
        public const UInt16 CG_PRELIM_MUTE = 0xE000;
		public const UInt16 CG_PRELIM_RELAY = 0xE001;
		public const UInt16 CG_PRELIM_RANGE = 0xE003;
		public const UInt16 CG_PRELIM_BIAS = 0xE004;
		public const UInt16 CG_PRELIM_TRIM = 0xE005;
		public const UInt16 CG_PRELIM_START = 0xE006;
        /// <summary>
        /// These two are small values, 0 and 1, unlike the dictionary-range indices above.
        /// </summary>
        public const UInt16 CG_OUTPUT_COARSE = 0x0;
        public const UInt16 CG_OUTPUT_FINE = 0x1;        
	}
}
