/*
 * Carries a recalled session's name, state, config-changed and has-result flags and test name to a
 * GUI panel; Accept calls the panel's GuiMessage overload for this type.
 */
using System;
using SuperSverker.hmi;

namespace SuperSverker.Messages.ToGui {
    public class ApplicationRecalled : MessageToGui {
        public string SessionName { get; set; }
        public string SessionState { get; set; }
        public Boolean ConfigChanged { get; set; }
		public Boolean HasResult { get; set; }
		public string TestName { get; set; }
        // Försöker göra som i abridged dokumentet på Visitor pattern
        public override void Accept(BaseApplicationPanel visitor) {
            visitor.GuiMessage(this);
        }
    }
}
