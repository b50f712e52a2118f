using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.tools;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// ON+TIME HOLD and the generators' keypad on the main screen, from the program's start
/// (SuperSverkerStart), tapped as a user taps them. The boards' stand-in closes the IO board's
/// BI1 100 ms after a generator's worksheet sets an amplitude and opens it 100 ms after none does
/// (Boards.txt).
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerOnTimeHoldJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerOnTimeHoldJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    /// <summary>Taps a button and waits out the 0.8 s (start) and 1.5 s (mode) the main menu
    /// ignores repeated presses for.</summary>
    void Tap(Control button)
    {
        Invoke(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        ss.Pump(1700);
    }

    DisableSelectionImageButton Mode(string text)
    {
        return All(ss.Form).OfType<DisableSelectionImageButton>().First(b => b.Visible && b.Text == text);
    }

    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    /// <summary>A generator as the session's worksheet holds it.</summary>
    static RptGenerator Worksheet(string generator)
    {
        Recording rec = new Recording();
        MC.Session.BaseSaveSettings(rec);
        return rec.Settings.States[0].Generators.First(g => g.Name == generator);
    }

    /// <summary>I1's amplitude in the session's worksheet.</summary>
    static double I1()
    {
        return Worksheet("I1").Amplitude.Value;
    }

    [Fact]
    public void OnPlusTimeHoldLogsEachShotTheKnobFires()
    {
        double i1 = I1();
        StartTestButton start = All(ss.Form).OfType<StartTestButton>().First(b => b.Visible);
        string[] columns = null;
        string[][] rows = null;
        Tap(Mode("ON+TIME"));
        try
        {
            Tap(Mode("ONTIME_HOLD"));
            // Start arms the session (state 3, outputs off); each knob press fires one shot, which
            // BI1 trips 100 ms after the generators go on.
            Tap(start);
            Assert.Equal(StartTestButtonState.On, start.TestState);
            for (int shot = 1; shot <= 2; shot++)
            {
                Invoke(ss.Form, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                ss.Pump(1500);
                Assert.Equal("TRIP[1] 0.100 s", All(ss.Form).OfType<TripTimePanel>().First(p => p.Visible).trip_value.Text);
            }
            // The stop shows the hold log, a row a shot; "Condensed" off shows its every column.
            WhenShown<Form_TripLogOnTimeHold>(f =>
            {
                Invoke((CheckBox)Field(f, "condensedCheckBox"), "OnClick", EventArgs.Empty);
                ListView list = (ListView)Field(f, "listView1");
                columns = list.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray();
                rows = list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray()).ToArray();
                Invoke((Control)Field(f, "pictureBox1"), "OnClick", EventArgs.Empty);
            });
            Tap(start);
            Assert.Equal(StartTestButtonState.Off, start.TestState);
        }
        finally
        {
            if (start.TestState != StartTestButtonState.Off)
                Tap(start);
            Tap(Mode("ON+TIME"));
        }
        Assert.Equal(2, rows.Length);
        foreach (string[] row in rows)
        {
            Assert.Equal(i1, double.Parse(row[Array.IndexOf(columns, "I1: A")], System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal("1", row[Array.IndexOf(columns, "BI")]);
            Assert.Equal("100", row[Array.IndexOf(columns, "Time: ms")]);
        }
    }

    /// <summary>The hold log of a stored ON+TIME HOLD test with its BO column: each shot's row
    /// shows the BO of the test's one state.</summary>
    [Fact]
    public void HoldLogShowsTheStatesBoOnEveryShot()
    {
        Recording rec = new Recording();
        rec.Instrument = "MAIN";
        rec.Settings.Mode = "ONTIME_HOLD";
        rec.Settings.States[0].BO = State.BO_STATUS.On;
        Assert.Equal(new[] { "1", "1", "1" }, BoOfEachRow(rec, 100, 110, 120));
        Assert.Equal(1, rec.Settings.States.Count);
    }

    /// <summary>Adds a result record a time given (BI1 tripped, I1 at 2 A 50 Hz) to a stored test
    /// and returns the last cell, BO, of each row of its log.</summary>
    internal static string[] BoOfEachRow(Recording rec, params int[] times)
    {
        foreach (int time in times)
        {
            ResultRecord r = new ResultRecord();
            r.TrippingBi = "1";
            r.Time = time;
            r.Generators[0].Name = "I1";
            r.Generators[0].Amplitude = 2;
            r.Generators[0].Frequency = 50;
            r.Generators[0].Phase = 0;
            rec.Result.Records.Add(r);
        }
        TripLog log = new TripLog("#", true);
        new Recording2Log(rec, ref log, false, true, true, true, false, false, true);
        log.FirstRow();
        var cells = new System.Collections.Generic.List<string>();
        string[] row;
        while ((row = log.GetRow()) != null)
        {
            cells.Add(row[row.Length - 1]);
        }
        return cells.ToArray();
    }

    /// <summary>I1's amplitude and then U2's phase set on their keypads, each tapped as a user taps
    /// it: each tap opens its cell's keypad once, and OK closes it for good.</summary>
    [Fact]
    public void KeypadSetsOneGeneratorAfterAnotherInTheSessionsWorksheet()
    {
        string i1 = I1().ToString(System.Globalization.CultureInfo.InvariantCulture);
        string u2 = Worksheet("U2").Phase.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        try
        {
            Assert.Equal(1, ss.Keypad(ss.Cell("I1", "RMS"), "2.5"));
            Assert.Equal(1, ss.Keypad(ss.Cell("U2", "ANGLE"), "90"));
            Assert.Equal(2.5, I1(), 3);
            Assert.Equal(90, Worksheet("U2").Phase.Value, 3);
        }
        finally
        {
            ss.Keypad(ss.Cell("I1", "RMS"), i1);
            ss.Keypad(ss.Cell("U2", "ANGLE"), u2);
        }
        Assert.Equal(i1, I1().ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
