/*
 * Tests two round trips of SuperSverker data. In the first, a recording built in memory is stored
 * in a new album, the album is reopened from its head file, and the reloaded recording is checked
 * field by field and then rendered both as TSV text and as a preview string. In the second, a
 * binary-input setup for input 2 is written to the registry under a test key and read back through
 * a fresh wrapper. It is then compared with a sequencer-mode wrapper built over a default state.
 */
using System;
using System.IO;
using SuperSverker;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using SverkerDLL;
using Xunit;

/// <summary>
/// SuperSverker's own logic: recordings kept in an album and shown as text, BI setups kept in the
/// registry.
/// </summary>
public class SuperSverkerLogicTests
{
    /// <summary>
    /// Values are chosen so later asserts can find them in each text form: Time 1234 appears as
    /// "1234 ms" in the TSV and "1.234s" in the preview, and Amplitude 2.5 as "2.50 A" and "2.5A".
    /// </summary>
    static Recording MainRecording()
    {
        Recording rec = new Recording();
        rec.Instrument = "MAIN";
        rec.Name = "Relay \"A\"";
        rec.Comment = "feeder 3";
        rec.MachineConfig.Std = MachineConfig.STD.IEC;
        rec.MachineConfig.NetFreq = MachineConfig.NETFREQ._50Hz;
        rec.MachineConfig.CurrentGenConfig = MachineConfig.GENERATOR_CONFIG.Parallel;
        rec.Settings.Mode = "ON+TIME";
        State s = rec.Settings.States[0];
        s.MaxDuration = 2000;
        s.OffDelay = 100;
        s.BO = State.BO_STATUS.On;
        RptGenerator g = s.Generators[0];
        g.Name = "I1";
        g.Amplitude = 2.5;
        g.Phase = 120;
        g.Frequency = 50;
        ResultRecord r = rec.Result.Records[0];
        r.Event = ResultRecord.RecordEvent.Trip;
        r.Time = 1234;
        r.TrippingBi = "1";
        return rec;
    }

    [Fact]
    public void RecordingSavedToAlbumIsLoadedBackAndShownAsText()
    {
        Utilities.Set_U_I_DisplayNames();
        AlbumMgr.Initialize();
        Assert.NotNull(AlbumMgr.Collection);
        AlbumHead ah = new AlbumHead();
        ah.IdLabel1 = "Station";
        ah.IdText1 = "North";
        AlbumMgr.NewStorageAlbum(ah);
        // The album's folder is named by its Id under AlbumDirectory; Head.s9 in that folder is
        // what the reopen below loads.
        string dir = AlbumMgr.AlbumDirectory + "\\" + ah.Id;
        try
        {
            AlbumMgr.AddRecToStorage(MainRecording());

            // Initializing again and pointing the storage at the head file on disk makes the
            // asserts that follow check the album as reopened, not the instance just written.
            AlbumMgr.Initialize();
            AlbumMgr.SetStorage(new AlbumHead(dir + "\\Head.s9"));
            Assert.Equal("North", AlbumMgr.Storage.Head.IdText1);
            Assert.Equal(1, AlbumMgr.Storage.StoredRecordings);
            Recording rec = AlbumMgr.Storage[0];
            // MainRecording sets no Nr, so 1 here is the number the album holds for its first
            // recording.
            Assert.Equal(1, rec.Nr);
            Assert.Equal("Relay \"A\"", rec.Name);
            Assert.Equal(MachineConfig.GENERATOR_CONFIG.Parallel, rec.MachineConfig.CurrentGenConfig);
            Assert.Equal("ON+TIME", rec.Settings.Mode);
            Assert.Equal(State.BO_STATUS.On, rec.Settings.States[0].BO);
            Assert.Equal(2.5, rec.Settings.States[0].Generators[0].Amplitude);
            Assert.Equal(ResultRecord.RecordEvent.Trip, rec.Result.Records[0].Event);
            Assert.Equal(1234, rec.Result.Records[0].Time);

            StringWriter tsv = new StringWriter();
            Conv.RecordingToTSV(rec, tsv);
            string text = tsv.ToString();
            Assert.Contains("Test 1", text);
            Assert.Contains("Relay \"A\"", text);
            Assert.Contains("Trip time:\t\t1234 ms", text);
            Assert.Contains("\tI1\t2.50 A\t120 °\t50.000 Hz", text);

            string preview = Conv.RecordingToPreview(rec);
            Assert.StartsWith("MAIN, ON+TIME" + Environment.NewLine + "feeder 3", preview);
            Assert.Contains("Trip result: BI[1], Time: 1.234s", preview);
            Assert.Contains("CG mode: Parallel", preview);
            Assert.Contains("I1: 2.5A, 120°, 50.000Hz", preview);
        }
        finally
        {
            // The album is found by Id rather than by a remembered index. Removing the
            // "~"-prefixed folder afterwards ensures no directory from this run stays behind.
            AlbumMgr.DeleteAlbum(AlbumMgr.Collection.FindIndex(h => h.Id == ah.Id));
            Directory.Delete(AlbumMgr.AlbumDirectory + "\\~" + ah.Id, true);
        }
    }

