/*
 * Holds and formats one row of measured results: the row index, four voltages and three currents,
 * a trip time and a trip-source bitmask. Values left at NaN mean no reading and display as dashes,
 * and the uppercase properties return the fixed-width strings for display.
 */
using System;

namespace SuperSverker.logic
{
	public class DisplayResults
	{
		public int	index;
		public float[]	U = new float[4] { float.NaN, float.NaN, float.NaN, float.NaN };
		public float[] I = new float[3] { float.NaN, float.NaN, float.NaN };
		public float TripTime;
		public UInt16 TripSource;


		public DisplayResults(int i)
		{
			index = i;
		}


		/// <summary>
		/// Right-aligns to five characters with one decimal, so 12.34 gives " 12.3"; NaN gives the
		/// dash placeholder instead.
		/// </summary>
		private string U2Str(float Uin)
		{
			if (Uin.Equals(float.NaN)) { return "  ----"; }

			return String.Format("{0,5:##0.0}", Uin);
		}
		/// <summary>
		/// Same as U2Str but four characters wide, so 2.5 gives " 2.5".
		/// </summary>
		private string I2Str(float Iin)
		{
			if (Iin.Equals(float.NaN)) { return "  ----"; }

			return String.Format("{0,4:#0.0}", Iin);
		}

		public string INDEX { get { return index.ToString("F0"); } }
		public string U1 { get { return U2Str(U[0]); } }
		public string U2 { get { return U2Str(U[1]); } }
		public string U3 { get { return U2Str(U[2]); } }
		public string U4 { get { return U2Str(U[3]); } }
		public string I1 { get { return I2Str(I[0]); } }
		public string I2 { get { return I2Str(I[1]); } }
		public string I3 { get { return I2Str(I[2]); } }
		public string TIME { get { return String.Format("{0:F03}", TripTime); } }
		/// <summary>
		/// Keeps only bits 1 to 4 and writes that masked value back into TripSource, so reading
		/// this changes the field. Example: 0x0B is masked to 0x0A, bits 1 and 3 are set, and the
		/// result is "1,3"; no set bits give "  ---".
		/// </summary>
		public string TRIP
		{
			get
			{
				string ret = "";
				TripSource = (ushort)(TripSource & 0x001e);
				for (int i = 1; i < 5; i++)
				{
					if ((TripSource & (0x01 << i)) != 0)
					{
						if (ret.IsNullOrEmpty())
						{
							ret = i.ToString();
						}
						else
						{
							ret += "," + i.ToString();
						}
					}
				}

				return ret.IsNullOrEmpty() ? "  ---" : ret;
			}
		}
	}
}
