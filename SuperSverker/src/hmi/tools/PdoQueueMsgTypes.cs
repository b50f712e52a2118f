namespace P2pQueue
{
    /// <summary>
    /// Commands of the messages on the meters' queue VamCanRxQ, as VoltAmpereMeter reads them: 2
    /// carries the hold settings.
    /// </summary>
    public enum PdoQueueMsgTypes : byte { MSG_VOLT_HOLD = 2 }

    /// <summary>
    /// The voltmeter's hold state in a MSG_VOLT_HOLD message (bit 0x1 of MDL).
    /// </summary>
    public enum OnOff : uint { OFF = 0, ON = 1 }
}
