namespace SuperSverker.hmi.tools.Calibration
{
    /// <summary>
    /// Worksheets of a voltage generator during its calibration: worksheet 0, which
    /// deactivateGeneration also selects, while the output is set up, and worksheet 1, which
    /// holds the amplitude written, to generate.
    /// </summary>
    public static class BoardLabels_e
    {
        public const int WS_MVG_VOLT_GEN_CALIBRATION = 0;
        public const int WS_MVG_VOLT_GEN_STANDARD = 1;
    }
}
