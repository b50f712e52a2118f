/*
 * Sequence on/off actions for the GUI state machine: an abstract base typed over itself, plus off
 * and on actions whose text comes from the HMISettings mode strings.
 */
using System;
using SuperSverker.hmi.applications.GuiStates;
using System.Windows.Forms;

namespace SuperSverker.hmi.applications.GuiStates.Action
{
    public abstract class SequenceBaseAction : BaseAction<SequenceBaseAction>
    {
        protected SequenceBaseAction()
        {

        }
    }


    public class SequenceOffAction : SequenceBaseAction
    {
        public override string ToString()
        {
            return HMISettings.MODE_OFF;
        }
    }

    public class SequenceOnAction : SequenceBaseAction
    {
        public override string ToString()
        {
            return HMISettings.MODE_ON;
        }
    }


}
