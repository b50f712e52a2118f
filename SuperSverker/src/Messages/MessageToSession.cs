using SuperSverker.Messages.ToGui;
using SuperSverker.Messages.ToSession;
using SuperSverker.logic.Sessions;
using SuperSverker.logic;

namespace SuperSverker.Messages {
    /// <summary>
    /// Visitor base for messages sent to sessions; only a session visitor is required, and the
    /// model overload does nothing by default.
    /// </summary>
    public abstract class MessageToSession {
        // Försöker göra som i abridged dokumentet på Visitor pattern
        public abstract void Accept(BaseSession visitor);
        public virtual void Accept(SSModel visitor) { }
    }
}
