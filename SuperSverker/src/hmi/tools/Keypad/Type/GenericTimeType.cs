/*
 * Keypad type for time values: the caller supplies both limit pairs, value handling comes from a
 * PropertyTime, and layout slots 9 and 11 are set to KeypadEnum.None.
 */
using SuperSverker.hmi.applications;
using SuperSverker.hmi.tools.Keypad.Enumerations;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    public sealed class GenericTimeType : BaseType
    {
        public GenericTimeType(double maxValueLimit, double maxValueHigh, double minValueLimit, double minValueLow)
            : base(new PropertyTime(null, 0, 0))
        {
            MaxValueLimit = maxValueLimit;
            MaxValueHigh = maxValueHigh;
            MinValueLimit = minValueLimit;
            MinValueLow = minValueLow;

            KeypadLayout[9] = KeypadEnum.None;
            KeypadLayout[11] = KeypadEnum.None;
        }
    }
}
