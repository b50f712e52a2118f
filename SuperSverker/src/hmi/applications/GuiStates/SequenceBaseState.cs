/*
 * Abstract base that fixes a GUI state's action type to SequenceBaseAction and passes its state
 * string on.
 */
using SuperSverker.hmi.applications.GuiStates.Action;

namespace SuperSverker.hmi.applications.GuiStates
{
    public abstract class SequenceBaseState : BaseState<SequenceBaseAction>
    {
        protected SequenceBaseState(string stateString) : base(stateString)
        {
        }
    }
}
