/*
 * Defines two prefault mode actions, off and on, on a shared abstract base, each showing as the
 * matching mode string from HMISettings.
 */
using System;

namespace SuperSverker.hmi.applications.GuiStates.Action
{
   public abstract class PrefaultBaseAction : BaseAction<PrefaultBaseAction>
    {
       protected PrefaultBaseAction()
           : base()
        {
        }
    }


    public class PrefaultOffAction : PrefaultBaseAction {
        /// <summary>
        /// Displaying this action shows the configured off-mode text.
        /// </summary>
        public override string ToString()
        {
            return HMISettings.MODE_OFF;
        }
    
    }


    public class PrefaultOnAction : PrefaultBaseAction
    {
        public override string ToString()
        {
            return HMISettings.MODE_ON;
        }    
    }
}
