using SuperSverker.hmi.tools;

namespace SuperSverker.logic
{
    /// <summary>
    /// The fan fault dialog: the fault text with an OK button, in the middle of the screen.
    /// </summary>
    public class FanFault : GenericToolsForm<InformationMessageBox>
    {
        public FanFault(string text)
            : base(new InformationMessageBox(text), ScreenPositions.CenterOfScreen)
        {
        }
    }
}
