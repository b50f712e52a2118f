namespace SuperSverker.logic
{
    /// <summary>
    /// Per-worksheet output properties of the IO board.
    /// </summary>
    public static class AccessWrapperWorksheet
    {
        /// <summary>
        /// Object index of each property: BOWS_BO holds the binary output of every worksheet, one
        /// subindex per worksheet (as ISverkerHal.SetBoWsProperty writes it).
        /// </summary>
        public enum WsOutputs : uint
        {
            BOWS_BO = 0x2042
        }
    }
}
