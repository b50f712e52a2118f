using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SuperSverker;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableSelection;
using SuperSverker.hmi.tools;
using SuperSverker.logic;
using SuperSverker.logic.Sessions;
using SuperSverker.Messages.ToGui;
using SverkerDLL;
using SverkerDLL.CANOpen;
using Xunit;

// The sequencer (SEQR). The BASIC variant's licence refuses it, so these tests begin behind the
// check: the session and the screen are made as ApplicationFactory makes them, on the boards'
// stand-in, and each state is set on the screen's state panel (SM_SetupState) as the operator sets it.
[Collection("SverkerDLL")]
public class SuperSverkerSequencerTests : IDisposable
{
    const string Key = @"SOFTWARE\Sverker900\APP\SEQUENCER\Sequencer";
    readonly CanOpenManager can = CanOpenManager.Instance;
    readonly SessionSequencer session;
    Application_Sequencer screen;
    SM_SetupState panel;

    public SuperSverkerSequencerTests()
    {
        Assert.False(License.CheckOption("SEQR"));
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
        // As the program's start lays them out: the application's worksheet keys (the factory backup
        // holds them), the generators' display names and GPIO pins. The MAIN session, which the
        // program loads first, leaves the IO board sending its worksheets and trips.
        foreach (string name in SverkerDLLFixture.Names.Where(n => n != "IO"))
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sverker900\APP\SEQUENCER\Devices\" + name).Close();
        Utilities.Set_U_I_DisplayNames();
        if (!SystemSettings.GpioPinNumber.ContainsKey("U1"))
            Utilities.InitiateInputOutput();
        can.EnableSystemStateRelayResponse(true);
        can.EnableBinaryTripBroadcasting(true);
        session = new SessionSequencer("SEQR", "PREFAULT");
    }

