using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// Push button with a disabled look: shows its Down frame while pressed, raises button_event
    /// when released and shows its Disabled frame while Enabled is false. The image holds the Up,
    /// Down and Disabled frames side by side.
    /// </summary>
    public class DisableConfirmationButton : BaseImageButton
    {
        public delegate void ConfirmationActionEventHandler(DisableConfirmationButton sender);

        public event ConfirmationActionEventHandler button_event;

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

        /// <summary>
        /// Without an image until ImageName is set.
        /// </summary>
        public DisableConfirmationButton() : this(null)
        {
        }

        public DisableConfirmationButton(string imageName)
        {
            Initialize(DefaultButtonInformation(), imageName);
            Width = ButtonImage.Width / 3;
            Height = ButtonImage.Height;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            State = Enabled ? ButtonState.Up : ButtonState.Disabled;
            base.OnEnabledChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            State = ButtonState.Down;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            State = ButtonState.Up;
            base.OnMouseUp(e);
            if (button_event != null)
            {
                button_event(this);
            }
        }
    }
}
