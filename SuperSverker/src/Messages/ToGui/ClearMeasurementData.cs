/*
 * Message to the GUI to clear measurement data; Accept hands it to the panel's GuiMessage.
 */
using SuperSverker.hmi;

namespace SuperSverker.Messages.ToGui
{
    public class ClearMeasurementData : MessageToGui
    {
        public override void Accept(BaseApplicationPanel visitor)
        {
            visitor.GuiMessage(this);
        }
    }
}
