/*
 * Runs AutoExec's upgrade on the test thread and checks its outcome. Each test lays out files
 * under /Hard Disk and /SDMemory, builds a MainForm with an UpgradeSW, clicks the form's private
 * buttons through reflection and pumps window messages until the run reaches its last screen. The
 * result comes from UpgradeSW.Response and from the log file, which Program.logFile and UpgradeSW
 * write through one shared StreamWriter. The constructor saves the SD card files a run may
 * overwrite and sets CAN_BUS to Boards.BoardsCan; Dispose undoes this and removes what the run
 * created.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AutoExec;
using AutoExec.Logic;
using Microsoft.Win32;
using RegistryWrapper;
using Xunit;

/// <summary>
/// AutoExec's upgrades as Program runs them: UpgradeSW on its MainForm, answered through the
/// form's buttons, with an upgrade laid out on the stick (/Hard Disk) and the SD card (/SDMemory)
/// and the boards' stand-in on the bus. Files of the SD card that a run replaces are put back.
/// </summary>
public class AutoExecTests : IDisposable
{
    const string Usb = "/Hard Disk", Sd = "/SDMemory";
    /// <summary>
    /// Index 2, Starter.exe, is also overwritten by DeclinedUpgradeStartsStarter with a shell
    /// script, so it must be restored like the other two.
    /// </summary>
    static readonly string[] Kept = { Sd + "/RegBackUp.txt", Sd + "/VERSION.TXT", Sd + "/SuperSverker/Starter.exe" };
    /// <summary>
    /// A null entry records that the file was absent before the test, so Dispose deletes it instead
    /// of writing it back.
    /// </summary>
    readonly byte[][] saved = new byte[Kept.Length][];

    public AutoExecTests()
    {
        Directory.CreateDirectory(Sd);
        for (int i = 0; i < Kept.Length; i++)
            saved[i] = File.Exists(Kept[i]) ? File.ReadAllBytes(Kept[i]) : null;
        EmptyStick();
        // The assembly-qualified type name is set for this test only; Dispose clears the variable
        // again.
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("CAN_BUS", null);
        EmptyStick();
        // Each upgrade that replaces host software leaves one SVERKER_BACKUP_* folder, and
        // NewerHostSoftwareIsCopiedAfterABackup expects exactly one, so leftovers must go.
        foreach (string dir in Directory.GetDirectories(Sd, "SVERKER_BACKUP_*"))
            Directory.Delete(dir, true);
        if (Directory.Exists(Sd + "/UpgradeTest")) Directory.Delete(Sd + "/UpgradeTest", true);
        // Restoring comes last, after the upgrade's own folders are gone.
        for (int i = 0; i < Kept.Length; i++)
        {
            if (saved[i] != null) File.WriteAllBytes(Kept[i], saved[i]);
            else File.Delete(Kept[i]);
        }
    }

    /// <summary>Empties the stick; its folder stays, as it may be a mount point.</summary>
    static void EmptyStick()
    {
        Directory.CreateDirectory(Usb);
        foreach (string entry in Directory.GetFileSystemEntries(Usb))
            if (Directory.Exists(entry)) Directory.Delete(entry, true);
            else File.Delete(entry);
    }

    static void Write(string path, string text)
    {
        // Creates any missing parent folders first, so a test can write deep paths such as
        // SoftwareUpgrade/Host/UpgradeTest in one call.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    static Button FormButton(MainForm form, string name)
    {
        // The button fields are private; if a field name does not match, GetField returns null and
        // GetValue throws a NullReferenceException.
        return (Button)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    /// <summary>Runs the form's messages, as its message loop would, until done is true.</summary>
    static void Pump(Func<bool> done, string what)
    {
        // Gives every wait 120 seconds; with 20 ms sleeps that is at most about 6000 passes before
        // the assertion fails with the given message.
        DateTime end = DateTime.Now.AddSeconds(120);
        while (!done())
        {
            Assert.True(DateTime.Now < end, what);
            // The test thread created the form, so only it can handle the form's messages,
            // including the updates the upgrade thread posts.
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    static void Press(MainForm form, string name)
    {
        Button button = FormButton(form, name);
        // The upgrade thread shows and enables the buttons some time after the form appears, so
        // the click waits for both.
        Pump(() => button.Visible && button.Enabled, name + " was not shown");
        button.PerformClick();
    }

    /// <summary>Starts the upgrade, answers YES, waits for its EXIT and returns the log.</summary>
    static string Upgrade(out int response)
    {
        StreamWriter log = new StreamWriter(Sd + "/LogFile.txt", false);
        // Points Program's static logFile at the same writer passed to UpgradeSW, so the messages
        // of both end up in the one file read back below.
        typeof(MainForm).Assembly.GetType("AutoExec.Program").GetField("logFile").SetValue(null, log);
        MainForm form = new MainForm();
        form.Show();
        UpgradeSW upgrade = new UpgradeSW(form, log);
        // The program ends on the "remove the stick" screen; the test ends it from outside.
        upgrade.threadId.IsBackground = true;
        // The run needs YES first and then OK; Press waits for each button, so the order of these
        // two calls matters.
        Press(form, "button_Yes");
        Press(form, "button_OK");
        // Closed once it shows its last screen, which the upgrade thread waits on.
        Label text = (Label)typeof(MainForm).GetField("label_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        // Response is read only after the last screen appears, since the upgrade thread sets it
        // before then.
        Pump(() => text.Text.Contains(HMIMsg.TEXT_END_UPGRADE), "no last screen");
        response = upgrade.Response;
        form.Close();
        // The log is closed before it is read so that its buffered text is flushed to the file.
        log.Close();
        return File.ReadAllText(Sd + "/LogFile.txt");
    }

    [Fact]
    public void DeclinedUpgradeStartsStarter()
    {
        // Starter's stand-in leaves its process id and waits to be ended.
        string mark = Sd + "/started";
        File.Delete(mark);
        // The script writes its process id to a temporary name and renames it, so the wait below
        // never sees a half-written file; exec keeps that id for the sleeping process.
        Write(Kept[2], "#!/bin/sh\necho $$ > " + mark + ".new\nmv " + mark + ".new " + mark + "\nexec sleep 60\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Kept[2]).WaitForExit();
        StreamWriter log = new StreamWriter(Sd + "/LogFile.txt", false);
        MainForm form = new MainForm();
        form.Show();
        // Without Program.logFile set, this run writes only through the given log.
        new UpgradeSW(form, log);
        Press(form, "button_NO");
        // Waits for both the form's disposal after NO and the script's mark file.
        Pump(() => form.IsDisposed && File.Exists(mark), "Starter was not started");
        log.Close();
        // The id read from the mark ends the script's sleep, so no process outlives the test.
        System.Diagnostics.Process.GetProcessById(int.Parse(File.ReadAllText(mark))).Kill();
        File.Delete(mark);
    }

    [Fact]
    public void NewerHostSoftwareIsCopiedAfterABackup()
    {
        // Installed version 100 against 200 on the stick makes the host software newer, which the
        // test expects to be copied.
        Write(Sd + "/VERSION.TXT", "100");
        Write(Sd + "/UpgradeTest/app.txt", "old");
        Write(Usb + "/SoftwareUpgrade/Host/VERSION.TXT", "200");
        Write(Usb + "/SoftwareUpgrade/Host/UpgradeTest/app.txt", "new");
        int response;
        string log = Upgrade(out response);
        Assert.Equal(UpgradeSW.RESPONSE_REBOOT, response);
        Assert.True(log.Contains("Host SW upgraded"), log);
        Assert.Equal("new", File.ReadAllText(Sd + "/UpgradeTest/app.txt"));
        // Exactly one backup folder must exist, and it must hold the file as it was before the
        // copy.
        string backup = Assert.Single(Directory.GetDirectories(Sd, "SVERKER_BACKUP_*"));
        Assert.Equal("old", File.ReadAllText(backup + "/UpgradeTest/app.txt"));
    }

    [Fact]
    public void HostSoftwareThatIsNotNewerIsLeftAsItIs()
    {
        Write(Sd + "/VERSION.TXT", "200");
        Write(Sd + "/SuperSverker/Starter.exe", "installed");
        Write(Sd + "/UpgradeTest/app.txt", "installed");
        // All Setup_install options are NO, and the stick's host version below equals the
        // installed one.
        Write(Usb + "/AUTOEXEC.XML", "<Sverker900><Autoexec>"
            + "<Setup_install forceHost=\"NO\" forceBoards=\"NO\" userAction=\"NO\" askHost=\"NO\" askBoards=\"NO\" />"
            + "<Setup_backup removeRegBackup=\"NO\" keep=\"-\" /><FTP server=\"\" /></Autoexec></Sverker900>");
        Write(Usb + "/SoftwareUpgrade/Host/VERSION.TXT", "200");
        Write(Usb + "/SoftwareUpgrade/Host/UpgradeTest/app.txt", "same version");
        int response;
        string log = Upgrade(out response);
        Assert.Contains("Host not upgraded", log);
        Assert.Equal(UpgradeSW.RESPONSE_CONTINUE, response);
        // With Starter.exe and app.txt present on the SD card, the log must not report a missing
        // file.
        Assert.DoesNotContain(UpgradeSW.TEXT_DOES_NOT_EXIST, log);
        Assert.Equal("installed", File.ReadAllText(Sd + "/UpgradeTest/app.txt"));
        Assert.Empty(Directory.GetDirectories(Sd, "SVERKER_BACKUP_*"));
    }

    [Fact]
    public void BoardFirmwareIsFlashedWhereTheArticleNumberRuleAllows()
    {
        // The registry backup the upgrade loads names the boards of the stand-in.
        string[] names = { "I1", "I2", "I3", "U1", "U2", "U3", "U4", "IO" };
        int[] types = { 2, 2, 2, 1, 1, 1, 1, 3 };
        int[] instances = { 1, 2, 3, 4, 5, 6, 7, 9 };
        const string devices = @"SOFTWARE\Sverker900\Devices";
        for (int i = 0; i < names.Length; i++)
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(devices + "\\" + names[i]))
            {
                k.SetValue("ID", names[i]);
                k.SetValue("INSTANCE", instances[i]);
                k.SetValue("TYPE", types[i]);
                k.SetValue("AVAILABLE", 1);
            }
        // The Devices keys are saved to RegBackUp.txt, the file the upgrade loads; Dispose
        // restores that file afterwards.
        new SaveReg2File(devices, Sd + "/RegBackUp.txt").Save();
        ushort[] image = { 0x5230, 0x3242, 0x0000, 0x0002, 3, 0, 0x1111, 0x2222 };
        // The firmware file holds three records: an extended linear address, the eight image words
        // at 0x8100, and the end-of-file record.
        Write(Usb + "/SoftwareUpgrade/FW/io.hex", string.Join("\n",
            LowLevel.HexRecord.Format(0, LowLevel.HexRecord.ELA, 0x003D),
            LowLevel.HexRecord.Format(0x8100, LowLevel.HexRecord.DATA, image),
            LowLevel.HexRecord.Format(0, LowLevel.HexRecord.EOF)));
        Write(Usb + "/SoftwareUpgrade/FW/IO_CONFIG.XML",
            "<Sverker900><FW><FwDSP file=\"io.hex\" major=\"R02B\" minor=\"0002\" type=\"3\" crc=\"1234\" /></FW></Sverker900>");
        Write(Usb + "/SoftwareUpgrade/FW/CG_CONFIG.XML",
            "<Sverker900><FW><FwDSP file=\"io.hex\" major=\"R02B\" minor=\"0002\" type=\"2\" crc=\"1234\" />"
            + "<FwCOMPATIBLE AN=\"=B9999999\" /></FW></Sverker900>");
        int response;
        string log = Upgrade(out response);
        Assert.True(response == UpgradeSW.RESPONSE_REBOOT, log);
        // IO_CONFIG's type 3 matches the IO entry (type 3, instance 9), so node 9 is programmed;
        // the CG_CONFIG entry with FwCOMPATIBLE must program nothing of type 2.
        Assert.Contains("Programming node 9 application type 3 R02B.0002", log);
        Assert.DoesNotContain("application type 2", log);
        // The words add up to 0x5230 + 0x3242 + 2 + 3 + 0x1111 + 0x2222 = 0xB7AA, so the board
        // must report -0xB7AA & 0xFFFF = 0x4856.
        int sum = 0;
        foreach (ushort word in image) sum += word;
        LowLevel.CANopen can = new LowLevel.CANopen(1000000);
        Assert.Equal(-sum & 0xffff, can.SdoUpload(9, 0x6303, 0));
        can.Close();
    }

    [Fact]
    public void AnAutoexecFileWithoutFtpElementMeansNoServer()
    {
        // Equal versions of 200 on both sides, but the autoexec file has no FTP element.
        Write(Sd + "/VERSION.TXT", "200");
        Write(Sd + "/SuperSverker/Starter.exe", "installed");
        Write(Usb + "/AUTOEXEC.XML", "<Sverker900><Autoexec>"
            + "<Setup_install forceHost=\"NO\" forceBoards=\"NO\" userAction=\"NO\" askHost=\"NO\" askBoards=\"NO\" />"
            + "<Setup_backup removeRegBackup=\"NO\" keep=\"-\" /></Autoexec></Sverker900>");
        Write(Usb + "/SoftwareUpgrade/Host/VERSION.TXT", "200");
        int response;
        string log = Upgrade(out response);
        Assert.Contains("Host not upgraded", log);
        Assert.Equal(UpgradeSW.RESPONSE_CONTINUE, response);
    }

    [Fact]
    public void ANegativeDwordOfTheRegistryBackupIsLoaded()
    {
        // The backup writes a DWORD as its unsigned bits, so -1 reads 4294967295.
        Write(Sd + "/UpgradeTest/Reg.txt", "HKEY_LOCAL_MACHINE\\SOFTWARE\\UpgradeTest\\Offset REG_DWORD: 4294967295\n"
            + "HKEY_LOCAL_MACHINE\\SOFTWARE\\UpgradeTest\\Gain REG_DWORD: 7\n");
        // loadReg is given the path without its .txt extension.
        new AutoExec.Logic.RegLoad().loadReg(Sd + "/UpgradeTest/Reg");
        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\UpgradeTest"))
        {
            Assert.Equal(-1, k.GetValue("Offset"));
            Assert.Equal(7, k.GetValue("Gain"));
        }
        // The key lies outside the other tests' cleanup, so it is removed here.
        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\UpgradeTest");
    }
}
