using SuperSverker.hmi;
using SuperSverker.logic;

namespace SuperSverker.Messages.ToGui {
    /// <summary>
    /// Per-generator tab update; gen_ws_nr selects the generator, and the panel's GuiMessage
    /// overload handles it.
    /// </summary>
    public class GenTabUpdate : MessageToGui {
        public uint gen_ws_nr;
        public TripPanelUpdateEventArgs TPe;
        public MachineState State;
        public object genResult;
        // Försöker göra som i abridged dokumentet på Visitor pattern
        public override void Accept(BaseApplicationPanel visitor) {
            visitor.GuiMessage(this);
        }
    }
}
