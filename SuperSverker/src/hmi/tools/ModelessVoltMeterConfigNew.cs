/*
 * Shows the same voltmeter configuration dialog as the modal variant, but on a new thread, so the
 * constructor returns at once. The popup counter and the static thread field together stop a
 * second dialog from starting while one is open. ThreadRunner clears the field and decrements the
 * counter after the dialog closes, which lets the next constructor call proceed.
 */
using System.Threading;
using SuperSverker.hmi;
using PPQ = P2pQueue.P2PQ;

namespace SuperSverker.hmi.tools
{
    public class ModelessVoltMeterConfigNew
    {
        VoltMeterConfigNew VamConfig;
        /// <summary>
        /// Static, so shared across all instances. It is set before the thread starts and cleared
        /// by the thread itself as it finishes.
        /// </summary>
        static Thread APB_thread;
        private uint winHndl;
        private int running;

        public ModelessVoltMeterConfigNew(uint WinHndl, int running)
        {
            int ic;

            ic = NrPopUpWnds.Instance.IncNrPopUpWnds(1);

            if (ic != 1 || APB_thread != null)
            {
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                return;
            }
            this.winHndl = WinHndl;

            this.running = running;
            APB_thread = new Thread(new ThreadStart(this.ThreadRunner));
            APB_thread.Start();
        }

        public void ThreadRunner()
        {
            // dim all functions except event list
            if (winHndl != 0)
                PPQ.SendWinMsg(winHndl, (uint)0x100, (uint)0x85, 0);

            VamConfig = new VoltMeterConfigNew(running==1);

            int x = (HMISettings.effective_screenwidth - VamConfig.Width) / 2;
            int y = (HMISettings.menuField_height - VamConfig.Height) / 2;
            VamConfig.Location = new System.Drawing.Point(x, y);

            VamConfig.TopMost = true;
            VamConfig.ShowDialog();

            // enable all functions

            if (winHndl != 0)
                PPQ.SendWinMsg(winHndl, (uint)0x101, (uint)0x86, 0);

            // Cleared before the counter is released, so a constructor that passes the counter
            // check also finds the field null.
            APB_thread = null;
            NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }
    }
}
