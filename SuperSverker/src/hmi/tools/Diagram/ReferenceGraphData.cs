/*
 * Builds one combined reference trip-time curve from several curve settings (IEC/IEEE inverse,
 * definite time over and under) so it can be drawn against measurements. The copy constructor
 * clones the curves and fills in missing I_max values from the largest measured x value.
 * GetFinalCurve steps the current from a lowest setting up to that maximum times rangeMultiplier.
 * At each step it picks the curve that gives the point and marks the curves it used. The result is
 * cached in finalCurve and rebuilt only when calculate is true or the cache is empty.
 * ReferenceCurve.GetPoint returns times in milliseconds and currents multiplied by 1000.
 */
using System;
using System.Collections.Generic;
using SverkerDLL;
using System.Xml.Serialization;
using System.Linq;

namespace SuperSverker.hmi.tools.Diagram
{
  public class ReferenceGraphData
  {
    public bool referenceData;
    /// <summary>
    /// Cached result returned by GetFinalCurve; FinalCurve below is only the working list of one
    /// rebuild.
    /// </summary>
    private List<ReferenceCurvePoint> finalCurve = new List<ReferenceCurvePoint>();
    public int CONVERT_FACTOR = 1000;
    public List<ReferenceCurve> Curves;
    public string measured = "";
    /// <summary>
    /// Initialised by Reg2val in both constructors; GetFinalCurve reads its EXPERT_MODE_ON_OFF.
    /// </summary>
    private SYSTEM_SETTINGS sysSetup = new SYSTEM_SETTINGS();
    /// <summary>
    /// Headroom above the largest measured x value; it stays 0 after the parameterless constructor
    /// until GetFinalCurve sets it.
    /// </summary>
    public double rangeMultiplier;

    private List<ReferenceCurvePoint> FinalCurve;

    public ReferenceGraphData()
    {
      this.Curves = new List<ReferenceCurve>();
      sysSetup.Reg2val("SOFTWARE\\Sverker900");
    }
    public ReferenceGraphData(ReferenceGraphData data, IDMTMeasurements measurements)
    {
      sysSetup.Reg2val("SOFTWARE\\Sverker900");
      this.referenceData = data.referenceData;
      this.Curves = new List<ReferenceCurve>();
      // Hz gives 1% headroom and any other unit 30%.
      if (measurements.X_UNIT == "Hz")
        this.rangeMultiplier = 1.01;
      else
        this.rangeMultiplier = 1.30;
      foreach (var item in data.Curves)
      {
        // This also writes into the source curve, not only the copy. Example: maxMeasXvalue 2000,
        // not Hz: 2000 / 1000 * 1.30 = 2.6.
        if (item.I_max == 0)
        {
          item.I_max = (measurements.maxMeasXvalue / 1000d) * rangeMultiplier;
          item.GraphResolution = 1000;
        }

        // New objects are made so that inUse changes in GetFinalCurve do not reach data's curves.
        Curves.Add(new ReferenceCurve
        {
          DefTime = item.DefTime,
          MinTime = item.MinTime,
          timeMultiplier = item.timeMultiplier,
          i_set = item.i_set,
          I_max = item.I_max,
          type = item.type,
          GraphResolution = item.GraphResolution,
          inUse = item.inUse
        });
      }
    }

