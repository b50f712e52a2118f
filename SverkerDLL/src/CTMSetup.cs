/*
 * Stores and reads named ON/OFF text flags under one registry key in HKEY_LOCAL_MACHINE.
 * SaveCTM2Reg turns a bool into "ON" or "OFF". LoadCTMFromReg returns the stored text, or the
 * caller's default.
 */
using Microsoft.Win32;

namespace SverkerDLL
{
    public class CTMSetup
    {
        public CTMSetup()
        {

        }

        private const string CT_MAG_DEVICE = @"SOFTWARE\Sverker900\APP\CT_MAGNETIZATION";


        public void SaveCTM2Reg(string name, bool state)
        {
            // CreateSubKey opens the key or creates it, so saving also works the first time.
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey(CT_MAG_DEVICE + @"\" + "CTMagnetization");
            string stateSetting = (state) ? "ON" : "OFF";
            regKey.SetValue(name, stateSetting);
            regKey.Close();
        }

        public string LoadCTMFromReg(string name, string defaultState)
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(CT_MAG_DEVICE + @"\" + "CTMagnetization");
            // If no save has created the key yet, OpenSubKey gives null and the default is
            // returned.
            if (regKey == null)
                return defaultState;

            string value = (string)regKey.GetValue(name, defaultState);
            regKey.Close();
            return value;
        }
    }

}
