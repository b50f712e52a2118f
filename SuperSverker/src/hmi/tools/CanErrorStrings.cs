/*
 * Turns CAN error numbers into display text using three lookup tables: generator or node number to
 * name, error bit index to cause, and a number to a name through PerfName. The constructor fills
 * the tables once, and some entries are passed through T(). Each getter returns "UnKnown!"
 * (through T()) for an out-of-range index instead of throwing.
 */
using Languages;


namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Summary description for CanErrorStrings.
    /// </summary>
    public class CanErrorStrings
    {
        /// <summary>
        /// Indexed by the low four bits of a CAN id, after Form_CanGenWarningDisplay maps ids 10 to
        /// 15 to slot 8.
        /// </summary>
        private string[] Nr2Gen = new string[10];
        /// <summary>
        /// Indexed by bit position in a generator's warning word; 33 slots, of which only 0 to 20
        /// hold text.
        /// </summary>
        private string[] ErrCause = new string[33];
        private string[] PerfName = new string[4];


        public CanErrorStrings()
        {
            Nr2Gen[0] = "UnKnown0".T();
            Nr2Gen[1] = "I1";
            Nr2Gen[2] = "I2";
            Nr2Gen[3] = "I3";
            Nr2Gen[4] = "U1";
            Nr2Gen[5] = "U2";
            Nr2Gen[6] = "U3";
            Nr2Gen[7] = "U4";
            Nr2Gen[8] = "UnKnown8".T();//Misc was assumed to be State only but not!!
            Nr2Gen[9] = "IO".T();
            ErrCause[0] = "GENERIC".T();
            ErrCause[1] = "CURRENT".T();
            ErrCause[2] = "VOLTAGE".T();
            ErrCause[3] = "TEMPERATURE".T();
            ErrCause[4] = "CAN BUS ERROR".T();
            ErrCause[5] = "DEV_SPECIFIC".T();
            ErrCause[6] = "RESERVED".T();
            ErrCause[7] = "MANUF_SPECIFIC".T();
            ErrCause[8] = "LOAD_LIMIT".T();// Only a state bit sets here
            ErrCause[9] = "UNCALIBRATED".T();
            ErrCause[10] = "INPUT_POWER".T();
            ErrCause[11] = "AUTOZERO".T();
            ErrCause[12] = "ILLEGAL_OPERATION".T();
            ErrCause[13] = "DISTORTION".T();
            ErrCause[14] = "OPEN CURRENT CIRCUIT".T();
            ErrCause[15] = "VOLTAGE SHORT CIRCUIT".T();
            ErrCause[16] = "ZC_CALCULATION".T();//Should not be send over CAN
            ErrCause[17] = "SHUTDOWN".T();
            ErrCause[18] = "UNSTABLE".T();
            ErrCause[19] = "POWER LIMIT".T();
            ErrCause[20] = "BROKEN CURRENT GENERATOR".T();
            // Entries 21 to 32 stay null, so GetError maps them to "UnKnown!"; for example
            // GetError(25) returns that text.
            ErrCause[21] = null;
            ErrCause[22] = null;
            ErrCause[23] = null;
            ErrCause[24] = null;
            ErrCause[25] = null;
            ErrCause[26] = null;
            ErrCause[27] = null;
            ErrCause[28] = null;
            ErrCause[29] = null;
            ErrCause[30] = null;
            ErrCause[31] = null;
            ErrCause[32] = null;

            PerfName[0] = "Boot Loader".T();
            PerfName[1] = "U";
            PerfName[2] = "I";
            PerfName[3] = "IO".T();
        } // constructor

        public string GetGenName(int gen_nr)
        {
            // Returns the unknown text for negative input or anything from 10 up, for example 12,
            // rather than throwing IndexOutOfRangeException.
            if (gen_nr <0|| gen_nr >= Nr2Gen.Length)
            {
                return "UnKnown!".T();
            }
            return Nr2Gen[gen_nr];
        }
                
        public string GetError(int err_nr)
        {
            if (err_nr < 0 || err_nr >= ErrCause.Length)
            {
                return "UnKnown!".T();
            }
            string ret_str = ErrCause[err_nr];
            // A valid index can still point at a null slot, so null is checked as well as the
            // range.
            if (ret_str == null)
            {
                return "UnKnown!".T();
            }
            else
            {
                return ret_str;
            }
        }

        public string GetPerfName(int perf_nr)
        {
            // Valid numbers are 0 to 3; any other number returns the unknown text.
            if (perf_nr < 0 || perf_nr >= PerfName.Length)
            {
                return "UnKnown!".T();
            }
            return PerfName[perf_nr];
        }

    } // class CanErrorStrings
} // namespace
