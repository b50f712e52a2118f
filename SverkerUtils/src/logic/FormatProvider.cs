/*
 * Picks how many decimals to show so a number gets Precision significant digits but no digit finer
 * than Resolution, and steps values by the smallest change that display shows. Passed to
 * string.Format, GetFormat returns this object as the custom formatter and the invariant number
 * info for the output. Increment and Decrement share the same bands and call each other for values
 * below zero.
 */
using System;
using System.Globalization;

namespace SverkerUtils.logic
{
    public class FormatProvider : IFormatProvider, ICustomFormatter
    {
        public double Resolution;
        public int Precision;


        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }

            if (formatType == typeof(NumberFormatInfo))
            {
                return CultureInfo.InvariantCulture.NumberFormat;
            }

            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            double val;
            string text = arg as string;
            if (text != null)
            {
                // Numeric strings are parsed with the current culture and reformatted; other
                // strings pass through unchanged.
                if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out val))
                {
                    return text;
                }
            }
            else
            {
                TypeCode code = Convert.GetTypeCode(arg);
                // Empty, Object, DBNull, Char and codes above Decimal such as DateTime keep their
                // own formatting; Boolean falls through and converts to 1 or 0.
                if (code < TypeCode.Boolean || code == TypeCode.Char || code > TypeCode.Decimal)
                {
                    IFormattable formattable = arg as IFormattable;
                    if (formattable != null) return formattable.ToString(format, formatProvider);
                    return arg == null ? string.Empty : arg.ToString();
                }
                val = Convert.ToDouble(arg);
            }
            // The caller's format string is not used for numbers; only the pattern from
            // Format(double) applies.
            return val.ToString(Format(val), formatProvider);
        }

        public FormatProvider(double resolution, int precision)
        {
            this.Resolution = resolution;
            this.Precision = precision;
        }


        #region Utility math routines

        static double Exp10(int d)
        {
            double res = 1.0;

            if (d > 0)
            {
                while (d-- > 0)
                {
                    res *= 10.0;
                }
            }
            else if (d < 0)
            {
                while (d++ < 0)
                {
                    res /= 10.0;
                }
            }

            return res;
        }

        /// <summary>
        /// Counts decades by repeated scaling: 0.01 gives -2, 0.5 gives -1, 1.0 gives 0.
        /// </summary>
        static int FloorLog10(double d)
        {
            int res = 0;

            if (d < 1.0)
            {
                while ((d = d * 10) < 10) res--;
            }
            else if (d > 1.0)
            {
                while ((d = d / 10) > 1 / 100.0) res++;
            }

            return res;
        }
        #endregion

        /// <summary>
        /// Indexed by the number of decimal places, from 0 to 6.
        /// </summary>
        static string[] format = new string[] { "F0", "F1", "F2", "F3", "F4", "F5", "F6" };



        private string Format(double value)
        {

            value = Math.Abs(value);

            int floor = FloorLog10(this.Resolution);
            double upper = Exp10(this.Precision + floor);
            double lower = Exp10(floor);

            // With resolution 0.01 and precision 3, floor is -2 and upper starts at 10, so 3.14159
            // gets F2 (3.14), 42.5 gets F1 and 123 gets F0.
            for (int d = -floor; d > 0; d--)
            {
                if ((value) < upper)
                {
                    return format[d];
                }

                upper *= 10.0;
                lower *= 10.0;
            }
            return format[0];
        }


        // This function rounds a value to it is consistent with resolution
        // and precision. If a value with a given resolution and precision is
        // increment()ed, the displayed value will change with minimal amount.
        public double Increment(double value)
        {
            if (value < 0) return -Decrement(-value);
            if (value < this.Resolution) return this.Resolution;

            int floor = FloorLog10(this.Resolution);
            double upper = Exp10(this.Precision + floor);
            double lower = Exp10(floor);

            for (int d = -floor; d > 0; d--)
            {
                if (value < upper)
                {
                    // Adds one unit of the last shown digit but stops at the band edge: with
                    // resolution 0.01 and precision 3, 3.14 gives 3.15, 42.5 gives 42.6 and 9.995
                    // gives 10.
                    return Math.Min(value + Math.Max(lower, this.Resolution), upper);
                }

                upper *= 10.0;
                lower *= 10.0;
            }
            return value + 1;
        }

        public double Decrement(double value)
        {
            int floor = FloorLog10(this.Resolution);
            double upper = Exp10(this.Precision - 1);
            double lower = 1;

            for (int d = 0; d < -floor; d++)
            {
                if (value > upper)
                {
                    // Counts down from the largest band: with resolution 0.01 and precision 3, 150
                    // gives 149, 42.5 gives 42.4 and 100.5 stops at 100.
                    return Math.Max(value - lower, upper);
                }

                upper /= 10.0;
                lower /= 10.0;
            }

            if (value > this.Resolution)
            {
                return Math.Max(value - this.Resolution, this.Resolution);
            }
            // A positive value at or below one resolution step drops to 0, and 0 itself goes to
            // -Increment(0), here -0.01.
            if (value > 0) return 0;
            return -Increment(-value);
        }
    }
}
