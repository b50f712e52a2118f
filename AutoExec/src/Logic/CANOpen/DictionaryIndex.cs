using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Object dictionary indices used as sdo_index in SDO frames, in the 0x1000 communication area,
    /// 0x2000-0x6xxx board objects and 0xE000 CG signals. Each comment gives the type, access and
    /// whether the object can be PDO-mapped.
    /// </summary>
    class DictionaryIndex
    {
        // Communication profile area

        // Error register
        // 0x1000 UINT8, ro, mapping: Optional
        public const UInt16 ERROR_REGISTER = 0x1000;

        // STAT_REG, Status Register
        // 0x1002 UINT8, ro, mapping: Optional
        public const UInt16 STATUS_REGISTER = 0x1002;

        // SW_VER_MAJOR, Software Major Version
        // 0x100A UINT8, ro, mapping: No
        public const UInt16 SOFTWARE_MAJOR_VERSION = 0x100A;

        // ART_NO
        // 0x3205  UINT8, ro, mapping: No
        public const UInt16 ARTICLE_NUMBER = 0x3205;


        // STORE_PARAMETERS
        // 0x1010 UINT32, rw, mapping: No
        public const UInt16 STORE_PARAMETERS = 0x1010;


        // OS_COMMAND = CAN_COMMAND + CAN_SPACE.offset
        // Client → Server (Write only) OCTET_STRING[7]
        public const UInt16 OS_COMMAND = 0x1023;

        // OS_PROMPT = CAN_RESPONSE + CAN_SPACE.offset
        // Client ← Server (Read Only) OCTET_STRING[2020]
        public const UInt16 OS_PROMPT = 0x1026;


        // Receive Process Data Object (RPDO)
        // PDO1 = B_APP_IN + APP.offset
        // PDO1 not in signal topology.
        public const UInt16 RPDO1 = 0X1400;


        // PDO2 = PB_APP_OUT + APP.offset
        public const UInt16 RPDO2 = 0X1401;

        // PDO3 not in signal topology.
        public const UInt16 RPDO3 = 0X1402;

        // PDO4 not in signal topology.
        public const UInt16 RPDO4 = 0X1403;


        // PDO1 not in signal topology.
        public const UInt16 RPDO1_MAPPING = 0X1600;

        // PDO2 not in signal topology.
        public const UInt16 RPDO2_MAPPING = 0X1601;

        // PDO3 not in signal topology.
        public const UInt16 RPDO3_MAPPING = 0X1602;

        // PDO4 not in signal topology.
        public const UInt16 RPDO4_MAPPING = 0X1603;


        // TPDO1 not in signal topology.
        public const UInt16 TPDO1 = 0X1800;

        // TPDO2 not in signal topology.
        public const UInt16 TPDO2 = 0X1801;

        // TPDO3 not in signal topology.
        public const UInt16 TPDO3 = 0X1802;

        // TPDO4 = PB_APP_OUT + APP.offset
        public const UInt16 TPDO4 = 0X1803;


        // TPDO1 not in signal topology.
        public const UInt16 TPDO1_MAPPING = 0X1A00;

        // TPDO2 not in signal topology.
        public const UInt16 TPDO2_MAPPING = 0X1A01;

        // TPDO3 not in signal topology.
        public const UInt16 TPDO3_MAPPING = 0X1A02;

        // TPDO4 = PB_APP_OUT + APP.offset
        public const UInt16 TPDO4_MAPPING = 0X1A03;


        // OBJ_SCANNER_LIST not in signal topology.
        // 0x1FA0 DOMAIN, ro, mapping:No
        public const UInt16 OBJ_SCANNER_LIST = 0x1FA0;


        // Device profile area

        //Input status (8 bit)
        // 0x6000 UINT8, ro, mapping:No
        public const UInt16 READ_INPUT_8BIT = 0x6000;

        // not in signal topology.
        // 0x6003 UINT8, rw, mapping: No
        public const UInt16 FILTER_CONST_8BIT = 0x6003;

        // Polarity for global interrupt enable (8 bit)
        // 0x6005 UINT8, rw, mapping: No
        public const UInt16 GLOB_INTR_EN_8BIT = 0x6005;


        // In_Int_Mask (8 bit)
        // 0x6006 UINT8, rw, mapping: No
        public const UInt16 INTR_MASK_ANY_8BIT = 0x6006;


        // Output status (8 bit)
        // 0x6200 UINT8, ro, mapping: Yes
        public const UInt16 WRITE_OUTPUT_8BIT = 0x6200;



        // offset amplitude
        // 0x2000 INT16, rw, mapping: No
        public const UInt16 OFFSET_AMPLITUDE = 0x2000;


        // offset amplitude ramp limit
        // 0x2001 INT16, rw, mapping: No
        public const UInt16 OFFSET_RAMP_AMPL = 0x2001;


        // V_sin_amp1
        // 0x2008 UINT16, rw, mapping: No
        public const UInt16 PEAK_SINE_AMPL_1 = 0x2008;


        // V_sin_amp1_ramp_limit
        // 0x2009 UINT16, rw, mapping: No
        public const UInt16 PEAK_SINE_RAMP_AMPL_1 = 0x2009;


        // freq1
        // 0x200A UINT16, rw, mapping: No
        public const UInt16 FREQUENCY_1 = 0x200A;


        // freq1_ramp_limit
        // 0x200B UINT16, rw, mapping: No
        public const UInt16 FREQUENCY_RAMP_1 = 0x200B;


        // phase1
        // 0x200C INT16, rw, mapping: No
        public const UInt16 PHASE_1 = 0x200C;


        // phase1_ramp_limit
        // 0x200D INT16, rw, mapping: No
        public const UInt16 PHASE_RAMP_1 = 0x200D;


        // V_sin_amp2
        // 0x2010 UINT16, rw, mapping: No
        public const UInt16 PEAK_SINE_AMPL_2 = 0x2010;


        // V_sin_amp2_ramp_limit
        // 0x2011 UINT16, rw, mapping: No
        public const UInt16 PEAK_SINE_RAMP_AMPL_2 = 0x2011;


        // F_2_Multiple
        // 0x2016 UINT8, rw, mapping: No
        public const UInt16 FREQUENCY_MULITP_2 = 0x2016;


        // V_sin_amp3
        // 0x2018 UINT16, ro, mapping: No
        public const UInt16 PEAK_SINE_AMPL_3 = 0x2018;


        // V_sin_amp3_ramp_limit
        // 0x2019 UINT16, ro, mapping: No
        public const UInt16 PEAK_SINE_RAMP_AMPL_3 = 0x2019;


        // F_3_Multiple
        // 0x201E UINT8, ro, mapping: No
        public const UInt16 FREQUENCY_MULITP_3 = 0x201E;


        // active_worksheet
        // 0x2100 UINT16, rw, mapping: No
        public const UInt16 ACTIVE_WORKSHEET = 0x2100;


        // control regime
        // 0x2101 UINT8, rw, mapping: No
        public const UInt16 CONTROL_REGIME = 0x2101;


        // power state
        // 0x2102 UINT8, rw, mapping: No
        public const UInt16 POWER_STATE = 0x2102;


        // Slave_enable
        // 0x2103 UINT16, ro, mapping: Yes
        public const UInt16 SLAVE_ENABLE = 0x2103;


        // Upper Threshold
        // 0x2124 UINT16, rw, mapping: No
        public const UInt16 BI_UPPER_THRESHOLD = 0x2124;


        // Lower Threshold
        // 0x2125 UINT16, rw, mapping: No
        public const UInt16 BI_LOWER_THRESHOLD = 0x2125;


        // Vm_voltage_mean
        // 0x2200 UINT16, ro, mapping: Yes
        public const UInt16 VM_VOLTAGE_MEAN = 0x2200;


        // Vm_voltage_RMS
        // 0x2201 UINT16, ro, mapping: Yes
        public const UInt16 VM_VOLTAGE_RMS = 0x2201;


        // Vm_voltage_frequency
        // 0x2202 UINT16, ro, mapping: Yes
        public const UInt16 VM_VOLTAGE_FREQUENCY = 0x2202;


        // Vm_voltage_range
        // 0x2203 UINT16, ro, mapping: Yes
        public const UInt16 VM_VOLTAGE_RANGE = 0x2203;


        // Am_current_mean
        // 0x2208 UINT16, ro, mapping: Yes
        public const UInt16 AM_CURRENT_MEAN = 0x2208;


        // Am_current_RMS
        // 0x2209 UINT16, ro, mapping: Yes
        public const UInt16 AM_CURRENT_RMS = 0x2209;


        // Am_current_frequency
        // 0x220A UINT16, ro, mapping: Yes
        public const UInt16 AM_CURRENT_FREQUENCY = 0x220A;


        // Vam_phase_angle
        // 0x2210 INT16, rw, mapping: No
        public const UInt16 VAM_PHASE_ANGLE = 0x2210;


        // Relay_system_state
        // 0x2300 UINT16, rw, mapping: No
        public const UInt16 RELAY_SYSTEM_STATE = 0x2300;


        // Reset_board
        // 0x6300 UINT8, rw, mapping: No
        public const UInt16 RESET_BOARD = 0x6300;


        // cmd_start_app
        // 0x6301 UINT32, rw, mapping: No
        public const UInt16 CMD_START_APP = 0x6301;


        // read_bl_flash_crc
        // 0x6302 UINT16, ro, mapping: Yes
        public const UInt16 READ_BL_FLASH_CRC = 0x6302;


        // read_app_flash_crc
        // 0x6303 UINT16, ro, mapping: Yes
        public const UInt16 READ_APP_FLASH_CRC = 0x6303;


        // read app_maj_ver
        // 0x6304 UINT8, ro, mapping: Yes
        public const UInt16 READ_APP_MAJ_VER = 0x6304;


        // read bl_maj_ver
        // 0x6305 UINT8, ro, mapping: Yes
        public const UInt16 READ_BL_MAJ_VER = 0x6305;


        // read_app_minor_ver
        // 0x6306 UINT8, ro, mapping: Yes
        public const UInt16 READ_APP_MINOR_VER = 0x6306;


        // read_bl_minor_ver
        // 0x6307 UINT8, ro, mapping: Yes
        public const UInt16 READ_BL_MINOR_VER = 0x6307;


        // read_app_type
        // 0x6308 UINT8, ro, mapping: Yes
        public const UInt16 READ_APP_TYPE = 0x6308;


        // data_transfer
        // 0x6400 UINT32, rw, mapping: No
        public const UInt16 DATA_TRANSFER = 0x6400;


        // CG_PRELIM_MUTE, CG Control Signal
        // 0xE000 UINT8, rw, mapping: No
        public const UInt16 CG_PRELIM_MUTE = 0xE000;


        // CG_PRELIM_START, CG Control Signal
        // 0xE004 UINT16, rw, mapping: No
        public const UInt16 CG_PRELIM_START = 0xE004;
    }
}
