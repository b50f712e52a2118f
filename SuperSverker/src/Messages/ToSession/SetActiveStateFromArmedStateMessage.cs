/*
 * Carries an integer state to a session. Accept calls back into the BaseSession SessionMessage
 * overload that takes this message type.
 */
using SuperSverker.logic.Sessions;


namespace SuperSverker.Messages.ToSession
{
    public class SetActiveStateFromArmedStateMessage : MessageToSession
    {
        public int state { get; set; }


        #region MessageToSession Members

        public override void Accept(BaseSession visitor)
        {
            visitor.SessionMessage(this);
        }

        #endregion
    }
}
