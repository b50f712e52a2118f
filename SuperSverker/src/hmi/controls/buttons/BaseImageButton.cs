using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ImageContainer;

namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// Base of the image buttons. ButtonImage is a strip of one frame per state; the drawer of the
    /// ButtonInformation draws the frame of the current State and then each of the Contents.
    /// </summary>
    public class BaseImageButton : UserControl
    {
        private ButtonInformation m_ButtonInformation;
        private ButtonState m_State;
        private string m_ImageName;

        public event UserActionEventHandler button_event;

        protected Image ButtonImage { get; private set; }

        /// <summary>
        /// Images, texts and the border drawn over the button image, by key.
        /// </summary>
        public Dictionary<string, IButtonContent> Contents { get; private set; }

        /// <summary>
        /// When false the contents are always drawn with their Up frame.
        /// </summary>
        public bool IsContentStateDependent { get; set; }

        public BaseImageButton()
        {
            Contents = new Dictionary<string, IButtonContent>();
            IsContentStateDependent = true;
        }

        /// <summary>
        /// Loads the image by name and sets the state to the start state. Contents are kept.
        /// </summary>
        protected void Initialize(ButtonInformation buttonInformation, string imageName)
        {
            m_ButtonInformation = buttonInformation;
            m_ImageName = imageName;
            ButtonImage = ImageFactory.GetImage(imageName);
            State = buttonInformation.StartState;
        }

        public ButtonState State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The text the button information gives the current state.
        /// </summary>
        public string StateText
        {
            get
            {
                string text;
                m_ButtonInformation.StateText.TryGetValue(State, out text);
                return text;
            }
        }

        /// <summary>
        /// Replaces the button image and keeps the state.
        /// </summary>
        public string ImageName
        {
            get { return m_ImageName; }
            set
            {
                m_ImageName = value;
                ButtonImage = ImageFactory.GetImage(value);
                Invalidate();
            }
        }

        /// <summary>
        /// Shows or hides the yellow ButtonBorder frame around the button.
        /// </summary>
        public bool IsBorderActive
        {
            get { return Contents.ContainsKey("BORDER"); }
            set
            {
                Contents.Remove("BORDER");
                if (value)
                {
                    Contents.Add("BORDER", new ButtonBorder(Size));
                }
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            m_ButtonInformation.Drawer.DrawButton(Width, Height, ButtonImage, State, e.Graphics);
            foreach (IButtonContent content in Contents.Values)
            {
                m_ButtonInformation.Drawer.DrawContent(Width, Height, content, IsContentStateDependent ? State : ButtonState.Up, e.Graphics);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            UserActionEventHandler handler = button_event;
            if (handler != null)
            {
                handler(this, new UserActionEventArgs(this, StateText));
            }
        }
    }
}
