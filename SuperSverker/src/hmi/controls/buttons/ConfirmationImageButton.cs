/*
 * Builds a push button on BaseImageButton: DefaultButtonInformation supplies the Up start state,
 * the state texts and the two-frame drawer, and the mouse handlers switch State, which repaints
 * the button.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// Push button: shows its Down frame while pressed and raises button_event when released.
    /// The image holds the Up and Down frames side by side.
    /// </summary>
    public class ConfirmationImageButton : BaseImageButton
    {
        public delegate void ConfirmationActionEventHandler(ConfirmationImageButton sender);

        /// <summary>
        /// Hides the base class's button_event, so a release raises the base event first and then
        /// this one.
        /// </summary>
        public event ConfirmationActionEventHandler button_event;

        /// <summary>
        /// Builds a new object on each call, so changing one button's texts leaves the other
        /// buttons alone.
        /// </summary>
        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation info = new ButtonInformation();
            info.StartState = ButtonState.Up;
            info.StateText = new Dictionary<ButtonState, string>();
            info.StateText.Add(ButtonState.Up, "Inactive");
            info.StateText.Add(ButtonState.Down, "Active");
            info.Drawer = ButtonInformation.UppDown;
            return info;
        }

        public ConfirmationImageButton(string imageName)
        {
            Initialize(DefaultButtonInformation(), imageName);
            // Width is half the strip because it holds two frames; for example, a 100x50 image
            // gives a 50x50 button.
            Width = ButtonImage.Width / 2;
            Height = ButtonImage.Height;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            State = ButtonState.Down;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Setting Up before base.OnMouseUp means that listeners of the base event always get
            // the text "Inactive".
            State = ButtonState.Up;
            base.OnMouseUp(e);
            if (button_event != null)
            {
                button_event(this);
            }
        }
    }
}
