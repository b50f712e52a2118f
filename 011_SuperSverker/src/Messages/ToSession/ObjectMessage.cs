using SuperSverker.logic.Sessions;

namespace SuperSverker.Messages.ToSession
{
    public class ObjectMessage : MessageToSession
    {
        public object Data { get; set; }

        public override void Accept(BaseSession visitor)
        {
            visitor.SessionMessage(this);
        }
    }
}
