/*
 * Session message holding a worksheet number set in the constructor; Accept hands it to the
 * session's SessionMessage overload for this type.
 */
using SuperSverker.logic.Sessions;

namespace SuperSverker.Messages.ToSession
{
	public class GeneratorTableUpdateMessage : MessageToSession
	{
		public uint Worksheet { get; private set; }

		public GeneratorTableUpdateMessage(uint worksheet)
		{
			this.Worksheet = worksheet;
		}
		
		#region MessageToSession implementation

		public override void Accept(BaseSession visitor)
		{
			visitor.SessionMessage(this);
		}

		#endregion
	}
}
