/*
 * Holds system-wide settings and moves them between instance fields and values under a key in
 * HKEY_LOCAL_MACHINE. Save2Reg writes each field as its own registry value, Reg2val reads them
 * back with a default for any value that is missing, and the constructor taking a key runs Reg2val
 * at once. The static members are never stored or loaded by this class.
 */
using System;
using Microsoft.Win32;

namespace SverkerDLL {
    public class SYSTEM_SETTINGS {
        /// <summary>
        /// Static, so it is shared by all instances and untouched by Save2Reg and Reg2val.
        /// </summary>
        public static string SYSTEM_SERIAL_NUMBER = null;
        /// <summary>
        /// Stored as a one-byte REG_BINARY value named SYSTEM_SETTINGS, while every other field is
        /// a DWORD.
        /// </summary>
        public byte EXPERT_MODE_ON_OFF;

        public UInt32 ZXOnOff;

        public UInt32 KeyBoardLayout;

        public UInt32 U_Char;        

        //Shall the system hide cycling time / zero-xing
        public UInt32 TimeInCycles;

        public UInt32 HideWarningMsgs;

        public UInt32 Show3UoOnOff;
        public UInt32 CCModeOnOff;
        public UInt32 CCModeIndex;      
        public UInt32 CCModeEnabledDisabled;
        public UInt32 InternalAmpMeter;
        public static UInt32 CG_IMPROVED = (UInt32)0;
        public static int MaxUsedWorksheets;

        /// <summary>
        /// Values of TimeInCycles, CCModeEnabledDisabled, CCModeOnOff and Show3UoOnOff.
        /// </summary>
        public enum TIMEINCYCLES { DISABLED = 0, ENABLED = 1 }
        public enum CONSTANT_CYCLE_AVAILABILITY { NOT_AVAILABLE = 0, AVAILABLE = 1 }
        public enum CONSTANT_CYCLE_ONOFF { OFF = 0, ON = 1 }
        public enum SHOW3UO_ON_OFF { OFF = 0, ON = 1 }

        /// <summary>
        /// Leaves every field at zero; use the key constructor or Reg2val to load stored values.
        /// </summary>
        public SYSTEM_SETTINGS() {
        }

        public SYSTEM_SETTINGS(String key) {
            Reg2val(key);
        }

        public void Save2Reg(String key) {
            RegistryKey testSlvKey;
            // CreateSubKey opens the key or creates it; a null result makes Save2Reg throw, while
            // Reg2val in the same case leaves the fields unchanged.
            if((testSlvKey = Registry.LocalMachine.CreateSubKey(key)) != null) {
                // These value names must match the ones Reg2val reads; a value saved under another
                // name would be read back as its default.
                testSlvKey.SetValue("SYSTEM_SETTINGS", new byte[] { EXPERT_MODE_ON_OFF }, RegistryValueKind.Binary);
                testSlvKey.SetValue("SYSTEM_SETTINGS_ZX_ON_OFF", ZXOnOff, RegistryValueKind.DWord);
                testSlvKey.SetValue("SYSTEM_SETTINGS_KB_LAYOUT", KeyBoardLayout, RegistryValueKind.DWord);
                testSlvKey.SetValue("U_CHARACTER_ON_OFF", U_Char, RegistryValueKind.DWord);
                testSlvKey.SetValue("SYSTEM_SETTINGS_TIME_IN_CYCLES_ON_OFF", TimeInCycles, RegistryValueKind.DWord);
                testSlvKey.SetValue("SYSTEM_SETTINGS_HIDE_WARNING_MSG_BOX_ON_OFF", HideWarningMsgs, RegistryValueKind.DWord);
                testSlvKey.SetValue("SYSTEM_SETTINGS_SHOW3UO_ON_OFF", Show3UoOnOff, RegistryValueKind.DWord);
                testSlvKey.SetValue("SYSTEM_SETTINGS_CCMODE_ON_OFF", CCModeOnOff, RegistryValueKind.DWord);
                testSlvKey.SetValue("CCModeIndex", CCModeIndex, RegistryValueKind.DWord);
                testSlvKey.SetValue("SYSTEM_SETTINGS_CCMODE_AVAILABLE_Enabled_Disabled", CCModeEnabledDisabled, RegistryValueKind.DWord);
                testSlvKey.SetValue("SYSTEM_SETTINGS_INTERNALAMPMETER", InternalAmpMeter, RegistryValueKind.DWord);
                testSlvKey.Close();
            }
            else {
                throw new Exception("Error: RegCreateKey: " + key);
            }
            return;
        }

        public void Reg2val(String key) {
            RegistryKey testSlvKey;
            // CreateSubKey is used even for reading, so loading from a key that does not exist
            // creates it empty, and every field then gets its default.
            if((testSlvKey = Registry.LocalMachine.CreateSubKey(key)) != null) {
				// A missing value falls back to a one-byte zero array, so EXPERT_MODE_ON_OFF
				// becomes 0.
				var _systemSettings = (byte[])testSlvKey.GetValue("SYSTEM_SETTINGS", new byte[1]);
				EXPERT_MODE_ON_OFF = _systemSettings[0];
				// DWORD values come back boxed as int; Convert.ToUInt32 turns them into the
				// unsigned fields and also accepts the int defaults given here.
				object value = testSlvKey.GetValue("SYSTEM_SETTINGS_ZX_ON_OFF", 0);
				ZXOnOff = Convert.ToUInt32(value);
				// Defaults differ per value: 1033 for the keyboard layout, 1 for
				// U_CHARACTER_ON_OFF and 0 for all the others.
				value = testSlvKey.GetValue("SYSTEM_SETTINGS_KB_LAYOUT", 1033/*US*/);
				KeyBoardLayout = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("U_CHARACTER_ON_OFF", 1);
				U_Char = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("SYSTEM_SETTINGS_TIME_IN_CYCLES_ON_OFF", 0);
				TimeInCycles = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("SYSTEM_SETTINGS_HIDE_WARNING_MSG_BOX_ON_OFF", 0);
				HideWarningMsgs = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("SYSTEM_SETTINGS_SHOW3UO_ON_OFF", 0);
				Show3UoOnOff = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("SYSTEM_SETTINGS_CCMODE_ON_OFF", 0);
				CCModeOnOff = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("CCModeIndex", 0);
				CCModeIndex = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("SYSTEM_SETTINGS_INTERNALAMPMETER", 0);
				InternalAmpMeter = Convert.ToUInt32(value);
				value = testSlvKey.GetValue("SYSTEM_SETTINGS_CCMODE_AVAILABLE_Enabled_Disabled", 0);
				CCModeEnabledDisabled = Convert.ToUInt32(value);
				testSlvKey.Close();
            }
        }
    }
}
