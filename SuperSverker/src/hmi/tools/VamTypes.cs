namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Values of VOLTMETER_SETUP.VOLTAGE_Type, as AMPMETER_SETUP.CURRENT_Type reads them: 0 AC,
    /// 1 DC.
    /// </summary>
    public enum VamTypes : byte { AC = 0, DC = 1 }

    /// <summary>
    /// The meters StartStopVAMAutoCallibrate takes: 1 the voltmeter, as the other callers pass it.
    /// </summary>
    public enum VamRelevantEnum { VAM_VAL = 1 }
}
