/*
 * Opens configuration pop-ups and keeps a shared pop-up count in NrPopUpWnds. The two external
 * clock classes first check CanbusManager.ExtTimerTripValue. At -1 they ask whether to stop and
 * reset the timer and, on confirmation, write a message to the CanbusManagerCanRxQ PDO queue
 * instead of showing a form. Otherwise each class increments the count and shows its form only if
 * it is the first pop-up: ModlessExtClockCfg and ModlessDC call ShowDialog on their own thread,
 * ModalExtClockCfg on the caller's. Each path decrements the count once its dialog closes or it
 * declines to open.
 */
using System;
using System.Windows.Forms;
using SverkerDLL.CANOpen;
using System.Threading;
using SuperSverker.logic.Sessions;
using P2pQueue;
using Languages;
using SuperSverker.logic;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools.Keypad.Type;
using System.Drawing;

namespace SuperSverker.hmi.tools
{
    public class ModlessExtClockCfg
    {
        public ModlessExtClockCfg()
        {
            if (SverkerDLL.CANOpen.CanbusManager.ExtTimerTripValue == -1)
            {
                string[] mssg = new string[] { Translate.T("Stop and reset timer?") };
                if (ConfirmationMessageBox.ConfirmAction(mssg))
                {
                    // The handle is static, opened on first use and reused by later instances of
                    // this class.
                    if (h_ext_timer_q == 0)
                        h_ext_timer_q = P2PQ.CreatePdoQ("CanbusManagerCanRxQ", 64, false);
                    PdoQmsg msg = new PdoQmsg(3);
                    msg.MDL = 0;
                    P2PQ.WritePdoQ(h_ext_timer_q, msg, 200);
                }
                return;
            }
            // IncNrPopUpWnds returns the new count, so n == 1 means no other pop-up is open. The
            // APB_thread check also refuses a second start while this class's thread is still
            // running. A refused request undoes its own increment.
            int n = NrPopUpWnds.Instance.IncNrPopUpWnds(1);
            if (n == 1 && APB_thread == null)
            {
                APB_thread = new Thread(ThreadRunner);
                APB_thread.Start();
            }
            else
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }

        private Form GenConfig;

        static Thread APB_thread = null;
        static private uint h_ext_timer_q = 0;

        /// <summary>
        /// ShowDialog blocks only this thread. Clearing APB_thread and decrementing the count once
        /// the dialog closes lets the next request open a window.
        /// </summary>
        private void ThreadRunner()
        {
            GenConfig = new GenericToolsForm<BiConfigNew>(new BiConfigNew(new ExtTimerBiConfigLogic()));
            int x = (HMISettings.effective_screenwidth - GenConfig.Width) / 2;
            int y = (HMISettings.effective_screenheight - 40 - GenConfig.Height) / 2;
            GenConfig.Location = new Point(x, y);
            GenConfig.TopMost = true;
            GenConfig.ShowDialog();            
            APB_thread = null;
            NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }
    }
    public class ModalExtClockCfg
    {
        /// <summary>
        /// Same flow as ModlessExtClockCfg, but the caller blocks in ShowDialog until the dialog
        /// closes.
        /// </summary>
        public ModalExtClockCfg()
        {
            {
                if (SverkerDLL.CANOpen.CanbusManager.ExtTimerTripValue == -1)
                {
                    // Any open pop-up suppresses the reset prompt entirely.
                    if (NrPopUpWnds.Instance.GetNrPopUpWnds() != 0)//only option, as modal                  
                        return;
                    string[] mssg = new string[] { Translate.T("Stop and reset timer?") };
                    if (ConfirmationMessageBox.ConfirmAction(mssg))
                    {
                        if (h_ext_timer_q == 0)
                            h_ext_timer_q = P2PQ.CreatePdoQ("CanbusManagerCanRxQ", 64, false);
                        PdoQmsg msg = new PdoQmsg(3);
                        msg.MDL = 0;
                        P2PQ.WritePdoQ(h_ext_timer_q, msg, 200);
                    }
                    return;
                }
                int n = NrPopUpWnds.Instance.IncNrPopUpWnds(1);
                // A count other than 1 means another pop-up is open, so the increment is undone
                // and nothing is shown.
                if (n != 1)
                {
                    NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                    return;  //only option, as modal
                }
                {
                    GenConfig = new GenericToolsForm<BiConfigNew>(new BiConfigNew(new ExtTimerBiConfigLogic()));
                    int x = (SuperSverker.hmi.HMISettings.effective_screenwidth - GenConfig.Width) / 2;
                    int y = (SuperSverker.hmi.HMISettings.effective_screenheight - 40 - GenConfig.Height) / 2;
                    GenConfig.Location= new Point(x,y);
                    GenConfig.TopMost = true;
                    GenConfig.ShowDialog();            
                    // Runs only after ShowDialog returns, that is, after the dialog has closed.
                    NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                }
            }
        }

        private Form GenConfig;

        /// <summary>
        /// This static handle is separate from the one in ModlessExtClockCfg, so each class opens
        /// its own queue handle.
        /// </summary>
        static private uint h_ext_timer_q = 0;
    }

    public class ModlessDC
    {
        /// <summary>
        /// The arguments are stored only when the pop-up may open; a refused request discards them.
        /// </summary>
        public ModlessDC(uint winHndl, string header, BaseType type, string valueString, UserActionEventHandler EventListener, object appFacade)
        {
            int n = NrPopUpWnds.Instance.IncNrPopUpWnds(1);
            if (n == 1 && APB_thread == null)
            {
                AppFacade = appFacade;
                this.winHndl = winHndl;
                this.header = header;
                this.type = type;
                this.valueString = valueString;
                this.EventListener = EventListener;
                APB_thread = new Thread(ThreadRunner);
                APB_thread.Start();
            }
            else
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }

        private GenericToolsForm<KeypadUi> GenConfig;
        private UserActionEventHandler EventListener;
        private string header;
        private BaseType type;
        private string valueString;

        static Thread APB_thread = null;
        private uint winHndl;
        private Object AppFacade;

        private void ThreadRunner()
        {
            // With a non-zero handle, one message is sent before the keypad opens and a matching
            // one after it closes. A zero handle skips both.
            if (winHndl != 0)
                P2PQ.SendWinMsg(winHndl, 256, 133, 0);

            GenConfig = new GenericToolsForm<KeypadUi>(new KeypadUi(header, type, valueString));
            // AppFacade is handed to the keypad before the form is shown.
            GenConfig.Child.SetupDCEventHandler(AppFacade);
            int x = (SuperSverker.hmi.HMISettings.effective_screenwidth - GenConfig.Width) / 2;
            int y = (SuperSverker.hmi.HMISettings.effective_screenheight - 40 - GenConfig.Height) / 2;
            // ConfigureDcOutputEvent raised by the keypad is forwarded to the caller's
            // EventListener.
            GenConfig.Child.ConfigureDcOutputEvent +=EventListener.Invoke;
            GenConfig.Location = new Point(x, y);
            GenConfig.TopMost = true;
            GenConfig.ShowDialog();
            if (winHndl != 0)
                P2PQ.SendWinMsg(winHndl, 257, 133, 0);
            // Clearing APB_thread and decrementing the count re-enable the constructor for the
            // next request.
            GenConfig=null;
            APB_thread = null;
            NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }
    }
}
