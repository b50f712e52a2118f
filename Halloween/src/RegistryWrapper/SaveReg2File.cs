using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace RegistryWrapper
{
    /// <summary>
    /// Writes the values under HKEY_LOCAL_MACHINE\key and its subkeys in the backup format RegLoad
    /// reads: one value a line ("HKEY_LOCAL_MACHINE\key\name REG_DWORD: 5"), then the CHK_SUM line.
    /// </summary>
    public class SaveReg2File
    {
        private string key;
        private string fileName;

        public SaveReg2File(string key, string fileName)
        {
            this.key = key;
            this.fileName = fileName;
        }

        public void Save()
        {
            StringBuilder text = new StringBuilder();
            // With the key missing, the file holds only the checksum line, computed over zero
            // bytes.
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
            {
                if (regKey != null)
                {
                    AddKey(regKey, text);
                }
            }
            // The checksum covers exactly the bytes written before it, in the encoding RegLoad
            // reads with.
            byte[] body = Encoding.Default.GetBytes(text.ToString());
            string chkSumLine = "CHK_SUM: 0x" + Convert.ToString(CalcCRC.crc32.Calc(body, body.Length), 16) + "\r\n";
            // FileMode.Create replaces an existing file.
            using (FileStream file = new FileStream(fileName, FileMode.Create))
            {
                file.Write(body, 0, body.Length);
                byte[] chkSum = Encoding.Default.GetBytes(chkSumLine);
                file.Write(chkSum, 0, chkSum.Length);
            }
        }

        /// <summary>
        /// Only the types RegLoad restores are written: REG_SZ (an empty string as NULL),
        /// REG_DWORD and REG_QWORD in decimal, REG_BINARY as decimal bytes.
        /// </summary>
        private static void AddKey(RegistryKey regKey, StringBuilder text)
        {
            foreach (string name in regKey.GetValueNames())
            {
                object value = regKey.GetValue(name);
                // RegistryKey.Name already begins with HKEY_LOCAL_MACHINE, so each line has the
                // full path RegLoad splits into root, subkey and name.
                string line = regKey.Name + "\\" + name;
                switch (regKey.GetValueKind(name))
                {
                    case RegistryValueKind.String:
                        line += " REG_SZ: " + (((string)value).Length == 0 ? "NULL" : (string)value);
                        break;
                    case RegistryValueKind.DWord:
                        // A DWORD comes back as int; unchecked turns -1 into 4294967295, which
                        // RegLoad's ToUInt32 accepts.
                        line += " REG_DWORD: " + unchecked((uint)Convert.ToInt32(value));
                        break;
                    case RegistryValueKind.QWord:
                        line += " REG_QWORD: " + unchecked((ulong)Convert.ToInt64(value));
                        break;
                    case RegistryValueKind.Binary:
                        line += " REG_BINARY:";
                        foreach (byte b in (byte[])value)
                        {
                            line += " " + b;
                        }
                        break;
                    default:
                        // continue skips the append, so values of other kinds, such as
                        // multi-strings, leave no line.
                        continue;
                }
                text.Append(line + "\r\n");
            }
            // Subkeys follow the key's own values, depth first.
            foreach (string subKeyName in regKey.GetSubKeyNames())
            {
                using (RegistryKey subKey = regKey.OpenSubKey(subKeyName))
                {
                    AddKey(subKey, text);
                }
            }
        }
    }
}
