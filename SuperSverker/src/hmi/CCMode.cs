namespace SuperSverker.hmi
{
    /// <summary>
    /// Values of SYSTEM_SETTINGS.CCModeEnabledDisabled: whether the instrument offers continuous
    /// current mode.
    /// </summary>
    public enum CCMEnable { Disabled = 0, Enabled = 1 }

    /// <summary>
    /// Values of SYSTEM_SETTINGS.CCModeOnOff: continuous current mode off or on.
    /// </summary>
    public enum CCMMode { CCM_OFF = 0, CCM_REF = 1 }

    /// <summary>
    /// Values of SYSTEM_SETTINGS.CG_IMPROVED: 1 when the current generators are the improved
    /// ones.
    /// </summary>
    public enum CG_IMPROVED { IMPROVED = 1 }
}
