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
        ParallelSlave,
        // The same six values under the names the screens and sessions of the main program use:
        // a generator on its own, the master of a serial or parallel group, or one of its slaves.
        // Off, which the generator table gives an inactive row, shows it as a generator on its own.
        NONE = None, DISABLED = None, UI_MODE = None, Asynchronous = None,
        NORMAL = Normal, Off = Normal, normal = Normal, NormalSingle = Normal, Independent = Normal,
        INDEPENDENT = Normal, Synchronous = Normal, SUPPLY = Normal, DORMANT = Normal,
        GENERATOR_MODE_SIMPLE = Normal, BL0 = Normal, POLARITY = Normal, CTRIG = Normal,
        CTRIGN = Normal, VOLTAGE_GEN1 = Normal, vgenInnerview = Normal, cgenInnerview = Normal,
        AC_SIMULATION = Normal, Current = Normal, GEN_CURRENT = Normal,
        SERIAL = Serial, serial = Serial, NormalSerial = Serial, CHAIN_MASTER = Serial,
        SERIAL1 = Serial, OutputSerialML = Serial, Series = Serial, SLEEP = Serial,
        COMPENSATION = Serial, CCAC = Serial, two_phaseLN = Serial, VOLTAGE_GEN2 = Serial,
        vgenSerie = Serial, cgenSerie = Serial, AC = Serial, SYMMETRICAL = Serial,
        GEN_VOLTAGE = Serial, IOUT = Serial,
        PARALLEL = Parallel, parallel = Parallel, NormalParallell = Parallel,
        PARALLEL_MASTER = Parallel, PARALLEL1 = Parallel, OutputParallelML = Parallel,
        Paralell = Parallel, REDUCED_POWER = Parallel, STABILIZING = Parallel, CCDC = Parallel,
        two_phaseLL = Parallel, CURRENT_GEN = Parallel, vgenParallell = Parallel,
        cgenParallell = Parallel, SINGLE = Parallel, ASYMMETRICAL = Parallel, IOUT_PHOB = Parallel,
        CurrentSerial = SerialSlave, CHAIN_SLAVE = SerialSlave, SERIAL2 = SerialSlave,
        OutputSerialEL = SerialSlave, SeriesParalell = SerialSlave, CCDO = SerialSlave,
        three_phaseLN = SerialSlave, VOLTAGE_GEN_SLAVE = SerialSlave, vgenSerieSlave = SerialSlave,
        cgenSerieSlave = SerialSlave, DC_INVERTED = SerialSlave, INVERTER_DC = SerialSlave,
        GENERATOR_MODE_CCM1 = SerialSlave, VOUT = SerialSlave,
        CurrentParallell = ParallelSlave, PARALLEL_SLAVE = ParallelSlave, PARALLEL2 = ParallelSlave,
        OutputParallelEL = ParallelSlave, CDO = ParallelSlave, three_phaseLL = ParallelSlave,
        CURRENT_GEN_SLAVE = ParallelSlave, vgenParallellSlave = ParallelSlave,
        cgenParallellSlave = ParallelSlave, DC = ParallelSlave, GTO = ParallelSlave,
        GENERATOR_MODE_CCM2 = ParallelSlave, VOUT_PHOB = ParallelSlave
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
        // The same values under the names the main program uses: off, regulated on its own
        // (impedance), open loop for calibration (current), and the modes of a group.
        NONE = GenMode_Inactive, OFF = GenMode_Inactive,
        IMPEDANCE = GenMode_Standalone, CURRENT_SINK = GenMode_Standalone,
        CM_Volt_Gen_DC_AC = GenMode_Standalone, MAX_START = GenMode_Standalone,
        GEN_IO_OFFSET = GenMode_Standalone,
        CURRENT = GenMode_FeedForward, GEN_CONTROL_CURRENT = GenMode_FeedForward,
        CM_Volt_Gen_DC = GenMode_FeedForward,
        CURRENT_SINK_GPIO = GenMode_StandaloneConnected,
        CURRENT_SINK_MASTER = GenMode_Master, CURRENT_SINK_SLAVE = GenMode_Slave,
    }


    /// <summary>
    /// Worksheets of a voltage generator during its calibration: 0 keeps the output off, 1 is
    /// the worksheet the calibration amplitudes are written to.
    /// </summary>
    public static class BoardLabels_e
    {
        public const int WS_MVG_VOLT_GEN_CALIBRATION = 0;
        public const int WS_MVG_VOLT_GEN_STANDARD = 1;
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
