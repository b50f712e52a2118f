/*
 * Shows the voltmeter configuration dialog modally on the calling thread, guarded by the shared
 * popup counter. If incrementing the counter does not give 1, another popup is counted, so the
 * increment is undone and nothing is shown. Given a window handle, it sends one message to that
 * window before showing and a second after the dialog closes, then decrements the counter.
 */
using SuperSverker.hmi;
using PPQ = P2pQueue.P2PQ;

namespace SuperSverker.hmi.tools
{
    public class ModalVoltMeterConfigNew
    {
        public ModalVoltMeterConfigNew(uint winHndl, int running)
        {
            VoltMeterConfigNew VamConfig;
            int ic;

            ic = NrPopUpWnds.Instance.IncNrPopUpWnds(1);

            if (ic != 1)
            {
                NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
                return;
            }

            // dim all functions except event list
            if (winHndl != 0)
                PPQ.SendWinMsg(winHndl, (uint)0x100, (uint)0x85, 0);

            // running==1 turns the int into the bool the dialog expects; any other value means
            // false.
            VamConfig = new VoltMeterConfigNew(running==1);

            // Centers horizontally on the effective screen width and vertically within the menu
            // field height.
            int x = (HMISettings.effective_screenwidth - VamConfig.Width) / 2;
            int y = (HMISettings.menuField_height - VamConfig.Height) / 2;
            VamConfig.Location = new System.Drawing.Point(x, y);

            VamConfig.TopMost = true;
            VamConfig.ShowDialog();

            // enable all functions
            if(winHndl !=0)
            PPQ.SendWinMsg(winHndl, (uint)0x101, (uint)0x86, 0);
            NrPopUpWnds.Instance.IncNrPopUpWnds(-1);
        }
    }    
}
