/*
 * Writes an impedance test recording as tab-separated text to a TextWriter. RecToTSV prints the
 * settings block first, then two result sections: the sequence results and the manual pulse
 * results. Each section walks the same fixed fault-type order and calls FaultList once per type.
 * FaultList filters one result list to a single fault type and prints a heading, a column header
 * and one row per matching trip. It writes nothing at all for fault types with no trips.
 */
using System;
using System.Collections.Generic;
using SuperSverker.hmi.applications;
using SuperSverker.logic.Sessions;
using System.IO;
using Languages;
using SuperSverker.hmi;

namespace SuperSverker.logic.Report
{
    public class Impedance
    {
        public static void RecToTSV(Recording rec, TextWriter tw)
        {
            // Both casts assume an impedance recording; any other settings or result type throws
            // InvalidCastException here, before anything is written.
            ImpSet settings = (ImpSet)rec.RecSettings;
            ImpRes results = (ImpRes)rec.RecResult;

            tw.WriteLine(settings.Phases.ToString() + " " + Translate.T("phase"));
            
            tw.Write(Translate.T("CT direction") + ":\t");
            // A null Goofy flag is treated as false and prints "->".
            tw.WriteLine((settings.Goofy) ?? false ? "<-" : "->");
            tw.WriteLine(Translate.T("Frequency") + ":\t" + settings.Frequency.ToString() + " Hz");
            tw.WriteLine();

            // A null Upe prints as 0.1 V; the voltage angle is always written as 0 °.
            tw.WriteLine(Translate.T("Pre-fault Voltage") + ":\t" + (settings.Upe ?? 0.1).ToString("F1") + " V" + "\t0 °");

            tw.WriteLine(Translate.T("Prefault Current") + ":\t" + settings.Ih.Complex.Magnitude.ToString("F1") + " A\t"
                    + ComplexElement.ToAngle(settings.Ih.Complex.Phase).ToString("F1") + " °");
            tw.WriteLine();

            // Prefault time and off delay are scaled by 1000 to print milliseconds, e.g. 0.25
            // becomes 250 ms; the other times are printed unscaled in seconds.
            tw.WriteLine(Translate.T("Prefault time") + ":\t" + (1000 * settings.PrefaultTime).ToString() + " ms");
            tw.WriteLine(Translate.T("Max fault time") + ":\t" + settings.MaxTime + " s");
            tw.WriteLine(Translate.T("Off delay time") + ":\t" + 1000 * settings.OffDelay + " ms");
            tw.WriteLine(Translate.T("Zero voltage time") + ":\t" + settings.ZeroVoltage + " s");
            tw.WriteLine(Translate.T("Post fault time") + ":\t" + settings.PostFault + " s");

            tw.Write(Translate.T("Test Method") + ":\t");
            // Any method outside the three known ones prints "???", so the line still ends.
            switch (settings.TestMethod)
            {
                case ImpedanceTestMethod.If:
                    tw.WriteLine(Translate.T("Constant Current"));
                    break;

                case ImpedanceTestMethod.Uf:
                    tw.WriteLine(Translate.T("Constant Voltage"));
                    break;

                case ImpedanceTestMethod.Zs:
                    tw.WriteLine(Translate.T("Constant Source Impedance"));
                    break;

                default:
                    tw.WriteLine("???");
                    break;
            }
            tw.Write(Translate.T("GCF:\t"));
            // The earth factor is printed as magnitude and angle in Classic mode, as Kr and Kx in
            // Siemens mode, and as an empty line otherwise. In both named modes the second value
            // goes on its own line, indented by a tab.
            if (settings.GCMode == ImpedanceGCMode.Classic)
            {
                tw.WriteLine(Translate.T("KNMag") + "\t" + String.Format("{0:F1}",settings.K.Complex.Magnitude));
                tw.WriteLine("\t" + Translate.T("KNAng") + "\t" + ComplexElement.ToAngle(settings.K.Complex.Phase).ToString("F1") + " °");
            }
            else if (settings.GCMode == ImpedanceGCMode.Siemens)
            {
                tw.WriteLine(Translate.T("Kr") + "\t" + String.Format("{0:F1}", settings.S.Kr));
                tw.WriteLine("\t" + Translate.T("Kx") + "\t" + String.Format("{0:F1}", settings.S.Kx));
            }
            else
            {
                tw.WriteLine();
            }
            tw.WriteLine();

            tw.Write(Translate.T("Testing with") + ":\t");
            tw.WriteLine((settings.Ratios ?? false ) ? Translate.T("Primary values") : Translate.T("Secondary values"));

            // Ratios are listed only when testing with primary values; a null flag means secondary
            // values and skips them.
            if (settings.Ratios ?? false)
            {
                // The VT primary is divided by 1000 for kilovolts, e.g. 11000 prints as 11.0KV.
                tw.WriteLine(Translate.T("VT Ratio") + ":\t" + string.Format("{0:F1}",(settings.VT.Primary / 1000)) + "KV/"
                         + settings.VT.Secondary.ToString() + "V");
                tw.WriteLine(Translate.T("CT Ratio") + ":\t" + settings.CT.Primary.ToString() + "A/"
                         + settings.CT.Secondary.ToString() + "A");
            }

            // This list fixes the order of the fault-type blocks in both result sections.
            List<ImpedanceFaultType> fttypes = new List<ImpedanceFaultType>() { 
                    ImpedanceFaultType.L1E,
                    ImpedanceFaultType.L2E,
                    ImpedanceFaultType.L3E,
                    ImpedanceFaultType.L1L2,
                    ImpedanceFaultType.L2L3,
                    ImpedanceFaultType.L3L1,
                    ImpedanceFaultType.L1L2L3};

            tw.WriteLine(Translate.T("Results"));
            tw.WriteLine();
            tw.WriteLine(Translate.T("Prefault/Fault"));
            tw.WriteLine();
            tw.WriteLine();
            tw.WriteLine();
            tw.WriteLine("\t" + Translate.T("Fault type"));
            tw.WriteLine();

            foreach (ImpedanceFaultType ft in fttypes)
            {
                FaultList(results.Sequence, ft, tw);
            }

            tw.WriteLine(Translate.T("Manual prefault/fault search"));
            tw.WriteLine();
            tw.WriteLine();
            tw.WriteLine();
            tw.WriteLine("\t" + Translate.T("Fault type"));
            tw.WriteLine();
            foreach (ImpedanceFaultType ft in fttypes)
            {
                FaultList(results.Pulse, ft, tw);
            }

        }