    public List<ReferenceCurvePoint> GetFinalCurve(IDMTMeasurements measurements, bool calculate)
    {
      // Start of the current sweep, in the i_set scale (measured value / 1000).
      double lowestI_set = Double.MaxValue;

      foreach (ReferenceCurve refCurve in this.Curves)
      {
        if (refCurve.type == ReferenceCurveType.Definite_Time_Under)
        {
          double multiplier = 0.1;
          // Example: min 1000, max 1500 gives 1000 * (1 + 0.1 - 1.5 * 0.1) = 950, then 0.95. A
          // zero minimum yields 0 and avoids dividing by it. This assignment replaces, rather than
          // takes the minimum of, any earlier value.
          lowestI_set = measurements.minMeasXvalue == 0 ? 0 : measurements.minMeasXvalue * (1 + multiplier - (measurements.maxMeasXvalue / measurements.minMeasXvalue) * multiplier);
          lowestI_set = lowestI_set / 1000d;
        }
        else
          lowestI_set = lowestI_set < refCurve.i_set ? lowestI_set : refCurve.i_set;
      }

      // Needed when the parameterless constructor was used.
      if (this.rangeMultiplier == 0)
      {
        if (measurements.X_UNIT == "Hz")
          this.rangeMultiplier = 1.01;
        else
          this.rangeMultiplier = 1.30;
      }


      if (calculate || finalCurve.Count == 0)
      {
        for (int i = 0; i < this.Curves.Count; i++)
        {
          // Every flag is cleared so that only curves that add points in this rebuild end up
          // marked.
          this.Curves[i].inUse = false;
        }

        FinalCurve = new List<ReferenceCurvePoint>();
        int currentCurveIndex = 0;
        double AccumulatedTime = 0;

        // The array holds the same curve objects as the field, so inUse set through it changes
        // those objects.
        ReferenceCurve[] Curves = new ReferenceCurve[this.Curves.Count];

        // Curves must be non-empty here, since First() throws on an empty sequence.
        this.Curves.CopyTo(Curves);
        if (this.Curves.First().type == ReferenceCurveType.Definite_Time_Under)
        {
          Curves = Curves.Reverse().ToArray();
        }

        // A zero resolution would mean no steps and a division by zero below, so 1000 is used.
        if (Curves.First().GraphResolution == 0)
          Curves.First().GraphResolution = 1000;

        for (int curr_i = 1; curr_i <= Curves.First().GraphResolution; curr_i ++)
        {
          // Calculate show current
          Curves.First().I_max = measurements.maxMeasXvalue / Curves.First().GraphResolution * rangeMultiplier;
          // Example: resolution 1000, maxMeasXvalue 2000, not Hz: I_max = 2.6. With lowestI_set
          // 0.5 the step is 0.0021, so curr_i 1 gives 0.5021 and curr_i 1000 gives 2.6.
          double curr_current = (Curves.First().I_max - lowestI_set) / Curves.First().GraphResolution * curr_i + lowestI_set;

          bool addPoint = false;
          for (int i = 0; i < this.Curves.Count(); i++)
          {
            // Outside expert mode, curves before the currently chosen one are skipped, so the
            // sweep only moves forward through the array.
            if (i >= currentCurveIndex || sysSetup.EXPERT_MODE_ON_OFF == 1)
            {
              if (Curves[i].type == ReferenceCurveType.Definite_Time_Under && Curves[i].GetPoint(curr_current) != null)
              {
                double currTime = Curves[i].GetPoint(curr_current).Time;

                // An under curve is taken if it is first or the previous curve's i_set lies below
                // the current, and its time is not shorter than the one held. AccumulatedTime
                // carries over between steps.
                if ((i == 0 || (i > 0 && Curves[i - 1].i_set < curr_current)) && (AccumulatedTime <= currTime || i == 0 || AccumulatedTime == 0) && this.Curves[i].MinTime <= currTime)
                {
                  // An equal nonzero time keeps the current curve instead of switching.
                  if (AccumulatedTime == currTime && currTime != 0)
                  {
                    AccumulatedTime = currTime;
                    addPoint = true;
                  }
                  else
                  {
                    AccumulatedTime = currTime;
                    currentCurveIndex = i;
                    addPoint = true;
                  }
                }
              }
              else if (Curves[i].GetPoint(curr_current) != null)
              {
                double currTime = Curves[i].GetPoint(curr_current).Time;

                // Other types win when their time is not longer than the one held. For example,
                // 500 ms held and a definite time of 200 ms switches to the definite curve.
                if (AccumulatedTime >= currTime || i == 0 || AccumulatedTime == 0)
                {
                  if (Curves[i].MinTime <= currTime)
                  {
                    if (AccumulatedTime == currTime && currTime != 0)
                    {
                      AccumulatedTime = currTime;
                      addPoint = true;
                    }
                    else
                    {
                      AccumulatedTime = currTime;
                      currentCurveIndex = i;
                      addPoint = true;
                    }
                  }
                }
              }
            }
          }

          if (addPoint)
          {
            // When a definite-time curve takes over, a point from the nearest earlier in-use curve
            // at the same current is added first, giving a vertical step.
            if (Curves[currentCurveIndex].type == ReferenceCurveType.Definite_Time || Curves[currentCurveIndex].type == ReferenceCurveType.Definite_Time_Over || Curves[currentCurveIndex].type == ReferenceCurveType.Definite_Time_Under)
            {
              if (currentCurveIndex > 0 && !this.Curves[currentCurveIndex].inUse)
              {
                // The search runs from the new curve down to index 0 and stops at the first in-use
                // curve that has a point.
                for (int forCount = 0; forCount <= currentCurveIndex; forCount++)
                {
                  if (Curves[currentCurveIndex - forCount].inUse && Curves[currentCurveIndex - forCount].GetPoint(curr_current) != null)
                  {
                    FinalCurve.Add(Curves[currentCurveIndex - forCount].GetPoint(curr_current));
                    break;
                  }
                }
              }
            }

            // The chosen curve's own point follows, and the curve is marked as used.
            if (Curves[currentCurveIndex].GetPoint(curr_current) != null)
            {
              FinalCurve.Add(Curves[currentCurveIndex].GetPoint(curr_current));
              Curves[currentCurveIndex].inUse = true;
            }
          }
        }

        if (Curves.First().type == ReferenceCurveType.Definite_Time_Under)
        {
          Curves = Curves.Reverse().ToArray();
        }

        // Flags are copied back by position, so the array's order at this point decides which
        // field curve gets which flag.
        for (int i = 0; i < Curves.Count(); i++)
        {
          this.Curves[i].inUse = Curves[i].inUse;
        }
        this.finalCurve = FinalCurve;
      }

      return this.finalCurve;
    }
  }

