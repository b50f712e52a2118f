using System;
using System.IO;
using Halloween;
using System.Threading;
using LowLevel;
using Microsoft.Win32;
using P2pQueue;
using RegistryWrapper;
using Xunit;

public class HalloweenTests : IDisposable
{
    const string Key = @"SOFTWARE\HalloweenTests";
    readonly string dir = Path.Combine(Path.GetTempPath(), "halloween_" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    string TempBase()
    {
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, "RegBackUp");
    }

    // RegLoad takes a backup file for missing under 8192 bytes, so every file gets 200 values.
    static void SetValues(string source)
    {
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Key))
        {
            for (int i = 0; i < 200; i++) k.SetValue("Pad" + i, i, RegistryValueKind.DWord);
            k.SetValue("Source", source);
        }
    }

    static object Read(string name)
    {
        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key))
            return k == null ? null : k.GetValue(name);
    }

    [Fact]
    public void LoggerKeepsTheNewestEntriesAndWritesEachOnce()
    {
        string path = TempBase() + ".log";
        Logger.Initialize("HalloweenTests", 2);
        Logger.LoggW("one");
        Logger.LoggW("two");
        Logger.LoggW("three");
        Logger.Write2file(path);
        Logger.Write2file(path);
        string text = File.ReadAllText(path);
        Assert.DoesNotContain("one", text);
        Assert.Contains("two", text);
        Assert.Equal(text.IndexOf("three"), text.LastIndexOf("three"));
    }

    [Fact]
    public void RegLoadTakesAWhenItsCrcHoldsElseB()
    {
        string b = TempBase();
        SetValues("A");
        new SaveReg2File(Key, b + "_A.txt").Save();
        SetValues("B");
        new SaveReg2File(Key, b + "_B.txt").Save();
        // The system file has no CHK_SUM line yet: RegLoad appends one.
        SetValues("sys");
        new SaveReg2File(Key, b + ".txt").Save();
        File.WriteAllLines(b + ".txt", Array.FindAll(File.ReadAllLines(b + ".txt"), l => !l.StartsWith("CHK_SUM:")));
        Registry.LocalMachine.DeleteSubKeyTree(Key);

        new RegLoad(b);
        Assert.Equal("A", Read("Source"));
        Assert.Equal(File.ReadAllText(b + "_A.txt"), File.ReadAllText(b + "_B.txt"));
        Assert.StartsWith("CHK_SUM: 0x", File.ReadAllLines(b + ".txt")[201]);

        SetValues("B");
        new SaveReg2File(Key, b + "_B.txt").Save();
        File.WriteAllText(b + "_A.txt", File.ReadAllText(b + "_A.txt").Replace("REG_SZ: A", "REG_SZ: X"));
        Registry.LocalMachine.DeleteSubKeyTree(Key);
        new RegLoad(b);
        Assert.Equal("B", Read("Source"));

        // A system file whose CHK_SUM line does not hold its sum is refused.
        File.WriteAllText(b + ".txt", File.ReadAllText(b + ".txt").Replace("REG_SZ: sys", "REG_SZ: xyz"));
        Exception e = Assert.Throws<Exception>(() => new RegLoad(b));
        Assert.Contains("corrupt", e.Message);
    }

    [Fact]
    public void SaveReg2FileWritesWhatRegLoadReadsBack()
    {
        string b = TempBase();
        SetValues("two words");
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Key + @"\Sub"))
        {
            k.SetValue("Empty", "");
            k.SetValue("Big", 0x7FFFFFF0, RegistryValueKind.DWord);
            k.SetValue("Q", 1L << 40, RegistryValueKind.QWord);
            k.SetValue("Bin", new byte[] { 0, 7, 255 }, RegistryValueKind.Binary);
        }
        new SaveReg2File(Key, b + "_A.txt").Save();
        File.Copy(b + "_A.txt", b + ".txt");
        Registry.LocalMachine.DeleteSubKeyTree(Key);

        new RegLoad(b);
        Assert.Equal("two words", Read("Source"));
        Assert.Equal(199, Read("Pad199"));
        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(Key + @"\Sub"))
        {
            Assert.Equal("", k.GetValue("Empty"));
            Assert.Equal(0x7FFFFFF0, k.GetValue("Big"));
            Assert.Equal(1L << 40, k.GetValue("Q"));
            Assert.Equal(new byte[] { 0, 7, 255 }, k.GetValue("Bin"));
        }
    }

    [Fact]
    public void RegLoadRestoresANegativeDword()
    {
        // SaveReg2File writes a DWORD unsigned, so -2 stands in the file as 4294967294.
        string b = TempBase();
        SetValues("sys");
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Key))
            k.SetValue("Minus", -2, RegistryValueKind.DWord);
        new SaveReg2File(Key, b + ".txt").Save();
        Registry.LocalMachine.DeleteSubKeyTree(Key);

        new RegLoad(b);
        Assert.Equal(-2, Read("Minus"));
        Assert.Equal("sys", Read("Source"));
    }
}

