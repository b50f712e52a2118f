/*
 * Holds one shared integer GUI state, created on first access to Instance. Registering a
 * BaseProperty subscribes to its focus event, and any such event resets the state to the browsing
 * value. State can otherwise be read or overwritten with any integer.
 */
using System;
using SuperSverker.hmi.applications;

namespace SuperSverker.hmi
{
    public class GuiStateKeeper
    {
        private enum guistate
        {
            browsing,
            action,
            online
        };

        private static GuiStateKeeper m_instance;

        private int state;

        private GuiStateKeeper() { }

        public static GuiStateKeeper Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new GuiStateKeeper();
                }
                return m_instance;
            }
        }

        public void register_focusbroadcaster(BaseProperty broadcaster)
        {
            broadcaster.OnFocusListener += new FocusChangeHandler(broadcaster_focus_listener);
        }

        void broadcaster_focus_listener(object sender, EventArgs e)
        {
            // The sender and arguments are ignored; every focus notification gives the same reset.
            state = (int)guistate.browsing;
        }

        public int State
        {
            get { return state; }
            set { state = value; }
        }

    }
}
