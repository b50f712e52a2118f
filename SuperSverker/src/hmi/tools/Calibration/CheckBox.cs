/*
 * Keeps a two-flag checkbox model (enabled and checked) for an image button that shows one of four
 * pictures, and maps each flag pair to the button's CurrentState index. The constructor starts
 * from enabled and unchecked, which is state 0. The Enabled and Checked setters adjust
 * currentState and push it to the button only when their flag actually changes.
 */
using System.Windows.Forms;



namespace SuperSverker.hmi.tools.Calibration
{
    public class CheckBox
    {
        private ImageContainer.StateImageButton chBox;
        private bool isEnabled = true;
        private bool isChecked = false;

        private int currentState = 0;   //  0 = Enabled, Unchecked; 1 = Disabled, Unchecked; 2 = Enabled, Checked; 3 = Disabled, Checked


        public CheckBox(ImageContainer.StateImageButton ctrl)
        {
            isEnabled = true;
            isChecked = false;
            currentState = 0;
            chBox = ctrl;
            chBox.Enabled = isEnabled;
            chBox.CurrentState = currentState;
        }

        public void ResetState()
        {
            // Steps only the button's shown state down by one (3 to 2, 2 to 1, 1 to 0) and wraps 0
            // or any other value to 3. currentState and both flags are left as they were, so the
            // next effective Enabled or Checked change writes currentState back over it.
            if (chBox.CurrentState == 1)       chBox.CurrentState = 0;
            else if (chBox.CurrentState == 2)  chBox.CurrentState = 1;
            else if (chBox.CurrentState == 3)  chBox.CurrentState = 2;
            else                               chBox.CurrentState = 3;
        }

        public bool Enabled
        {
            set
            {
                //  Enabled
                if (value && !isEnabled)
                {
                    // The index adds 1 for disabled and 2 for checked, so enabling subtracts 1: a
                    // disabled checked box goes from 3 to 2.
                    if (currentState == 1)        currentState = 0;
                    else if (currentState == 3)   currentState = 2;
                        
                    chBox.CurrentState = currentState;
                    isEnabled = true;
                }
                //  Disabled
                else if(!value && isEnabled)
                {
                    if (currentState == 0)        currentState = 1;
                    else if (currentState == 2)   currentState = 3;
                        
                    chBox.CurrentState = currentState;
                    isEnabled = false;
                }
            }

            get
            {
                return isEnabled;
            }
        }

        public bool Checked
        {
            set
            {
                //  Checked
                if (value && !isChecked)
                {
                    // Checking adds 2, so an enabled box goes from 0 to 2 and a disabled one from
                    // 1 to 3. Assigning the value the flag already has does nothing.
                    if (currentState == 0)        currentState = 2;
                    else if (currentState == 1)   currentState = 3;
                        
                    chBox.CurrentState = currentState;
                    isChecked = true;
                }
                //  Unchecked
                else if (!value && isChecked)
                {
                    if (currentState == 2)        currentState = 0;
                    else if (currentState == 3)   currentState = 1;
                        
                    chBox.CurrentState = currentState;
                    isChecked = false;
                }
            }

            get
            {
                return isChecked;
            }
        }
    }
}
