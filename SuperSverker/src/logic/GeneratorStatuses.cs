using SverkerDLL;

namespace SuperSverker.logic
{
    /// <summary>
    /// What SSModel.GetDeviceStatus reports for a generator (the DEVICE_STATUS_* values: 1 not
    /// available, 2 not active, 4 not configured as supply), and the failures of the status and
    /// board-version queries.
    /// </summary>
    public enum GeneratorStatuses : uint
    {
        OK = SystemSettings.DEVICE_STATUS_OK,
        NOT_ENABLED = SystemSettings.DEVICE_STATUS_NOT_AVAILABLE,
        NOT_ACTIVE = SystemSettings.DEVICE_STATUS_NOT_ACATIVE,
        NOT_SUPPLY = SystemSettings.DEVICE_STATUS_NOT_SUPPLY,
        INVALID = 0x00000020,
        REG_FAILURE = 0x00000040
    }
}
