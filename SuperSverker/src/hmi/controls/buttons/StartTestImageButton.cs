/*
 * An image button that raises its own button_event on mouse release and disables itself before the
 * handlers run, so further presses are ignored until a caller enables it again. Focus is stored in
 * State: focused is Up and unfocused is Down. The constructor starts the button unfocused.
 */
using System;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    public class StartTestImageButton : BaseImageButton
    {
        #region Events 
        /// <summary>
        /// Declared with new, so it hides the base event of the same name, and subscribers that use
        /// a BaseImageButton reference attach to the base event rather than this one.
        /// </summary>
        public new event UserActionEventHandler button_event;


        public bool IsFocus
        {
            get
            {
                return ((State == ButtonState.Up) ? true : false);
            }
            private set
            {
                State = (value == true) ? ButtonState.Up : ButtonState.Down;
            }
        }

        #endregion Events

        #region Constructors

        public StartTestImageButton(ButtonInformation buttonInformation, string imageName)
        {
            Initialize(buttonInformation, imageName);
            IsFocus = false;
        }

        #endregion

        #region Public methods

        public virtual void SetFocus(bool focus)
        {
           IsFocus = focus;
        }
        #endregion Public methods

        #region Overrides

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // The delegate is copied to a local so it cannot turn null between the check and the
            // call.
            UserActionEventHandler sendButtonPressed = button_event;
            if (sendButtonPressed != null)
            {
                // Disabled only when someone is subscribed. StartTestButton enables it again
                // through TestState, SetFocus or SetEnabled.
                Enabled = false;
                sendButtonPressed(this, new UserActionEventArgs(this, StateText));
            }
        }

        #endregion Overrides
    }
}
