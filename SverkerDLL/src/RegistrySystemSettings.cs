/*
 * Implements ISystemSettings by reading settings from the registry through one SYSTEM_SETTINGS
 * object per instance.
 */
using SverkerDLL;
using SverkerDLL.Database;


namespace SverkerDLL
{
    /// <summary>
    /// Handles all operations regarding the system settings in the application
    /// </summary>
    public class RegistrySystemSettings : ISystemSettings
    {
        private SYSTEM_SETTINGS sysSettings = new SYSTEM_SETTINGS();

        public RegistrySystemSettings()
        {

        }

        #region ISystemSettings Members

        public uint HideWarningMsgBoxes
        {
            get
            {
                // Reads the registry again on every get, so the value reflects changes made after
                // construction.
                sysSettings.Reg2val("SOFTWARE\\Sverker900");
                return sysSettings.HideWarningMsgs;
            }
        }

        #endregion
    }
}
