/*
 * Maps a four-letter application code to a new menu view sized from HMISettings' effective screen
 * width and menu field height, passing the code and worksheet to it; the sequencer gets no
 * worksheet.
 */
using System.Windows.Forms;
namespace SuperSverker.hmi.applications
{
    public class ApplicationFactory
    {
        public static IMenuView LoadApplication( string applicationName, uint worksheet)
        {
            if (applicationName == "MAIN") return new Application_MainMenu(HMISettings.effective_screenwidth, HMISettings.menuField_height, applicationName, worksheet);
            if (applicationName == "PR_F") return new Application_PrefaultMenu(HMISettings.effective_screenwidth, HMISettings.menuField_height, applicationName, worksheet);
            if (applicationName == "RAMP") return new Application_RampingMenu(HMISettings.effective_screenwidth, HMISettings.menuField_height, applicationName, worksheet);
            if (applicationName == "CT_M") return new Application_CTMagnetization(HMISettings.effective_screenwidth, HMISettings.menuField_height, applicationName, worksheet);
            if (applicationName == "SEQR") return new Application_Sequencer(HMISettings.effective_screenwidth, HMISettings.menuField_height, applicationName);
            // Any other code, null included, ends here, so callers must check for a null view.
            return null;
        }
    }
}
