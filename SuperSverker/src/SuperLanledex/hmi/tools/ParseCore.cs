/*
 * Finds the knee of a magnetization curve made of current–voltage samples and follows the live
 * slope of a running sweep. Line helpers fit straight segments between samples and solve the rule
 * that a 10 % rise in voltage needs a 50 % rise in current. The shared CTMeasurements instance
 * does the main work. Live batches pass through UpdateCTMagnetizationValues, which filters them,
 * tracks a log–log angle, keeps preliminary knee candidates and then refreshes subscribed
 * controls. Enough uses that state to decide when to stop. Stored points go through
 * AddCTMeasurementPoint, which re-sorts them and runs FindKneeIEC or FindKneeIEEE depending on
 * KneeType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SuperSverker;
using SuperSverker.hmi.tools;

namespace SuperLanledex.hmi.tools
{
    /// <summary>
    /// A straight line through two points, y = A*x + B. When it is built from measurements, current
    /// is x and voltage is y.
    /// </summary>
    public class LineFunction
    {
	    public LineFunction(double A, double B)
	    {
		    this.A = A;
		    this.B = B;
	    }

	    public LineFunction(double x1, double y1, double x2, double y2)
	    {
		    this.x1 = x1;
		    this.y1 = y1;
		    this.x2 = x2;
		    this.y2 = y2;
		    // Equal x coordinates give no finite slope, so the line is flagged Vertical and A and
		    // B stay 0. GetY then returns 0 for any X.
		    if (x2 - x1 == 0)
		    {
			    A = 0;
			    B = 0;
			    Vertical = true;
				return;
		    }

		    // Example: (1, 2) and (3, 8) give A = 6 / 2 = 3 and B = 2 - 3 * 1 = -1.
		    A = (y2 - y1) / (x2 - x1);
		    B = y1 - this.A * x1;
		    Vertical = false;
	    }

        public double A { get; set; }

        public double B { get; set; }

        public double x1 { get; set; }

        public double y1 { get; set; }

        public double x2 { get; set; }

        public double y2 { get; set; }

        public bool Vertical { get; set; }

		public double GetY(double X)
		{
			return A * X + B;
		}

		/// <summary>
		/// Inclusive range test that assumes x1 &lt;= x2. If the endpoints are given the other way
		/// round, it returns false for every X.
		/// </summary>
		public bool XWithinLine(double X)
		{
			return X >= x1 && X <= x2;
		}

		public bool YWithinLine(double Y)
		{
			return Y >= y1 && Y <= y2;
		}

		/// <summary>
		/// Tests only whether the point's projection falls between the endpoints, using the dot
		/// product with the segment direction; it does not check distance from the line. Example:
		/// segment (0,0)-(2,0) and point (1,5) give val = 2, which lies within 0..4, so the result
		/// is true.
		/// </summary>
		public bool PointOnLine(double x, double y) {

		    double x1 = this.x1;
		    double y1 = this.y1;
		    double x2 = this.x2;
		    double y2 = this.y2;
            double dx = x - x1;
            double dy = y - y1;
            double dx1 = x2 - x1;
            double dy1 = y2 - y1;
            double val = dx * dx1 + dy * dy1;
            if (val < 0)
            {
                return false;
            }
            double lenSq = dx1 * dx1 + dy1 * dy1;
            if (val > lenSq)
            {
            	return false;
            }
		    return true;
		}

        /// <summary>
        /// Inclusive box test that assumes both ranges ascend. Get10V50IPoint uses it to check each
        /// derived point against the segment it came from.
        /// </summary>
        public bool PointWithinLineBoundaries(double x, double y) => YWithinLine(y) && XWithinLine(x);
    }


	/// <summary>
	/// Holds two segments and solves for the point on Line1 from which 1.5 times the current lands
	/// on Line2 at 1.1 times the voltage.
	/// </summary>
	public class TwoLineIntersections
	{
        public LineFunction Line1;

        public LineFunction Line2;

	    public TwoLineIntersections(double l1x1, double l1y1, double l1x2, double l1y2, double l2x1, double l2y1, double l2x2, double l2y2)
	    {
		    Line1 = new LineFunction(l1x1, l1y1, l1x2, l1y2);
		    Line2 = new LineFunction(l2x1, l2y1, l2x2, l2y2);
	    }

	    /// <summary>
	    /// Line1 runs from p1 to p2 and Line2 from p3 to p4, with Current as x and Voltage as y.
	    /// The boundary tests pass only when each pair ascends in both values.
	    /// </summary>
	    public TwoLineIntersections(List<CTMeasurement> list, int p1Index, int p2Index, int p3Index, int p4Index)
		    : this(
		    list[p1Index].Current, list[p1Index].Voltage,
		    list[p2Index].Current, list[p2Index].Voltage,
		    list[p3Index].Current, list[p3Index].Voltage,
		    list[p4Index].Current, list[p4Index].Voltage
	    )
	    {
	    }

	    /// <summary>
	    /// Writes x and y only when returning true; on false the caller's ref variables keep their
	    /// values.
	    /// </summary>
	    public bool Get10V50IPoint(ref double x, ref double y)
		{
			double x1 = 0;
			double y1 = 0;
			double x2 = 0;
			double y2 = 0;
            if (!Line1.Vertical || !Line2.Vertical)
            {
                // A vertical Line1 fixes x1 at its own x. y1 is then derived backwards from
                // Line2's value at 1.5 * x1.
                if (Line1.Vertical)
                {
                    x1 = Line1.x1;
                    x2 = 1.5 * x1;
                    y2 = Line2.GetY(x2);
                    y1 = y2 / 1.1;
                }
                else if (Line2.Vertical)
                {
                    // A vertical Line2 ends in false; Check10p50pCriteria already screens this
                    // case out before calling.
                    x2 = Line2.x1;
                    x1 = x2 / 1.5;
                    y1 = Line1.GetY(x1);
                    y2 = y1 * 1.1;
                    return false;
                }
                else
                {
                    // Solves 1.1 * (A1*x1 + B1) = A2*(1.5*x1) + B2 for x1. Example: Line1 y = 100x
                    // and Line2 y = 10x + 90 give x1 = 90 / 95 ≈ 0.947, y1 ≈ 94.7, x2 ≈ 1.42 and
                    // y2 ≈ 104.2, which is 1.1 * y1.
                    x1 = (Line2.B - 1.1 * Line1.B) / (1.1 * Line1.A - 1.5 * Line2.A);
                    y1 = Line1.GetY(x1);
                    x2 = 1.5 * x1;
                    y2 = Line2.GetY(x2);
                }
            }
            // Checks whether each derived point lies within the span of the segment it was taken
            // from.
            bool OnLine1 = Line1.PointWithinLineBoundaries(x1, y1);
            bool OnLine2 = Line2.PointWithinLineBoundaries(x2, y2);

		    bool yOverLimit = y2 > Line2.A * x2 + Line2.B;

		    if ((OnLine1 && OnLine2) || yOverLimit)
		    {
			    x = x1;
			    y = y1;
                return true;
            }
            return false;
        }


	}


	/// <summary>
	/// Process-wide store for one magnetization test. It holds the sorted measured points, a
	/// bounded queue of live samples, preliminary knee candidates and the current knee result, and
	/// pushes refreshes to registered subscribers.
	/// </summary>
	public sealed class CTMeasurements : ICTMeasurement
	{
		/// <summary>
		/// Samples at or below this voltage, or below LOW_CURRENT, only update the maxima and
		/// report a fixed angle.
		/// </summary>
		public const double LOW_VOLTAGE = 3;
		public const double LOW_CURRENT = 0.0005;
		public const double RadToDeg = 180 / Math.PI;

		private static readonly CTMeasurements instance = new CTMeasurements();

		private List<ICTMeasurement> Subscribers = new List<ICTMeasurement>();

		/// <summary>
		/// Private so callers share the object held by Nested. The field initializers for
		/// prelKneePoints and prelKneeList have already run when Init clears them.
		/// </summary>
		private CTMeasurements()
		{
			list = new List<CTMeasurement>();
			rawDataList = new Queue<CTMeasurement>();
			shortLastElementsList = new List<CTMeasurement>();
			Init();
		}

		/// <summary>
		/// Resets the knee search and the live values but not ResultPoints, shortLastElementsList
		/// or the subscribers; Clear resets those as well.
		/// </summary>
		public void Init()
		{
			resultVoltageKnee = 0;
			resultCurrentKnee = 0;
			foundIEC = false;
			foundIEEE = false;
			indexStart = 0;
			indexCurrent = 0;
			indexKneeIEEE = 0;
			indexEndMeasure = 0;
			State = CTMState.START;
			// Starting maxima, which live samples can only raise, up to 10 and 1000.
			maxMeasC = 0.01;
			maxMeasV = 1.0;
			liveVoltage = 0;
			liveCurrent = 0;
			resultVoltageKnee = 0;
			resultCurrentKnee = 0;
			CurrentAngle = 0;
			KneePoint = new CTMeasurement(0, 0);
			prelKneePoints.Clear();
			prelKneeList.Clear();

			rawDataList.Clear();
			list.Clear();
		}

		public static CTMeasurements Instance => Nested.instance;

        public int indexTangent { get; set; }
		public int indexEndMeasure { get; set; }
		public int indexKneeIEEE { get; set; }
		public double maxMeasV { get; set; }
		public double maxMeasC { get; set; }

		/* Begin observer functionality */
		public void Register(ICTMeasurement Subscriber)
		{
			// Uses the same instance lock as Clear, UpdateCTMagnetizationValues and
			// UpdateControls, so the subscriber list does not change while it is being walked. A
			// subscriber that is already present is not added twice.
			lock (this)
			{
				if (!Subscribers.Contains(Subscriber))
				{
					Subscribers.Add(Subscriber);
				}
			}
		}
		/// <summary>
		/// Full reset under the lock: clears the test name, every point list and ResultPoints, runs
		/// Init, then tells each subscriber to clear too.
		/// </summary>
		public void  Clear()
		{
		    lock (this)
		    {
		        TestName = "";
		        list.Clear();
		        rawDataList.Clear();
		        shortLastElementsList.Clear();
                ResultPoints.Clear();
                Init();
			
				for (int i = 0; i < Subscribers.Count; i++)
				{
					Subscribers[i].Clear();
				}
		    }
		}


		public void UnRegister(ICTMeasurement Subscriber)
		{
			lock (this)
			{
				if (Subscribers.Contains(Subscriber))
				{
					Subscribers.Remove(Subscriber);
				}
			}
		}
		/* End observer functionality */

		public string TestName
		{
			get { return testName; }
			set { testName = value; }
		}

		/// <summary>
		/// Fits the last nrOfSamples points (all of them if there are fewer) and converts the slope
		/// to degrees. With Math.Log10, a slope of 1, where voltage and current both rise tenfold,
		/// gives 45°.
		/// </summary>
		public double GetAngleOfLastSamples(List<CTMeasurement> list, int nrOfSamples, Func<double, double> mathFunction, ref double rsqr)
		{
			double param_a = 0;
			double param_b = 0;
			int s1 = list.Count - 1;
			int s2 = Math.Max(0, list.Count - nrOfSamples);
			SimpleLinearRegressionWithLeastSquare(list, s2, s1, ref param_a, ref param_b, ref rsqr, mathFunction);
			return RadToDeg * Math.Atan(param_a);
		}

		/// <summary>
		/// Transformed voltage ratio divided by transformed current ratio between two points.
		/// Example with Math.Log10: voltage doubling while current quadruples gives log 2 / log 4 =
		/// 0.5.
		/// </summary>
		public double GetSlope(List<CTMeasurement> list, int index1, int index2, Func<double, double> mathFunction)
		{
			return mathFunction(list[index2].Voltage / list[index1].Voltage) / mathFunction(list[index2].Current / list[index1].Current);
		}

		/// <summary>
		/// Plain adds run the knee search with the configured KneeType; the two-argument overload
		/// restores a stored point instead.
		/// </summary>
		public void AddCTMeasurementPoint(CTMeasurement p)
		{
		    AddCTMeasurementPoint(p, false, KneeType);
		}
		public void AddCTMeasurementPoint(CTMeasurement p, CTMKneeType recalledKneeType)
		{
		    AddCTMeasurementPoint(p, true, recalledKneeType);
		}


		public void AddCTMeasurementPoint(CTMeasurement p, bool restoreOldPoint, CTMKneeType recalledKneeType)
		{
			// list is sorted by ascending voltage, so Last is its highest voltage. A new point
			// above it discards the earlier points and result indices.
			if (!restoreOldPoint && list.Count > 0 && list.Last().Voltage < p.Voltage)
			{
				// Measurement is started again, start over
				list.Clear();
                ResultPoints.Clear();
            }
			list.Add(p);
			// Count - 1 is taken before sorting and grows by one per add, so ResultPoints holds 0
			// to Count - 1. Results therefore returns the whole sorted list.
			AddResultIndex(list.Count - 1);
            list.Sort((p1, p2) => p1.Voltage.CompareTo(p2.Voltage));
				
			// Restored points skip the search. The knee is marked found only if the stored knee
			// type matches and a knee voltage is already set.
			if (restoreOldPoint)
			{
				if (KneeType == recalledKneeType && KneePoint.Voltage > 0)
				{
					switch (recalledKneeType) {
						case CTMKneeType.IEC:
							foundIEC = true;
							State = CTMState.KNEE_FOUND;
							break;
						case CTMKneeType.IEEE45:
						case CTMKneeType.IEEE30:
							foundIEEE = true;
							State = CTMState.KNEE_FOUND;
							break;
					}
				}
				return;
			}

			// The previous knee is dropped before searching. For the IEEE types it stays at (0, 0)
			// unless FindKneeIEEE replaces it.
			KneePoint = new CTMeasurement(0, 0);
			
			
			// Smoothing radius is 10 % of the points, at least 1 and at most 5: 8 points give 1,
			// 30 give 3 and 100 give 5. The search runs only with more than twice that many
			// points.
			int endPointsToIgnore = Math.Min(5, Math.Max(1, (int)(list.Count * 0.1)));
			if ( list.Count > endPointsToIgnore * 2 )
			{
				foundIEC = false;
				foundIEEE = false;
				State = CTMState.START;
				
				switch (KneeType)
				{
					case CTMKneeType.IEC:
						KneePoint = FindKneeIEC(list, 0);
						// FindKneeIEC returns null when no pair of segments meets the criterion,
						// so KneePoint can be null after this branch.
						foundIEC = KneePoint != null;
						if (foundIEC) {
							State = CTMState.KNEE_FOUND;
						}
						break;
					case CTMKneeType.IEEE45:
						// IEEE targets are passed in radians: π/4 is 45° and π/6 is 30°.
						FindKneeIEEE(list, Math.PI / 4, endPointsToIgnore);
						break;
					case CTMKneeType.IEEE30:
						FindKneeIEEE(list, Math.PI / 6, endPointsToIgnore);
						break;

				}

			}
		}

		/// <summary>
		/// Handles a batch of live samples one at a time, each under the lock, then refreshes
		/// subscribers once. Each accepted sample updates rawDataList, the preliminary knee data
		/// and CurrentAngle.
		/// </summary>
		public void UpdateCTMagnetizationValues(List<CTMeasurement> measurementValues)
		{
			for (int i = 0; i < measurementValues.Count; i++)
			{
				CTMeasurement item = measurementValues[i];

				lock (this)
				{
					// Running maxima, capped at 1000 for voltage and 10 for current.
					if (item.Voltage > maxMeasV)
					{
						maxMeasV = Math.Min(1000.0, item.Voltage);
					}
					if (item.Current > maxMeasC)
					{
						maxMeasC = Math.Min(10.0, item.Current);
					}

					if (State < CTMState.OFF)
					{
						if (item.Voltage > LOW_VOLTAGE && item.Current >= LOW_CURRENT)
						{
							// The first accepted sample only seeds the history. With no earlier
							// point there is no slope, so a fixed angle is reported.
							if (rawDataList.Count == 0)
							{
								rawDataList.Enqueue(item);
								shortLastElementsList.Add(item);
								CurrentAngle = 60;
								CurrentAngleRsqr = 0;
							}
                            else if ((Math.Abs(rawDataList.Last().Current - item.Current) / item.Current) > 0.05 ||
                                (Math.Abs(rawDataList.Last().Voltage - item.Voltage) / item.Voltage) > 0.01)
                            {
                                // Exclude points that are less than delta % away from last point
                                CTMeasurement oldMeasurement = rawDataList.Last();
								// Log–log slope from the previous accepted sample. Example:
								// voltage 100 to 110 with current 0.2 to 0.3 gives log 1.1 / log
								// 1.5 ≈ 0.235, about 13.2°, close to the 13 that KneeAngle returns
								// for IEC.
								double a = Math.Log10(item.Voltage / oldMeasurement.Voltage) / Math.Log10(item.Current / oldMeasurement.Current);

								item.A = a;
								item.B = oldMeasurement.Voltage - oldMeasurement.Current * a;
								item.Angle = 180 * Math.Atan(a) / Math.PI;
								// Exponential smoothing: 60 % of the new angle and 40 % of the
								// previous sample's filtered angle.
								item.FilteredAngle = 0.6 * item.Angle + 0.4 * oldMeasurement.FilteredAngle;

								if (item.FilteredAngle == double.NaN)
								{
									CurrentAngle = 60;
								}


                                // Look at prelLines
                                CTMeasurement kneeLine = prelKneeList.Count > 0 ? prelKneeList.Last() : item;
                                // prelKneeList grows only when voltage rises, so it stays sorted
                                // ascending and FindLastIndex finds the nearest lower point.
                                if (prelKneeList.Count == 0 || kneeLine.Voltage < item.Voltage)
								{
									prelKneeList.Add(item);
									switch (KneeType)
									{
									case CTMKneeType.IEC:
										if (prelKneePoints.Count == 0)
										{
											// Looks for an earlier point at least 10 % lower in
											// voltage whose current has since risen by 50 % or
											// more. Example: item 110, 0.3 gives findVoltage 100,
											// and pre1 at 99, 0.2 gives a ratio of 1.5, so pre1 is
											// saved. Index 0 is never chosen, and once a point is
											// saved it stays until Init.
											double findVoltage = item.Voltage / 1.1;
											int index = prelKneeList.FindLastIndex(e => e.Voltage < findVoltage);
											if (index > 0)
											{
												CTMeasurement pre1 = prelKneeList[index];
												if (item.Current / pre1.Current >= 1.5)
												{
													// Save this voltage as the 10% point after 1,5 times current increase
													prelKneePoints.Clear();
													prelKneePoints.Add(pre1);
												}
											}
										}
										break;
									case CTMKneeType.IEEE45:
										FindPrelIEEEKneePoint(item, 45);
										break;
									case CTMKneeType.IEEE30:
										FindPrelIEEEKneePoint(item, 30);
										break;
									}
								}

								rawDataList.Enqueue(item);
								shortLastElementsList.Add(item);
								// shortLastElementsList is trimmed to the 4 newest samples, and
								// CurrentAngle becomes the log–log regression angle over them.
								// Until a fifth accepted sample arrives, a fixed 50 is reported.
								int nrOfSamplesPerHalfPlane = 2;
                                int s2 = nrOfSamplesPerHalfPlane * 2;
                                if (shortLastElementsList.Count > s2)
								{
									shortLastElementsList.RemoveAt(0);

                                    double rsqr = 0;
                                    CurrentAngle = GetAngleOfLastSamples(shortLastElementsList, s2, d => Math.Log10(d), ref rsqr);
                                    CurrentAngleRsqr = rsqr;
                                }
								else
								{
									CurrentAngle = 50;
									CurrentAngleRsqr = 0;
								}
							}

							// Each accepted sample adds at most one entry, so dropping one keeps
							// the queue at no more than 800.
							if (rawDataList.Count > 800)
							{
								rawDataList.Dequeue();
							}
						}
						else
						{
							// Samples outside the thresholds report a fixed angle of 50.
							CurrentAngle = 50;
							CurrentAngleRsqr = 1;
						}
					}
				}
			}

			UpdateControls();
		}

		/// <summary>
		/// Collects, newest first, the trailing run of entries whose filtered angle is at or below
		/// KneeAngle degrees. The first three entries are never included. Enough reads the last one
		/// added, which is the oldest point of that run.
		/// </summary>
		private void FindPrelIEEEKneePoint(CTMeasurement item, double KneeAngle)
		{
			prelKneePoints.Clear();
			for (int i = prelKneeList.Count() - 1; i > 2; i--) {
				if (prelKneeList[i].FilteredAngle > KneeAngle) break;
				prelKneePoints.Add(prelKneeList[i]);
			}
		}

		/// <summary>
		/// Each refresh goes through CommonExtensionMethods.InvokeIfRequired, so every subscriber
		/// must be a WinForms Control or the cast throws. Each subscriber receives an empty list,
		/// not the processed samples.
		/// </summary>
		private void UpdateControls()
		{
			try
			{
				lock (this)
				{
					// Update all subscribers in list
					for (int i = 0; i < Subscribers.Count; i++)
					{
						var c = (Control)Subscribers[i];

						CommonExtensionMethods.InvokeIfRequired(c, new Action<Control>(ctrl => {
							Subscribers[i].UpdateCTMagnetizationValues(new List<CTMeasurement>());
						}));
					}
				}

			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Maps each stored index to the entry at that position in the sorted list.
		/// </summary>
		public List<CTMeasurement> Results()
        {
            var measurements = new List<CTMeasurement>();
            foreach (var index in ResultPoints)
            {
                measurements.Add(list[index]);
            }

            return measurements;
        }

        /// <summary>
        /// Fits a log–log line around every point and records where the angle error against
        /// ieeeAngle changes sign. The last downward crossing becomes the knee. On success it sets
        /// KneePoint, foundIEEE and State; the return value is always 0.
        /// </summary>
        private int FindKneeIEEE(List<CTMeasurement> list, double ieeeAngle, int nrOfPointsRadius)
		{
			aboveAngleIndex = -1;
			belowAngleIndex = list.Count;
			indexKneeIEEE = 0;
			curveShape.Clear();

			curveShape.Add(new IntPair(0, 0));
			for (int i = 0; i < list.Count; i++)
			{
				double param_a = 0;
				double param_b = 0;
				double rSqr = 0;
				// The window radius is clipped at both ends. With 20 points and radius 3, point 1
				// uses indices 0 to 2, while point 19 gets radius 0 and no fit, so its Angle is
				// NaN.
				int rIndex = nrOfPointsRadius;
				rIndex = ((i - rIndex) < 0) ? i : rIndex;
				rIndex = ((i + rIndex) < list.Count) ? rIndex : (list.Count - 1 - i);
				int index1 = i - rIndex;
				int index2 = i + rIndex;
				if ((index2 - index1) > 0)
				{
					SimpleLinearRegressionWithLeastSquare(list, index1, index2, ref param_a, ref param_b, ref rSqr, d => Math.Log10(d));
					list[i].A = param_a;
					list[i].B = param_b;
					double currentAngle = Math.Atan(param_a);
					// Angle and Error are in radians here, while FilteredAngle is in degrees.
					list[i].Angle = currentAngle;
					list[i].FilteredAngle = 0.7 * (currentAngle * 180.0 / Math.PI) + 0.3 * list[Math.Max(0, (i - 1))].FilteredAngle;
					list[i].Rsqr = rSqr;
					list[i].Radius = rIndex;
					list[i].Error = currentAngle - ieeeAngle;
				}
				else
				{
					list[i].Angle = double.NaN;
				}

				if (!double.IsNaN(list[i].Angle))
				{
					// curveShape starts with a (0, 0) sentinel and gains an entry only when the
					// sign of Error differs from the previous entry. It therefore lists the
					// crossings of the target angle in index order.
					int slope = (list[i].Error > 0 ? 1 : (list[i].Error < 0 ? -1 : 0));
					if (curveShape.Last().Slope != slope)
					{
						curveShape.Add(new IntPair(i, slope));
					}
				}
			}

			// aboveAngleIndex ends at the highest index above the target and belowAngleIndex at
			// the lowest index below it. NaN angles match neither comparison.
			int lastIndex = list.Count - 1;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Angle > ieeeAngle)
					aboveAngleIndex = i;
				if (list[lastIndex - i].Angle < ieeeAngle)
					belowAngleIndex = lastIndex - i;
			}

			// Walks the crossings from the end. A downward crossing sets the candidate, taking
			// whichever of the crossing point and its predecessor is closer to the target. The
			// first upward crossing met after that confirms it. Example: signs + at indices 0 to 9
			// and - from 10 give (0,0), (0,+1), (10,-1), so index 9 or 10 becomes the knee.
			for (int index = curveShape.Count - 1; index > 0; index--)
			{
				if (curveShape[index].Slope != 0)
				{
					if (curveShape[index].Slope == -1)
					{
						int idx = curveShape[index].Index;
						if (Math.Abs(list[idx].Error) < Math.Abs(list[idx - 1].Error))
						{
							indexKneeIEEE = idx;
						}
						else
						{
							indexKneeIEEE = idx - 1;
						}
					}
					else if (indexKneeIEEE > 0)
					{
						State = CTMState.KNEE_FOUND;
						KneePoint = list[indexKneeIEEE].ShallowCopy();
						foundIEEE = true;
						break;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Pairs a list index with the sign of Error from that index onward.
		/// </summary>
		class IntPair
		{
			public IntPair(int index, int slope)
			{
				Index = index;
				Slope = slope;
			}

			public int Index { get; set; }
			public int Slope { get; set; }
			
		}



		/// <summary>
		/// Order matters: UpdateCTMagnetizationValues accepts samples only while State &lt; OFF, so
		/// only OFF and RECALLED stop live intake.
		/// </summary>
		public enum CTMState
		{
			START,
			BEGINNING_IGNORED,
			LINEAR_FOUND,
			PRE_KNEE_WARNING_1,
			PRE_KNEE_WARNING_2,
			PRE_KNEE_WARNING_3,
			IEC_KNEE_TANGENT_FOUND,
			KNEE_FOUND,
			STOP,
			END_FOUND,
			DONE,
			MAX_LEVEL_FOUND,
			OFF,
			RECALLED,
			// The screens' names for "a knee has been found": from here on the knee is marked.
			KNEE = KNEE_FOUND,
			CALCULATE_RESULT = KNEE_FOUND
		};

		public enum CTMKneeType
		{
			NONE,
			IEC,
			IEEE45,
			IEEE30
		}

		public CTMState State { get; set; }
		public CTMKneeType KneeType { get; set; }

		public bool foundIEC { get; set; }
		public bool foundIEEE { get; set; }

		private class Nested
        {
            internal static readonly CTMeasurements instance = new CTMeasurements();
        }

		public CTMeasurement KneePoint { get; set; }

        public double CurrentAngle { get; set; }

        /// <summary>
        /// Degree threshold that Enough compares CurrentAngle against. Any type other than the two
        /// IEEE ones gets 13.
        /// </summary>
        public int KneeAngle() => KneeType switch
        {
            CTMKneeType.IEEE45 => 45,
            CTMKneeType.IEEE30 => 30,
            _ => 13
        };

        public double CurrentAngleRsqr { get; set; }
		public double UserVoltageLimit { get; set; }
		public double UserCurrentLimit { get; set; }

		/// <summary>
		/// Decides whether the live sweep can stop. A voltage limit that is set and exceeded ends
		/// it. Otherwise a set current limit is the only test. With no current limit the knee rules
		/// apply, even if a voltage limit is set but not yet reached. angleCount belongs to the
		/// caller and carries over between calls.
		/// </summary>
		public bool Enough(ref int angleCount)
		{
			bool done = false;

			if (UserVoltageLimit > 0 && UserVoltageLimit < liveVoltage)
			{
				done = true;
			}
			else if (UserCurrentLimit > 0)
			{
				if (UserCurrentLimit < liveCurrent)
				{
					done = true;
				}
			}
			else
			{
				// With a preliminary knee, the sweep stops once live current exceeds three times
				// the knee current. While the angle stays under 13, more than 10 consecutive calls
				// also stop it; a steeper angle resets the count.
				if (prelKneePoints.Count > 0)
				{
					CTMeasurement prelKneePoint = prelKneePoints.Last();
					if (prelKneePoint.Current > 0.0001 && prelKneePoint.Error < 3 && liveCurrent / prelKneePoint.Current > 3)
					{
						done = true;
					}
					else if (CurrentAngle < 13)
					{
						if ( (prelKneePoint.Error < 3 && prelKneePoint.Current > 0.0001 && liveCurrent / prelKneePoint.Current > 3) || angleCount > 10 )
						{
							done = true;
						}
						else
						{
							angleCount = angleCount + 1;
						}
					}
					else
					{
						angleCount = 0;
					}
				}
				else
				{
					// Without a preliminary knee the count is never reset. More than 25 calls
					// below the knee angle, with live current above 0.1, stop the sweep.
					if (CurrentAngle < KneeAngle())
					{
						angleCount = angleCount + 1;
					}

					if (angleCount > 25 && liveCurrent > 0.1)
					{
						done = true;
					}
				}
			}

			return done;
		}

        private string testName;
		public double liveVoltage;
		public double liveCurrent;

		public double resultVoltageKnee;

		public double resultCurrentKnee;

		/// <summary>
		/// Measured points, kept sorted by ascending voltage. FindKneeIEEE writes its fit results
		/// into these entries.
		/// </summary>
		public List<CTMeasurement> list;

		/// <summary>
		/// Accepted live samples, oldest first, limited to 800.
		/// </summary>
		public Queue<CTMeasurement> rawDataList;

		public int aboveAngleIndex;

		public int belowAngleIndex;

        List<IntPair> curveShape = new List<IntPair>();

        public List<CTMeasurement> prelKneePoints = new List<CTMeasurement>();
			
		/// <summary>
		/// Accepted live samples in rising voltage order; the history searched for preliminary
		/// knees.
		/// </summary>
		public List<CTMeasurement> prelKneeList = new List<CTMeasurement>();

		/// <summary>
		/// Indices into list, kept free of duplicates by AddResultIndex.
		/// </summary>
		public List<int> ResultPoints = new List<int>();

		public List<CTMeasurement> shortLastElementsList;
		public int s1;
		public int s2;

		public int indexStart;
		public int indexCurrent { get; set; }
		
		/// <summary>
		/// Least-squares fit over [startIndex, endIndex], both ends included as the callers pass them,
		/// with current as x and voltage as y after mathFunction; a is the slope, b the intercept.
		/// </summary>
		public void SimpleLinearRegressionWithLeastSquare(List<CTMeasurement> list,
			int startIndex, int endIndex,
			ref double a, ref double b,
			ref double rSqr,
			Func<double, double> mathFunction)
		{
			double meanScale = 0;
			double meanMeasure = 0;
			double nm_2_Sum = 0;
			double nm_Sum = 0;
			double nInv_Sum = 0;
			double nInvnm_Sum = 0;

			// Inclusive count. A single point, or points with equal transformed current, make the
			// slope's denominator zero, so a is not a finite number.
			int nrOfPointsRadius = endIndex - startIndex + 1;
			
			for (int i = startIndex; i <= endIndex; i++)
			{
				double nm = mathFunction(list[i].Current);
				double nInv = mathFunction(list[i].Voltage);

				nm_Sum += nm;
				nInv_Sum += nInv;
				nInvnm_Sum += nm * nInv;
				nm_2_Sum += nm * nm;
			}

			meanMeasure = nInv_Sum / nrOfPointsRadius;
			meanScale = nm_Sum / nrOfPointsRadius;

			// Ordinary least squares. Example with Math.Log10 and (current, voltage) points (1,
			// 10) and (10, 100): x = 0, 1 and y = 1, 2 give a = (2*2 - 1*3) / (2*1 - 1) = 1 and b
			// = 1.5 - 0.5 = 1.
			a = (nrOfPointsRadius * nInvnm_Sum - nm_Sum * nInv_Sum) / (nrOfPointsRadius * nm_2_Sum  - (nm_Sum * nm_Sum));
			b = (meanMeasure - (a * meanScale));

			double yerror = 0;
			double summ2 = 0;
			for (int i = startIndex; i <= endIndex; i++)
			{
				double nm = mathFunction(list[i].Current);
				double nInv = mathFunction(list[i].Voltage);
				double forumularSum = Math.Pow((nInv - ((a * nm) + b)), 2);
				yerror += forumularSum;

				double numm2 = Math.Pow((nInv - meanMeasure), 2);
				summ2 += numm2;
			}

			rSqr = (summ2 - yerror) / summ2;
			rSqr = summ2;
		}
        /// <summary>
        /// Tries every pair of segments in order, the second ending at least two points after the
        /// first starts, and returns the first point that meets the 10 %/50 % test, or null. That
        /// is up to about n²/2 checks for n points.
        /// </summary>
        public CTMeasurement FindKneeIEC(List<CTMeasurement> measurementList, int start)
        {
            CTMeasurement kneeIEC = null;
            if (measurementList.Count > 2 && start < measurementList.Count - 1)
            {
                for (int index = start; index < measurementList.Count - 2; index++)
                {
                    for (int indexAfterIndex = index + 2; indexAfterIndex < measurementList.Count; indexAfterIndex++)
                    {
                        kneeIEC = Check10p50pCriteria(measurementList, index, indexAfterIndex);
                        if (kneeIEC != null) { break; }
                    }
                    if (kneeIEC != null) { break; }
                }
            }

            return kneeIEC;
        }

        private CTMeasurement Check10p50pCriteria(List<CTMeasurement> list, int i1, int i2)
		{
            // Line1 runs from i1 to i1 + 1 and Line2 from i2 - 1 to i2. When i2 = i1 + 2 the two
            // segments share the middle point.
            TwoLineIntersections inter = new TwoLineIntersections(list, i1, i1 + 1, i2 - 1, i2);
            if (inter.Line2.Vertical)
            {
                return null;
            }

            // A successful check also leaves the point in resultCurrentKnee and resultVoltageKnee.
            // A failed check leaves the earlier values there.
            if (inter.Get10V50IPoint(ref resultCurrentKnee, ref resultVoltageKnee))
			{
				return new CTMeasurement(resultVoltageKnee, resultCurrentKnee);
			}
			return null;
		}

        private void AddResultIndex(int i)
        {
            if (ResultPoints.Contains(i))
                return;
            ResultPoints.Add(i);
        }
	}
}
