/*
 * Gives names to the ramping session's worksheet numbers 0 to 3 as integer constants.
 */
namespace SuperSverker.logic.Sessions
{
    public partial class SessionRamping
    {
        internal class WorksheetIndex
        {
            public const int ZERO_INDEX = 0;
            public const int PREFAULT_INDEX = 1;
            public const int FAULT_INDEX = 2;
            public const int RAMPING_INDEX = 3;//UNUSED
        }
    }
}
