using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.logic;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.tools;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// The main test from the program's start (SuperSverkerStart), with the mode and start buttons
/// tapped as a user taps them. The boards' stand-in closes the IO board's BI1 100 ms after the
/// generators start (Boards.txt).
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerMainTestJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerMainTestJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    string TripPanel()
    {
        return All(ss.Form).OfType<TripTimePanel>().First(p => p.Visible).trip_value.Text;
    }

    DisableSelectionImageButton Mode(string text)
    {
        return All(ss.Form).OfType<DisableSelectionImageButton>().First(b => b.Visible && b.Text == text);
    }

    /// <summary>Taps a button and waits out the 0.8 s (start) and 1.5 s (mode) the main menu
    /// ignores repeated presses for.</summary>
    void Tap(Control button)
    {
        Release(button);
        ss.Pump(1700);
    }

    [Fact]
    public void OnPlusTimeAndOffPlusTimeShowTheRelaysTripTime()
    {
        StartTestButton start = All(ss.Form).OfType<StartTestButton>().First(b => b.Visible);
        // ON+TIME: the generators go on and the timer stops when BI1 closes.
        Tap(Mode("ON+TIME"));
        Tap(start);
        Assert.Equal("TRIP[1] 0.100 s", TripPanel());
        Assert.Equal(StartTestButtonState.Off, start.TestState);
        Tap(Mode("ON+TIME"));

        // OFF+TIME: the second press stops the generators and the timer stops when BI1 opens.
        Tap(Mode("OFF+TIME"));
        Tap(start);
        Assert.Equal(StartTestButtonState.On, start.TestState);
        Tap(start);
        Assert.Equal("TRIP[1] 0.100 s", TripPanel());
        Assert.Equal(StartTestButtonState.Off, start.TestState);
        Tap(Mode("OFF+TIME"));
    }

    [Fact]
    public void HoldDuringOutputHoldsAndReleasesTheTest()
    {
        StartTestButton start = All(ss.Form).OfType<StartTestButton>().First(b => b.Visible);
        Tap(start);
        Assert.Equal(StartTestButtonState.On, start.TestState);
        Tap(Mode("HOLD"));
        Assert.Equal("HOLD 1", TripPanel());
        Tap(Mode("HOLD"));
        Assert.Equal("------", TripPanel());
        Tap(start);
        Assert.Equal("STOPPED", TripPanel());
        Assert.Equal(StartTestButtonState.Off, start.TestState);
    }

    static string Label(MeasureViewBase view, string name)
    {
        return ((Label)typeof(MeasureViewBase).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view)).Text;
    }

    /// <summary>The meter strip's view showing now.</summary>
    MeasureViewBase View()
    {
        return SuperSverkerReportsTests.Field<MeasureViewBase>(All(ss.Form).OfType<Application_MeasureView>().First(), "currentView");
    }

    /// <summary>Taps the Voltage box's text and, in the volt meter setup it opens, the keys named,
    /// then its save key. True when the setup was shown.</summary>
    bool VoltmeterSetup(params string[] keys)
    {
        bool shown = false;
        using (WhenShown<VoltMeterConfigNew>(setup =>
        {
            shown = true;
            foreach (string key in keys)
                SuperSverkerStart.Tap(SuperSverkerReportsTests.Field<Control>(setup, key));
            Release(SuperSverkerReportsTests.Field<Control>(setup, "m_SaveAndExit"));
        }))
        {
            SuperSverkerStart.Tap((Label)typeof(MeasureViewBase).GetField("label_propA_top", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(View()));
            ss.Pump(1000);
        }
        return shown;
    }

    [Fact]
    public void MetersShowWhatTheWiredGeneratorsPutOut()
    {
        // Boards.txt wires the IO board's voltmeter to U1 and its ammeter to I1: they read what
        // MAIN sets for U and I.
        var rec = new SuperSverker.logic.Report.Recording();
        MC.Session.BaseSaveSettings(rec);
        var generators = rec.Settings.States[0].Generators;
        var view = View();
        StartTestButton start = All(ss.Form).OfType<StartTestButton>().First(b => b.Visible);
        Tap(start);
        try
        {
            Assert.EndsWith(" V AC", Label(view, "label_propA_bot"));
            // U1 alone, or its share of U when U1 to U3 are in series.
            Assert.InRange(Reading(view, "label_propA_bot"), 0.001, generators.First(g => g.Name.StartsWith("U")).Amplitude.Value + 0.01);
            Assert.EndsWith(" A AC", Label(view, "label_propB_bot"));
            Assert.Equal(generators.First(g => g.Name.StartsWith("I")).Amplitude.Value, Reading(view, "label_propB_bot"), 2);
        }
        finally
        {
            Tap(start);
        }
        Assert.Equal(StartTestButtonState.Off, start.TestState);
    }

    /// <summary>A tap on the Voltage box's text opens the volt meter setup, which its save button
    /// closes.</summary>
    [Fact]
    public void TapOnTheVoltageBoxOpensTheVoltMeterSetup()
    {
        // The setup tells the main window it closed, which reads the saved auto-calibration
        // setting again (off, as the fixture stores it).
        var calibration = ss.Form.GetType().GetField("voltCalibration", BindingFlags.Instance | BindingFlags.NonPublic);
        calibration.SetValue(ss.Form, true);
        Assert.Equal("Voltage", Label(View(), "label_propA_top").Trim());
        Assert.True(VoltmeterSetup());
        Assert.DoesNotContain(Application.OpenForms.OfType<VoltMeterConfigNew>(), f => f.Visible);
        Assert.Equal(false, calibration.GetValue(ss.Form));
    }

    /// <summary>The strip's browse-right key pages to view B, which reads S and P of U1 and I1 (10 V
    /// and 1 A in phase on MAIN); then the Voltage box's setup sets the voltmeter to DC, which
    /// reads in V DC.</summary>
    [Fact]
    public void MeterStripPagesToPowerAndTheVoltmeterReadsDc()
    {
        var measure = All(ss.Form).OfType<Application_MeasureView>().First();
        StartTestButton start = All(ss.Form).OfType<StartTestButton>().First(b => b.Visible);
        // In phase with U1 (the current generators connected in parallel and back keep I3's phase).
        ss.Keypad(ss.Cell("I1", "ANGLE"), "0");
        Tap(start);
        try
        {
            Tap(All(measure).OfType<SuperSverker.hmi.controls.buttons.Confirmation.BrowseRight>().First());
            var b = View();
            Assert.Equal("S  10.0 VA", Label(b, "label_propA_top"));
            Assert.Equal("P  10.0 W", Label(b, "label_propB_top"));
        }
        finally
        {
            Tap(All(measure).OfType<SuperSverker.hmi.controls.buttons.Confirmation.BrowseLeft>().First());
            Tap(start);
        }
        var view = View();
        Assert.True(VoltmeterSetup("m_CurrentType"));
        Tap(start);
        try
        {
            Assert.EndsWith(" V DC", Label(view, "label_propA_bot"));
        }
        finally
        {
            Tap(start);
            VoltmeterSetup("m_CurrentType");
        }
        Assert.EndsWith(" V AC", Label(view, "label_propA_bot"));
    }

    static double Reading(MeasureViewBase view, string name)
    {
        return double.Parse(Label(view, name).Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
    }
}
