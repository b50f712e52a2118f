/*
 * Image button with an up (not selected) and a down (selected) state that acts as a toggle.
 * Selected reads and writes that state. After each mouse-up has been handled by the base class,
 * button_event is raised with the button.
 */
using SuperSverker.hmi.controls.buttons;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    public class SelectionImageButton : BaseImageButton
    {
        public delegate void SelectionActionEventHandler(SelectionImageButton sender);

        #region Public Methods

        public event SelectionActionEventHandler button_event;

        /// <summary>
        /// Creates the default button information with an up (inactive) and a down (active) state.
        /// </summary>
        /// <returns></returns>
        public static ButtonInformation DefaultButtonInformation()
        {
            // A new instance is built on each call, so callers can change it without affecting
            // other buttons.
            ButtonInformation standard = new ButtonInformation();
            standard.StartState = ButtonState.Up;
            standard.StateText = new Dictionary<ButtonState, string>();
            standard.StateText.Add(ButtonState.Up, "Inactive");
            standard.StateText.Add(ButtonState.Down, "Active");
            standard.Drawer = ButtonInformation.UppDown;
            return standard;
        }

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

        #endregion Public Methods

        public SelectionImageButton(string imageName)
        {
            Initialize(DefaultButtonInformation(), imageName);
            this.Height = ButtonImage.Height;
            // The control is half the bitmap's width, e.g. a 100-pixel image gives a 50-pixel
            // button.
            this.Width = ButtonImage.Width / 2;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The event is null when nothing has subscribed, so it is checked before it is raised.
            if (button_event != null)
                button_event(this);
        }

    }
}
