/*
 * Error message for the GUI: Accept hands it to the panel's GuiMessage overload for this type.
 */
using SuperSverker.hmi;

namespace SuperSverker.Messages.ToGui
{
    public class Error : MessageToGui
    {
        public string ErrorMessage { get; set; }
        public int Data { get; set; }

        public override void Accept(BaseApplicationPanel visitor)
        {
            visitor.GuiMessage(this);
        }
    }
}
