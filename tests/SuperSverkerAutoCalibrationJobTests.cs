using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SverkerDLL.CANOpen;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// Auto-calibration of the generators from the program's start (SuperSverkerStart): the advanced
/// menu's CALIBRATE GENERATORS shows the wait screen, which has the controller calibrate the IO
/// board and every active generator whose control mode reads 0 (object 0x6125), then closes.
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

    [Fact]
    public void CalibrateGeneratorsSendsTheCalibrationToEachIdleBoard()
    {
        string[] generators = { "I1", "I2", "I3", "U1", "U2", "U3", "U4" };
        int value;
        foreach (string name in generators)
            Assert.False(Calibrated(name, out value), name);
        try
        {
            Choose("CalibrationGen");
            // The wait screen closed itself once the calibration was sent.
            var screen = Field<WaitScreen>(ss.Form, "calibrateScreen");
            Assert.NotNull(screen);
            Assert.False(screen.Visible);
            Assert.Empty(Application.OpenForms.OfType<WaitScreen>());
            foreach (string name in generators.Concat(new[] { "IO" }))
            {
                Assert.True(Calibrated(name, out value), name);
                Assert.Equal(0, value);
            }
            // The current generators' control mode is switched off after their calibration.
            int mode = -1;
            Assert.True(CanOpenManager.Instance.UploadSdo(ref mode, "I1", 0x2101, 0));
            Assert.Equal(0, mode);
        }
        finally
        {
            Choose("MAIN");
        }
        Assert.True(Field<Control>(ss.Form, "button_navigate").Enabled);
    }
}
