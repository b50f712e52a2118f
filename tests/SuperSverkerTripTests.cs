using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Diagram;
using SuperSverker.logic;
using SuperSverker.logic.Sessions;
using SuperSverker.Messages;
using ToGui = SuperSverker.Messages.ToGui;
using Btn = SuperSverker.hmi.controls.buttons;
using Xunit;

/// <summary>
/// Trip-time evaluation: the trip log of a hold test and its IDMT diagram, the reference curves
/// a trip time is set against, and the trip panel of the prefault/fault session. The code has
/// no pass/fail tolerance: the log shows the measured time and the reference time side by side,
/// so the edges tested here are the pick-up and minimum-time edges of the curves.
/// </summary>
[Collection("SverkerDLL")]
public class SuperSverkerTripTests
{
    // --- The job: an ON+TIME HOLD log shown as the main screen shows it -------------------------

    [Fact]
    public void HoldTripLogListsEveryShotAndPlotsOnlyTheTrippedOnes()
    {
        // Columns and rows as SessionMain.InitLog and AddValuesToMainOnTimeHoldLog lay them out:
        // current (mA), phase, frequency, BI byte, time (ms); a run without a trip has BI 0 and
        // time -1.
        SuperSverker.Utilities.Set_U_I_DisplayNames();
        TripLog log = new TripLog("#");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, "I1");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.Phase, "I1");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.Frequency, "I1");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, "BI");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, "Time");
        int[,] shots = { { 2000, 0x02, 1235 }, { 4000, 0x02, 620 }, { 1000, 0, -1 } };
        for (int r = 0; r < 3; r++)
        {
            log.AddRow();
            object[] cells = { shots[r, 0], 0, 50000, shots[r, 1], shots[r, 2] };
            for (int c = 0; c < cells.Length; c++)
                log.StoreColumnData(c, cells[c]);
        }

        using (Form_TripLogOnTimeHold form = new Form_TripLogOnTimeHold(true, false))
        {
            form.ConnectDataSource(log);

            ListViewItem[] rows = form.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().ToArray();
            Assert.Equal(3, rows.Length);
            // Row number, current (A), tripped BI, time (ms); phase and frequency are the same in every
            // row and so left out of the condensed view.
            Assert.Equal(new[] { "1", "2.000", "1", "1235" }, rows[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text));
            Assert.Equal("---", rows[2].SubItems[3].Text);

            // The diagram gets one point per tripped shot; the shot without a trip is left out
            // and the time axis runs to the longest trip.
            IDMTMeasurements m = (IDMTMeasurements)typeof(Form_TripLogOnTimeHold)
                .GetField("IDMT_Measurements", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.Equal(new[] { 2000d, 4000d }, m.Val1_list.Select(p => p.X_Value));
            Assert.Equal(new[] { 1235d, 620d }, m.Val1_list.Select(p => p.Time));
            Assert.Equal(1235, m.maxMeasTime);
            Assert.Equal(2000, m.minMeasXvalue);
            Assert.Equal("A", m.X_UNIT);
        }
    }

    // --- The reference curves: t = TM * (k / ((I/Iset)^a - 1) + c), in ms ---------------------

    // By hand at I/Iset = 2 (Iset 2 A, I 4 A), TM 0.1; 2^0.02 = 1.0139595:
    //   IEC A   0.1 * 0.14 / 0.0139595                = 1002.90 ms
    //   IEC B   0.1 * 13.5 / (2 - 1)                  = 1350.00 ms
    //   IEC C   0.1 * 80 / (4 - 1)                    = 2666.67 ms
    //   IEEE MI 0.1 * (0.0515 / 0.0139595 + 0.114)    =  380.32 ms
    //   IEEE VI 0.1 * (19.61 / 3 + 0.491)             =  702.77 ms
    //   IEEE EI 0.1 * (28.2 / 3 + 0.1217)             =  952.17 ms
    [Theory]
    [InlineData(ReferenceCurveType.IEC_A_Inverse, 1002.90)]
    [InlineData(ReferenceCurveType.IEC_B_Very_Inverse, 1350.00)]
    [InlineData(ReferenceCurveType.IEC_C_Extremely_Inverse, 2666.67)]
    [InlineData(ReferenceCurveType.IEC_D_IEEE_Moderately_Inverse, 380.32)]
    [InlineData(ReferenceCurveType.IEC_E_IEEE_Very_Inverse, 702.77)]
    [InlineData(ReferenceCurveType.IEC_F_IEEE_Extremely_Inverse, 952.17)]
    public void InverseCurveGivesTheExpectedTripTimeAtTwiceTheSetting(ReferenceCurveType type, double expectedMs)
    {
        ReferenceCurvePoint p = new ReferenceCurve { type = type, i_set = 2, timeMultiplier = 0.1 }.GetPoint(4);
        Assert.InRange(p.Time, expectedMs - 0.05, expectedMs + 0.05);
    }

    [Fact]
    public void CurvesPickUpAtTheirSettingAndNotBeyondIt()
    {
        // Over stages pick up at I >= Iset; an inverse curve at exactly Iset divides by zero and
        // never trips; just below Iset there is no point (the log then shows "----").
        ReferenceCurve inverse = new ReferenceCurve { type = ReferenceCurveType.IEC_A_Inverse, i_set = 2, timeMultiplier = 0.1 };
        Assert.True(double.IsPositiveInfinity(inverse.GetPoint(2).Time));
        Assert.Null(inverse.GetPoint(1.999));

        ReferenceCurve definite = new ReferenceCurve { type = ReferenceCurveType.Definite_Time, i_set = 2, DefTime = 0.1 };
        Assert.Equal(100, definite.GetPoint(2).Time);
        Assert.Null(definite.GetPoint(1.999));

        // An under stage picks up at I <= Iset instead.
        ReferenceCurve under = new ReferenceCurve { type = ReferenceCurveType.Definite_Time_Under, i_set = 2, DefTime = 0.25 };
        Assert.Equal(250, under.GetPoint(2).Time);
        Assert.Null(under.GetPoint(2.001));
    }

    [Fact]
    public void InverseTimeIsNeverShorterThanTheMinimumTime()
    {
        // IEC C, Iset 1 A, TM 1, at 10 A: 80 / (100 - 1) = 0.80808 s = 808.08 ms.
        ReferenceCurve c = new ReferenceCurve { type = ReferenceCurveType.IEC_C_Extremely_Inverse, i_set = 1, timeMultiplier = 1, MinTime = 1000 };
        Assert.Equal(1000, c.GetPoint(10).Time);
        c.MinTime = 808;
        Assert.Equal(808.08, c.GetPoint(10).Time, 2);
    }

    [Fact]
    public void CombinedCurveStepsDownToTheFasterHighSetStage()
    {
        // Measured 2 A and 4 A: the curve runs from the lowest setting (1 A) to 4 A * 1.3 = 5.2 A
        // in 1000 steps. Below 3 A only IEC B trips (13.5 / (I - 1) s); from 3 A the definite-time
        // stage's 50 ms is faster and takes over, with one extra point for the vertical step.
        IDMTMeasurements m = new IDMTMeasurements();
        m.AddX_Values(new List<int> { 2000, 4000 }, "I1", "A", "I");
        m.AddY_Values(new List<int> { 6750, 50 });
        m.PrepareData();
        ReferenceGraphData data = new ReferenceGraphData();
        data.Curves.Add(new ReferenceCurve { type = ReferenceCurveType.IEC_B_Very_Inverse, i_set = 1, timeMultiplier = 1 });
        data.Curves.Add(new ReferenceCurve { type = ReferenceCurveType.Definite_Time, i_set = 3, DefTime = 0.05 });

        List<ReferenceCurvePoint> curve = data.GetFinalCurve(m, true);

        Assert.Equal(1001, curve.Count);
        int step = curve.FindIndex(p => p.Time == 50);
        Assert.True(curve[step - 2].Current < 3000 && curve[step].Current >= 3000);
        Assert.Equal(curve[step].Current, curve[step - 1].Current);
        Assert.All(curve.Take(step), p => Assert.Equal(13500 / (p.Current / 1000 - 1), p.Time, 6));
        Assert.All(curve.Skip(step), p => Assert.Equal(50, p.Time));
        Assert.Equal(5200, curve.Last().Current, 6);
        Assert.True(data.Curves.All(c => c.inUse));
    }

    [Fact]
    public void ReferenceCurveEditorStaysLockedWithoutItsOption()
    {
        // BASIC has no PR_F_MTT_REFERENCE: the diagram's reference button is shown disabled.
        using (Form_IDMTDiagram form = new Form_IDMTDiagram(new IDMTMeasurements(), new ReferenceGraphData()))
        {
            Assert.Equal(Btn.ButtonState.Disabled, form.Controls.OfType<Btn.DisableSelectionImageButton>().Single().ButtonState);
            form.diagram.Exit();
        }
    }

    // --- The prefault/fault session's trip panel ------------------------------------------------

    [Fact]
    public void PrefaultFaultTripPanelShowsTripTimeTimeoutOrNoTrip()
    {
        // The worksheets as an instrument that has run PR_F before keeps them (the session lays
        // them out itself, but only after it has reset their harmonics).
        SuperSverker.Utilities.InitializeWS("PR_F", 4);
        SessionPrefaultFault session = (SessionPrefaultFault)ApplicationFactory.CreateTestSession("PR_F", "PREFAULT", null);
        List<MessageToGui> sent = new List<MessageToGui>();
        session.MessageToGuiAction = sent.Add;
        Func<TripPanelUpdateEventArgs> last = () => sent.OfType<ToGui.GenTabUpdate>().Last().TPe;
        try
        {
            // A binary-input trip (bit 1 = BI1) in microseconds, shown in seconds.
            session.StateMachineTrip(0x02, 1234567, 0);
            Assert.Equal("TRIP[1] {0:F03} s", last().trip_panel_text);
            Assert.Equal(1.234567f, last().timer_value, 5);
            // A source other than a binary input (bit 8 = U1 current limit) has no TRIP frame.
            session.StateMachineTrip(0x100, 500000, 0);
            Assert.Equal("U1:CC {0:F03} s", last().trip_panel_text);
            // A time of 2^31 us or more is shown as "?".
            session.StateMachineTrip(0x02, 0x80000000, 0);
            Assert.Equal("TRIP[1] ?", last().trip_panel_text);
            // A recalled time with no source is a plain TRIP; a live call without a trip is not.
            session.StateMachineTrip(0, 750000, 0);
            Assert.Equal("TRIP {0:F03} s", last().trip_panel_text);
            session.StateMachineTrip(0, 0, 2);
            Assert.Equal("No TRIP", last().trip_panel_text);
            Assert.Equal(TripPanelUpdateEventArgs.TIMER_MODE.OFF, last().run_timer_mode);

            // A run that ends with no trip in the prefault or fault state is STOPPED.
            session.StateMachineDone(3, 0);
            TripPanelUpdateEventArgs done = sent.OfType<ToGui.TripPanelUpdate>().Last().EventArgs;
            Assert.Equal("STOPPED", done.trip_panel_text);
            Assert.Equal(-1, done.timer_value);
            Assert.IsType<ToGui.GenerationEnd>(sent.Last());
        }
        finally
        {
            session.CloseTestSession();
            // The machine's warning thread ends on a message with COB-ID 0xffff.
            uint q = P2pQueue.P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, false);
            P2pQueue.P2PQ.WritePdoQ(q, new P2pQueue.PdoQmsg(0xffff), 200);
            P2pQueue.P2PQ.Close(q);
        }
    }

    [Fact]
    public void CurveEditorsCopyKeepsTheMinimumTime()
    {
        // IEC C, Iset 1 A, TM 1, minimum 1000 ms, measured 2 A and 10 A: the curve alone falls
        // below 1000 ms above 9 A, so every point of the copy the curve editor works on
        // stays at 1000 ms or more only if the minimum time is copied.
        IDMTMeasurements m = new IDMTMeasurements();
        m.AddX_Values(new List<int> { 2000, 10000 }, "I1", "A", "I");
        m.AddY_Values(new List<int> { 26667, 1000 });
        m.PrepareData();
        ReferenceGraphData data = new ReferenceGraphData();
        data.Curves.Add(new ReferenceCurve { type = ReferenceCurveType.IEC_C_Extremely_Inverse, i_set = 1, timeMultiplier = 1, MinTime = 1000 });

        ReferenceGraphData copy = new ReferenceGraphData(data, m);

        Assert.All(copy.GetFinalCurve(m, true), p => Assert.True(p.Time >= 1000, p.Current + " mA: " + p.Time + " ms"));
    }

    [Fact]
    public void HoldTripLogStoresARowWhileItsColumnsAreHidden()
    {
        // The condensed view hides columns; a shot added after that still fills every column.
        TripLog log = new TripLog("#");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.Current, "I1");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.BI, "BI");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, "Time");
        log.SetAllInvisible();
        log.AddRow();
        log.StoreColumnData(0, 2000);
        log.StoreColumnData(1, 0x02);
        log.StoreColumnData(2, 1235);
        Assert.Equal(1, log.Count);
    }
}
