/*
 * Turns up to four integer value series and one shared time list into (time, value) point lists,
 * plus axis extents. Series are registered with AddX_Values and the time list with AddY_Values.
 * PrepareData then computes the maximum time and the value range, and rebuilds Val1_list to
 * Val4_list. Init drops the registered inputs so that a new set can be added.
 */
using System.Collections.Generic;
using System.Linq;

namespace SuperSverker.hmi.tools.Diagram
{
	public sealed class IDMTMeasurements
	{
		public List<IDMTMeasurement> Val1_list;
		public List<IDMTMeasurement> Val2_list;
		public List<IDMTMeasurement> Val3_list;
		public List<IDMTMeasurement> Val4_list;

		private List<int>		X1;
		private List<int>		X2;
		private List<int>		X3;
		private List<int>		X4;
		/// <summary>
		/// Shared time axis, where PrepareData reads entry i for point i of every series, so it
		/// must be at least as long as the longest series.
		/// </summary>
		private List<int>		TimeList;
		private string			X_Unit;
		private string			X_Type;
		private string			X1_Name;
		private string			X2_Name;
		private string			X3_Name;
		private string			X4_Name;
		public double			maxMeasTime { get; set; }
		public double			maxMeasXvalue { get; set; }
		public double			minMeasXvalue { get; set; }

		public string	X_TYPE
		{
			get
			{
				return X_Type;
			}
		}

		public string	X_UNIT
		{
			get
			{
				return X_Unit;
			}
		}

		public string	X1_NAME
		{
			get
			{
				return X1_Name;
			}
		}

		public string	X2_NAME
		{
			get
			{
				return X2_Name;
			}
		}

		public string	X3_NAME
		{
			get
			{
				return X3_Name;
			}
		}

		public string	X4_NAME
		{
			get
			{
				return X4_Name;
			}

		}

		/// <summary>
		/// Frees the series and time slots so new lists are accepted; maxMeasTime and maxMeasXvalue
		/// go back to 1000 and 10, while X_Type and minMeasXvalue keep their values.
		/// </summary>
		public void	Init()
		{
			this.X1	= null;
			this.X2	= null;
			this.X3	= null;
			this.X4	= null;
			this.TimeList = null;
			this.X_Unit = null;
			this.X1_Name	= null;
			this.X2_Name	= null;
			this.X3_Name	= null;
			this.X4_Name	= null;
			maxMeasTime	= 1000;
			maxMeasXvalue = 10;
			this.Val1_list.Clear();
			this.Val2_list.Clear();
			this.Val3_list.Clear();
			this.Val4_list.Clear();
		}

		/// <summary>
		/// The lists are created before Init because Init clears them.
		/// </summary>
		public IDMTMeasurements()
		{
			Val1_list = new List<IDMTMeasurement>();
			Val2_list = new List<IDMTMeasurement>();
			Val3_list = new List<IDMTMeasurement>();
			Val4_list = new List<IDMTMeasurement>();

			Init();
		}

		public void Clear()
		{
			lock (this)
			{
				Val1_list.Clear();		
				Val2_list.Clear();
				Val3_list.Clear();
				Val4_list.Clear();

				Init();
			}
		}

