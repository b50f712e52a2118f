using SverkerDLL;

namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Worksheets that hold the generator values shown by the prefault application: prefault,
    /// fault, and the measured values of measure mode, which Application_MainMenu also reads from
    /// worksheet 4.
    /// </summary>
    public static class GeneratorData
    {
        public const uint GenValUI1 = SystemSettings.WORKSHEET_INDEX_PREFAULT;
        public const uint GenValUI2 = SystemSettings.WORKSHEET_INDEX_FAULT;
        public const uint GenValMeasMode = 4;
    }
}
