/*
 * Wraps the Windows CE registry functions in coredll.dll to store float arrays as REG_BINARY
 * values under HKEY_LOCAL_MACHINE. RegCreateKey opens or creates a key and returns its handle.
 * RegSetValue and RegReadValue use that handle, and the caller closes it with RegCloseKey.
 */
using System;
using System.Security;
using Microsoft.Win32;

namespace SuperSverker.logic {
    /// <summary>
    /// Class to allow storing and retrieving binary data in the Windows CE registry.
    /// </summary>
    public class RegBinaryAccess {
        /// <summary>
        /// The standard predefined handle value for HKEY_LOCAL_MACHINE in the Win32 registry API.
        /// </summary>
        public const uint HKEY_LOCAL_MACHINE = 0x80000002;
        /// <summary>
        /// Standard registry value type codes; only REG_BINARY is used in this class.
        /// </summary>
        public const uint REG_SZ = 1;
        public const uint REG_BINARY = 3;
        public const uint REG_DWORD = 4;
        public const uint REG_DWORD_BIG_ENDIAN = 5;
        public const uint REG_MULTI_SZ = 7;
        public const uint REG_QWORD = 11;
        public const uint REG_MUI_SZ = 21;
        /// <summary>
        /// Makes the key persist in the registry rather than being removed at restart.
        /// </summary>
        public const uint REG_OPTION_NON_VOLATILE = 0;
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern uint RegCreateKeyEx(uint hKey,
            string lpValueName,
            int Reserved,
            uint lpclass,
            uint dwOption,
            int samDesired,
            int lpSecurityAttributes,
            out uint hReg,
            out uint lpdwDisposition);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegSetValueEx(uint hKey,
            string lpValueName,
            int Reserved,
            uint dwType,
            float[] KeyEntry,
            int cbData);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int RegQueryValueEx(uint hKey,
            string lpValueName,
            int Reserved,
            out uint dwType,
            float[] KeyEntry,
            ref int lpcbData);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern int RegCloseKey(uint hKey);

        public static uint RegCreateKey(string Keystring) {
            uint hKeyResult;
            uint dispo;

            // Passes no class, an access mask of 0 and no security attributes. The disposition
            // output is received but not used.
            uint result = RegCreateKeyEx(HKEY_LOCAL_MACHINE,
                Keystring,
                0,
                0,
                REG_OPTION_NON_VOLATILE,
                0,
                0,
                out hKeyResult,
                out dispo);
            // Any nonzero Win32 error code is raised as an exception carrying that code.
            if (result != 0) {
                throw new System.Exception("Error: RegCreateKey: " + result.ToString());
            }

            return hKeyResult;
        }

        public static int RegSetValue(uint hKey, string KeyName, float[] KeyEntry) {
            // The size is given in bytes, four per float; for example, 3 floats give 12 bytes.
            return RegSetValueEx(hKey, KeyName, 0, REG_BINARY, KeyEntry, KeyEntry.Length * 4);
        }

        public static int RegReadValue(uint hKey, string KeyName, float[] KeyEntry) {
            uint dwType;
            // The buffer capacity in bytes; the query replaces it with the number of bytes
            // actually written.
            int cbData = KeyEntry.Length * 4;
            int result = RegQueryValueEx(hKey, KeyName, 0, out dwType, KeyEntry, ref cbData);
            if (result != 0) {
                // Errors are returned negated to tell them apart from a count. For example,
                // ERROR_FILE_NOT_FOUND (2) becomes -2.
                return -result;
            }
            // On success, returns the number of floats read; 12 bytes gives 3. The returned dwType
            // is not checked.
            return cbData / 4;
        }
    }
}