		/// <summary>
		/// Fills the first empty of four series slots; unit and type come only from the first call,
		/// and a fifth call is ignored until Init frees the slots.
		/// </summary>
		public void AddX_Values(List<int> x_values, string x_name, string x_unit, string x_type)
		{
			if (this.X1 == null)
			{
				this.X1 = x_values;
				X1_Name = x_name;
				X_Unit = x_unit;
				X_Type = x_type;
			}
			else if (this.X2 == null)
			{
				X2 = x_values;
				X2_Name = x_name;
			}
			else if (X3 == null)
			{
				X3 = x_values;
				X3_Name = x_name;
			}
			else if (X4 == null)
			{
				X4 = x_values;
				X4_Name = x_name;
			}
		}
		/// <summary>
		/// Returns the largest of inVal and the list's values, or inVal for a null or empty list;
		/// e.g. [3,7,5] with 0 gives 7.
		/// </summary>
		private int getMax(List<int> list, int inVal)
		{
			int retVal = inVal;
			if (list != null && list.Count() > 0)
			{
				foreach (int value in list)
				{
					if (value > retVal)
					{
						retVal = value;
					}
				}
			}
			return retVal;
		}
		/// <summary>
		/// Like getMax but for the minimum, and skips -1 entries; e.g. [-1,4,2] with int.MaxValue
		/// gives 2, while a list of only -1 returns int.MaxValue.
		/// </summary>
		private int getMin(List<int> list, int inVal)
		{
			int retVal = inVal;
			if (list != null && list.Count() > 0)
			{
				foreach (int value in list)
				{
					if (value < retVal && value != -1)
					{
						retVal = value;
					}
				}
			}
			return retVal;
		}
		public void AddY_Values(List<int> timeList)
		{
			if (this.TimeList == null)
			{
				TimeList = timeList;
			}
		}

		public void PrepareData()
		{
			// get max time (in ms)
			int maxTime = 0;
			maxTime = getMax(TimeList, maxTime);
			maxMeasTime = maxTime;


			// get max current (in A)
			int maxCurrent = getMax(X1, 0);
			maxCurrent = getMax(X2, maxCurrent);
			maxCurrent = getMax(X3, maxCurrent);
			maxCurrent = getMax(X4, maxCurrent);
			maxMeasXvalue = maxCurrent;
			// Seeded with int.MaxValue so the first value other than -1 wins; if no series has
			// such a value, minMeasXvalue ends as int.MaxValue.
			int minCurrent = getMin(X1, int.MaxValue);
			minCurrent = getMin(X2, minCurrent);
			minCurrent = getMin(X3, minCurrent);
			minCurrent = getMin(X4, minCurrent);
			minMeasXvalue = minCurrent;

			Val1_list.Clear();
			Val2_list.Clear();
			Val3_list.Clear();
			Val4_list.Clear();

			// Series are handled nested: X2 becomes points only when X1 has entries, X3 only when
			// X2 does, and X4 only when X3 does.
			if (this.X1 != null && X1.Count > 0)
			{
				for (int i = 0; i < X1.Count; i++)
				{

					int val1 = X1.ElementAt(i);
					// Only positive values become points, each paired with the time at the same
					// index; e.g. X1 [0,5,-1,8] with times [10,20,30,40] gives (20,5) and (40,8).
					if (val1 > 0)
					{
						double value = System.Convert.ToDouble(val1);
						double time = System.Convert.ToDouble(TimeList.ElementAt(i));
						IDMTMeasurement val = new IDMTMeasurement(time, value);
						Val1_list.Add(val);
					}
				}
				if (X2 != null && X2.Count > 0)
				{
					for (int i = 0; i < X2.Count; i++)
					{
						int val2 = X2.ElementAt(i);
						if (val2 > 0)
						{
							double value = System.Convert.ToDouble(val2);
							double time = System.Convert.ToDouble(TimeList.ElementAt(i));
							IDMTMeasurement val = new IDMTMeasurement(time, value);
							Val2_list.Add(val);
						}
					}
					if (X3 != null && X3.Count > 0)
					{
						for (int i = 0; i < X3.Count; i++)
						{
							int val3 = X3.ElementAt(i);
							if (val3 > 0)
							{
								double value = System.Convert.ToDouble(val3);
								double time = System.Convert.ToDouble(TimeList.ElementAt(i));
								IDMTMeasurement val = new IDMTMeasurement(time, value);
								Val3_list.Add(val);
							}
						}
						if (X4 != null && X4.Count > 0)
						{
							for (int i = 0; i < X4.Count; i++)
							{
								int val4 = X4.ElementAt(i);
								if (val4 > 0)
								{
									double value = System.Convert.ToDouble(val4);
									double time = TimeList.ElementAt(i);
									IDMTMeasurement val = new IDMTMeasurement(time, value);
									Val4_list.Add(val);
								}
							}
						}
					}
				}
			}
		}
	}
}