  /// <summary>
  /// Time in milliseconds and current in the measured scale (i_set value * 1000), as produced by
  /// GetPoint.
  /// </summary>
  public class ReferenceCurvePoint
  {
    public double Time;
    public double Current; 

    public ReferenceCurvePoint(double time, double current)
    {
      this.Time = time;
      this.Current = current;
    }
  }

  /// <summary>
  /// Settings of one curve. GetPoint returns null for currents outside its range.
  /// </summary>
  public class ReferenceCurve
  {
    public ReferenceCurveType type;
    public double i_set;
    public double timeMultiplier;
    /// <summary>
    /// Number of sweep steps; GetFinalCurve reads it only from the first curve in its array.
    /// </summary>
    public int GraphResolution;
    public double I_max;
    public double DefTime;
    /// <summary>
    /// Lower bound in milliseconds for inverse times; also compared in the sweep.
    /// </summary>
    public double MinTime;
    public bool inUse; 

    public ReferenceCurvePoint GetPoint(double current)
    {
      // The inverse types differ only in k, alpha and c. Example, IEC_A with timeMultiplier 0.1 at
      // twice i_set: 0.14 / (2^0.02 - 1) ≈ 10.03, times 0.1 ≈ 1.003 s, returned as about 1003 ms.
      switch (type)
      {
        case ReferenceCurveType.IEC_A_Inverse:
          if (current >= i_set)
          {
            double time = InverseCurve(timeMultiplier, 0.14, current, i_set, 0.02, 0);
            // Scales the current back to the measured scale used by the caller.
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
        case ReferenceCurveType.IEC_C_Extremely_Inverse:
          if (current >= i_set)
          {
            double time = InverseCurve(timeMultiplier, 80, current, i_set, 2, 0);
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
        case ReferenceCurveType.IEC_B_Very_Inverse:
          if (current >= i_set)
          {
            double time = InverseCurve(timeMultiplier, 13.5, current, i_set, 1, 0);
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
        case ReferenceCurveType.IEC_F_IEEE_Extremely_Inverse:
          if (current >= i_set)
          {
            double time = InverseCurve(timeMultiplier, 28.2, current, i_set, 2, 0.1217);
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
        case ReferenceCurveType.IEC_D_IEEE_Moderately_Inverse:
          if (current >= i_set)
          {
            double time = InverseCurve(timeMultiplier, 0.0515, current, i_set, 0.02, 0.114);
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
        case ReferenceCurveType.IEC_E_IEEE_Very_Inverse:
          if (current >= i_set)
          {
            double time = InverseCurve(timeMultiplier, 19.61, current, i_set, 2, 0.491);
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
        // Both names share one rule; Definite_Time_Under below uses the opposite comparison.
        case ReferenceCurveType.Definite_Time:
        case ReferenceCurveType.Definite_Time_Over:
          if (current >= i_set)
          {
            double time = DefiniteTime(current, i_set, DefTime);
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
        case ReferenceCurveType.Definite_Time_Under:
          if (current <= i_set)
          {
            double time = DefiniteTimeUnder(current, i_set, DefTime);
            double x = current * 1000;
            return new ReferenceCurvePoint(time, x);
          }
          break;
      }
      // Reached when the current is on the wrong side of i_set.
      return null;
    }

    /// <summary>
    /// Returns defTime converted from seconds to milliseconds. The -1 branch is not reached from
    /// GetPoint, which checks the range first.
    /// </summary>
    private double DefiniteTime(double i_current, double i_set, double defTime)
    {
      double time = defTime * 1000;
      if (!(i_current >= i_set))
        return -1;
      else
        return time;
    }

    private double DefiniteTimeUnder(double i_current, double i_set, double defTime)
    {
      double time = defTime * 1000;
      if (!(i_current <= i_set))
        return -1;
      else
        return time;
    }

    /// <summary>
    /// Computes tm * (k / ((i / i_set_l)^alpha - 1) + c) in milliseconds, raised to MinTime if
    /// below it. When i equals i_set_l the denominator is 0, so with positive k and tm the time is
    /// positive infinity.
    /// </summary>
    private double InverseCurve(double tm, double k, double i, double i_set_l, double alpha, double c)
    {
      double time = tm * ((k / (Math.Pow(i / i_set_l, alpha) - 1) + c));
      if (!((time * 1000) >= this.MinTime))
      {
        return this.MinTime;
      }
      else
      {
        return time * 1000;
      }
    }
  }
}
