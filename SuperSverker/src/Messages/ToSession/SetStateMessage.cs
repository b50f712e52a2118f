/*
 * Carries an integer state to a session. Accept hands the message to the BaseSession
 * SessionMessage overload that matches it.
 */
using SuperSverker.logic.Sessions;


namespace SuperSverker.Messages.ToSession
{
    public class SetStateMessage : MessageToSession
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
