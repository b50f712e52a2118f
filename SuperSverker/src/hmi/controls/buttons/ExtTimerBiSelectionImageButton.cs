/*
 * Selection button for one external timer input. The default information gives two frames, Up and
 * Down, and Selected reads and writes those two states. A press raises button_event with the Type
 * given at construction but leaves State as it is; the listener decides the selection.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// BiSelectionImageButton's counterpart for the external timer's start and stop inputs: a
    /// press raises button_event with the input type; the listener sets Selected.
    /// </summary>
    public class ExtTimerBiSelectionImageButton : BaseImageButton
    {
        public delegate void ExtTimerBiSelectionActionEventHandler(ExtTimerBiSelectionImageButton sender, ExtTimerBinaryInputType type);

        public event ExtTimerBiSelectionActionEventHandler button_event;

        /// <summary>
        /// Set only by the constructor and passed along with each button_event.
        /// </summary>
        public ExtTimerBinaryInputType Type
        { get; private set; }

        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation bi = new ButtonInformation();
            bi.StartState = ButtonState.Up;
            bi.StateText = new Dictionary<ButtonState, string> { { ButtonState.Up, "Inactive" }, { ButtonState.Down, "Active" } };
            bi.Drawer = ButtonInformation.UppDown;
            return bi;
        }

        public bool Selected
        {
            // There is no separate field; any state other than Down reads as false.
            get { return State == ButtonState.Down; }
            set { State = value ? ButtonState.Down : ButtonState.Up; }
        }

        public ExtTimerBiSelectionImageButton(ExtTimerBinaryInputType type, string imageName)
        {
            Initialize(DefaultButtonInformation(), imageName);
            Type = type;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The event fires on press, not on release, so listeners see it before any MouseUp.
            if (button_event != null)
            {
                button_event(this, Type);
            }
        }
    }
}
