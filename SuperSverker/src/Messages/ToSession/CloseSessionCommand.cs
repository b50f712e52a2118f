/*
 * A session message with no payload; Accept passes it to the session's SessionMessage overload for
 * this type.
 */
using SuperSverker.logic.Sessions;

namespace SuperSverker.Messages.ToSession {
    public class CloseSessionCommand : MessageToSession {
        public override void Accept(BaseSession visitor) {
            visitor.SessionMessage(this);
        }
    }
}
