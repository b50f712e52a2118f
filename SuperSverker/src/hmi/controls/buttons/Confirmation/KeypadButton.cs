using System.Drawing;

namespace SuperSverker.hmi.controls.buttons.Confirmation
{
    /// <summary>
    /// Key of the keypad: the key image with its Text drawn in white in the middle.
    /// </summary>
    public class KeypadButton : ConfirmationImageButton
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

        public KeypadButton() : base("Buttons_Keypad.bmp")
        {
            Contents.Add("TEXT", m_TextContent);
        }
    }
}
