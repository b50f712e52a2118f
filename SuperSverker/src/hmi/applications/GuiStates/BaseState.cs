using SuperSverker.hmi.applications.GuiStates.Action;

namespace SuperSverker.hmi.applications.GuiStates
{
    /// <summary>
    /// A test mode of a screen (its STATE string is what the session is told) with a ring of
    /// actions: SetNextAction steps along NextAction, SetStartAction goes back to the first.
    /// </summary>
    public abstract class BaseState<TAction> where TAction : BaseAction<TAction>
    {
        protected BaseState(string stateString)
        {
            STATE = stateString;
        }

        public string STATE { get; private set; }

        public TAction StartAction { get; protected set; }

        public TAction ActiveAction { get; protected set; }

        public void SetNextAction()
        {
            ActiveAction = ActiveAction.NextAction;
        }

        public void SetStartAction()
        {
            ActiveAction = StartAction;
        }
    }
}
