/*
 * Keypad type for a voltage value built on a PropertyVoltageRms created with null and zero. It
 * stores the four given limits and sets layout keys 9 and 11 to None.
 */
namespace SuperSverker.hmi.tools.Keypad.Type
{
    public sealed class Bi1VoltageType : BaseType
    {
        public Bi1VoltageType(double maxValueLimit, double maxValueHigh, double minValueLimit, double minValueLow) : base(new applications.PropertyVoltageRms(null, 0))
        {
            MaxValueLimit = maxValueLimit;
            MaxValueHigh = maxValueHigh;
            MinValueLimit = minValueLimit;
            MinValueLow = minValueLow;

            KeypadLayout[9] = Enumerations.KeypadEnum.None;
            KeypadLayout[11] = Enumerations.KeypadEnum.None;
        }
    }
}
