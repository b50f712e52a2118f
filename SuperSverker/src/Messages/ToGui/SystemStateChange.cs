/*
 * Carries a device trigger event to the GUI: Accept hands the message back to the visiting panel's
 * GuiMessage overload, which can then read EventArgs.
 */
using System;
using SuperSverker.logic;

namespace SuperSverker.Messages.ToGui
{
    public class SystemStateChange : MessageToGui
    {

        public DeviceTriggerEventArgs EventArgs
        {
            get;
            private set;
        }
        public SystemStateChange(DeviceTriggerEventArgs eventArgs)
        {
            EventArgs = eventArgs;
        }

        public override void Accept(hmi.BaseApplicationPanel visitor)
        {
            visitor.GuiMessage(this);
        }
    }
    
}
