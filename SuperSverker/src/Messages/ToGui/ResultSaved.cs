using SuperSverker.hmi;
using SuperSverker.logic;

namespace SuperSverker.Messages.ToGui {
    /// <summary>
    /// Tells the panel that a result was saved, carrying the trip panel args and the untyped
    /// result.
    /// </summary>
    public class ResultSaved : MessageToGui {
        public TripPanelUpdateEventArgs TPe;
		public object genResult;
        // Försöker göra som i abridged dokumentet på Visitor pattern
        public override void Accept(BaseApplicationPanel visitor) {
            visitor.GuiMessage(this);
        }
    }
}
