using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using LowLevel;
using Microsoft.Win32;
using RegistryWrapper;
using Xunit;

/// <summary>
/// Starter's boot sequence and power-button path, through its own Program (internal, so reached
/// by reflection) with the boards' stand-in on the bus. Starter's paths are fixed under
/// \SDMemory: the registry backups and programs a run laid out there are put back after each test.
/// </summary>
public class StarterTests : IDisposable
{
    const string Root = "/SDMemory";
    // The registry backups, then the programs Starter runs.
    static readonly string[] Backups = { Root + "/RegBackUp.txt", Root + "/RegBackUp_A.txt", Root + "/RegBackUp_B.txt",
        Root + "/SuperSverker/Initialization.exe", Root + "/SuperSverker/SuperSverker.exe" };
    readonly byte[][] saved = new byte[Backups.Length][];
    readonly Type program = Type.GetType("Starter.Program, Starter", true);

    public StarterTests()
    {
        Directory.CreateDirectory(Root + "/SuperSverker");
        for (int i = 0; i < Backups.Length; i++)
            saved[i] = File.Exists(Backups[i]) ? File.ReadAllBytes(Backups[i]) : null;
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
    }

    public void Dispose()
    {
        HalloweenBoardsTests.ResetToBootLoader(0x21);
        Environment.SetEnvironmentVariable("CAN_BUS", null);
        for (int i = 0; i < Backups.Length; i++)
        {
            if (saved[i] != null) File.WriteAllBytes(Backups[i], saved[i]);
            else File.Delete(Backups[i]);
        }
    }

    [Fact]
    public void BootRestoresTheRegistryFromTheBackupAndWritesItsLog()
    {
        // RegLoad takes a backup under 8192 bytes for missing: 200 values, as the system file and
        // as copy A, which wins.
        const string key = @"SOFTWARE\Sverker900\StarterTests";
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            for (int i = 0; i < 200; i++) k.SetValue("V" + i, i, RegistryValueKind.DWord);
        new SaveReg2File(key, Backups[0]).Save();
        new SaveReg2File(key, Backups[1]).Save();
        Registry.LocalMachine.DeleteSubKeyTree(key);
        string log = Root + "/Logs/StarterLog.txt";
        long logLength = File.Exists(log) ? new FileInfo(log).Length : 0;

        Assert.True(Boot(0));

        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
            Assert.Equal(199, k.GetValue("V199"));
        Assert.True(new FileInfo(log).Length > logLength);
        // A start-up check that fails (a board missing: 255) keeps the main program from starting.
        Assert.False(Boot(255));
    }

    /// <summary>
    /// Runs Starter's boot with stand-ins for the programs it starts: Initialization exits with
    /// the given code, the main program leaves a mark. True when the main program was started.
    /// </summary>
    bool Boot(int initializationExitCode)
    {
        string mark = Root + "/started";
        File.WriteAllText(Backups[3], "#!/bin/sh\nexit " + initializationExitCode + "\n");
        File.WriteAllText(Backups[4], "#!/bin/sh\ntouch " + mark + "\n");
        File.Delete(mark);
        Process.Start("chmod", "+x " + Backups[3] + " " + Backups[4]).WaitForExit();
        program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        ((Power)program.GetField("power", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Stop();
        bool started = File.Exists(mark);
        File.Delete(mark);
        return started;
    }

    [Fact]
    public void PowerButtonSavesTheRegistryAndSwitchesTheGeneratorsOff()
    {
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sverker900"))
            k.SetValue("StarterTest", "saved");
        CANopen can = new CANopen(1000000);
        try
        {
            Assert.True(can.Ensure(0x21, 2));
            can.SdoDownload(0x21, 0x2101, 0, 1);
        }
        finally
        {
            can.Close();
        }

        program.GetMethod("Stop").Invoke(null, new object[] { null, new CancelEventArgs() });
        // The "Shutting Down" splash runs its window on a pool thread until the process ends: it
        // is closed here, so that its message loop takes no window events of later tests.
        Form splash = null;
        for (int i = 0; i < 200 && splash == null; i++, Thread.Sleep(50))
            splash = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.OfType<Label>().Any(l => l.Text.StartsWith("Shutting")));
        Assert.NotNull(splash);
        splash.Invoke(new Action(splash.Close));

        can = new CANopen(1000000);
        try
        {
            Assert.Equal(0, can.SdoUpload(0x21, 0x2101, 0));
        }
        finally
        {
            can.Close();
        }
        uint crc;
        Assert.True(CalcCRC.crc32.Chk_file_crc32(Root + "/RegBackUp_A.txt", out crc));
        Assert.Contains(@"\StarterTest REG_SZ: saved", File.ReadAllText(Root + "/RegBackUp_A.txt"));
    }
}
