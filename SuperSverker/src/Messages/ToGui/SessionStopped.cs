using SuperSverker.hmi;
using SuperSverker.logic;

namespace SuperSverker.Messages.ToGui {
	/// <summary>
	/// Sent when a session stops, with the final trip panel args and result, dispatched through the
	/// panel's visitor overload.
	/// </summary>
	public class SessionStopped : MessageToGui {
		public TripPanelUpdateEventArgs TPe;
		public object genResult;
		// Försöker göra som i abridged dokumentet på Visitor pattern
		public override void Accept(BaseApplicationPanel visitor) {
			visitor.GuiMessage(this);
		}
	}
}