/// <summary>Halloween's CAN and fan jobs against the boards' stand-in (CAN_BUS).</summary>
public class HalloweenBoardsTests : IDisposable
{
    readonly CANopen can;

    public HalloweenBoardsTests()
    {
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
        can = new CANopen(1000000);
    }

    public void Dispose()
    {
        can.Close();
        ResetToBootLoader(0x14, 0x15, 0x39);
        Environment.SetEnvironmentVariable("CAN_BUS", null);
    }

    /// <summary>Puts the boards whose applications a test started back in their boot loaders,
    /// as they came up.</summary>
    internal static void ResetToBootLoader(params int[] nodes)
    {
        CANopen reset = new CANopen(1000000);
        foreach (int node in nodes)
        {
            try { reset.SdoDownload(node, 0x6300, 0, 1); }
            catch (TimeoutException) { }
        }
        reset.Close();
    }

    [Fact]
    public void PdoSubscriptionFillsItsNamedQueueWithTheListedIdsOnly()
    {
        // Another test may have left Halloween's bus open without the stand-in.
        SShw.Close_CAN();
        SShw.Open_CAN(0, CAN.HiCOCAN_baudrates.HiCOCAN_BAUD1M);
        uint q = SShw.CAN_PdoSubscribe("HalloweenTestsQ", new uint[] { 0x07140000, 0x07FF0000 }, 2);
        try
        {
            Assert.True(can.Ensure(0x14, 1));
            Assert.True(can.Ensure(0x15, 1));
            // Both boards send heartbeats; only 0x714 is subscribed.
            can.SdoDownload(0x15, 0x1017, 0, 20);
            can.SdoDownload(0x14, 0x1017, 0, 50);
            PdoQmsg msg = new PdoQmsg();
            for (int i = 0; i < 3; i++)
            {
                Assert.True(P2PQ.ReadPdoQ(q, msg, 2000));
                Assert.Equal(0x714u, msg.cmd);
                Assert.Equal(5u, msg.MDL);
            }
        }
        finally
        {
            can.SdoDownload(0x14, 0x1017, 0, 0);
            can.SdoDownload(0x15, 0x1017, 0, 0);
            SShw.CAN_PdoUnSubscribe(q);
            SShw.Close_CAN();
        }
    }

    [Fact]
    public void Send2ReturnsTheAnswerToItsRequestAndFailsOnAnAbort()
    {
        SShw.Close_CAN();
        SShw.Open_CAN(0, CAN.HiCOCAN_baudrates.HiCOCAN_BAUD1M);
        try
        {
            Assert.True(can.Ensure(0x39, 3));
            // SDO upload of the IO board's variant, 0x100E: 1 (BASIC).
            CAN.sPCCanMsg msg = new CAN.sPCCanMsg();
            msg.id = 0x639;
            msg.dlc = 8;
            msg.MDL = 0x40 | (0x100E << 8);
            Assert.Equal(8, SShw.CAN_Send2(ref msg, 2, 500));
            Assert.Equal(0x5B9, msg.id);
            Assert.Equal(0x100E00, msg.MDL & 0xFFFFFF00);
            Assert.Equal(1, msg.MDH);

            msg.id = 0x639;
            msg.MDL = 0x40 | (0x5555 << 8);
            Assert.Equal(-1, SShw.CAN_Send2(ref msg, 2, 500));
        }
        finally
        {
            SShw.Close_CAN();
        }
    }

    [Fact]
    public void FanControlRaisesTheDutyCycleWhenTheFinsAreHot()
    {
        // The fan chip (I2C 0x1b) reads 4000 and 2300 rpm, duty cycle 15; U1 (node 0x14) has 60 °C
        // fins. Hot fins raise the duty cycle a step a pass (from 0 after the hand-over), cold
        // ones would set it to 0.
        I2c i2c = I2c.Create(100000);
        i2c.Write(0x1b, new byte[] { 0x00, 80, 46, 0, 0, 0, 0, 15 }, 8);
        Assert.True(can.Ensure(0x14, 1));
        int fins = can.SdoUpload(0x14, 0x221d, 0);
        can.SdoDownload(0x14, 0x221d, 0, 60000);
        Fanctrl fans = new Fanctrl(I2c.Create(100000), new LedCtrl(), Path.GetTempFileName());
        try
        {
            fans.StartFanController();
            // A negative speed hands the fans to the fin temperature.
            fans.SetFanSpeed(0, -1);
            fans.SetFanSpeed(1, -1);
            byte[] duty = new byte[] { 15 };
            for (int i = 0; i < 80 && duty[0] == 15; i++)
            {
                Thread.Sleep(250);
                i2c.WriteAndRead(0x1b, new byte[] { 0x06 }, 1, duty, 1);
            }
            Assert.InRange(duty[0], 1, 14);
        }
        finally
        {
            fans.StopFanCtrl();
            // A new channel: this one holds the fan controller's answers from node 0x14 by now.
            CANopen reset = new CANopen(1000000);
            reset.SdoDownload(0x14, 0x221d, 0, fins);
            reset.Close();
        }
    }
}
