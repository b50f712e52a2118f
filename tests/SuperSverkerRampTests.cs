using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using SuperSverker.logic;
using SuperSverker.logic.Report;
using SuperSverker.logic.Sessions;
using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using Xunit;

/// <summary>
/// Ramping (RAMP), refused by the BASIC variant's licence: its session driven as the ramping
/// screen drives it, on the boards' stand-in. Worksheet 1 holds the prefault values, 2 the ramp
/// rates and 3 the limits; a ramp lasts until the first ramped quantity reaches its limit.
/// </summary>
[Collection("SverkerDLL")]
public class SuperSverkerRampTests : IDisposable
{
    const string Device = "SOFTWARE\\Sverker900\\APP\\RAMPING";
    readonly List<MessageToGui> messages = new List<MessageToGui>();
    readonly ManualResetEvent ended = new ManualResetEvent(false);
    readonly SessionRamping s;

    /// <summary>Every test begins behind the licence check, with the session ApplicationFactory
    /// makes when RAMP is loaded, on the factory registry's RAMPING keys, no generator ramping.</summary>
    public SuperSverkerRampTests()
    {
        Assert.False(License.CheckOption("RAMP"));
        string backup = Path.Combine(Path.GetDirectoryName(typeof(SuperSverkerRampTests).Assembly.Location), "..", "..", "Starter", "RegBackUp.txt");
        foreach (string line in File.ReadAllLines(backup).Where(l => l.Contains("\\APP\\RAMPING\\")))
        {
            string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string path = p[0].Substring("HKEY_LOCAL_MACHINE\\".Length);
            int cut = path.LastIndexOf('\\');
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(path.Substring(0, cut)))
                if (p[1] == "REG_DWORD:") k.SetValue(path.Substring(cut + 1), int.Parse(p[2]), RegistryValueKind.DWord);
                else k.SetValue(path.Substring(cut + 1), p.Skip(2).Select(byte.Parse).ToArray(), RegistryValueKind.Binary);
        }
        // As the program's start does: the generators' LED pins, and MAIN's session before this one
        // has the IO board report its worksheets and inputs.
        uint pin;
        if (!SystemSettings.GpioPinNumber.TryGetValue("I1", out pin))
            SuperSverker.Utilities.InitiateInputOutput();
        CanOpenManager.Instance.EnableSystemStateRelayResponse(true);
        CanOpenManager.Instance.EnableTPDO6(true);
        s = (SessionRamping)ApplicationFactory.CreateTestSession("RAMP", "PREFAULT", null);
        s.MessageToGuiAction = m => { lock (messages) messages.Add(m); if (m is GenerationEnd) ended.Set(); };
        foreach (GeneratorBase g in DeviceDatabase.Instance.GetActiveGenerators().Where(g => !g.IS_SUPPLY))
            Set(g.NAME, 2, "0", "0", "0", "0");
    }

    public void Dispose()
    {
        s.CloseTestSession();
        // The state machine's warning thread ends on a message with COB-ID 0xffff.
        uint q = P2pQueue.P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, false);
        P2pQueue.P2PQ.WritePdoQ(q, new P2pQueue.PdoQmsg(0xffff), 200);
        P2pQueue.P2PQ.Close(q);
        // What the run leaves for the tests after it: the IO board's worksheets 1 and 2 without
        // timeouts, and no meter message for the measure view, which is not shown here.
        IOModule.Instance.SetWorksheetTimeout(1, 0, -1);
        IOModule.Instance.SetWorksheetTimeout(2, 0, -1);
        uint view = P2pQueue.P2PQ.CreateWinQ("AppMeasureViewQ", 256, true);
        while (P2pQueue.P2PQ.ReadWinFloatQ(view, new P2pQueue.WinFloatQmsg(), 0)) { }
        P2pQueue.P2PQ.Close(view);
    }

    /// <summary>As the generator table writes a worksheet: dc, amplitude, phase, frequency (on
    /// worksheet 2 their ramp rates per second).</summary>
    static void Set(string gen, uint ws, params string[] values)
    {
        GeneratorBase g = DeviceDatabase.Instance.GetGeneratorObject(gen);
        g.setCurrentWorksheet(false, ws, false);
        g.writeProperties("RAMP", ws, values.ToList());
    }

    /// <summary>The ramp time the session works out when the screen asks (AppTimers[1], in s).</summary>
    float RampTime()
    {
        s.SessionMessage(new SuperSverker.Messages.ToSession.CalcRampTime());
        float[] t = new float[2];
        uint k = RegBinaryAccess.RegCreateKey(Device);
        RegBinaryAccess.RegReadValue(k, "AppTimers", t);
        RegBinaryAccess.RegCloseKey(k);
        return t[1];
    }

    [Fact]
    public void RampRunsForItsRampTimeAndEndsOnTheTrip()
    {
        // I1 from 1 A towards 2 A at 0.5 A/s: the ramp state lasts 2 s, unless the relay trips
        // (the stand-in closes BI1 100 ms after the outputs go on). No prefault time is set.
        Set("I1", 1, "0", "1", "0", "50");
        Set("I1", 2, "0", "0.5", "0", "0");
        Set("I1", 3, "0", "2", "0", "50");
        s.SetMachineState("SEQUENCE");
        s.StartTestSession("SEQUENCE", "SEQUENCE");
        MachineState ramp = new MachineState(MachineState.STATE_TYPE.ON);
        ramp.Reg2val(Device + "\\Ramping", 2);
        Assert.Equal(2f, ramp.M_TIME);

        Assert.True(ended.WaitOne(10000));
        TripPanelUpdate[] panel = messages.OfType<TripPanelUpdate>().ToArray();
        Assert.Equal("Trip {0:F03}", panel[0].EventArgs.trip_panel_text);
        Assert.Equal(TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT, panel[0].EventArgs.run_timer_mode);
        Assert.Equal("TRIP[1] {0:F03} s", panel[1].EventArgs.trip_panel_text);
        Recording rec = new Recording();
        s.SaveRecording(rec);
        Assert.Equal("RAMP", rec.Instrument);
        Assert.Equal("SEQUENCE", rec.Settings.Mode);
        Assert.Equal("1", rec.Result.Records[0].TrippingBi);
    }

    [Fact]
    public void RampTimeIsTheShortestTimeAnyRampedQuantityNeedsCappedAt2100s()
    {
        // Amplitude 1 A to 2 A at 0.5 A/s: 2 s; U1's frequency 50 Hz to 51 Hz at 1 Hz/s: 1 s.
        Set("I1", 1, "0", "1", "0", "50");
        Set("I1", 2, "0", "0.5", "0", "0");
        Set("I1", 3, "0", "2", "0", "50");
        Assert.Equal(2f, RampTime());
        Set("U1", 1, "0", "10", "0", "50");
        Set("U1", 2, "0", "0", "0", "1");
        Set("U1", 3, "0", "10", "0", "51");
        Assert.Equal(1f, RampTime());
        Set("U1", 2, "0", "0", "0", "0");
        // 10 A at 1 mA/s would take 10000 s.
        Set("I1", 3, "0", "11", "0", "50");
        Set("I1", 2, "0", "0.001", "0", "0");
        Assert.Equal(2100f, RampTime());
        Assert.False(s.GetRampSetupErrorInfo(true));
        Assert.True(s.GetRampSetupErrorInfo(false));
    }

    [Fact]
    public void PhaseRampTurnsTheWayItsSignGivesThroughZero()
    {
        Set("I1", 1, "0", "1", "10", "50");
        Set("I1", 3, "0", "1", "350", "50");
        // Clockwise from 10° to 350° is 20°, counter-clockwise 340°.
        Set("I1", 2, "0", "0", "-10", "0");
        Assert.Equal(2f, RampTime());
        Set("I1", 2, "0", "0", "10", "0");
        Assert.Equal(34f, RampTime());
    }

    [Fact]
    public void NoRampOrALimitAtTheStartValueGivesNoRampTimeAndTellsWhich()
    {
        // What the screen asks before it refuses the start: no delta value at all...
        Set("I1", 1, "0", "1", "0", "50");
        Set("I1", 3, "0", "1", "0", "50");
        Assert.Equal(0f, RampTime());
        Assert.True(s.GetRampSetupErrorInfo(true));
        // ...or a ramped quantity whose limit equals its start value.
        Set("I1", 2, "0", "0.5", "0", "0");
        Assert.Equal(0f, RampTime());
        Assert.False(s.GetRampSetupErrorInfo(true));
        Assert.False(s.GetRampSetupErrorInfo(false));
    }

    [Fact]
    public void TripPanelShowsTheTripTimeInSecondsOrAQuestionMarkAndNamesTheSource()
    {
        // As a recalled result is shown (state 0: no new result is recorded); times in µs.
        s.StateMachineTrip(0x02, 1250000, 0);
        s.StateMachineTrip(0x02, 0x80000000, 0);
        s.StateMachineTrip(0x100, 5000, 0);
        s.StateMachineTrip(0, 0, 0);
        TripPanelUpdateEventArgs[] p = messages.OfType<TripPanelUpdate>().Select(m => m.EventArgs).ToArray();
        Assert.Equal("TRIP[1] {0:F03} s", p[0].trip_panel_text);
        Assert.Equal(1.25f, p[0].timer_value);
        Assert.Equal(TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK, p[0].run_timer_mode);
        Assert.Equal("TRIP[1] ?", p[1].trip_panel_text);
        // A source other than a binary input is shown by its plain name.
        Assert.Equal("U1:CC {0:F03} s", p[2].trip_panel_text);
        Assert.Equal("No TRIP", p[3].trip_panel_text);
        Assert.Equal(TripPanelUpdateEventArgs.TIMER_MODE.OFF, p[3].run_timer_mode);
    }

    [Fact]
    public void PickupIsReadFromTheResultWorksheetAsAcOrDcAndUnderTheGroupsName()
    {
        GeneratorBase i1 = DeviceDatabase.Instance.GetGeneratorObject("I1");
        MachineConfig single = new MachineConfig();
        Set("I1", 4, "0", "1.5", "30", "50");
        RptGenerator r = s.AddResultsToRec(i1, 4, false, single, true, false, true);
        Assert.Equal("I1", r.Name);
        Assert.Equal(1.5, r.Amplitude);
        Assert.Equal(30.0, r.Phase);
        Assert.Null(r.Frequency);
        // At 0 Hz the amplitude is the DC value.
        Set("I1", 4, "2", "0", "0", "0");
        Assert.Equal(2.0, s.AddResultsToRec(i1, 4, false, single, true, false, false).Amplitude);
        // Current generators in parallel report once, through I3, as "I".
        MachineConfig parallel = new MachineConfig();
        parallel.CurrentGenConfig = MachineConfig.GENERATOR_CONFIG.Parallel;
        Assert.Null(s.AddResultsToRec(i1, 4, false, parallel, true, false, false));
        Assert.Equal("I", s.AddResultsToRec(DeviceDatabase.Instance.GetGeneratorObject("I3"), 4, false, parallel, true, false, false).Name);
    }
}
