using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Diagram;
using SuperSverker.logic;
using SverkerDLL;
using SverkerDLL.Database;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// The trip log after a main test and the phasor diagram on the main screen, from the program's
/// start (SuperSverkerStart), tapped as a user taps them. The boards' stand-in closes BI1 100 ms
/// after the generators start (Boards.txt).
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerTripLogJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerTripLogJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    static T Field<T>(object o, string name) { return SuperSverkerReportsTests.Field<T>(o, name); }

    /// <summary>Taps a button and waits out the time the main menu ignores repeated presses for.</summary>
    void Tap(Control button)
    {
        Release(button);
        ss.Pump(1700);
    }

    static void SetAdvancedMode(byte on)
    {
        SYSTEM_SETTINGS s = new SYSTEM_SETTINGS();
        s.Reg2val("SOFTWARE\\Sverker900");
        s.EXPERT_MODE_ON_OFF = on;
        s.Save2Reg("SOFTWARE\\Sverker900");
    }

    /// <summary>Does act and returns the header and rows of the trip log it shows (null when it
    /// shows none), closing the log by its close picture as the user does.</summary>
    string[][] LogShownBy(Action act)
    {
        string[][] rows = null;
        using (WhenShown<Form_TripLog>(form =>
        {
            ListView list = Field<ListView>(form, "listView1");
            rows = new[] { list.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray() }
                .Concat(list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray())).ToArray();
            Invoke(Field<Control>(form, "pictureBox1"), "OnClick", EventArgs.Empty);
        }))
        {
            act();
            ss.Pump(300);
        }
        return rows;
    }

    /// <summary>Taps the trip panel where a user taps it: on its text, whose label fills the panel
    /// but for its top 4 pixels.</summary>
    void TapTripPanel()
    {
        SuperSverkerStart.Tap(All(ss.Form).OfType<TripTimePanel>().First(p => p.Visible).trip_value);
    }

    [Fact]
    public void TripLogAfterOnPlusTimeListsTheTrip()
    {
        SYSTEM_SETTINGS before = new SYSTEM_SETTINGS();
        before.Reg2val("SOFTWARE\\Sverker900");
        StartTestButton start = All(ss.Form).OfType<StartTestButton>().First(b => b.Visible);
        DisableSelectionImageButton mode = All(ss.Form).OfType<DisableSelectionImageButton>().First(b => b.Visible && b.Text == "ON+TIME");
        Tap(mode);
        try
        {
            // The inputs' events are logged only in advanced mode: otherwise the panel shows the
            // trip time and no log.
            SetAdvancedMode(0);
            Tap(start);
            Assert.Null(LogShownBy(TapTripPanel));

            // In advanced mode the log is shown when the test ends, and again on the panel's tap.
            SetAdvancedMode(1);
            string[][] atEnd = LogShownBy(() => Tap(start));
            Assert.Equal("TRIP[1] 0.100 s", All(ss.Form).OfType<TripTimePanel>().First(p => p.Visible).trip_value.Text);
            string[][] log = LogShownBy(TapTripPanel);
            Assert.Equal(atEnd, log);
            string[] columns = log[0];
            Assert.Equal(new[] { "Record Time: ms", "BI1", "Record Type" }, columns);
            // The start with BI1 open, then BI1 closed 100 ms later.
            Assert.Equal(new[] { "0", "0", "Start" }, log[1].Take(3));
            Assert.Equal(new[] { "100", "1", "Trig" }, log[2].Take(3));
            Assert.Equal(3, log.Length);
        }
        finally
        {
            SetAdvancedMode((byte)before.EXPERT_MODE_ON_OFF);
            if (start.TestState != StartTestButtonState.Off)
                Tap(start);
            Tap(mode);
        }
        Assert.Equal(StartTestButtonState.Off, start.TestState);
    }

    [Fact]
    public void ChangedColWithMoreRowsThanTripEvents()
    {
        // Rows and trip events are added apart: two rows and one event leave nothing to compare.
        TripLog log = new TripLog("#");
        log.DefineColumn(TRIP_LOG_FIELD_TYPE.Time, "Time");
        log.AddRow();
        log.StoreColumnData(0, 100);
        log.AddRow();
        log.StoreColumnData(0, 200);
        log.AddTrip();
        Assert.True(log.ChangedCol(0));
    }

    /// <summary>Asserts that the diagram shows each generator as the session's worksheet 1 holds
    /// it (amplitude, phase in degrees) and returns I3's phase shown.</summary>
    double ShowsTheWorksheet()
    {
        var diagram = Field<PhasorDiagramHandler>(All(ss.Form).OfType<PhasorDiagram>().First(p => p.Visible), "diagramHandler");
        foreach (GeneratorBase g in DeviceDatabase.Instance.GetActiveGenerators().Where(g => !g.IS_SUPPLY))
        {
            uint old = g.currentWSNumber;
            g.setCurrentWorksheet(false, 1, false);
            WorkSheet_Data ws = g.getWorksheet().WsData;
            g.setCurrentWorksheet(false, old, false);
            var phasor = diagram[g.NAME];
            Assert.Equal(ws.frequency > 0, phasor.Active);
            if (phasor.Active)
            {
                Assert.Equal(ws.amp1 / 1000.0, phasor.Amplitude, 3);
                Assert.Equal(ws.angle / 1000.0, phasor.Angle * 180 / Math.PI, 3);
            }
        }
        return diagram["I3"].Angle * 180 / Math.PI;
    }

    [Fact]
    public void PhasorDiagramShowsThePhasesMainSets()
    {
        double before = ShowsTheWorksheet();
        try
        {
            ss.Keypad(ss.Cell("I3", "ANGLE"), "75");
            Assert.Equal(75, ShowsTheWorksheet(), 3);
        }
        finally
        {
            ss.Keypad(ss.Cell("I3", "ANGLE"), before.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        Assert.Equal(before, ShowsTheWorksheet(), 3);
    }
}
