namespace SuperSverker
{
    /// <summary>
    /// Names the four binary inputs.
    /// </summary>
    public enum BinaryInputType
    {
        BinaryInput1,
        BinaryInput2,
        BinaryInput3,
        BinaryInput4
    }

    /// <summary>
    /// Names which binary input event starts or stops the external timer.
    /// </summary>
    public enum ExtTimerBinaryInputType
    {
        Start,
        Stop
    }

    /// <summary>
    /// A board's DEVICE_TYPE (SystemSettings.DEVICE_TYPE_*): voltage generator, current generator,
    /// IO board. No board of this instrument reports AD.
    /// </summary>
    public enum DeviceTypeEnum : uint
    {
        VG = SverkerDLL.SystemSettings.DEVICE_TYPE_VG,
        CG = SverkerDLL.SystemSettings.DEVICE_TYPE_CG,
        IO = SverkerDLL.SystemSettings.DEVICE_TYPE_IO,
        AD = 4
    }

    /// <summary>
    /// Worksheets of the main test whose harmonics SetHarmonicsDefault resets (MAIN has 3).
    /// </summary>
    public enum HARMONICS_MODE
    {
        CYCLE = 3
    }
}
