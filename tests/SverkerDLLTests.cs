using System;
using System.Collections.Generic;
using System.Text;
using Halloween;
using Microsoft.Win32;
using P2pQueue;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using Xunit;

/// <summary>
/// The boards' stand-in as the CAN bus and the registry's Devices key as on the instrument (the
/// boards of stubs/boards/Boards.txt). CanOpenManager, SystemDictionary and DeviceDatabase are
/// process singletons, so one fixture lays this out before any of them is made.
/// </summary>
public class SverkerDLLFixture : IDisposable
{
    public static readonly string[] Names = { "I1", "I2", "I3", "U1", "U2", "U3", "U4", "IO" };

    public SverkerDLLFixture()
    {
        Environment.SetEnvironmentVariable("CAN_BUS", "Boards.BoardsCan, Boards");
        int[] types = { 2, 2, 2, 1, 1, 1, 1, 3 };
        int[] instances = { 1, 2, 3, 4, 5, 6, 7, 9 };
        for (int i = 0; i < Names.Length; i++)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sverker900\Devices\" + Names[i]))
            {
                k.SetValue("ID", Names[i]);
                k.SetValue("INSTANCE", instances[i]);
                k.SetValue("TYPE", types[i]);
                k.SetValue("AVAILABLE", 1);
                k.SetValue("SLAVEOPTION", 1);
                k.SetValue("MASTEROPTION", 1);
            }
        }
        // U1 leads the voltage generators in series (active, AC, mode Serial, no supply).
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sverker900\Devices\U1"))
            k.SetValue("DEVICE_SETUP", new byte[] { 1, 1, (byte)GeneratorModeEnum.Serial, 0, 0 }, RegistryValueKind.Binary);
        new DEFAULT_GENERATOR_SETUP { CG_rms = 1000, VG_rms = 10000, frequency = 50000, phase_2 = 240000, phase_3 = 120000 }.Save2Reg();
        // Halloween's bus may have been opened by an earlier test without the stand-in.
        SShw.Close_CAN();
        SShw.Open_CAN(0, CAN.HiCOCAN_baudrates.HiCOCAN_BAUD1M);
        foreach (string name in Names)
            CanOpenManager.Instance.StartPiccoloApplication(name);
    }

    public void Dispose()
    {
        // The boards go back to their boot loaders, as at power-on, for the tests that follow.
        foreach (string name in Names)
            CanOpenManager.Instance.ResetBoard(name, 1, 500);
        // Ends the bus manager's thread, which would otherwise keep the process alive.
        CanOpenManager.Instance.CloseInterface();
        Environment.SetEnvironmentVariable("CAN_BUS", null);
    }
}

// Every class on the stand-in shares the one fixture: it is made once and disposed after them all.
[CollectionDefinition("SverkerDLL")]
public class SverkerDLLCollection : ICollectionFixture<SverkerDLLFixture> { }

[Collection("SverkerDLL")]
public class SverkerDLLTests
{
    [Fact]
    public void WorksheetIsDownloadedToAGeneratorAndActivatedThroughTheIOBoard()
    {
        CanOpenManager can = CanOpenManager.Instance;
        DeviceDatabase db = DeviceDatabase.Instance;
        GeneratorBase i1 = db.GetGeneratorObject("I1");
        // As the generator table does: 2 A at 50 Hz, fundamental 100 %.
        i1.setCurrentWorksheet(false, 1, false);
        i1.writeProperties("MAIN", 1, new List<string> { "0", "2", "0", "50", "100", "0", "0", "0", "0" });
        db.WriteWorksheetToBoard(1, true);
        // As the state machine does: I1 follows the IO board's worksheet, which then starts 1.
        can.EnableSystemStateRelayBroadcasting(true);
        can.EnableSystemStateRelayReception(true, "I1");
        can.ActivateWorksheet(1, 0);

        int value = 0;
        Assert.True(can.UploadSdo(ref value, "I1", 0x2008, 1));
        Assert.Equal(2828, value); // peak in mA: 2 A * 1.414
        Assert.True(can.UploadSdo(ref value, "I1", 0x200A, 1));
        Assert.Equal(50000, value);
        Assert.True(can.UploadSdo(ref value, "I1", 0x2100, 0));
        Assert.Equal(1, value);
        can.ActivateWorksheet(0, 0);
        Assert.True(can.UploadSdo(ref value, "I1", 0x2100, 0));
        Assert.Equal(0, value);
    }

