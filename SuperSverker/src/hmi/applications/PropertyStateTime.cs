/*
 * Sets the limits, unit and display format of a state-time value, which can be shown in
 * milliseconds or in cycles. The constructor sets only the minimum, picked by the inherited
 * timeInCycles flag. The TIMEINCYCLES setter resets both bounds, the unit and the format for the
 * chosen mode.
 */
using SuperSverker.hmi.controls;
using System;
namespace SuperSverker.hmi.applications
{
    public class PropertyStateTime : PropertyTime
    {
        /// <summary>
        /// Lower bound in milliseconds; in cycle mode it is scaled by Frequency before use.
        /// </summary>
        public const double MIN_TIMER_VALUE = 5;

        public PropertyStateTime(object parent, int width, int height)
            : base(parent, width, height)
        {
            PropertyType = "STATE TIME";

            if (timeInCycles)
            {
                // In cycles the 5 ms floor becomes Frequency times 5 / 1000, rounded to one
                // decimal; at 50 Hz that gives 0.25, which Math.Round takes to the even 0.2 cycles.
                minValueLimit = Math.Round(Frequency * MIN_TIMER_VALUE / 1000.0, 1);
                minValueLow = minValueLimit;
            }
            else
            {
                minValueLimit = MIN_TIMER_VALUE;
                minValueLow = MIN_TIMER_VALUE;
            }
        }

        public override bool TIMEINCYCLES
        {
            get { return timeInCycles; }
            set
            {
                // Assigning either mode, even the current one, rewrites all four limits, so any
                // earlier change to them is lost.
                timeInCycles = value;
                if (timeInCycles == false)
                {
                    // convert to ms:
                    maxValueHigh = 2100000;
                    // The millisecond ceiling is fixed; the cycle branch below uses Frequency
                    // times 2100 instead, e.g. 105000 at a Frequency of 50.
                    maxValueLimit = 2100000;
                    minValueLimit = MIN_TIMER_VALUE;
                    minValueLow = MIN_TIMER_VALUE;
                    PropertyUnit = "ms";
                    PropertyUnitDefault = "ms";
                    // F0 shows whole milliseconds; the F1 used for cycles keeps the one decimal
                    // that the rounded minimum can have.
                    m_DecimalString = "F0";
                }
                else
                {
                    // convert to ccs:
                    maxValueHigh = Frequency * 2100.0;
                    maxValueLimit = maxValueHigh;
                    // At a Frequency of 60 this gives 60 * 5 / 1000 = 0.3 cycles.
                    minValueLimit = Math.Round(Frequency * MIN_TIMER_VALUE / 1000.0, 1);
                    minValueLow = minValueLimit;
                    PropertyUnit = "ccs";
                    PropertyUnitDefault = "ccs";
                    m_DecimalString = "F1";
                }
            }
        }
    }
}
