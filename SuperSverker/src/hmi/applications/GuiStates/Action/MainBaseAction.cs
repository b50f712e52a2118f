/*
 * Defines the main output actions as subclasses of one abstract base, each told apart only by the
 * HMISettings mode string its ToString returns.
 */
namespace SuperSverker.hmi.applications.GuiStates.Action {
    /// <summary>
    /// Passes its own type as BaseAction's type argument, so the generic base is bound to this
    /// family of actions.
    /// </summary>
    public abstract class MainBaseAction : BaseAction<MainBaseAction> {
        protected MainBaseAction() {}
    }

    public class MainOffAction : MainBaseAction {
        public override string ToString() {
            return SuperSverker.hmi.HMISettings.MODE_OFF;
        }
    }

    public class MainOnAction : MainBaseAction {
        public override string ToString() {
            return SuperSverker.hmi.HMISettings.MODE_ON;
        }
    }

    public class MainOffPlusTimeAction : MainBaseAction {
        public override string ToString() {
            return SuperSverker.hmi.HMISettings.MODE_OFFTIME;
        }
    }

    public class MainHoldTripAction : MainBaseAction {
        public override string ToString() {
            return SuperSverker.hmi.HMISettings.MODE_HOLD_TRIP;
        }
    }
    public class MainHoldPreTripAction : MainBaseAction {
        public override string ToString() {
            return SuperSverker.hmi.HMISettings.MODE_HOLD_PRE_TRIP;
        }
    }

}
