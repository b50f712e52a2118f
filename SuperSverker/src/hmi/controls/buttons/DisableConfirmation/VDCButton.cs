using System.Drawing;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    /// <summary>
    /// DC output button: a blank image with its Text (the output value) drawn in white in the
    /// middle.
    /// </summary>
    public class VDCButton : DisableConfirmationButton
    {
        private TextContent m_TextContent = new TextContent() { Text = "", Brush = new SolidBrush(HMISettings.TRAFFIC_WHITE) };

        public override Font Font
        {
            get { return m_TextContent.Font; }
            set { m_TextContent.Font = value; }
        }

        public override string Text
        {
            get { return m_TextContent.Text; }
            set
            {
                m_TextContent.Text = value;
                Invalidate();
            }
        }

        public VDCButton() : base("Blank_94x50.bmp")
        {
            Contents.Add("TEXT", m_TextContent);
        }
    }
}
