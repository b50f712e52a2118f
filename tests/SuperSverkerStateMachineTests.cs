using SuperSverker.logic;
using SverkerDLL;
using Xunit;

/// <summary>
/// The state machine on the instrument as the SverkerDLL tests lay it out (the boards' stand-in,
/// the registry's Devices key), which the device database it takes is read from.
/// </summary>
[Collection("SverkerDLL")]
public class SuperSverkerStateMachineTests
{
    [Fact]
    public void StateMachineStatesSavedToRegistryAreLoadedBack()
    {
        // Keys of this test's own, laid out as an application's: its states and, beside them, the
        // BiSettings every state takes.
        const string key = "SOFTWARE\\Sverker900\\APP\\LOGIC_TEST\\States";
        BI_SETUP bi = new BI_SETUP();
        bi.SetDefault();
        bi.TRIP_Mask_ = 0x04;
        bi.Save2Reg("SOFTWARE\\Sverker900\\APP\\LOGIC_TEST\\BiSettings");
        TheStateMachine sm = new TheStateMachine(null, SverkerDLL.Database.DeviceDatabase.Instance, 3);
        try
        {
            MachineState fault = new MachineState(MachineState.STATE_TYPE.ON);
            fault.M_TIME = 1.5f;
            fault.T_TIME = 0.25f;
            fault.ON_TRIP = MachineState.TRIP_TYPE.TRIP;
            fault.TRIP_NAME = "Trip {0:F03}";
            MachineState offDelay = new MachineState(MachineState.STATE_TYPE.OFF_DELAY);
            offDelay.Property.last_state = true;
            MachineState unused = new MachineState(MachineState.STATE_TYPE.ON);
            sm.AddState(fault, 1);
            sm.AddState(offDelay, 2);
            sm.AddState(unused, 3);
            sm.Save2Reg(key, 3);

            // Loading stops after the state marked last, and an end state is put after it.
            Assert.Equal(3, sm.LoadFromReg(key));
            Assert.NotSame(fault, sm.States[1]);
            Assert.Equal(MachineState.STATE_TYPE.ON, sm.States[1].STATE_T);
            Assert.Equal(MachineState.TRIP_TYPE.TRIP, sm.States[1].ON_TRIP);
            Assert.Equal(1.5f, sm.States[1].M_TIME);
            Assert.Equal(0.25f, sm.States[1].T_TIME, 5);
            Assert.Equal("Trip {0:F03}", sm.States[1].TRIP_NAME);
            Assert.Equal("ON STATE", sm.States[1].STATE_NAME);
            Assert.Equal(MachineState.STATE_TYPE.OFF_DELAY, sm.States[2].STATE_T);
            Assert.Equal(MachineState.STATE_TYPE.END_STATE, sm.States[3].STATE_T);
            Assert.Equal(0x04, sm.States[2].bi_setup.TRIP_Mask_);

            // A state never saved is a read failure, and loading ends before it.
            Assert.Equal(1, sm.LoadFromReg("SOFTWARE\\Sverker900\\APP\\LOGIC_TEST\\None"));
        }
        finally
        {
            sm.Exit();
            // The machine's warning thread ends on a message with COB-ID 0xffff.
            uint q = P2pQueue.P2PQ.CreatePdoQ("CanWarningEmcyQueue", 64, false);
            P2pQueue.P2PQ.WritePdoQ(q, new P2pQueue.PdoQmsg(0xffff), 200);
            P2pQueue.P2PQ.Close(q);
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Sverker900\\APP\\LOGIC_TEST");
        }
    }

    [Fact]
    public void AnEventJustBeforeTheTripOnTheSameInputIsMergedIntoTheTrip()
    {
        // BI1 (bit 1) reported as an event 5 ms before its trip: one trip remains, at the trip's time.
        BI_EVENT_Container c = new BI_EVENT_Container(1, 0x1E);
        c.StoreEvent(0, 0x02, 995, 0x02, BI_EVENT_Element.BI_EVENT_TYPE.EVENT);
        c.StoreEvent(0, 0x02, 1000, 0x02, BI_EVENT_Element.BI_EVENT_TYPE.TRIP);
        c.FilterEventContainer();
        BI_EVENT_Element trip = Assert.Single(c.GET_EVENT_LIST_AT(0));
        Assert.Equal(BI_EVENT_Element.BI_EVENT_TYPE.TRIP, trip.EVENT_TYPE);
        Assert.Equal(1000u, trip.TIME_STAMP);
    }
}
