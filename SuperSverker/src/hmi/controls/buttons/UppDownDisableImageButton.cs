/*
 * Three-frame image button that never changes its own state. OnMouseUp raises the base event and
 * then button_event, and the look only changes when a listener or other code sets ButtonState.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// Button whose Up, Down or Disabled frame is set from outside through ButtonState. A release
    /// raises button_event unless the state is Disabled; the listeners set the new state.
    /// </summary>
    public class UppDownDisableImageButton : BaseImageButton
    {
        public delegate void UppDownDisableActionEventHandler(UppDownDisableImageButton sender);

        public event UppDownDisableActionEventHandler button_event;

        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation info = new ButtonInformation();
            info.StartState = ButtonState.Up;
            info.StateText = new Dictionary<ButtonState, string>();
            info.StateText.Add(ButtonState.Up, "Inactive");
            info.StateText.Add(ButtonState.Down, "Active");
            info.StateText.Add(ButtonState.Disabled, "Disabled");
            info.Drawer = ButtonInformation.UppDownDisabled;
            return info;
        }

        public UppDownDisableImageButton(string imageName)
        {
            Initialize(DefaultButtonInformation(), imageName);
            // Width is one frame of the Up, Down and Disabled strip; for example, a 300-pixel-wide
            // strip gives a 100-pixel-wide button.
            Width = ButtonImage.Width / 3;
            Height = ButtonImage.Height;
        }

        /// <summary>
        /// Setting Disabled here leaves Enabled unchanged, so Click still fires; only this class's
        /// button_event is withheld.
        /// </summary>
        public ButtonState ButtonState
        {
            get { return State; }
            set { State = value; }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Only Disabled blocks this event, and the base event raised in base.OnMouseUp fires
            // even while the button is Disabled.
            if (State != ButtonState.Disabled && button_event != null)
            {
                button_event(this);
            }
        }
    }
}
