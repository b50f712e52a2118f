/*
 * Drives SYSTEM SETTINGS through the shared program fixture, as a user taps it. One test toggles
 * "Show 3Uo", raises U1 with the keypad and checks the residual row on MAIN and its item in the
 * phasor diagram against the phasor sum of the U1-U3 rows. The other test answers the touch
 * calibration's modal dialogs from a timer, then compares the touch driver's registry data with
 * the EEPROM file. Each test puts the program back in its finally, so the next class finds it as
 * the fixture left it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SuperSverker.hmi;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Diagram;
using Xunit;
using static SuperSverkerStart;

/// <summary>
/// SYSTEM SETTINGS from the program's start (SuperSverkerStart), tapped as a user taps them:
/// "Show 3Uo" adds the residual voltage of U1-U3 to MAIN, and the touch calibration is saved to
/// the board's EEPROM (the Windows CE stand-in's file $WINCE_DIR/eeprom).
/// </summary>
[Collection("SuperSverker")]
public class SuperSverkerSystemSettingsJobTests
{
    readonly SuperSverkerStart ss;

    public SuperSverkerSystemSettingsJobTests(SuperSverkerStart ss)
    {
        this.ss = ss;
    }

    static T Field<T>(object o, string name) { return SuperSverkerReportsTests.Field<T>(o, name); }

    /// <summary>SYSTEM SETTINGS, "Show 3Uo" tapped, then MAIN.</summary>
    void TapShow3UoAndReturnToMain()
    {
        ss.Menu("SystemConfig");
        // The same button is tapped again in the finally, and the test then expects no
        // GeneratorVirtual row, so a second call puts the setting back.
        Tap(Field<Button>(All(ss.Form).OfType<SystemSetup>().Single(), "buttonShow3Uo"));
        ss.Menu("MAIN");
    }

    Generator Row(string name)
    {
        return All(ss.Form).OfType<Generator>().Single(g => g.Visible && g.GEN_NAME_ID == name);
    }

    /// <summary>
    /// Turns polar into Cartesian, e.g. amplitude 2 at π/2 radians gives about (0, 2).
    /// </summary>
    static PointF Phasor(double amplitude, double radians)
    {
        return new PointF((float)(amplitude * Math.Cos(radians)), (float)(amplitude * Math.Sin(radians)));
    }

    static double Distance(PointF a, PointF b)
    {
        return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
    }

    [Fact]
    public void Show3UoShowsTheResidualVoltageOfU1ToU3OnMainAndInItsPhasorDiagram()
    {
        Assert.Empty(All(ss.Form).OfType<GeneratorVirtual>());
        // Index 1 is the amplitude text, kept so the finally can type it back.
        string u1 = Row("U1").PropertyStringList[1];
        TapShow3UoAndReturnToMain();
        try
        {
            // U1 raised from the balanced set: 3Uo is the phasor sum of U1-U3, each row's
            // amplitude at its phase in degrees.
            ss.Keypad(Row("U1").PropertyList[1], "40");
            // Index 2 is the phase in degrees, e.g. 40 at 120° is 2.094 rad, giving about (-20,
            // 34.64).
            Func<Generator, PointF> shown = g => Phasor(double.Parse(g.PropertyStringList[1]), double.Parse(g.PropertyStringList[2]) * Math.PI / 180);
            PointF u1u2u3 = new[] { "U1", "U2", "U3" }.Select(n => shown(Row(n))).Aggregate((a, b) => new PointF(a.X + b.X, a.Y + b.Y));
            // The lower bound of 1 rules out a sum still near zero, so the check below cannot pass
            // on an empty residual.
            Assert.InRange(Distance(u1u2u3, PointF.Empty), 1, 1000);

            Generator residual = All(ss.Form).OfType<GeneratorVirtual>().Single(g => g.Visible);
            Assert.Equal("3Uo", residual.GEN_NAME_ID);
            Assert.True(residual.ACTIVE);
            // The residual row must show the same phasor as the rows' sum, to within 0.01.
            Assert.InRange(Distance(shown(residual), u1u2u3), 0, 0.01);

            var diagram = Field<PhasorDiagramHandler>(All(ss.Form).OfType<PhasorDiagram>().First(p => p.Visible), "diagramHandler");
            var drawn = diagram["3Uo"];
            Assert.IsType<ResidualVoltageGeneratorItem>(drawn);
            Assert.Equal("3Uo", drawn.Name);
            Assert.True(drawn.Active);
            Assert.InRange(Distance(Phasor(drawn.Amplitude, drawn.Angle), u1u2u3), 0, 0.01);
        }
        finally
        {
            // U1 is restored while the residual row is still shown, before the second tap hides
            // it.
            ss.Keypad(Row("U1").PropertyList[1], u1);
            TapShow3UoAndReturnToMain();
        }
        Assert.Empty(All(ss.Form).OfType<GeneratorVirtual>());
        Assert.Equal(u1, Row("U1").PropertyStringList[1]);
    }

    [Fact]
    public void TouchCalibrationIsSavedToTheEeprom()
    {
        // Path.Combine throws if WINCE_DIR is unset; the old file is deleted so a stale copy
        // cannot match.
        string eeprom = Path.Combine(Environment.GetEnvironmentVariable("WINCE_DIR"), "eeprom");
        File.Delete(eeprom);
        ss.Menu("SystemConfig");
        try
        {
            SystemSetup setup = All(ss.Form).OfType<SystemSetup>().Single();
            string failed = null;
            // Tap on imageButtonTouchCal blocks in the modal dialogs on this thread, and this
            // timer's ticks answer them from inside that loop; disposing it ends the answers.
            using (var user = new Timer { Interval = 100 })
            {
                // Confirms "Calibrate the touch screen?"; a failed save is read and closed.
                user.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.OfType<GenericToolsForm<ConfirmationMessageBox>>().Where(f => f.Visible).ToList())
                        Release(Field<Control>(box.Child, "confirm_110x501"));
                    foreach (var wait in Application.OpenForms.OfType<Form_TouchCalibWait>().Where(f => f.Visible).ToList())
                    {
                        var ok = Field<Button>(wait, "m_OK");
                        // m_OK shows only once the wait form reports a failure; its caption is
                        // kept so the assertion shows why.
                        if (ok.Visible)
                        {
                            failed = Field<Label>(wait, "m_caption").Text;
                            Tap(ok);
                        }
                    }
                };
                user.Start();
                Application.DoEvents();
                Tap(Field<Control>(setup, "imageButtonTouchCal"));
            }
            Assert.Null(failed);
            Assert.Equal(DialogResult.OK, Field<Form_TouchCalibWait>(setup, "ftc").DialogResult);

            // What the touch driver keeps in the registry is what the EEPROM holds.
            string calibration;
            using (RegistryKey touch = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\TOUCH"))
                calibration = (string)touch.GetValue("CalibrationData");
            Assert.False(string.IsNullOrEmpty(calibration));
            // The whole file text must equal the registry string, not just contain it.
            Assert.Equal(calibration, File.ReadAllText(eeprom));
        }
        finally
        {
            ss.Menu("MAIN");
        }
    }
}
