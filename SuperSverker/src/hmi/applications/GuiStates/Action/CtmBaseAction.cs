namespace SuperSverker.hmi.applications.GuiStates.Action
{
    /// <summary>
    /// Output off and on actions of the CT magnetization screen.
    /// </summary>
    public abstract class CtmBaseAction : BaseAction<CtmBaseAction>
    {
    }

    public class CtmOffAction : CtmBaseAction
    {
        public override string ToString()
        {
            return HMISettings.MODE_OFF;
        }
    }

    public class CtmOnAction : CtmBaseAction
    {
        public override string ToString()
        {
            return HMISettings.MODE_ON;
        }
    }
}