        private static void FaultList(DynamicList<ImpResTrip> shot, ImpedanceFaultType fault, TextWriter tw)
        {
            // Set once the heading for this fault type is written, so the heading appears only
            // before the first matching trip.
            bool first = false;

            for (int i = 0; i < shot.Count; i++)
            {
                if (shot[i].FaultType == fault)
                {
                    ImpResTrip t = shot[i];

                    if (!first)
                    {
                        tw.WriteLine("\t" + fault.ToString());
                        tw.WriteLine("\t\t" + Translate.T("R(Ω)") + "\t" + Translate.T("X(Ω)") + "\t" + Translate.T("Z(Ω)") +"\t" + 
                            Translate.T("Φ(°)") + "\t" + Translate.T("Trip time (s)") + "\t" + Translate.T("BI #"));
                        
                        first = true;
                    }

                    // R, X and |Z| use three decimals, and the angle from ComplexElement.ToAngle
                    // uses one decimal.
                    tw.Write("\t\t" + String.Format("{0:0.000}", t.Zl.Complex.Real) + "\t"
                        + String.Format("{0:0.000}", t.Zl.Complex.Imaginary) + "\t"
                        + String.Format("{0:0.000}", t.Zl.Complex.Magnitude) + "\t"
                        + ComplexElement.ToAngle(t.Zl.Complex.Phase).ToString("F1") + "\t");
                    
                    
                    // A null trip time or source leaves an empty cell, so the tab-separated
                    // columns stay aligned.
                    tw.Write(t.TripTime != null ? String.Format("{0:0.000}", t.TripTime) : "");
                    tw.Write("\t");

                    tw.WriteLine(t.Source != null ? t.Source.ToString() : "");


                }
            }

            // Two blank lines close this fault type's block, written only when it printed rows.
            if (first)
            {
                tw.WriteLine();
                tw.WriteLine();
            }
        }
    }

}
