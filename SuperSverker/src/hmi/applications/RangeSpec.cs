/*
 * Holds three values that can be read by anyone but set only by the constructor: a next range
 * value, a minimum increment and a count of rounding digits.
 */
namespace SuperSverker.hmi.applications
{
    public class RangeSpec
    {
        public double NextRangeValue { get; private set; }
        public double MinIncrement { get; private set; }
        public int RoundDigits { get; private set; }

        public RangeSpec(double nextRangeValue, double minIncrement, int roundDigits)
        {
            NextRangeValue = nextRangeValue;
            MinIncrement = minIncrement;
            RoundDigits = roundDigits;
        }

    }
}
