/*
 * Stores and reads a WorkSheet_Data record as one REG_BINARY value under HKEY_LOCAL_MACHINE,
 * through the Windows CE coredll registry API. RegCreateKey opens or creates a key and returns its
 * handle. RegSetValue and RegReadValue then use that handle, and the caller closes it with
 * RegCloseKey.
 */
using System;
using System.Runtime.InteropServices;

namespace SverkerDLL {
  public class RegBinaryAccessGeneratorWS {

    #region Win32 Consts
    public const uint HKEY_LOCAL_MACHINE = 0x80000002;

    public const uint REG_BINARY = 3;

    /// <summary>
    /// Equals the 0 passed as dwOption in RegCreateKey.
    /// </summary>
    public const uint REG_OPTION_NON_VOLATILE = 0x00000000;
    #endregion

    #region Win32 Imports
    [DllImport("coredll.dll", EntryPoint = "RegCreateKeyEx")]
    private static extern uint RegCreateKey_(uint hKey,
        string lpValueName,
        int Reserved,
        uint lpclass,
        uint dwOption,
        int samDesired,
        int lpSecurityAttributes,
        out uint hReg, out uint lpdwDisposition);

    // int RegSetValueEx (HKEY hKey, LPCTSTR lpValueName, 
    // DWORD Reserved, DWORD dwType, CONST BYTE *lpData, DWORD cbData);
    [DllImport("coredll.dll", EntryPoint = "RegSetValueEx")]
    private static extern int RegSetValue_(uint hKey,
    string lpValueName,
    int Reserved,
    uint dwType,
    WorkSheet_Data KeyEntry,
    int cbData);

    // int RegQueryValueEx(HKEY hKey, LPCTSTR lpValueName, 
    //	   LPDWORD lpReserved, LPDWORD lpType, LPBYTE lpData, LPDWORD lpcbData);
    [DllImport("coredll.dll", EntryPoint = "RegQueryValueEx")]
    private static extern int RegQueryValue_(uint hKey,
        string lpValueName,
        int Reserved,
        out uint dwType,
        WorkSheet_Data KeyEntry,
        ref int lpcbData);


    // int RegCloseKey(HKEY hKey);
    [DllImport("coredll.dll", EntryPoint = "RegCloseKey")]
    public static extern int RegCloseKey(uint hKey);
    #endregion

    public static uint RegCreateKey(string Keystring) {
      uint hKey, dwDisposition;
      // Class, options, access mask and security attributes are all passed as 0. Whether the key
      // was created or opened is ignored.
      uint retVal = RegCreateKey_(RegBinaryAccessGeneratorWS.HKEY_LOCAL_MACHINE, Keystring, 0, 0, 0, 0, 0, out hKey, out dwDisposition);

      if (retVal != 0) {
        throw new Exception("Error: RegCreateKey: " + retVal);
      }

      return hKey;
    }

    public static int RegSetValue(uint hKey, string KeyName, WorkSheet_Data KeyEntry) {
      // The value's length is the marshaled size of KeyEntry.
      return RegSetValue_(hKey, KeyName, 0, RegBinaryAccessGeneratorWS.REG_BINARY, KeyEntry, Marshal.SizeOf(KeyEntry));
    }

    public static int RegReadValue(uint hKey, string KeyName, WorkSheet_Data KeyEntry) {
      uint typeId;
      int len = Marshal.SizeOf(KeyEntry);
      int retVal = RegQueryValue_(hKey, KeyName, 0, out typeId, KeyEntry, ref len);

      // Returns -1 if the query fails or the stored value's length differs from the marshaled size
      // of KeyEntry, for example one written with a different layout. Returns 0 on success.
      if (retVal != 0 || len != Marshal.SizeOf(KeyEntry)) {
        return -1;
      }

      return retVal;

    }
  }
}
