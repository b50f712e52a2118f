/*
 * Round-trips a FileSection through a file and checks its path lookups and error handling. Values
 * go into subsections with TransferItem and SaveItem, are saved, then read back from a new
 * FileSection on that file with the same calls. Paths nest sections with "/" and pick the nth
 * same-named section or line with a zero-based "[n]".
 */
using System;
using System.IO;
using BulkParser;
using Xunit;

public class BulkParserTests
{
    /// <summary>
    /// A fresh name per call, so no two calls share a file; each caller deletes its own.
    /// </summary>
    static string TempFile()
    {
        return Path.Combine(Path.GetTempPath(), "bulk_" + Guid.NewGuid().ToString("N") + ".txt");
    }

    [Fact]
    public void SectionsAndLinesSavedAndReadBack()
    {
        string path = TempFile();
        try
        {
            FileSection w = new FileSection();
            Section head = w.CreateSubSection("Head");
            // The quotes inside the value make the round trip cover quoted text.
            string name = "Relay \"A\" test";
            int? count = 3;
            double? value = 1.5;
            bool? on = true;
            AccessMode mode = AccessMode.Update;
            head.TransferItem("Name", ref name);
            head.TransferItem("Count", ref count);
            head.TransferItem("Value", ref value, 2);
            head.TransferItem("On", ref on);
            head.TransferItem("Mode", ref mode, AccessMode.Read);
            head.SaveItem("Note", name);
            // Per the asserts below, these two calls leave two Item sections: the first with x =
            // 1, the second, index 1, with x = 2, and no Item[2].
            w.LoadSubSection("Item[5]").SetParam("x", 1);
            w.LoadSubSection("Item").SetParam("x", 2);
            w.Save(path);
            // Save must leave no ".tmp" file next to the target.
            Assert.False(File.Exists(path + ".tmp"));

            FileSection r = new FileSection(path);
            Assert.True(r.LoadedFromFile);
            Section h = r.LoadSubSection("Head");
            string name2 = null; int? count2 = null; double? value2 = null; bool? on2 = null;
            AccessMode mode2 = AccessMode.Read;
            h.TransferItem("Name", ref name2);
            h.TransferItem("Count", ref count2);
            h.TransferItem("Value", ref value2);
            h.TransferItem("On", ref on2);
            h.TransferItem("Mode", ref mode2, AccessMode.Read);
            Assert.Equal(name, name2);
            Assert.Equal(name, h.LoadItem("Note", (string)null));
            Assert.Equal(3, count2);
            Assert.Equal(1.5, value2);
            Assert.Equal(true, on2);
            Assert.Equal(AccessMode.Update, mode2);
            Assert.Equal(2, r.GetSectionList("Item").Count);
            Assert.Equal(2, r.GetInt("Item[1]/x"));
            Assert.Null(r.GetSection("Item[2]"));
            // A missing item reads as null, not as an exception.
            Assert.Null(h.GetInt("Missing"));
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void PathsCreateAndFindNthSectionAndLine()
    {
        FileSection f = new FileSection();
        f.SetParam("A[1]/B/x", 7);
        f.AddTextLine("y = 1");
        f.AddTextLine("y = 2");
        Assert.Equal(2, f.SubSection.Count);
        Assert.Equal(7, f.GetInt("A[1]/B/x"));
        // Without an index the path does not reach A[1], so this reads null.
        Assert.Null(f.GetInt("A/B/x"));
        // Duplicate labels are kept: both y lines count, and y[1] is the second.
        Assert.Equal(2, f.GetLabelCount("y"));
        Assert.Equal(2, f.GetInt("y[1]"));
    }

    [Fact]
    public void BadValuesAndCorruptFiles()
    {
        FileSection f = new FileSection();
        f.SetParam("n", "abc");
        Assert.Null(f.GetInt("n"));
        f.ExceptionOnConversionError = true;
        // Assert.Throws matches the exact type, so the error must be a plain Exception.
        Assert.Throws<Exception>(() => f.GetInt("n"));
        Assert.Throws<FileNotFoundException>(() => new FileSection(TempFile()));

        string path = TempFile();
        try
        {
            // BEGIN and END name different sections, which loading must reject.
            File.WriteAllText(path, "A BEGIN\n  x = 1\nB END\n");
            Assert.Throws<Exception>(() => new FileSection(path));
        }
        finally { File.Delete(path); }
    }
}
