using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Boards;
using Multimeter;
using SuperSverker;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Calibration;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// The factory calibration (SystemSetup's SverkerCalibrationForm) from the program's start: the
/// multimeter's stand-in, on this machine's loopback, reads the DC output of the generator under
/// calibration on the boards' stand-in, and the form connects to it and judges what it reads.
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerCalibrationJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerCalibrationJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    static void Handle(object form, string handler, object sender)
    {
        form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new[] { sender, EventArgs.Empty });
    }

    static void Click(Control c)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
    }

    /// <summary>MENU, then the menu's choice.</summary>
    void Menu(string choice)
    {
        var menu = All(ss.Form).OfType<Application_AdvancedMenu>().FirstOrDefault();
        if (menu == null)
        {
            Click(All(ss.Form).OfType<MenuButton>().First());
            menu = All(ss.Form).OfType<Application_AdvancedMenu>().First();
        }
        Click(menu.Controls["button" + choice]);
        ss.Pump(500);
    }

    static void Set(object owner, string field, object value)
    {
        owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
    }

    void WaitFor(Func<bool> done, int ms)
    {
        for (int t = 0; t < ms && !done(); t += 100)
            ss.Pump(100);
    }

    [Fact]
    public void CalibrationOfU1JudgesWhatTheMultimeterReadsAcrossItsOutput()
    {
        using (var meter = new Meter(0, function => function == "VOLT:DC" ? BoardsCan.Output("U1", 0x2200) / 1000.0 : 0))
        using (var reader = new Timer { Interval = 100 })
        {
            // The connection pictures and messages are read and closed, as a user closes them.
            reader.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f is ImageBox || f is MsgBox).ToList())
                    box.Close();
            };
            reader.Start();
            Application.DoEvents();
            // SYSTEM SETUP (which closes MAIN's session), and its calibration button's form.
            Menu("SystemConfig");
            var form = new SverkerCalibrationForm("SVERKER 900 CALIBRATION");
            try
            {
                form.Show();
                ss.Pump(500);
                // DigitalMultiMeter takes the host's address as the second one its name's lookup
                // lists, and Mono lists one here: the host's address is given as loopback, with the
                // supervision that polls the lookup stopped, and reported as the supervision does.
                form.theDMM.StopSuperVision();
                Set(form.theDMM, "hostAddress", "127.0.0.1");
                Set(form.theDMM, "hostIPAddress", IPAddress.Loopback);
                form.theDMM.SetDMMIsConnected((uint)SverkerCalibrationForm.NETWORK_CONNECTION.NOT_CONNECTED);

                form.textBoxIPAddress.Text = "127.0.0.1";
                form.textBoxPort.Text = meter.Port.ToString();
                form.stateImageButtonConnect.CurrentState = 1;
                Handle(form, "buttonStartStopSearch_Click", form.stateImageButtonConnect);
                WaitFor(() => form.theDMM.CONNECTED, 10000);
                Assert.True(form.theDMM.CONNECTED);

                // Manual selection starts on U1; Start sets its first point, fine positive.
                Handle(form, "buttonStartTest_Click", null);
                Handle(form, "buttonSelectTest_Click", null);
                form.buttonStartStopTest.CurrentState = 1;
                Handle(form, "buttonStartStopTest_Click", form.buttonStartStopTest);
                CalibrationControlGenerator u1 = form.currentGenControl;
                WaitFor(() => u1.labelError[0].Text != "", 30000);

                var expected = new VG_CalibrationData("U1");
                expected.CURRENT_TEST = (int)CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_BEF;
                Assert.Equal((expected.VALUE_TO_SET / 1000.0).ToString("F" + expected.NUMBER_OF_FORMAT_DIGITS), u1.labelMeasured[0].Text);
                Assert.Equal("0.000", u1.labelError[0].Text);
                Assert.Equal(u1.OK_COLOR_GEN, u1.labelError[0].BackColor);

                form.buttonStartStopTest.CurrentState = 0;
                Handle(form, "buttonStartStopTest_Click", form.buttonStartStopTest);
            }
            finally
            {
                // Exit closes the link, switches the generators off and restores the meters' setup;
                // nothing was calibrated before the first point's reading.
                Handle(form, "exitButton_Click", null);
                form.Dispose();
                Menu("MAIN");
            }
        }
    }
}
