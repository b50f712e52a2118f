/*
 * Defines GUI states that each own a two-action toggle: an Off action and an On action linked in a
 * loop through NextAction. Two abstract bases fix the action type through BaseState's generic
 * parameter, one for prefault actions and one for CTM actions. Each base passes a state string on
 * to BaseState. The concrete states differ only in that string and in which action pair they
 * build. Each instance creates its own pair, so no actions are shared between states.
 */
using SuperSverker.hmi.applications.GuiStates.Action;

namespace SuperSverker.hmi.applications.GuiStates
{
    public abstract class PrefaultBaseState : BaseState<PrefaultBaseAction>
    {
        protected PrefaultBaseState(string stateString)
            : base(stateString)
        {
        }
    }
    public abstract class CtmBaseState : BaseState<CtmBaseAction>
    {
        protected CtmBaseState(string stateString)
            : base(stateString)
        {
        }
    }
    /// <summary>
    /// Uses the same "PREFAULT" string as PrefaultPrefaultState but holds CTM actions, so the
    /// string alone does not identify the class.
    /// </summary>
    public class CtmPrefaultState : CtmBaseState
    {
        public CtmPrefaultState()
            : base("PREFAULT")
        {
            var prefaultOffAction = new CtmOffAction();
            var prefaultOnAction = new CtmOnAction();

            // Off is both the start and the active action, so a newly built state begins switched
            // off.
            StartAction = prefaultOffAction;
            ActiveAction = prefaultOffAction;

            // The two links form a cycle, so following NextAction repeatedly alternates Off, On,
            // Off and never reaches a null end.
            prefaultOffAction.NextAction = prefaultOnAction; // Off -> On
            prefaultOnAction.NextAction = prefaultOffAction; // On -> Off
        }

    }
    public class PrefaultPrefaultState : PrefaultBaseState
    {
        public PrefaultPrefaultState()
            : base("PREFAULT")
        {
            var prefaultOffAction = new PrefaultOffAction();
            var prefaultOnAction = new PrefaultOnAction();
           
            StartAction = prefaultOffAction;
            ActiveAction = prefaultOffAction;
          
            prefaultOffAction.NextAction = prefaultOnAction; // Off -> On
            prefaultOnAction.NextAction = prefaultOffAction; // On -> Off
        }

    }
    /// <summary>
    /// Same Off/On cycle as the other prefault states; only the "FAULT" string differs.
    /// </summary>
    public class PrefaultFaultState : PrefaultBaseState
    {
        public PrefaultFaultState()
            : base("FAULT")
        {
            var prefaultOffAction = new PrefaultOffAction();
            var prefaultOnAction = new PrefaultOnAction();

            StartAction = prefaultOffAction;
            ActiveAction = prefaultOffAction;

            prefaultOffAction.NextAction = prefaultOnAction; // Off -> On
            prefaultOnAction.NextAction = prefaultOffAction; // On -> Off
        }

    }

    public class PrefaultSequenceState : PrefaultBaseState
    {
        public PrefaultSequenceState()
            : base("SEQUENCE")
        {
            var prefaultOffAction = new PrefaultOffAction();
            var prefaultOnAction = new PrefaultOnAction();

            StartAction = prefaultOffAction;
            ActiveAction = prefaultOffAction;

            prefaultOffAction.NextAction = prefaultOnAction; // Off -> On
            prefaultOnAction.NextAction = prefaultOffAction; // On -> Off
        }

    }

    public class PrefaultMTTState : PrefaultBaseState
    {
        public PrefaultMTTState()
            : base("MTT")
        {
            var prefaultOffAction = new PrefaultOffAction();
            var prefaultOnAction = new PrefaultOnAction();

            StartAction = prefaultOffAction;
            ActiveAction = prefaultOffAction;

            prefaultOffAction.NextAction = prefaultOnAction; // Off -> On
            prefaultOnAction.NextAction = prefaultOffAction; // On -> Off
        }

    }


}
