/*
 * Carries an integer state to a session. Accept dispatches to the BaseSession SessionMessage
 * overload for this type.
 */
using SuperSverker.logic.Sessions;


namespace SuperSverker.Messages.ToSession
{
	public class SetArmedStateFromActiveStateMessage : MessageToSession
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
