using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using SuperLanledex.hmi.tools;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using SuperSverker.logic.Report;
using SuperSverker.logic.Sessions;
using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;
using SverkerDLL;
using Xunit;
using KneeType = SuperLanledex.hmi.tools.CTMeasurements.CTMKneeType;
using CTMState = SuperLanledex.hmi.tools.CTMeasurements.CTMState;

/// <summary>
/// CT magnetization (CT_M), which the BASIC variant's licence refuses: the rules behind the check,
/// driven as its screen drives them. Live samples go to CTMeasurements.UpdateCTMagnetizationValues,
/// measured points to AddCTMeasurementPoint; the session saves and recalls the knee and Conv
/// reports it. The session is taken without its constructor, which needs the generators set up
/// for the test and starts its measuring threads; saving and recalling use neither.
/// </summary>
[Collection("SverkerDLL")]
public class SuperSverkerCTTests : IDisposable
{
    static CTMeasurements CT => CTMeasurements.Instance;

    /// <summary>Leaves the system setup's default standard, IEC, to the other tests.</summary>
    public void Dispose() => Standard(KneeType.IEC);

    // (U, I) on U = 1000 I up to 40 V, then a line to 58 V at 0.4 A; ramped down when measured.
    static readonly double[][] Iec = { new[] { 58, 0.4 }, new[] { 40, 0.04 }, new[] { 30, 0.03 }, new[] { 20, 0.02 }, new[] { 10, 0.01 } };

    /// <summary>The knee standard as the system setup stores it and the screen reads it.</summary>
    static void Standard(KneeType type)
    {
        CTMSetup setup = new CTMSetup();
        setup.SaveCTM2Reg("IEC", type == KneeType.IEC);
        setup.SaveCTM2Reg("IEEE", type == KneeType.IEEE45);
        setup.SaveCTM2Reg("IEEE_30", type == KneeType.IEEE30);
        CT.Clear();
        CT.KneeType = type;
        CT.UserCurrentLimit = CT.UserVoltageLimit = 0;
    }

    static void Measure(KneeType type, IEnumerable<double[]> points)
    {
        Standard(type);
        foreach (double[] p in points)
            CT.AddCTMeasurementPoint(new CTMeasurement(p[0], p[1]));
    }

    /// <summary>log10 U = 2x - x²/2 at log10 I = x: the log-log slope 2 - x falls through 1 at x = 1.</summary>
    static IEnumerable<double[]> Smooth => Enumerable.Range(0, 21).Reverse()
        .Select(k => new[] { Math.Pow(10, 0.2 * k - 0.005 * k * k), Math.Pow(10, k / 10.0) });

