/*
 * Runs the same configuration dialog on a separate thread, so the constructor returns at once. The
 * static thread field and the shared popup counter both gate a new dialog, and the worker clears
 * the field and decrements the counter once the dialog closes.
 */
using System.Windows.Forms;
using System.Threading;
using P2pQueue;
using SuperSverker.hmi;

namespace SuperSverker.hmi.tools
{
    public class ModelessAmpMeterConfigNew
    {
        private AmpMeterConfigNew AmpConfig = null;
        private static Thread APB_thread = null;
        uint winHndl;
        int running;
        public ModelessAmpMeterConfigNew(uint WinHndl, int running)
        {

            if(NrPopUpWnds.Instance.IncNrPopUpWnds(1) != 1)
            {
                // Want one popup of this type
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                return;
            }
            else if (APB_thread != null)
            {
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                return;
            }
            // Kept in fields because ThreadRunner reads them on the new thread.
            winHndl = WinHndl;
            this.running = running;

            APB_thread = new Thread(new ThreadStart(ThreadRunner));
            APB_thread.Start();
        }

        public void ThreadRunner()
        {
            if (winHndl != 0)
                P2PQ.SendWinMsg(winHndl, 256u, 133u, 0);
            AmpConfig = new AmpMeterConfigNew(running == 1);

            int location_x = (HMISettings.effective_screenwidth - AmpConfig.Width) / 2;
            int location_y = (HMISettings.menuField_height - AmpConfig.Height) / 2;

            AmpConfig.Location = new System.Drawing.Point(location_x, location_y);
            AmpConfig.TopMost = true;
            // Blocks only the worker thread, not the constructor's caller.
            AmpConfig.ShowDialog();


            if (winHndl != 0)
                P2PQ.SendWinMsg(winHndl, 257u, 135u, 0);

            // Cleared before the decrement, so the gate opens once this dialog is finished.
            APB_thread = null;
            NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }
    }
}
