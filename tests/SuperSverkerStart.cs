using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Halloween;
using Microsoft.Win32;
using RegistryWrapper;
using SuperSverker.hmi;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using SverkerDLL;
using SverkerDLL.CANOpen;
using Xunit;

[assembly: TestCollectionOrderer("SuperSverkerLast", "Tests")]

/// <summary>
/// SuperSverker's main program brought up in the test process as its Program.Main does: the
/// registry laid out from the factory backup (Starter/RegBackUp.txt) through RegLoad, the
/// boards' stand-in on the bus (CAN_BUS) with the multimeter's (MULTIMETER_PORT, as a README run of
/// the factory calibration sets it), then the logger, the system settings Main resets, the meters'
/// auto-calibration turned off, MainForm_ApplicationFacade, SSModel and SSController (which loads
/// MAIN), AlbumMgr.Initialize and ImpedanceRecorder.Register; the main window is shown instead of
/// Application.Run.
///
/// Use: put the test class in the collection "SuperSverker" and take the fixture in its
/// constructor:
///
///     [Collection("SuperSverker")]
///     public class MyJobTests
///     {
///         readonly SuperSverkerStart ss;
///         public MyJobTests(SuperSverkerStart ss) { this.ss = ss; }
///
///         [Fact]
///         public void ... { ss.Form / ss.Model / ss.Controller ...; ss.Pump(500); }
///     }
///
/// SSModel can be made only once per process (it fills SystemSettings' tables), so every class
/// shares this one instance: a test leaves the program as it found it (back in MAIN, outputs off).
/// The window and the model are made on the thread the fixture is made on: Pump() pumps that
/// thread's messages where a test runs on it and otherwise only waits, so drive the screens through
/// the controls' own handlers and the controller/model as the screens call them. Dispose stops the
/// fan controller and the bus manager and puts the boards back in their boot loaders.
///
/// The program ends its other threads only by killing its process (SSModel.DeviceExit), and
/// some of them block in the Windows CE stand-in's waits, so build.sh ends the test runner once it
/// has written its results.
/// </summary>
public class SuperSverkerStart : IDisposable
{
    public readonly MainForm_ApplicationFacade Form;
    public readonly SSModel Model;
    public readonly SSController Controller;
    readonly Thread uiThread;

    public SuperSverkerStart()
    {
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
        Environment.SetEnvironmentVariable("MULTIMETER_PORT", "5024");
        // The SD card's log folder, as Starter/start.sh lays it out.
        Directory.CreateDirectory(@"\SDMemory\Logs");
        // The factory backup, copied beside the run's registry: RegLoad appends its CHK_SUM line.
        string dir = Path.Combine(Path.GetTempPath(), "SuperSverkerStart-" + System.Diagnostics.Process.GetCurrentProcess().Id);
        Directory.CreateDirectory(dir);
        string backup = Path.Combine(Path.GetDirectoryName(typeof(SuperSverkerStart).Assembly.Location), "..", "..", "Starter", "RegBackUp.txt");
        File.Copy(backup, Path.Combine(dir, "RegBackUp.txt"), true);
        new RegLoad(Path.Combine(dir, "RegBackUp"));
        // Halloween's bus may have been opened by an earlier test without the stand-in.
        SShw.Close_CAN();
        SShw.Open_CAN(0, CAN.HiCOCAN_baudrates.HiCOCAN_BAUD1M);

        // As Program.Main, up to Application.Run.
        Logger.Initialize("SSLoggerSHmemory", 1024);
        SYSTEM_SETTINGS s = new SYSTEM_SETTINGS();
        s.Reg2val("SOFTWARE\\Sverker900");
        s.ZXOnOff = 0;
        s.Show3UoOnOff = 0;
        s.CCModeOnOff = 0;
        s.CCModeIndex = 0;
        s.Save2Reg("SOFTWARE\\Sverker900");
        IOModule.Instance.SetZXatStateChange();
        // The meters' auto-calibration off (the factory backup has it on), so that the timed
        // generator calibration never shows its wait screen in a test that did not ask for it.
        VOLTMETER_SETUP volt = new VOLTMETER_SETUP();
        volt.Reg2val();
        volt.CALIBRATION_Auto_OnOff = 0;
        volt.Save2Reg();
        AMPMETER_SETUP amp = new AMPMETER_SETUP();
        amp.Reg2val();
        amp.CALIBRATION_Auto_OnOff = 0;
        amp.Save2Reg();
        Form = new MainForm_ApplicationFacade();
        // SSModel lays out the LEDs' pin map, which a test of a session alone may have laid out.
        SystemSettings.GpioPinNumber = new SafeDictionary<string, uint>();
        Model = new SSModel();
        Controller = new SSController(Form, Model);
        AlbumMgr.Initialize();
        ImpedanceRecorder.Register();
        SYSTEM_SETTINGS.SYSTEM_SERIAL_NUMBER = SuperSverker.Utilities.GetSystemSerialNumber();
        uiThread = Thread.CurrentThread;
        Form.Show();
        Pump(500);
    }

