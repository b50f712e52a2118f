/*
 * Session message holding a double Data value; Accept hands it to the visited session's
 * SessionMessage overload.
 */
using SuperSverker.logic.Sessions;
namespace SuperSverker.Messages.ToSession
{
    public class StopMessage : MessageToSession
    {
        public double Data { get; set; }
        public StopMessage() { }

        public override void Accept(BaseSession visitor)
        {
            visitor.SessionMessage(this);
        }
    }
}
