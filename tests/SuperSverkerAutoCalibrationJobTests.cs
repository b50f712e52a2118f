using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SverkerDLL;
using SverkerDLL.CANOpen;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// Auto-calibration of the generators from the program's start (SuperSverkerStart): the advanced
/// menu's CALIBRATE GENERATORS, and the main window's calibration timer on its own, show the wait
/// screen, which has the controller calibrate the IO board and every active generator whose
/// control mode reads 0 (object 0x6125), then closes. Both calibrate what the meters'
/// auto-calibration settings ask for, which SuperSverkerStart turns off: the tests turn them on.
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerAutoCalibrationJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerAutoCalibrationJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    static void Tap(Control c)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
    }

    /// <summary>Taps the advanced menu's choice, opening the menu first.</summary>
    void Choose(string name)
    {
        var navigate = Field<Control>(ss.Form, "button_navigate");
        if (navigate.Enabled)
        {
            Tap(navigate);
            ss.Pump(500);
        }
        Tap(All(Field<Control>(ss.Form, "advancedMenu")).Single(c => c.Name == "button" + name));
        ss.Pump(1000);
    }

    /// <summary>Whether the board holds the calibration command "execute 2" (0x6125 subindex 1),
    /// with the value it was written.</summary>
    static bool Calibrated(string board, out int value)
    {
        value = -1;
        return CanOpenManager.Instance.UploadSdo(ref value, board, 0x6125, 1);
    }

    static readonly string[] Generators = { "I1", "I2", "I3", "U1", "U2", "U3", "U4" };

    /// <summary>Marks the boards' calibration command with a value the program never writes
    /// (the boards' stand-in keeps the last value written).</summary>
    static void Mark()
    {
        foreach (string name in Generators.Concat(new[] { "IO" }))
            Assert.True(CanOpenManager.Instance.DownloadSdo(name, 0x6125, 1, -1), name);
    }

    /// <summary>Whether the board was sent the calibration command with 0 since Mark.</summary>
    static void AssertCalibrated()
    {
        int value;
        foreach (string name in Generators.Concat(new[] { "IO" }))
        {
            Assert.True(Calibrated(name, out value), name);
            Assert.Equal(0, value);
        }
    }

    /// <summary>Turns the meters' auto-calibration on or off as their setup screens do: the
    /// setting saved, then the key up each screen posts to the main window as it closes (F23 for
    /// the voltmeter, F24 for the ammeter), on which the window reads it. (The screens themselves
    /// post nothing here: they look the window up before it is shown, when Mono does not find
    /// it.) While it is on, the calibration timer is held, so that it does not tick on its own
    /// while a test works.</summary>
    void AutoCalibration(bool on)
    {
        var timer = Field<Timer>(ss.Form, "calibrateTimer");
        if (on)
            timer.Stop();
        VOLTMETER_SETUP volt = new VOLTMETER_SETUP();
        volt.Reg2val();
        volt.CALIBRATION_Auto_OnOff = (byte)(on ? 1 : 0);
        volt.Save2Reg();
        P2pQueue.P2PQ.SendWinMsg((uint)ss.Form.Handle, 0x101, 0x86, 0);
        AMPMETER_SETUP amp = new AMPMETER_SETUP();
        amp.Reg2val();
        amp.CALIBRATION_Auto_OnOff = (byte)(on ? 1 : 0);
        amp.Save2Reg();
        P2pQueue.P2PQ.SendWinMsg((uint)ss.Form.Handle, 0x101, 0x87, 0);
        ss.Pump(500);
        Assert.Equal(on, Field<bool>(ss.Form, "voltCalibration"));
        Assert.Equal(on, Field<bool>(ss.Form, "ampCalibration"));
        if (!on)
            timer.Start();
    }

    [Fact]
    public void CalibrateGeneratorsSendsTheCalibrationToEachIdleBoard()
    {
        AutoCalibration(true);
        try
        {
            Mark();
            Choose("CalibrationGen");
            // The wait screen closed itself once the calibration was sent.
            var screen = Field<WaitScreen>(ss.Form, "calibrateScreen");
            Assert.NotNull(screen);
            Assert.False(screen.Visible);
            Assert.Empty(Application.OpenForms.OfType<WaitScreen>());
            AssertCalibrated();
            // The current generators' control mode is switched off after their calibration.
            int mode = -1;
            Assert.True(CanOpenManager.Instance.UploadSdo(ref mode, "I1", 0x2101, 0));
            Assert.Equal(0, mode);
        }
        finally
        {
            Choose("MAIN");
            AutoCalibration(false);
        }
        Assert.True(Field<Control>(ss.Form, "button_navigate").Enabled);
    }

    [Fact]
    public void CalibrationTimersTickSendsTheCalibrationToEachIdleBoard()
    {
        // The main window started its calibration timer at a minute.
        var timer = Field<Timer>(ss.Form, "calibrateTimer");
        Assert.NotNull(timer);
        Assert.True(timer.Enabled);
        var before = Field<WaitScreen>(ss.Form, "calibrateScreen");
        AutoCalibration(true);
        try
        {
            Mark();
            // The tick, as the timer raises it a minute after the start.
            typeof(Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(timer, new object[] { EventArgs.Empty });
            var screen = Field<WaitScreen>(ss.Form, "calibrateScreen");
            Assert.NotNull(screen);
            Assert.NotSame(before, screen);
            Assert.Equal("CALIBRATE GENERATORS", Field<Label>(screen, "label_screenTitle").Text);
            Assert.False(screen.Visible);
            Assert.Empty(Application.OpenForms.OfType<WaitScreen>());
            AssertCalibrated();
            // After a success the timer runs again, its interval a minute longer.
            Assert.True(timer.Enabled);
            Assert.Equal(120000, timer.Interval);
        }
        finally
        {
            AutoCalibration(false);
        }
        Assert.True(Field<Control>(ss.Form, "button_navigate").Enabled);
    }
}
