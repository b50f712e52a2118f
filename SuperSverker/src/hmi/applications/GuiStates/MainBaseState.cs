using SuperSverker.hmi.applications.GuiStates.Action;

namespace SuperSverker.hmi.applications.GuiStates
{
    /// <summary>
    /// Base for the main test modes; the STATE strings are the modes SessionMain.SetMachineState
    /// knows.
    /// </summary>
    public abstract class MainBaseState : BaseState<MainBaseAction>
    {
        protected MainBaseState(string stateString)
            : base(stateString)
        {
        }
    }

    /// <summary>
    /// ON: output toggles Off and On.
    /// </summary>
    public class MainOffState : MainBaseState
    {
        public MainOffState()
            : base(HMISettings.MODE_OFF)
        {
            MainOffAction off = new MainOffAction();
            MainOnAction on = new MainOnAction();

            StartAction = off;
            ActiveAction = off;

            off.NextAction = on;
            on.NextAction = off;
        }
    }

    public class MainOnPlusTimeState : MainBaseState
    {
        public MainOnPlusTimeState()
            : base(HMISettings.MODE_ONTIME)
        {
            MainOffAction off = new MainOffAction();
            MainOnAction on = new MainOnAction();

            StartAction = off;
            ActiveAction = off;

            off.NextAction = on;
            on.NextAction = off;
        }
    }

    /// <summary>
    /// OFF+TIME: the second press stops the output and starts the time (Off -> On -> Off+Time).
    /// </summary>
    public class MainOffPlusTimeState : MainBaseState
    {
        public MainOffPlusTimeState()
            : base(HMISettings.MODE_OFFTIME)
        {
            MainOffAction off = new MainOffAction();
            MainOnAction on = new MainOnAction();
            MainOffPlusTimeAction offTime = new MainOffPlusTimeAction();

            StartAction = off;
            ActiveAction = off;

            off.NextAction = on;
            on.NextAction = offTime;
            offTime.NextAction = off;
        }
    }

    public class MainOnPlusTimeHoldState : MainBaseState
    {
        public MainOnPlusTimeHoldState()
            : base(HMISettings.MODE_ONTIME_HOLD)
        {
            MainOffAction off = new MainOffAction();
            MainOnAction on = new MainOnAction();

            StartAction = off;
            ActiveAction = off;

            off.NextAction = on;
            on.NextAction = off;
        }
    }

    /// <summary>
    /// HOLD: from On the hold button waits for a trip, then for the trip before injection, and
    /// back; stopping the output returns to the start action.
    /// </summary>
    public class MainHoldState : MainBaseState
    {
        public MainHoldState()
            : base(HMISettings.MODE_HOLD)
        {
            MainOffAction off = new MainOffAction();
            MainOnAction on = new MainOnAction();
            MainHoldTripAction holdTrip = new MainHoldTripAction();
            MainHoldPreTripAction holdPreTrip = new MainHoldPreTripAction();

            StartAction = off;
            ActiveAction = off;

            off.NextAction = on;
            on.NextAction = holdTrip;
            holdTrip.NextAction = holdPreTrip;
            holdPreTrip.NextAction = holdTrip;
        }
    }
}