    public void Dispose()
    {
        session.CloseTestSession();
        screen?.Dispose();
        // The state machines' warning thread ends on a message with COB-ID 0xffff.
        uint q = P2pQueue.P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, false);
        P2pQueue.P2PQ.WritePdoQ(q, new P2pQueue.PdoQmsg(0xffff), 200);
        P2pQueue.P2PQ.Close(q);
        // Nor is there a measure view to read the status the meter's thread sends it when a run starts.
        q = P2pQueue.P2PQ.CreateWinQ("AppMeasureViewQ", 256, true);
        while (P2pQueue.P2PQ.ReadWinFloatQ(q, new P2pQueue.WinFloatQmsg(), 0)) { }
        P2pQueue.P2PQ.Close(q);
        Registry.LocalMachine.DeleteSubKeyTree(Key, false);
    }

    static IEnumerable<Control> All(Control control) =>
        control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    void Open()
    {
        screen = new Application_Sequencer(800, 400, "SEQR");
        screen.Initialize();
        panel = (SM_SetupState)typeof(Application_Sequencer).GetField("SetupState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
    }

    void Press<T>() where T : DisableSelectionImageButton => typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
        .Invoke(All(panel).OfType<T>().Single(), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });

    void Go(string arrow) =>
        screen.EventListener_StateSelectButton(All(panel).OfType<DisableConfirmationButton>().Single(b => b.Text == arrow));

    // Starts the sequence and waits for its end; returns the state rows (number, tripping BI, time
    // in ms) of the result table the session shows, and closes it.
    List<string> Run(List<string> panelTexts)
    {
        var done = new ManualResetEvent(false);
        var rows = new List<string>();
        session.MessageToGuiAction = m =>
        {
            if (m is GenTabUpdate) panelTexts.Add(((GenTabUpdate)m).TPe.trip_panel_text);
            else if (m is GenerationEnd) done.Set();
        };
        // The main window sends the heartbeat the IO board watches.
        using (new System.Threading.Timer(_ => can.SendHeartbeat(1905, 5), null, 0, (int)SystemSettings.HEARTBEAT_TIME))
        {
            session.StartTestSession("PREFAULT", "");
            for (int i = 0; i < 100 && !done.WaitOne(100); i++)
            {
                foreach (Form_TripLog log in Application.OpenForms.OfType<Form_TripLog>().ToList())
                {
                    // The state, its tripping input and its time; the generators' columns between
                    // them are shown unless the log is condensed.
                    ListView list = All(log).OfType<ListView>().Single();
                    var headers = list.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToList();
                    int[] shown = { 0, headers.IndexOf("BI"), headers.IndexOf("Time: ms") };
                    rows = list.Items.Cast<ListViewItem>().Where(r => r.Text != "Σt")
                        .Select(r => string.Join(";", shown.Select(c => r.SubItems[c].Text))).ToList();
                    log.BeginInvoke((Action)log.Close);
                }
            }
        }
        Assert.True(done.WaitOne(0));
        return rows;
    }

    // The IO board's worksheet after this one's binary-input trip (0x2040) and after its time out (0x204A).
    int[] Next(uint worksheet) => new uint[] { 0x2040, 0x204A }.Select(index =>
    {
        int next = -1;
        can.UploadSdo(ref next, "IO", index, worksheet);
        return next;
    }).ToArray();

    [Fact]
    public void SequenceRunsStateByStateOnTheBoardsAndShowsHowEachStateEnded()
    {
        Open();
        Press<State_right_110x38>(); // trip on a binary input: the relay's BI1 closes after 100 ms
        panel.m_Time_tb.PropertyValue = "500";
        Go(" -> ");
        panel.m_Time_tb.PropertyValue = "200";
        Press<End_Seq_110x38>();
        screen.SaveBISettingCurrentState(); // as the start button saves the state shown

        var texts = new List<string>();
        List<string> rows = Run(texts);
        Assert.Equal(new[] { "S1: {0:F03} s", "TRIP[1] {0:F03} s", "S2: {0:F03} s", "SEQ END" }, texts);
        // State 1 ended on BI1's trip, state 2 ran out its 200 ms.
        Assert.Equal(2, rows.Count);
        Assert.Equal("1;1;100", rows[0]);
        Assert.Equal("2;;200", rows[1]);
    }

    [Fact]
    public void AStateSetToStopEndsTheSequenceOnItsTripOrOnItsTimeout()
    {
        Open();
        Press<State_right_110x38>();
        Press<Stop_On_Trip_110x38>();
        panel.m_Time_tb.PropertyValue = "500";
        Go(" -> ");
        Press<End_Seq_110x38>();
        Go(" << "); // leaving state 2 saves it
        var texts = new List<string>();
        List<string> rows = Run(texts);
        Assert.Equal(new[] { 0, 2 }, Next(1));
        Assert.Equal(new[] { "S1: {0:F03} s", "TRIP[1] {0:F03} s", "SEQ END" }, texts);
        Assert.Equal("1;1;100", Assert.Single(rows));

        // End on time out instead: the state runs out its 20 ms before BI1 closes, and stops there.
        Press<End_Timeout_94x38>();
        panel.m_Time_tb.PropertyValue = "20";
        screen.SaveBISettingCurrentState();
        texts.Clear();
        rows = Run(texts);
        Assert.Equal(new[] { 2, 0 }, Next(1));
        Assert.Equal(new[] { "S1: {0:F03} s", "SEQ END" }, texts);
        Assert.Equal(new[] { "1;;20" }, rows);
    }

    [Fact]
    public void StopOnTripAndEndOnTimeoutExcludeEachOtherAndATripOffIgnoresBoth()
    {
        Open();
        var state = new MachineState(MachineState.STATE_TYPE.ON);
        Press<State_right_110x38>();
        Press<End_Timeout_94x38>();
        Press<Stop_On_Trip_110x38>();
        panel.FromPanel2State(ref state);
        Assert.Equal(MachineState.TRIP_TYPE.TRIP_STOP_EXE, state.ON_TRIP);
        Assert.Equal(MachineState.NO_TRIP_TYPE.NEXT_STATE, state.ON_NO_TRIP);
        Assert.True(state.TRIP_START);
        // Trip off: the two stay selected on the panel, but the state ignores binary inputs and its
        // timer counts down to the end of the state.
        Press<State_right_110x38>();
        panel.FromPanel2State(ref state);
        Assert.Equal(MachineState.TRIP_TYPE.IGNORE, state.ON_TRIP);
        Assert.Equal(MachineState.NO_TRIP_TYPE.IGNORE, state.ON_NO_TRIP);
        Assert.False(state.TRIP_START);
        Assert.Equal(TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT, state.T_MODE);
    }

    [Fact]
    public void DeletingOrAddingAStateShiftsTheStatesAfterItAndTheEndOfTheSequenceFollows()
    {
        for (uint i = 1; i <= 3; i++)
        {
            var stored = new MachineState(MachineState.STATE_TYPE.ON) { StateName = "ABC".Substring((int)i - 1, 1) };
            stored.Property.last_state = i == 3;
            stored.UpdateLocal2Reg(Key, i);
        }
        Open();
        Func<string> sequence = () => string.Join(",", Enumerable.Range(1, screen.GetCurrentLastState()).Select(i =>
        {
            var stored = new MachineState(MachineState.STATE_TYPE.ON);
            return stored.Reg2val(Key, (uint)i) > 0 ? stored.StateName : "?";
        }));
        Go(" >> ");
        Go(" -> "); // goes no further than the end of the sequence
        Assert.Equal("C 3(3)", panel.buttonState.Text);
        screen.DeleteState(); // the state before the deleted end becomes the end
        Assert.Equal("A,B", sequence());
        Assert.Equal("B 2(2)", panel.buttonState.Text);
        Go(" << ");
        screen.AddState();
        Assert.Equal("A,A,B", sequence());
        Go(" -> ");
        Press<End_Seq_110x38>();
        Assert.Equal("A 2(2)", panel.buttonState.Text);
        Press<End_Seq_110x38>();
        Assert.Equal("A,A,B", sequence());
    }
}
