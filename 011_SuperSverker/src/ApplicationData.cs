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
}
