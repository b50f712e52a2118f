/*
 * Picks fixed decimals that shrink as a number grows, and steps values up or down through the same
 * bands. Decimals come from Precision and the power of ten of Resolution, or from an
 * 'H<precision>.<decimals>' format string; Increment and Decrement walk matching bands. GetFormat
 * returns this object as the custom formatter and invariant number formatting, so string.Format
 * routes here and the inner double.ToString uses '.' as separator.
 */
using System;
using System.Globalization;

namespace SuperSverker.logic
{
	public class FormatProvider : IFormatProvider, ICustomFormatter
	{
		public double Resolution;

		public int Precision;

		#region IFormatProvider Members

		public object GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter)) return this;
			if (formatType == typeof(NumberFormatInfo)) return CultureInfo.InvariantCulture.NumberFormat;
			return null;
		}

		#endregion

		#region ICustomFormatter Members

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (arg is string) return arg as string;

			double value = Convert.ToDouble(arg);

			if (!string.IsNullOrEmpty(format) && format[0] == 'H')
			{
				// Example: 'H4.2' gives precision 4 and floor -2.
				string[] parts = format.Substring(1).Split(new char[] { '.' });
				int precision = int.Parse(parts[0]);
				int floor = -int.Parse(parts[1]);

				return value.ToString(Format(value, precision, floor), formatProvider);
			}

			return value.ToString(Format(value), formatProvider);
		}

		#endregion

		private static string[] format = new string[] {"F0", "F1", "F2", "F3", "F4", "F5", "F6"};

		public FormatProvider(double resolution, int precision)
		{
			this.Resolution = resolution;
			this.Precision = precision;
		}

		private static double Exp10(int d)
		{
			double result = 1;

			if (d > 0)
			{
				while (d-- > 0) result *= 10;
			}
			else if (d < 0)
			{
				while (d++ < 0) result /= 10;
			}

			return result;
		}

		private static int FloorLog10(double d)
		{
			int result = 0;

			if (d < 1)
			{
				while ((d = d * 10) < 10) result--;
			}
			else if (d > 1)
			{
				while ((d = d / 10) > .01) result++;
			}

			return result;
		}

		private string Format(double value)
		{
			return Format(value, this.Precision, FloorLog10(this.Resolution));
		}

		/// <summary>
		/// Example with precision 4 and floor -2: limit starts at 100, so 12.345 gets F2, 123.4
		/// gets F1 and 1234 falls through to F0. -floor must not exceed 6, the last index of the
		/// format table.
		/// </summary>
		private static string Format(double value, int precision, int floor)
		{
			value = Math.Abs(value);

			double limit = Exp10(precision + floor);
			double resolution = Exp10(floor);

			for (int i = -floor; i > 0; i--)
			{
				if (value < limit) return format[i];

				limit *= 10;
				resolution *= 10;
			}

			return format[0];
		}

		public double Increment(double value)
		{
			if (value < 0) return -Decrement(-value);
			if (value < this.Resolution) return this.Resolution;

			int floor = FloorLog10(this.Resolution);
			double limit = Exp10(this.Precision + floor);
			double resolution = Exp10(floor);

			for (int i = -floor; i > 0; i--)
			{
				// With Resolution 0.01 and Precision 4, 12.34 steps to 12.35, 999.9 is capped at
				// 1000, and values from 1000 up step by 1.
				if (value < limit) return Math.Min(value + Math.Max(resolution, this.Resolution), limit);

				limit *= 10;
				resolution *= 10;
			}

			return value + 1;
		}

		public double Decrement(double value)
		{
			int floor = FloorLog10(this.Resolution);
			double limit = Exp10(this.Precision - 1);
			double resolution = 1;

			for (int i = 0; i < -floor; i++)
			{
				// Walks the bands from the top: with Resolution 0.01 and Precision 4, 1000 steps
				// to 999.9, 100 to 99.99, and 0 crosses to -0.01.
				if (value > limit) return Math.Max(value - resolution, limit);

				limit /= 10;
				resolution /= 10;
			}

			if (value > this.Resolution) return Math.Max(value - this.Resolution, this.Resolution);
			if (value > 0) return 0;

			return -Increment(-value);
		}
	}
}
