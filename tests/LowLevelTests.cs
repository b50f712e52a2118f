/*
 * Drives the low-level layer: CANopen SDO downloads, a Flash of an F28069Memory image read from
 * hex files that HexRecord.Format builds, a license file edited after saving, and an FtpServer
 * subclass listing a folder to a raw client over loopback. Every file goes under one shared temp
 * folder, which the FTP test also serves, so its listing holds the other tests' files too.
 */
using System;
using System.IO;
using System.Net.Sockets;
using LowLevel;
using Xunit;

public class LowLevelTests
{
    static string TempFile(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "lowlevel-tests");
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, name);
    }

    static string WriteHex(params string[] lines)
    {
        string path = TempFile(Guid.NewGuid() + ".hex");
        File.WriteAllLines(path, lines);
        return path;
    }

    [Fact]
    public void SdoDownloadIsConfirmedOrAborted()
    {
        CANopen can = new CANopen(1000000);
        // The download to 0x6300 must complete; the one below must abort with the code checked.
        can.SdoDownload(0x21, 0x6300, 0, 0);
        CANopenException e = Assert.Throws<CANopenException>(() => can.SdoDownload(0x21, 0x2000, 1, 5));
        Assert.Equal(0x08000000, e.AbortCode);
        can.Close();
    }

    [Fact]
    public void FlashSendsTheHexImageByBlockDownload()
    {
        ushort[] data = new ushort[16];
        for (int i = 0; i < data.Length; i++) data[i] = (ushort)(0x100 + i);
        // An ELA record with 0x003D, sixteen words from 0x8100, two more at 0x8110, then EOF.
        string path = WriteHex(
            HexRecord.Format(0, HexRecord.ELA, 0x003D),
            HexRecord.Format(0x8100, HexRecord.DATA, data),
            HexRecord.Format(0x8110, HexRecord.DATA, 7, 8),
            HexRecord.Format(0, HexRecord.EOF));
        F28069Memory image = new F28069Memory(path);
        // The two data records add up: 16 + 2 = 18 words.
        Assert.Equal(18, image.Count);
        // Major is built from the words at offsets 0 and 1, low word first: 0x0100 | 0x0101 << 16;
        // Type likewise from offsets 4 and 5.
        Assert.Equal(0x0100 | (0x0101 << 16), image.Major);
        Assert.Equal(0x0104 | (0x0105 << 16), image.Type);

        int reported = -1;
        CANopen can = new CANopen(1000000);
        // The callback keeps the latest progress; the final call must report every word of the
        // image.
        can.Flash(0x21, image, (done, count) => { reported = done; return false; });
        Assert.Equal(image.Count, reported);
        can.Close();
    }

    [Fact]
    public void HexRecordWithWrongChecksumIsRefused()
    {
        string line = HexRecord.Format(0x10, HexRecord.DATA, 1, 2);
        // Overwrites the record's last byte, its checksum, with 00; the loader must refuse the
        // line.
        string bad = line.Substring(0, line.Length - 2) + "00";
        Assert.Throws<FormatException>(() => new F28069Memory(WriteHex(bad)));
    }

    [Fact]
    public void AlteredLicenceFileIsRefused()
    {
        license lic = new license();
        lic.serialnumber = "1234";
        lic.feature = new string[] { "PR_F_MTT" };
        lic.signedhash = Convert.ToBase64String(new byte[128]);
        string path = TempFile(Guid.NewGuid() + ".xml");
        lic.Save(path);
        // Changes the serial number in the saved XML after the fact.
        File.WriteAllText(path, File.ReadAllText(path).Replace("1234", "4321"));
        license loaded = license.Load(path);
        // The edited file still loads, with serial and features joined by '/', but no longer
        // verifies.
        Assert.Equal("4321/PR_F_MTT", loaded.FeatureCollection);
        Assert.False(loaded.Verify());
    }

    /// <summary>
    /// Accepts any user name with the password "secret" and lists the folder's files with size,
    /// write time and name.
    /// </summary>
    class FolderFtp : Node.FtpServer
    {
        public string Folder;
        protected override bool Login(string username, string password) { return password == "secret"; }
        protected override void List(string pathname, TextWriter output)
        {
            foreach (FileInfo f in new DirectoryInfo(Folder).GetFiles())
                WriteFileInfo(output, (int)f.Length, f.LastWriteTime, f.Name);
        }
    }

    [Fact]
    public void FtpServerListsAFolderToAClient()
    {
        string folder = Path.GetDirectoryName(TempFile("x"));
        File.WriteAllText(Path.Combine(folder, "report.tsv"), "abc");
        // Binding port 0 gets a free port from the system, which is then released for the server.
        TcpListener probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (FolderFtp server = new FolderFtp { Folder = folder })
        {
            server.Listen(port);
            using (TcpClient client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 10000 })
            {
                StreamReader r = new StreamReader(client.GetStream());
                StreamWriter w = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                Assert.StartsWith("220", r.ReadLine());
                w.WriteLine("USER test"); Assert.StartsWith("331", r.ReadLine());
                w.WriteLine("PASS wrong"); Assert.StartsWith("530", r.ReadLine());
                // The client starts over with USER after the refused password.
                w.WriteLine("USER test"); Assert.StartsWith("331", r.ReadLine());
                w.WriteLine("PASS secret"); Assert.StartsWith("230", r.ReadLine());
                w.WriteLine("PORT 127,0,0,2,0,21"); Assert.StartsWith("504", r.ReadLine());
                w.WriteLine("PORT 127,0,0,1,0,21"); Assert.StartsWith("200", r.ReadLine());
                w.WriteLine("PASV");
                string pasv = r.ReadLine();
                // The PASV reply's last two numbers give the data port as high * 256 + low, e.g.
                // 4,1 gives 1025.
                string[] n = pasv.Substring(pasv.IndexOf('(') + 1).TrimEnd(')', '.').Split(',');
                using (TcpClient data = new TcpClient("127.0.0.1", int.Parse(n[4]) << 8 | int.Parse(n[5])) { ReceiveTimeout = 10000 })
                {
                    w.WriteLine("LIST");
                    Assert.StartsWith("150", r.ReadLine());
                    // ReadToEnd returns once the server closes the data connection; the 3-byte
                    // report.tsv shows its size as " 3 ".
                    string listing = new StreamReader(data.GetStream()).ReadToEnd();
                    Assert.Contains(" 3 ", listing);
                    Assert.Contains("report.tsv", listing);
                }
                // 226 arrives on the control connection after the transfer.
                Assert.StartsWith("226", r.ReadLine());
            }
        }
    }

    [Fact]
    public void HexRecordOf32WordsIsLoaded()
    {
        ushort[] data = new ushort[32];
        for (int i = 0; i < data.Length; i++) data[i] = (ushort)(0x200 + i);
        // One record of 32 words, twice the 16 used above.
        F28069Memory image = new F28069Memory(WriteHex(
            HexRecord.Format(0, HexRecord.ELA, 0x003D),
            HexRecord.Format(0x8100, HexRecord.DATA, data),
            HexRecord.Format(0, HexRecord.EOF)));
        Assert.Equal(32, image.Count);
        // The last word sits at 0x3D << 16 + 0x8100 + 31 = 0x3D811F and holds 0x200 + 31 = 0x21F.
        Assert.Equal(0x21F, image[0x3D811F]);
    }
}
