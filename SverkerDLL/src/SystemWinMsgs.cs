/*
 * Declares numeric message codes as public constants: two 16-bit trigger-mode codes and a set of
 * 32-bit VAM codes, all of which have 0x0003 as their upper 16 bits.
 */
using System;

namespace SverkerDLL
{
    public class SystemWinMsgs
    {
        public const UInt16 SET_CLOCK_TRIG_MODE = 0x01;
        public const UInt16 SET_BI_TRIG_MODE = 0x02;
	
		/// <summary>
		/// The four hold codes are consecutive, 0x000300c8 to 0x000300cb.
		/// </summary>
		public const UInt32 VAM_HOLD_NONE =	(0x000300c8);
        public const UInt32 VAM_HOLD_VOLT =	(0x000300c9);
        public const UInt32 VAM_HOLD_AMP =	(0x000300ca);
        public const UInt32 VAM_HOLD_BOTH =	(0x000300cb);	
        public const UInt32 VAM_TIME_START =	(0x00030064);
        public const UInt32 VAM_TIME_STOP =	(0x00030065);
        public const UInt32 VAM_VOLT_MEAN =	(0x00030000);
        public const UInt32 VAM_VOLT_RMS  =	(0x00030001);
        public const UInt32 VAM_VOLT_FRQ  =	(0x00030002);
        public const UInt32 VAM_CURR_MEAN =	(0x00030003);
        public const UInt32 VAM_CURR_RMS  =	(0x00030004);
        public const UInt32 VAM_CURR_FRQ  =	(0x00030005);
        public const UInt32 VAM_PHASE_ANGLE =	(0x00030006);
        public const UInt32 VAM_BOARD_TMP =	(0x00030007);
        public const UInt32 VAM_Q_S_POWER =	(0x00030008);
        /// <summary>
        /// From here the codes step by two, so 0x00030009, 0x0003000b and 0x0003000d are not
        /// defined.
        /// </summary>
        public const UInt32 VAM_POW_COS = 	(0x0003000a);
        public const UInt32 VAM_IMP_RES = 	(0x0003000c);
        public const UInt32 VAM_IND = 		(0x0003000e);		

    }
}
