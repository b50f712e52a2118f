/*
 * Image button that draws a text item over its image and treats the pressed state as selection.
 * The text is held in a TextContent added to Contents under "TEXT", and Font and Text read and
 * write that item. Pressing sets the state to Down; releasing sets it back to Up and then raises
 * button_event.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.controls;

namespace SuperSverker.hmi.controls.buttons
{
    public class TextImageButton : BaseImageButton
    {
        public delegate void SelectionActionEventHandler(TextImageButton sender);

        public event SelectionActionEventHandler button_event;

        private TextContent m_TextContent;

        public override Font Font
        {
            get
            {
                return m_TextContent.Font;
            }
            set
            {
                m_TextContent.Font = value;
            }
        }

        public override string Text
        {
            get
            {
                return m_TextContent.Text;
            }
            set
            {
                m_TextContent.Text = value;
                // Repaints so the new text appears on the button.
                Invalidate();
            }
        }

        /// <summary>
        /// Each call builds a new ButtonInformation with its own dictionary, so buttons do not
        /// share state text.
        /// </summary>
        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation ci = new ButtonInformation();
            ci.StartState = ButtonState.Up;
            ci.StateText = new Dictionary<ButtonState, string>();
            ci.StateText.Add(ButtonState.Up, "Inactive");
            ci.StateText.Add(ButtonState.Down, "Active");
            ci.Drawer = ButtonInformation.UppDownDisabled;
            return ci;
        }

        /// <summary>
        /// Down reads as selected; every other state reads as not selected, and setting false
        /// always returns the button to Up.
        /// </summary>
        public bool Selected
        {
            get
            {
                return State == ButtonState.Down;
            }

            set
            {
                State = value ? ButtonState.Down : ButtonState.Up;
            }
        }

        public TextImageButton(string imageName) : base()
        {
            Initialize(DefaultButtonInformation(), imageName);
            // The button is sized to its image, which is read only after Initialize has been given
            // the image name.
            Height = ButtonImage.Height;
            Width = ButtonImage.Width;
            m_TextContent = new TextContent();
            m_TextContent.Brush = new SolidBrush(HMISettings.TRAFFIC_WHITE);
            // base.Font is the control's own font, because this.Font would go to the text item.
            m_TextContent.Font = base.Font;
            this.Contents.Add("TEXT", m_TextContent);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The state goes back to Up before the base handler and the event run, so subscribers
            // see an unselected button.
            Selected = false;

            base.OnMouseUp(e);

            // With no subscriber the event is null and nothing is raised.
            if(button_event!= null)
                button_event(this);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Selected = true;
            base.OnMouseDown(e);
        }
    }
}
