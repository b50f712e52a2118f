using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperSverker;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Calibration;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// The factory calibration from the program's start, as the README runs it: SYSTEM SETTINGS'
/// calibration button opens SverkerCalibrationForm, which finds the multimeter at the address and
/// port typed in it. The meter is the stand-in the boards' stand-in starts (MULTIMETER_PORT, set
/// by SuperSverkerStart) on loopback, reading what the generator under calibration puts out; the
/// form looks for it on the host's second address, which build.sh gives the tests' network
/// namespace as Starter/start.sh gives a run's.
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerCalibrationJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerCalibrationJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    static void Tap(Control c)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
    }

    static Control Named(Control root, string name)
    {
        return All(root).First(c => c.Name == name);
    }

    [Fact]
    public void U1CalibratedByTheAutoRouteIsStoredOnItsBoard()
    {
        var shown = new List<string>();
        string tab = null;
        string[] errors = null;
        DateTime end = DateTime.Now.AddMinutes(3);
        // The taps on the calibration form, each once the form is ready for it (false until then).
        var steps = new Queue<Func<SverkerCalibrationForm, bool>>(new Func<SverkerCalibrationForm, bool>[]
        {
            f =>
            {
                f.textBoxIPAddress.Text = "127.0.0.1";
                f.textBoxPort.Text = "5024";
                Tap(f.stateImageButtonConnect);
                return true;
            },
            f =>
            {
                if (!f.theDMM.CONNECTED || !Named(f, "panelAutoSelected").Visible)
                    return false;
                // Unselect All, then VG1 alone.
                Tap(Named(f, "buttonSelect"));
                Tap(Named(f, "checkBoxAutoVG1"));
                Tap(f.confirm_110x501_startTest);
                return true;
            },
            f =>
            {
                if (!shown.Contains("Connect U1 to measurement equipment") || !f.buttonStartStopTest.Visible || !f.buttonStartStopTest.Enabled)
                    return false;
                Tap(f.buttonStartStopTest);
                return true;
            },
            f =>
            {
                if (f.vg1Data == null || !f.vg1Data.STORED || !f.closeButton.Visible)
                    return false;
                tab = f.tabPageMain.TabPages[0].Text;
                errors = f.currentGenControl.labelError.Take(4).Select(l => l.Text).ToArray();
                Tap(f.closeButton);
                Tap(f.exitButton);
                return true;
            },
        });
        using (var reader = new Timer { Interval = 100 })
        using (var user = new Timer { Interval = 100 })
        {
            // The pictures and messages are read and closed, as a user closes them (from a timer
            // of their own: a timer's tick waits while its last one is in a modal); the question
            // at the exit (write the report to a USB stick first?) answered no.
            var seen = new HashSet<Form>();
            reader.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => (f is ImageBox || f is MsgBox) && seen.Add(f)).ToList())
                {
                    if (box is ImageBox)
                    {
                        shown.Add(((ImageBox)box).Form_Header.Text);
                        Tap(Named(box, "buttonClose"));
                        continue;
                    }
                    shown.Add(Named(box, "labelInformation").Text);
                    Tap(Named(box, Named(box, "buttonCancel").Enabled ? "buttonCancel" : "buttonOK"));
                }
            };
            user.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<SverkerCalibrationForm>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // Past the time a calibration takes the form is left as a user leaves it.
                if (DateTime.Now > end)
                    Tap(form.exitButton);
                else if (steps.Count > 0 && steps.Peek()(form))
                    steps.Dequeue();
            };
            reader.Start();
            user.Start();
            // SYSTEM SETTINGS (which closes MAIN's session), and its calibration button.
            ss.Menu("SystemConfig");
            Tap(Named(ss.Form, "imageButtonCalibrate"));
        }
        ss.Menu("MAIN");

        // The pictures of the connections and the question at the exit, and no error.
        Assert.Equal(new[]
        {
            "Connect Sverker900 and measurement equipment to a network",
            "Connect U1 to measurement equipment",
            "There exists a new Calibration report. \nDo YOU want to write it to an USB-stick before exit?",
        }, shown);
        // U1's four points read on the meter within their limits, and passed.
        Assert.Equal(new[] { "0.000", "0.000", "0.000", "0.000" }, errors);
        Assert.Equal("U1+", tab);
        // The board holds the date of the store, as the program reads it back.
        Assert.Equal(CalibrationData.GetSystemDate().ToString("yyyy-MM-dd"), new VG_CalibrationData("U1").CalDate_String);
    }

    [Fact]
    public void AmmeterReportLimitsOfTheSecondRangeUseItsOwnTolerance()
    {
        // The low range's 0.2 A points are read on HI_RES, whose tolerance is 0.0027 A (its
        // 0.05 A points on ULTRA_HI_RES, 0.002225 A); the stored limits straddle the reading.
        IO_AM_LowRange_CalibrationData am = new IO_AM_LowRange_CalibrationData("IO", new List<string>());
        am.DMM_MeasuredValues[2] = 100000;
        CAL_RECORD rec = new CAL_RECORD(REC_ENTRY.IO_AM_LOW_RANGE_Hd, CAL_RECORD.CAL_BEFORE, 4);

        rec.Update(am);

        Assert.Equal(0.1027, rec.GetRangeData(RANGE.RANGE_21)._lim_upper.Value, 6);
        Assert.Equal(0.0973, rec.GetRangeData(RANGE.RANGE_21)._lim_lower.Value, 6);
    }
}
