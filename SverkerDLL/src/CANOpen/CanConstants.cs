namespace SverkerDLL.CANOpen
{
    /// <summary>
    /// The external start and stop inputs of the I/O board: bits 0 and 7 of the BI masks.
    /// </summary>
    static class IntSystemConst
    {
        public const int ExtInputMaskAll = 0x81;
    }

    /// <summary>
    /// EXT_TRIP_ENABLE is the cmd TheStateMachine reads from SmPdoQ to arm the external triggers.
    /// The I/O board sends its worksheet transitions on COB-ID 0x6B9; worksheet 0 there means the
    /// generators are off.
    /// </summary>
    static class IoCobAndEvtIds
    {
        public const uint EXT_TRIP_ENABLE = 3;
        public const uint IOAPP_IO_BOARD_POFF_STATUS = 0x6B8;
    }

    /// <summary>
    /// GeneratorBase.DEVICE_TYPE of the boards with a generator supply (current generators) and
    /// with an inverter supply (voltage generators).
    /// </summary>
    static class SupplyControllerConst
    {
        public const int GEN_SUPPLY_TYPE = (int)SystemSettings.DEVICE_TYPE_CG;
        public const int INV_SUPPLY_TYPE = (int)SystemSettings.DEVICE_TYPE_VG;
    }

    /// <summary>
    /// The external timer as CanbusManager reads it: frames of the I/O board's TPDO1, and the
    /// start (0x100) and stop (0x8000) messages TheStateMachine writes with cmd 2, whose MDL
    /// bits 8 to 15 are the input status.
    /// </summary>
    static class NodeInm
    {
        public enum CmdById : uint { ExtTimerState = 0x1B9 }
    }

    static class InmInputBits
    {
        public enum Mask { start = 0x01, start_start = 0x01, openActive = 0x80, opened = 0x80 }
    }

    /// <summary>
    /// Messages of the "AppMeasureViewQ" window queue that Application_MeasureView reads.
    /// </summary>
    static class WIN_PARAM
    {
        public static class WIN
        {
            public const uint VIEW_EXT_TIMER_START = 0x30064;
            public const uint VIEW_EXT_TIMER = 0x30065;
        }
    }
}