    /// <summary>Lets the program work for ms milliseconds, pumping the window's messages when the
    /// test runs on the thread that made it.</summary>
    public void Pump(int ms)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        do
        {
            if (Thread.CurrentThread == uiThread)
                Application.DoEvents();
            Thread.Sleep(20);
        } while (DateTime.Now < end);
    }

    /// <summary>A control and all the controls inside it, as the job tests look the screens through.</summary>
    internal static System.Collections.Generic.IEnumerable<Control> All(Control control)
    {
        return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }

    /// <summary>A control's own handler of an event (OnClick ...), called as the control raises it.</summary>
    internal static void Invoke(Control c, string method, EventArgs e)
    {
        c.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
            .Invoke(c, new object[] { e });
    }

    /// <summary>Acts on the first visible form of type T once it is shown (modal, on this thread);
    /// disposing the timer returned ends the wait for it.</summary>
    internal static System.Windows.Forms.Timer WhenShown<T>(Action<T> act) where T : System.Windows.Forms.Form
    {
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (form == null)
                return;
            timer.Stop();
            timer.Dispose();
            act(form);
        };
        timer.Start();
        return timer;
    }

    /// <summary>MENU, then the menu's choice (a tool's dialog is modal on this thread).</summary>
    public void Menu(string choice)
    {
        var menu = All(Form).OfType<Application_AdvancedMenu>().FirstOrDefault();
        if (menu == null)
        {
            Invoke(All(Form).OfType<SuperSverker.hmi.controls.buttons.DisableConfirmation.MenuButton>().First(), "OnClick", EventArgs.Empty);
            menu = All(Form).OfType<Application_AdvancedMenu>().First();
        }
        Invoke(menu.Controls["button" + choice], "OnClick", EventArgs.Empty);
        Pump(500);
    }

    /// <summary>A touch released on a control, which raises an image button's button_event.</summary>
    internal static void Release(Control c)
    {
        typeof(Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
    }

    /// <summary>A tap on a control as Mono's X11 driver delivers it: the mouse down and up at its
    /// middle through the control's window procedure (a text box takes the focus on the down).</summary>
    internal static void Tap(Control c)
    {
        var wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        IntPtr at = (IntPtr)((c.Height / 2 << 16) | c.Width / 2);
        wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x201, (IntPtr)1, at) });  // WM_LBUTTONDOWN
        wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x202, IntPtr.Zero, at) }); // WM_LBUTTONUP
    }

    /// <summary>The main screen's cell of a generator: "RMS" (amplitude), "ANGLE" (phase) ...</summary>
    public BaseProperty Cell(string generator, string type)
    {
        return All(Form).OfType<BaseProperty>().First(p => p.Visible && p.PropertyType == type
            && p.Owner is Generator && ((Generator)p.Owner).GEN_NAME_ID == generator);
    }

    /// <summary>Taps a cell as a user does, types text on the keypad it opens and taps OK, then
    /// taps nothing more: the main window, left inactive by the keypad, is activated as the next
    /// tap activates it. Returns how many keypads the tap opened; any after the first is cancelled.</summary>
    public int Keypad(BaseProperty cell, string text)
    {
        var shown = new System.Collections.Generic.List<Form>();
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.OfType<GenericToolsForm<KeypadUi>>().FirstOrDefault(f => f.Visible && !shown.Contains(f));
            if (form == null)
                return;
            shown.Add(form);
            var keys = All(form.Child).OfType<ConfirmationImageButton>().ToList();
            if (shown.Count > 1)
            {
                Release(keys.First(k => k.Text == "Cancel"));
                return;
            }
            Release(keys.First(k => k.Text == "Clear"));
            foreach (char c in text)
                Release(keys.First(k => k.Text == c.ToString()));
            Release(keys.First(k => k.Text == "Ok"));
        };
        timer.Start();
        try
        {
            Tap(cell);
            Pump(1000);
            typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(Form, new object[] { Message.Create(Form.Handle, 0x6, (IntPtr)1, IntPtr.Zero) }); // WM_ACTIVATE, WA_ACTIVE
            Pump(1000);
        }
        finally
        {
            timer.Stop();
            timer.Dispose();
        }
        return shown.Count;
    }

    public void Dispose()
    {
        // The fan controller's thread, which SSModel started.
        SuperSverker.logic.AccessWrapperGpio.Instance.CloseFanController();
        // The screens' timers are in no container, so they outlive the window: stopped, lest they
        // tick into the closed bus while a later test pumps this thread.
        foreach (Control c in new Control[] { Form }.Concat(All(Form)))
            foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                if (f.FieldType == typeof(System.Windows.Forms.Timer) && f.GetValue(c) != null)
                    ((System.Windows.Forms.Timer)f.GetValue(c)).Stop();
        if (Thread.CurrentThread == uiThread)
            Form.Close();
        foreach (string name in SverkerDLLFixture.Names)
            CanOpenManager.Instance.ResetBoard(name, 1, 500);
        // Ends the bus manager's thread, which would otherwise keep the process alive.
        CanOpenManager.Instance.CloseInterface();
        Environment.SetEnvironmentVariable("CAN_BUS", null);
        Environment.SetEnvironmentVariable("MULTIMETER_PORT", null);
    }
}

[CollectionDefinition("SuperSverker")]
public class SuperSverkerCollection : ICollectionFixture<SuperSverkerStart> { }

/// <summary>Runs the tests of the programs last: Starter's, Initialization's and AutoExec's, then
/// the collection "SuperSverker". The programs keep their threads and timers running after their
/// windows close, as on the device, and what they leave can end a later test's modal dialog.</summary>
public class SuperSverkerLast : ITestCollectionOrderer
{
    static readonly string[] Programs = { "Test collection for StarterTests", "Test collection for InitializationTests", "Test collection for AutoExecTests", "SuperSverker" };

    public System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> OrderTestCollections(System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> collections)
    {
        return collections.OrderBy(c => Array.IndexOf(Programs, c.DisplayName));
    }
}
