/*
 * Starts a background thread on construction that loops forever. Each pass reads the fan fault
 * value from GPIO, builds a translated message naming the fault, deactivates the worksheet and the
 * system state relay, then shows a modal FanFault dialog. The next pass begins only after that
 * dialog closes. The relay call uses the list of generators that were active when the handler was
 * constructed.
 */
using System.Collections.Generic;
using System.Threading;
using Languages;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using SuperSverker.hmi.tools;
using System.Windows.Forms;

namespace SuperSverker.logic
{
    class FanFaultHandler
    {
        private Thread FfThread;
        private List<GeneratorBase> currentlyActiveDevices;

        private AccessWrapperGpio Gpio = AccessWrapperGpio.Instance;
        private SverkerDLL.CANOpen.CanOpenManager CanOpen = SverkerDLL.CANOpen.CanOpenManager.Instance;

        public FanFaultHandler()
        {
            IDatabase currentlyActiveDevicesDB = DeviceDatabase.Instance;
            // Taken once here; generators activated later are not in this list.
            currentlyActiveDevices = currentlyActiveDevicesDB.GetActiveGenerators();          

            FfThread = new Thread(FfThreadRunner);
            FfThread.Priority = ThreadPriority.AboveNormal;
            // As a background thread it does not keep the process running on exit.
            FfThread.IsBackground = true;
            FfThread.Start();

        }

        private void DeActivateGenerators()
        {
            //deActivate all generators
            CanOpen.ActivateWorksheet(0, 0);

            //Disable state 4            
            CanOpen.EnableSystemStateRelay(false, currentlyActiveDevices);
        }

        private void FfThreadRunner()
        {
            while (true)
            {
                int ret = Gpio.GetFANFault(0xffffffff);
                string txt;

                string FAN = Translate.T("FAN");
                string Fault = Translate.T("FAULTY");
                string And = Translate.T("and");

                // A value of 1 names fan 1, 2 names fan 2, and 3 names both. For example, 3 gives
                // "FAN #1 and #2" and "FAULTY" on the next line, in translated words. Any other
                // value gives the generic text.
                switch (ret)
                {
                    case 1:
                        txt = FAN + " #1\n" + Fault;
                        break;
                    case 2:
                        txt = FAN + " #2\n" + Fault;
                        break;
                    case 3:
                        txt = FAN + " #1 " + And + " #2\n" + Fault;
                        break;                        
                    default:
                        txt = FAN + " " + Fault;
                        break;
                }                
                
                // Generators are switched off before the dialog appears, not after the user closes
                // it.
                DeActivateGenerators();

                FanFault FFDialog = new FanFault(txt);
                // Blocks this worker thread until the dialog closes, then the loop reads the GPIO
                // again.
                FFDialog.ShowDialog();
            }
        }

    }
}
