/*
 * Shows the amp meter configuration form as a blocking dialog when the shared popup counter comes
 * back as 1 after increment; otherwise it undoes the increment and returns. The given window, if
 * nonzero, gets one message before the dialog and another after it closes, and the counter is then
 * decremented.
 */
using System.Windows.Forms;
using P2pQueue;
using SuperSverker.hmi;

namespace SuperSverker.hmi.tools
{
    public class ModalAmpMeterConfigNew
    {
        public ModalAmpMeterConfigNew(uint winHndl, int running)
        {
            if(NrPopUpWnds.Instance.IncNrPopUpWnds(1) != 1)
            {
                // Want one popup of this type
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                return;
            }

            if(winHndl != 0)
                P2PQ.SendWinMsg(winHndl, 256u, 133u, 0);
            AmpMeterConfigNew AmpConfig;
            AmpConfig = new AmpMeterConfigNew(running == 1);
            // Integer centring, e.g. width 1024 and form width 400 give x = 312.
            int location_x = (HMISettings.effective_screenwidth - AmpConfig.Width) / 2;
            int location_y = (HMISettings.menuField_height - AmpConfig.Height) / 2;

            AmpConfig.Location = new System.Drawing.Point(location_x, location_y);
            AmpConfig.TopMost = true;
            AmpConfig.ShowDialog();

            if (winHndl != 0)
                P2PQ.SendWinMsg(winHndl, 257u, 135u, 0);


            // Reached only after the dialog has closed, so the count covers the whole time it is
            // open.
            NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }
    }
}
