using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SuperSverker;
using SuperSverker.hmi;
using SuperSverker.hmi.applications.GeneratorItems;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Calibration;
using SverkerDLL;
using Xunit;
using static SuperSverkerStart;

// SuperSverker's setup jobs as its screens open them, on the boards' stand-in and the registry
// SverkerDLLFixture lays out (a BASIC instrument with no licence file): the date and time, the
// licence setup, the factory calibration's judgement of a reading, the external timer's inputs,
// and the generators' residual voltage.
[Collection("SverkerDLL")]
public class SuperSverkerSetupTests
{
    static void Click(Control control)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
    }

    static void Press(Control button)
    {
        foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }
    }

    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>
    /// Runs action while answering the modal message boxes it opens: each one's text is kept and
    /// the box closed, as a user reads and closes it.
    /// </summary>
    static List<string> AnsweringMessages(Action action)
    {
        var texts = new List<string>();
        using (var timer = new Timer { Interval = 50 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.OfType<GenericToolsForm<InformationMessageBox>>().ToList())
                {
                    texts.Add(string.Join("|", All(form.Child).OfType<Label>().Select(l => l.Text)));
                    form.Close();
                }
            };
            timer.Start();
            // A quit that a program's Application.Exit left in this thread's queue in an earlier
            // test would end the modal box at once.
            Application.DoEvents();
            action();
        }
        return texts;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct Systemtime
    {
        public ushort Year, Month, DayOfWeek, Day, Hour, Minute, Second, Milliseconds;
    }

    [DllImport("coredll.dll")]
    static extern void GetLocalTime(ref Systemtime time);

    static DateTime DeviceTime()
    {
        var s = new Systemtime();
        GetLocalTime(ref s);
        return new DateTime(s.Year, s.Month, s.Day, s.Hour, s.Minute, s.Second);
    }

    [Fact]
    public void DateAndTimeSetOnTheScreenSetTheDeviceClock()
    {
        Func<int, double> setHoursAhead = hours =>
        {
            using (var form = new GenericToolsForm<SetDateTime>(new SetDateTime()))
            {
                form.Show();
                var button = hours > 0 ? "incHourButton" : "decHourButton";
                for (int i = 0; i < Math.Abs(hours); i++)
                    Click(Field<Control>(form.Child, button));
                DateTime before = DeviceTime();
                Click(Field<Control>(form.Child, "confirm_110x501"));
                Assert.False(form.Visible);
                return (DeviceTime() - before).TotalHours;
            }
        };
        Assert.InRange(setHoursAhead(2), 1.99, 2.01);
        Assert.InRange(setHoursAhead(-2), -2.01, -1.99);
    }

    [Fact]
    public void LicenceFileForAnotherSerialNumberIsRefusedAndNoOptionUnlocked()
    {
        // A licence for another instrument, its signature not made with the maker's key.
        string usb = License.USBLicensePath.Replace('\\', '/');
        Directory.CreateDirectory(Path.GetDirectoryName(usb));
        File.WriteAllText(usb, "<license><serialnumber>99999</serialnumber><featurecollection><feature>MAIN</feature>"
            + "<feature>RAMP</feature></featurecollection><signedhash>" + Convert.ToBase64String(new byte[128]) + "</signedhash></license>");
        try
        {
            var l = new License();
            Assert.True(l.initialize(License.USBLicensePath));
            License.ERROR_CODES result;
            Assert.Null(l.GetOptionList_FromLicenseFile(out result));
            Assert.Equal(License.ERROR_CODES.CORRUPT_FILE, result);

            // The licence screen, opened from the system settings: no licence installed, and the
            // one on the USB stick is refused when imported.
            GenericToolsForm<LicenseSetup> form = null;
            var messages = AnsweringMessages(() => form = new GenericToolsForm<LicenseSetup>(new LicenseSetup(false)));
            Assert.Contains("There is no license file on this device", messages.Single());
            using (form)
            {
                form.Show();
                messages = AnsweringMessages(() => Click(Field<Control>(form.Child, "imageButtonLicense")));
                Assert.Contains("The license file to import is corrupt.", messages.Single());
                Click(Field<Control>(form.Child, "confirm_110x501"));
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
            Assert.False(File.Exists(License.LocalLicensePath.Replace('\\', '/')));
            Assert.False(License.CheckOption("RAMP"));
        }
        finally
        {
            File.Delete(usb);
        }
    }

    [Fact]
    public void ExternalTimerStopInputSetNormallyClosedIsSavedAndSentToTheIOBoard()
    {
        // As the measure view's timer panel opens it (ModalExtClockCfg).
        var logic = new ExtTimerBiConfigLogic();
        using (var form = new GenericToolsForm<BiConfigNew>(new BiConfigNew(logic)))
        {
            form.Show();
            Press(Field<Control>(logic, "m_BiStop"));
            var stop = Field<List<ExtTimerBiConfigLogicInputSpecific>>(logic, "m_ExtTimerBiLogicSpecificList").Single(x => x.Type == ExtTimerBinaryInputType.Stop);
            Assert.Contains(Field<Control>(stop, "m_NormallyClosed"), All(form));
            Press(Field<Control>(stop, "m_NormallyClosed"));
            Press(Field<Control>(logic, "m_SaveAndExit"));
            Assert.False(form.Visible);
        }
        var saved = new BI_SETUP();
        saved.Reg2val(@"SOFTWARE\Sverker900\ExtClock");
        Assert.Equal(0x40, saved.NC_Mask & 0x60);
        Assert.Equal(0, saved.NO_Mask & 0x40);
        Assert.Equal(0, saved.CHG_Mask & 0x40);
    }

    static GeneratorType Voltage(string name, double amplitude, double phase, double frequency = 50)
    {
        var type = (GeneratorType)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(VoltageType));
        type.NameId = name;
        type.Amplitude = amplitude;
        type.Phase = phase;
        type.Frequency = frequency;
        type.Active = true;
        type.MODE = (GeneratorModeEnum)1;
        return type;
    }

    [Fact]
    public void ResidualVoltageIsNotAvailableWhenU1ToU3DifferInFrequency()
    {
        // The sum MAIN shows is tapped in SuperSverkerSystemSettingsJobTests; U2 at 60 Hz makes
        // no phasor set with the others, so 3Uo is not shown.
        Assert.True(new GeneratorsResidualVoltage(new List<GeneratorType> { Voltage("U1", 100, 0), Voltage("U2", 100, 240), Voltage("U3", 100, 120) }).IsAvailable);
        Assert.False(new GeneratorsResidualVoltage(new List<GeneratorType> { Voltage("U1", 100, 0), Voltage("U2", 100, 240, 60), Voltage("U3", 100, 120) }).IsAvailable);
    }

    [Fact]
    public void FactoryCalibrationOfAVoltageGeneratorJudgesTheMultimeterReading()
    {
        var u1 = new VG_CalibrationData("U1");
        // The check after calibration at +70 V: 120 mV off is 0.171 % and within the 125 mV
        // allowed; 130 mV off fails the generator.
        u1.CURRENT_TEST = (int)CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_AFT;
        Assert.Equal(70000, u1.VALUE_TO_SET);
        Assert.Equal(0.171, u1.calculateError(70120.0), 3);
        Assert.True(u1.PASSED);
        Assert.Equal(u1.OK_COLOR, u1.BACK_GROUND_ERR);
        u1.calculateError(69870.0);
        Assert.False(u1.PASSED);

        // The coarse negative step sets -300 V and allows 240 mV.
        u1.CURRENT_TEST = (int)CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_BEF;
        Assert.Equal(-300000, u1.VALUE_TO_SET);
        Assert.Equal("300 V -", u1.VALUE_TO_DISPLAY);
        u1.calculateError(-300200.0);
        Assert.Equal(u1.OK_COLOR, u1.BACK_GROUND_ERR);
        u1.calculateError(-300250.0);
        Assert.Equal(u1.ERROR_COLOR, u1.BACK_GROUND_ERR);
    }
}