    [Fact]
    public void BoardVersionsAndCrcAreRead()
    {
        CanOpenManager can = CanOpenManager.Instance;
        uint data = 0;
        Assert.True(can.GetVersion("U3", ref data, CanOpenManager.GET_APP_MAIN_VERSION));
        Assert.Equal(0x52303241u, data); // "R02A"
        Assert.True(can.GetVersion("U3", ref data, CanOpenManager.GET_BL_MAIN_VERSION));
        Assert.Equal(0x52303145u, data); // "R01E"
        Assert.True(can.GetFlashCRC("U3", ref data, false));
        Assert.Equal(0x7c31u, data);
        Assert.True(can.GetFlashCRC("U3", ref data, true));
        Assert.Equal(0x1e5au, data);
        Assert.True(can.GetApplicationStatus("U3"));
        // The article number, four characters a word, as Utilities.CheckCGImp reads it.
        List<uint> words = new List<uint>();
        Assert.True(can.getGeneratorArticleNumber("U3", 2, ref words));
        Assert.Equal("A1000101", string.Concat(words.ConvertAll(w => Encoding.ASCII.GetString(BitConverter.GetBytes(w)))));
    }

    [Fact]
    public void DeviceDatabaseAndSettingsAreReadFromTheRegistryAndSavedBack()
    {
        DeviceDatabase db = DeviceDatabase.Instance;
        // U1 in series makes U2 and U3 its slaves; U4, the supply, stays out of the chain of 3.
        GENERATOR_SETUP u2 = new GENERATOR_SETUP();
        u2.Reg2val("U2");
        Assert.Equal(GeneratorModeEnum.SerialSlave, u2.mode);
        Assert.Equal(3, u2.connectedDevices);
        Assert.Equal(GeneratorModeEnum.SerialSlave, db.GetActiveGenerators().Find(g => g.NAME == "U3").MODE);

        // A current generator on its own is switched alone; one of a group switches the group.
        db.SetActiveGenerators(false, "I2");
        Assert.False(db.GetActiveGenerators().Find(g => g.NAME == "I2").ACTIVE);
        Assert.True(db.GetActiveGenerators().Find(g => g.NAME == "I1").ACTIVE);
        db.SetActiveGenerators(true, "I2");
        db.SetActiveGenerators(false, "U2");
        foreach (string name in new[] { "U1", "U2", "U3" })
        {
            GENERATOR_SETUP setup = new GENERATOR_SETUP();
            setup.Reg2val(name);
            Assert.False(setup.isActive);
        }
        db.SetActiveGenerators(true, "U2");

        SYSTEM_SETTINGS saved = new SYSTEM_SETTINGS(@"SOFTWARE\Sverker900");
        saved.ZXOnOff = 1;
        saved.KeyBoardLayout = 1053;
        saved.CCModeOnOff = 1;
        saved.Save2Reg(@"SOFTWARE\Sverker900");
        SYSTEM_SETTINGS read = new SYSTEM_SETTINGS(@"SOFTWARE\Sverker900");
        Assert.Equal(1u, read.ZXOnOff);
        Assert.Equal(1053u, read.KeyBoardLayout);
        Assert.Equal(1u, read.CCModeOnOff);
    }

    [Fact]
    public void ExternalTimerTimesFromTheStartToTheStopTrigger()
    {
        // CanOpenManager started the bus manager, whose thread times the external timer.
        uint view = P2PQ.CreateWinQ("AppMeasureViewQ", 256, true);
        uint rx = P2PQ.CreatePdoQ("CanbusManagerCanRxQ", 64, false);
        // As the state machine sends the start and stop triggers: the input in bits 8 to 15 of
        // MDL, the time in ms in MDH.
        P2PQ.WritePdoQ(rx, new PdoQmsg(2) { MDL = 0x100, MDH = 1000 }, 200);
        P2PQ.WritePdoQ(rx, new PdoQmsg(2) { MDL = 0x8000, MDH = 3500 }, 200);
        WinFloatQmsg msg = new WinFloatQmsg();
        Assert.True(P2PQ.ReadWinFloatQ(view, msg, 3000));
        Assert.Equal(0x30064u, msg.cmd); // started
        Assert.True(P2PQ.ReadWinFloatQ(view, msg, 3000));
        Assert.Equal(0x30065u, msg.cmd); // stopped
        Assert.Equal(2.5f, msg.MDL);
        P2PQ.Close(rx);
        P2PQ.Close(view);
    }

    [Fact]
    public void WithoutALicenceFileABasicBoardGetsOnlyItsOptions()
    {
        Assert.Equal((int)SystemSettings.VARIANT.BASIC, CanOpenManager.Instance.GetSystemVariantNr());
        Assert.True(License.CheckOption("MAIN"));
        Assert.True(License.CheckOption("PR_F"));
        Assert.False(License.CheckOption("RAMP"));
        Assert.False(License.CheckOption("SEQR"));
        Assert.False(License.CheckOption("IMPE"));
    }
}
