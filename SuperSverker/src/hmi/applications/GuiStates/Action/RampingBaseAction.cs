/*
 * Defines the ramping off and on GUI actions as subclasses of one abstract action base, each
 * giving the matching HMISettings mode text as its string form.
 */
namespace SuperSverker.hmi.applications.GuiStates.Action
{
    public abstract class RampingBaseAction : BaseAction<RampingBaseAction> { }

    public class RampingOffAction : RampingBaseAction
    {
        public override string ToString()
        {
            return HMISettings.MODE_OFF;
        }
    }

    public class RampingOnAction : RampingBaseAction
    {
        public override string ToString()
        {
            return HMISettings.MODE_ON;
        }
    }
}
