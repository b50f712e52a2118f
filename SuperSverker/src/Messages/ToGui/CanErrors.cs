using SuperSverker.hmi;
using SuperSverker.logic;

namespace SuperSverker.Messages.ToGui
{
    /// <summary>
    /// A CAN error or warning reported by a board, handed to the active panel.
    /// </summary>
    public class CanErrors : MessageToGui
    {
        public CanErrorEventArgs CanError { get; private set; }

        public CanErrors(CanErrorEventArgs canError)
        {
            CanError = canError;
        }

        public override void Accept(BaseApplicationPanel visitor)
        {
            visitor.GuiMessage(this);
        }
    }
}
