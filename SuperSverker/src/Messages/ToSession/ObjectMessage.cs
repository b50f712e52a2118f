using SuperSverker.logic.Sessions;

namespace SuperSverker.Messages.ToSession
{
    public class ObjectMessage : MessageToSession
    {
        public object Data { get; set; }

        /// <summary>
        /// What a message asks for; SWITCH_VIEW shows the sequencer's result table again.
        /// </summary>
        public enum DATAID { SWITCH_VIEW = SessionSequencer.SHOW_RESULT_AGAIN }

        public override void Accept(BaseSession visitor)
        {
            visitor.SessionMessage(this);
        }
    }
}
