namespace SverkerDLL
{
    public enum GeneratorSetupModeEnum
    {
        None,
        Normal,
        Serial,
        Parallel
    }

    /// <summary>
    /// Adds slave roles to the setup modes; the shared names have the same ordinal values in both
    /// enums.
    /// </summary>
    public enum GeneratorModeEnum
    {
        None,
        Normal,
        Serial,
        Parallel,
        SerialSlave, 
        ParallelSlave
    }

    public enum GeneratorControlModes
    {
        /// <summary>
        /// Values are explicit and not contiguous, so they must match the numeric codes used on the
        /// board.
        /// </summary>
        GenMode_Inactive         = 0,
        GenMode_FeedForward      = 4, 
        GenMode_Standalone       = 10,
        GenMode_StandaloneConnected = 11,
        GenMode_Master           = 12,
        GenMode_Slave            = 13,
    }


    /// <summary>
    /// How a BI setup is edited: an application's own table, the sequencer's global setup (state
    /// 1's key) or one sequencer state against it. TIMED, BINARY_INPUT_INV_OR_TIMED and ANSI are
    /// display modes the BI screens test for; no setup is made in them.
    /// </summary>
    public enum BI_SETUP_MODE
    {
        Default,
        Sequencer_Global,
        Sequencer_State,
        BI_SETUP_TABLE = Default,
        BI_SETUP_SEQ_GLOBAL = Sequencer_Global,
        BiWorkSheet = Sequencer_Global,
        BI_SETUP_SEQ_LOCAL = Sequencer_State,
        SEQUENCER = Sequencer_State,
        TIMED = 3,
        BINARY_INPUT_INV_OR_TIMED = 4,
        ANSI = 5,
    }
}
