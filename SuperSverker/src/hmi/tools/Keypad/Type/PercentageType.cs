/*
 * Sets the keypad up for percentage entry, with a PropertyPercentage, limits from the caller and
 * no decimal key.
 */
using SuperSverker.hmi.controls;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using Keypad = SuperSverker.hmi.tools.Keypad;
using Enumerations = SuperSverker.hmi.tools.Keypad.Enumerations;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    public sealed class PercentageType : BaseType
    {
        public PercentageType(double maxValueLimit, double maxValueHigh, double minValueLimit, double minValueLow)
            : base(new PropertyPercentage(null, 0))
        {
            MaxValueLimit = maxValueLimit;
            MaxValueHigh = maxValueHigh;
            MinValueLimit = minValueLimit;
            MinValueLow = minValueLow;

            // Slot 9 is already None in the base layout; clearing slot 11 removes the Decimal key.
            KeypadLayout[9] = Enumerations.KeypadEnum.None;
            KeypadLayout[11] = Enumerations.KeypadEnum.None;
        }
    }
}
