/*
 * Wraps trip panel event data in a GUI message that passes itself to the visiting panel's
 * GuiMessage method.
 */
using System;
using SuperSverker.logic;
using SuperSverker.hmi;

namespace SuperSverker.Messages.ToGui
{
    public class TripPanelUpdate : MessageToGui
    {
        public TripPanelUpdateEventArgs EventArgs { get; private set; }

        public TripPanelUpdate(TripPanelUpdateEventArgs eventArgs)
        {
            this.EventArgs = eventArgs;
        }

        public override void Accept(BaseApplicationPanel visitor)
        {
            // Passing this with its concrete type lets the panel's overload resolution choose the
            // trip panel handler.
            visitor.GuiMessage(this);
        }
    }
}
