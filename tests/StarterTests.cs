using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using LowLevel;
using Microsoft.Win32;
using RegistryWrapper;
using Xunit;

/// <summary>
/// Starter's boot sequence and power-button path, through its own Program (internal, so reached
/// by reflection) with the boards' stand-in on the bus. Starter's paths are fixed under
/// \SDMemory: a folder there from a run is moved aside meanwhile.
/// </summary>
public class StarterTests : IDisposable
{
    const string Root = "/SDMemory";
    readonly string aside = "/SDMemory.aside-" + Guid.NewGuid().ToString("N");
    readonly Type program = Type.GetType("Starter.Program, Starter", true);

    public StarterTests()
    {
        if (Directory.Exists(Root)) Directory.Move(Root, aside);
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
    }

    public void Dispose()
    {
        HalloweenBoardsTests.ResetToBootLoader(0x21);
        Environment.SetEnvironmentVariable("CAN_BUS", null);
        Directory.Delete(Root, true);
        if (Directory.Exists(aside)) Directory.Move(aside, Root);
    }

    [Fact]
    public void BootRestoresTheRegistryFromTheBackupAndWritesItsLog()
    {
        // RegLoad takes a backup under 8192 bytes for missing: 200 values.
        const string key = @"SOFTWARE\Sverker900\StarterTests";
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            for (int i = 0; i < 200; i++) k.SetValue("V" + i, i, RegistryValueKind.DWord);
        new SaveReg2File(key, Root + "/RegBackUp.txt").Save();
        Registry.LocalMachine.DeleteSubKeyTree(key);

        // No programs under /SDMemory/SuperSverker: both starts fail, and the log tells of it.
        program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        ((Power)program.GetField("power", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Stop();

        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
            Assert.Equal(199, k.GetValue("V199"));
        Assert.Contains("SuperSverker.exe", File.ReadAllText(Root + "/Logs/StarterLog.txt"));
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