    [Fact]
    public void BiSetupSavedToRegistryIsReadBack()
    {
        // A key of this test's own, under SOFTWARE\Sverker900 as the applications' BiSettings.
        const string key = "APP\\LOGIC_TEST\\BiSettings";
        BiSetupWrapper setup = new BiSetupWrapper(key);
        // Only BinaryInput2 is configured: selected, trip, voltage sensing and NO set,
        // change-of-state cleared.
        BiSetupHelper.SetSelected(setup, BinaryInputType.BinaryInput2, true);
        BiSetupHelper.SetTrip(setup, BinaryInputType.BinaryInput2, true);
        BiSetupHelper.SetVoltage(setup, BinaryInputType.BinaryInput2, true);
        BiSetupHelper.SetNo(setup, BinaryInputType.BinaryInput2, true);
        BiSetupHelper.SetChg(setup, BinaryInputType.BinaryInput2, false);
        setup.BiSetup.HT_Voltage = 24000;
        // The argument to SaveToRegistry is read back below as the key's timing mode, 1.
        setup.SaveToRegistry(1);

        BiSetupWrapper read = new BiSetupWrapper(key);
        Assert.True(BiSetupHelper.IsOn(read, BinaryInputType.BinaryInput2));
        Assert.True(BiSetupHelper.IsVoltageActive(read, BinaryInputType.BinaryInput2));
        Assert.True(BiSetupHelper.IsNoActive(read, BinaryInputType.BinaryInput2));
        Assert.False(BiSetupHelper.IsChgActive(read, BinaryInputType.BinaryInput2));
        // Input 1 was never set, so its voltage flag stays off; the flags are kept per input.
        Assert.False(BiSetupHelper.IsVoltageActive(read, BinaryInputType.BinaryInput1));
        Assert.Equal(24000, read.BiSetup.HT_Voltage);
        // GetTimingMode takes the full path, so the key is prefixed with SOFTWARE\Sverker900.
        Assert.Equal(1, Utilities.GetTimingMode("SOFTWARE\\Sverker900\\" + key));

        // A sequencer state is edited as a copy; its sensing comes from the sequencer's global
        // setup, read from the key it names.
        BI_SETUP state = new BI_SETUP();
        state.SetDefault();
        BiSetupWrapper seq = new BiSetupWrapper(key, ref state, BI_SETUP_MODE.SEQUENCER);
        // The sequencer wrapper's own setup is the default state, with no voltage bits, while its
        // global setup carries the mask saved under the key.
        Assert.Equal(0, seq.BiSetup.VOLTAGE_Mask);
        Assert.Equal(read.BiSetup.VOLTAGE_Mask, seq.GlobalBiSetup.VOLTAGE_Mask);
        // Deletes the whole test subtree so the next run starts without the saved setup; this runs
        // only when every assert above passes.
        Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Sverker900\\APP\\LOGIC_TEST");
    }
}
