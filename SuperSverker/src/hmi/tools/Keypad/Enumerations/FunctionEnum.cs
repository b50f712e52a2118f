/*
 * Keypad function keys; None is -1, so Delete starts at zero.
 */
namespace SuperSverker.hmi.tools.Keypad.Enumerations
{
    public enum FunctionEnum
    {
        None = -1,
        Delete,
        Clear,
        Balance,
        Equals,
        VdcPower,
        Ok,
        Cancel
    }
}
