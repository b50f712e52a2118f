/*
 * Ramping GUI states, each built with its own fresh pair of off and on actions and a name passed
 * to the base state. Every state starts with off as both start and active action. The two actions'
 * NextAction links point at each other, so stepping from either lands on the other.
 */
using System;
using SuperSverker.hmi.applications.GuiStates.Action;

namespace SuperSverker.hmi.applications.GuiStates
{
    public abstract class RampingBaseState : BaseState<RampingBaseAction>
    {
        /// <summary>
        /// Protected, so it is reached only through subclasses, each supplying its own state
        /// string.
        /// </summary>
        protected RampingBaseState(String stateString)
            : base(stateString)
        {


        }
    }

    public class RampingPrefaultState : RampingBaseState
    {
        public RampingPrefaultState()
            : base("PREFAULT")
        {
            RampingOffAction off = new RampingOffAction();
            RampingOnAction on = new RampingOnAction();

            this.StartAction = off;
            this.ActiveAction = off;

            // Linking both ways makes the toggle a closed loop: off to on, then on back to off,
            // with no end state.
            off.NextAction = on;
            on.NextAction = off;
        }
    }


    public class RampingRampingState : RampingBaseState
    {
        public RampingRampingState()
            : base("RAMPING")
        {
            RampingOffAction off = new RampingOffAction();
            RampingOnAction on = new RampingOnAction();

            this.StartAction = off;
            this.ActiveAction = off;

            off.NextAction = on;
            on.NextAction = off;
        }
    }

    public class RampingLimitState : RampingBaseState
    {
        public RampingLimitState()
            : base("LIMITS")
        {
            RampingOffAction off = new RampingOffAction();
            RampingOnAction on = new RampingOnAction();

            this.StartAction = off;
            this.ActiveAction = off;

            off.NextAction = on;
            on.NextAction = off;
        }
    }

    public class RampingSequenceState : RampingBaseState
    {
        public RampingSequenceState()
            : base("SEQUENCE")
        {
            RampingOffAction off = new RampingOffAction();
            RampingOnAction on = new RampingOnAction();

            this.StartAction = off;
            this.ActiveAction = off;

            off.NextAction = on;
            on.NextAction = off;
        }
    }



}
