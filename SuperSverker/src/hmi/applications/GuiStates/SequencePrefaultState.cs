/*
 * Builds a state named PREFAULT whose two actions form a loop. It starts on, and is active on, the
 * off action, whose next action is on, whose next is off again.
 */
using SuperSverker.hmi.applications.GuiStates.Action;

namespace SuperSverker.hmi.applications.GuiStates
{
    public class SequencePrefaultState : SequenceBaseState
    {
        public SequencePrefaultState() : base("PREFAULT")
        {
            SequenceOffAction seqOffAction = new SequenceOffAction();
            SequenceOnAction seqOnAction = new SequenceOnAction();

            this.StartAction = seqOffAction;
            this.ActiveAction = seqOffAction;

            seqOffAction.NextAction = seqOnAction;
            seqOnAction.NextAction = seqOffAction;
        }
    }
}
