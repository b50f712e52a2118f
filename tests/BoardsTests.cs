using System;
using System.IO;
using System.Threading;
using LowLevel;
using Xunit;

/// <summary>
/// The boards' stand-in (stubs/boards) reached through LowLevel's own CAN clients, as the
/// programs reach it with CAN_BUS set.
/// </summary>
public class BoardsTests : IDisposable
{
    public BoardsTests()
    {
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("CAN_BUS", null);
    }

    [Fact]
    public void StatusVersionsAndWrittenValueReadBackOverCANopen()
    {
        CANopen can = new CANopen(1000000);
        try
        {
            // The IO board's boot loader (node 9, its address) answers; it has an application in flash.
            Assert.True(can.Ensure(0x39, 0));
            Assert.Equal(0x00010000, can.SdoUpload(9, 0x1002, 0));
            Assert.Equal("R01E", CANopen.FromGQB(can.SdoUpload(9, 0x6305, 0)));
            Assert.Equal("R02A", CANopen.FromGQB(can.SdoUpload(9, 0x6304, 0)));
            // Ensure starts the application, which then answers as node 0x39 with its type.
            Assert.True(can.Ensure(0x39, 3));
            Assert.Equal("ST000001", can.SdoGQBAUpload(0x39, 0x100D));
            can.SdoDownload(0x39, 0x2049, 2, 1500);
            Assert.Equal(1500, can.SdoUpload(0x39, 0x2049, 2));
            CANopenException e = Assert.Throws<CANopenException>(() => can.SdoUpload(0x39, 0x5555, 0));
            Assert.Equal(0x06020000, e.AbortCode);
            // Back to the boot loader, as at power-on, for the tests that follow.
            can.SdoDownload(0x39, 0x6300, 0, 0);
        }
        finally
        {
            can.Close();
        }
    }

    [Fact]
    public void FlashedImageIsReadBackAsTheApplicationCrc()
    {
        ushort[] data = new ushort[400];
        int sum = 0;
        for (int i = 0; i < data.Length; i++) sum += data[i] = (ushort)(i * 37 + 5);
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
        using (StreamWriter w = new StreamWriter(path))
        {
            w.WriteLine(HexRecord.Format(0, HexRecord.ELA, 0x003D));
            for (int i = 0; i < data.Length; i += 16)
                w.WriteLine(HexRecord.Format(0x8000 + i, HexRecord.DATA, data, i, 16));
            w.WriteLine(HexRecord.Format(0, HexRecord.EOF));
        }
        F28069Memory image = new F28069Memory(path);
        CANopen can = new CANopen(1000000);
        try
        {
            // As AutoExec does: the boot loader of I1 (address 1) takes the image.
            Assert.True(can.Ensure(0x21, 0));
            can.Flash(1, image, null);
            Assert.Equal(-sum & 0xffff, can.SdoUpload(1, 0x6303, 0));
            // Flash ends with a reset: the boot loader answers, not the application.
            Assert.Throws<TimeoutException>(() => can.SdoUpload(0x21, 0x1002, 0));
        }
        finally
        {
            can.Close();
            File.Delete(path);
        }
    }

    [Fact]
    public void CanMonitorReceivesTheHeartbeatABoardSends()
    {
        CANopen can = new CANopen(1000000);
        CanMonitor monitor = new CanMonitor();
        AutoResetEvent heard = new AutoResetEvent(false);
        try
        {
            monitor.Id = 0x700;
            monitor.IdMask = 0x780;
            monitor.Frame += (s, e) => { if (e.ID == 0x714 && e.Data[0] == 5) heard.Set(); };
            monitor.Monitor();
            Assert.True(can.Ensure(0x14, 1));
            can.SdoDownload(0x14, 0x1017, 0, 50);
            Assert.True(heard.WaitOne(2000));
            can.SdoDownload(0x14, 0x1017, 0, 0);
            can.SdoDownload(0x14, 0x6300, 0, 0);
        }
        finally
        {
            monitor.Close();
            can.Close();
        }
    }
}
