/*
 * Carries one measured double to a session by dispatching itself to the session's SessionMessage
 * overload.
 */
namespace SuperSverker.Messages.ToSession
{
    public class MeasureMessage : MessageToSession
    {
        public double Data { get; set; }

        public override void Accept(logic.Sessions.BaseSession visitor)
        {
            visitor.SessionMessage(this);
        }

    }
    
}
