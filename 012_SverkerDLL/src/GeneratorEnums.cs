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


    public enum BI_SETUP_MODE
    {
        Default,
        Sequencer_Global,
        Sequencer_State,
    }
}