    static SessionCTMagnetization Session(List<MessageToGui> toGui)
    {
        var s = (SessionCTMagnetization)FormatterServices.GetUninitializedObject(typeof(SessionCTMagnetization));
        typeof(SessionCTMagnetization).GetField("applicationName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s, "CT_M");
        // As the screen takes a ClearMeasurementData.
        s.MessageToGuiAction = m => { toGui.Add(m); if (m is ClearMeasurementData) CT.Clear(); };
        return s;
    }

    /// <summary>As the save test saves the session's result into a new recording.</summary>
    static Recording Save()
    {
        Recording rec = new Recording();
        Session(new List<MessageToGui>()).BaseSaveRecording(rec);
        return rec;
    }

    [Fact]
    public void RefusedToBasicButItsIecKneeIsFoundSavedAndReported()
    {
        Assert.False(License.CheckOption("CT_M"));

        Measure(KneeType.IEC, Iec);
        Assert.Equal(CTMState.KNEE_FOUND, CT.State);
        // On U = 1000 I at 38/1025 A, 1.5 times that current lies on the 40..58 V line at 1.1
        // times the voltage: 40 + 50 (1.5 I - 0.04) = 1100 I.
        Assert.Equal(38.0 / 1025, CT.KneePoint.Current, 9);
        Assert.Equal(38000.0 / 1025, CT.KneePoint.Voltage, 9);

        Recording rec = Save();
        ResultRecord r = rec.Result.Records[0];
        Assert.Equal(MachineConfig.STD.IEC, rec.MachineConfig.Std);
        Assert.Equal(38000.0 / 1025, r.KneePointVoltage.Value, 9);
        Assert.Equal(new[] { 10.0, 20, 30, 40, 58 }, r.Samples.Select(s => s.Voltage.Value));
        StringWriter tsv = new StringWriter();
        Conv.RecordingToTSV(rec, tsv);
        string nl = Environment.NewLine;
        Assert.Contains("Knee Type:\tIEC" + nl + "Voltage knee:\t37.07V" + nl + "Current knee:\t0.037A", tsv.ToString());
        Assert.Contains("0.0400\t40.000", tsv.ToString());
        Assert.Contains("Votage knee: 37.07V", Conv.RecordingToPreview(rec));
    }

    [Fact]
    public void IeeeKneeIsThePointWhoseFittedLogLogTangentIsNearestTheStandardsAngle()
    {
        // IEEE 45: slope 1 at x = 1.0. IEEE 30: slope tan 30° = 0.577 at x = 1.42, nearest point
        // x = 1.4 (31.0°) before x = 1.5 (26.6°); the tangent at a point is fitted on both sides of it.
        Measure(KneeType.IEEE45, Smooth);
        Assert.True(CT.foundIEEE);
        Assert.Equal(10.0, CT.KneePoint.Current, 9);
        Measure(KneeType.IEEE30, Smooth);
        Assert.Equal(CTMState.KNEE_FOUND, CT.State);
        Assert.Equal(Math.Pow(10, 1.4), CT.KneePoint.Current, 9);
        Assert.Equal(Math.Pow(10, 2.8 - 0.98), CT.KneePoint.Voltage, 9);
    }

    [Fact]
    public void WithoutAKneeTheReportShowsNoResult()
    {
        // IEC on a straight U = 1000 I: current never outgrows voltage; no knee, nothing saved.
        Measure(KneeType.IEC, Enumerable.Range(1, 10).Reverse().Select(k => new[] { 10.0 * k, 0.01 * k }));
        Assert.Null(CT.KneePoint);
        Assert.Equal(CTMState.START, CT.State);
        Recording rec = Save();
        Assert.Null(rec.Result.Records[0].KneePointVoltage);
        Assert.Contains("Votage knee: ----V", Conv.RecordingToPreview(rec));

        // IEEE 45 on U ~ I^0.5 (26.6° everywhere): no crossing of 45°; the report shows none.
        Measure(KneeType.IEEE45, Enumerable.Range(1, 10).Reverse().Select(k => new[] { 10.0 * Math.Sqrt(k), 0.01 * k }));
        Assert.False(CT.foundIEEE);
        Assert.Equal(CTMState.START, CT.State);
        Assert.Contains("Current knee: ----A", Conv.RecordingToPreview(Save()));
    }

    [Fact]
    public void RecalledCurveKeepsItsKneeOnlyUnderTheStandardItWasFoundWith()
    {
        Recording rec = new Recording { Instrument = "CT_M" };
        rec.MachineConfig.Std = MachineConfig.STD.IEC;
        ResultRecord r = rec.Result.Records[0];
        r.KneePointVoltage = 37.07;
        r.KneePointCurrent = 0.0371;
        r.Samples.AddRange(Iec.Reverse().Select(p => new Sample { Voltage = p[0], Current = p[1] }));

        var toGui = new List<MessageToGui>();
        Standard(KneeType.IEC);
        Session(toGui).LoadRecording(rec);
        Assert.Equal(new[] { 10.0, 20, 30, 40, 58 }, CT.list.Select(p => p.Voltage));
        Assert.Equal(CTMState.KNEE_FOUND, CT.State);
        Assert.True(CT.foundIEC);
        Assert.Equal(37.07, CT.KneePoint.Voltage);
        Assert.Equal(58, ((MeasurementData)toGui[1]).Data.Single().Voltage);
        Assert.True(((ApplicationRecalled)toGui.Last()).HasResult);

        // Recalled while the setup asks for IEEE 45: the IEC knee is not taken as found.
        Standard(KneeType.IEEE45);
        Session(toGui).LoadRecording(rec);
        Assert.False(CT.foundIEC || CT.foundIEEE);
        Assert.Equal(CTMState.START, CT.State);
    }

    static void Live(double u, double i)
    {
        // As the screen takes a live MeasurementData: the live value, then the curve.
        CT.liveVoltage = u;
        CT.liveCurrent = i;
        CT.UpdateCTMagnetizationValues(new List<CTMeasurement> { new CTMeasurement(u, i) });
    }

    [Fact]
    public void AutomaticRampStopsAtAUserLimitOrPastThreeTimesThePreliminaryKneeCurrent()
    {
        int angleCount = 0;
        Standard(KneeType.IEC);
        for (int u = 20; u <= 40; u++)
            Live(u, u / 1000.0);
        Assert.Empty(CT.prelKneePoints);
        Assert.False(CT.Enough(ref angleCount));

        // 44 V is 1.1 times 40 V; since 39 V, the last sample below 40 V, current has grown 3.3 times.
        Live(44, 0.13);
        Assert.Equal(39, CT.prelKneePoints.Single().Voltage);
        // The live slope angle is fitted on the last four samples, this one included (45° without it).
        Assert.InRange(CT.CurrentAngle, 5.5, 6);
        Assert.True(CT.Enough(ref angleCount));
        CT.liveCurrent = 0.1;
        Assert.False(CT.Enough(ref angleCount));

        // A user current limit decides alone; a user voltage limit first.
        CT.liveCurrent = 0.13;
        CT.UserCurrentLimit = 1;
        Assert.False(CT.Enough(ref angleCount));
        CT.UserVoltageLimit = 40;
        Assert.True(CT.Enough(ref angleCount));
    }

    /// <summary>The diagram painted as on screen; its knee's guide lines are the green ones.</summary>
    static int KneeLinePixels(CTMagnetizationDiagram diagram)
    {
        using (Bitmap b = new Bitmap(280, 228))
        using (Graphics g = Graphics.FromImage(b))
        {
            typeof(CTMagnetizationDiagram).GetMethod("onPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(diagram, new object[] { diagram, new PaintEventArgs(g, new Rectangle(0, 0, 280, 228)) });
            return Enumerable.Range(0, 280 * 228).Count(p => b.GetPixel(p % 280, p / 280).ToArgb() == HMISettings.TRAFFIC_GREEN.ToArgb());
        }
    }

    [Fact]
    public void DiagramMarksTheKneeOnceItIsFound()
    {
        Standard(KneeType.IEC);
        var diagram = new CTMagnetizationDiagram(new Size(280, 228), false, null);
        try
        {
            diagram.ShowKnee(true);
            foreach (double[] p in Iec.Reverse())
                Live(p[0], p[1]);
            Assert.Equal(0, KneeLinePixels(diagram));
            foreach (double[] p in Iec)
                CT.AddCTMeasurementPoint(new CTMeasurement(p[0], p[1]));
            Assert.True(KneeLinePixels(diagram) > 50);
        }
        finally
        {
            CT.UnRegister(diagram);
            diagram.Dispose();
        }
    }

    [Fact]
    public void IecKneeLiesWhereASegmentMeetsTheRuleWithTheSegmentAfterIt()
    {
        // Sorted: 30 V 4 mA, 32 V 8 mA, 43 V 30 mA, 50 V 60 mA. The 32..43 V segment meets the
        // 10 %/50 % rule with itself at 35 V, and with the 43..50 V segment at 41 V and 26 mA.
        Measure(KneeType.IEC, new[] { new[] { 50, 0.06 }, new[] { 43, 0.03 }, new[] { 32, 0.008 }, new[] { 30, 0.004 } });
        Assert.Equal(CTMState.KNEE_FOUND, CT.State);
        Assert.Equal(41, CT.KneePoint.Voltage, 9);
        Assert.Equal(0.026, CT.KneePoint.Current, 9);
    }
}
