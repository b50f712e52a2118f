using System;
using System.IO;
using Halloween;
using Microsoft.Win32;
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
}
