/*
 * A start/stop test button that shows its image-button State to callers as a StartTestButtonState,
 * converting through the extension methods on every read and write. The parameterless constructor
 * uses DefaultButtonInformation: start state Up, one HMISettings text per state and the
 * UppDownOffTime drawer. The base class disables the button when a mouse release raises its event.
 * Setting TestState, SetFocus and SetEnabled(true) each make it enabled again.
 */
using System.Collections.Generic;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.applications;


namespace SuperSverker.hmi.applications
{
    public class StartTestButton : StartTestImageButton
    {
        #region Constructors
        public StartTestButton()
            : this(DefaultButtonInformation())
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public StartTestButton(ButtonInformation buttonInformation)
            : base(buttonInformation, "Run-Stop_190x60.bmp")
        {
            // Marks the control for repaint so the state set by the base constructor is drawn.
            Invalidate();
        }
        #endregion

        #region Properties

        public StartTestButtonState TestState
        {
            get
            {
                return State.ConvertToStartTestButtonState();
            }
            set
            {
                State = value.ConvertToButtonState();
                // Re-enables the button that the base OnMouseUp disabled on a press, so giving it
                // a new state makes it clickable again.
                Enabled = true;
            }
        }

        #endregion Properties

        #region Overrides

        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation bt = new ButtonInformation();
            bt.StartState = ButtonState.Up;
            bt.StateText = new Dictionary<ButtonState, string>();
            // Each of the three ButtonState values that ConvertToButtonState can return gets a
            // text entry.
            bt.StateText.Add(ButtonState.Up, HMISettings.MODE_OFF);// OFF;
            bt.StateText.Add(ButtonState.Down, HMISettings.MODE_ON);// On;
            bt.StateText.Add(ButtonState.OffPlusTime, HMISettings.MODE_OFFTIME);// Off +total time;
            bt.Drawer = ButtonInformation.UppDownOffTime;

            return bt;
        }

        public override void SetFocus(bool focus)
        {
            base.SetFocus(focus);
            // The base SetFocus changes State, and the button is enabled again after that change.
            Enabled = true;
        }
        #endregion Overrides

        #region Public methods

        public void SetEnabled(bool status)
        {
            Enabled = status;
        }
        #endregion Public methods
    }
}
