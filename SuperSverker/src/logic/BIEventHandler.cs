using SverkerDLL.CANOpen;


namespace SuperSverker.logic {
    /// <summary>
    /// Class that handles BI logging
    /// </summary>
    public class BIEventHandler {
        /// <summary>
        /// Class variables
        /// </summary>
        private bool loggingStarted;
        private CanOpenManager canOpen = CanOpenManager.Instance;

        /// <summary>
        /// Constructor
        /// </summary>
        public BIEventHandler() {
            loggingStarted = false; 
        }

        /// <summary>
        /// Method that starts or stops BI logging using CAN_OPEN
        /// </summary>
        /// <param name="enable">true starts and false stops logging</param>
        /// <param name="regKey">registry key value</param>
        public void EnabelBIEventLogging(bool enable, string regKey) {
            // Starting records success only when the CAN call returns true, so a failed start
            // leaves logging marked as stopped.
            if (enable) {
                if (canOpen.EnabelBIEventLogging(enable, regKey) == true) {
                    loggingStarted = true;
                } else {
                    loggingStarted = false; 
                }
            } else {
                // A stop request is sent only when a start succeeded, so repeated or unmatched
                // stops never reach the CAN manager.
                if (loggingStarted) {
                    canOpen.EnabelBIEventLogging(enable, regKey);
                    loggingStarted = false; 
                }
            }
        }

    }
}
