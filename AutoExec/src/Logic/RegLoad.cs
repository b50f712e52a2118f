/*
 * Applies registry values listed in a text file. loadReg reads "<name>.txt", keeps its non-empty
 * lines and passes each one to loadRegLine. loadRegLine splits the line into tokens with
 * getStringList and converts the type keyword and value tokens through getValueType, which uses
 * getString and getByteArr. It then opens or creates the subkey under the named root hive and
 * writes the value. A bad line is reported on the console and skipped; only a missing or empty
 * file throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace AutoExec.Logic
{
    public class RegLoad
    {
        /// <summary>
        /// Static, so every instance shares it, and each loadReg call replaces it.
        /// </summary>
        private static string[] lines;

        public RegLoad()
        {

        }
        /// <summary>
        /// inFileName is given without extension; the result is 0 once every line has been handed
        /// to loadRegLine.
        /// </summary>
        public int loadReg(string inFileName)
        {

            // First check that Reg file exists.
            string theFileName;
            string tmpFileName;

            // For example "reg_backup" is read from "reg_backup.txt".
            tmpFileName = inFileName + ".txt";

            FileInfo fi = new FileInfo(tmpFileName);
            if (!fi.Exists)
            {
                throw new Exception("Reg.back_up file: " + tmpFileName + " missing");
            }
            theFileName = tmpFileName;

            // ReadAllLines returns null when the file holds only line breaks, and the check below
            // turns that into an exception.
            lines = ReadAllLines(theFileName);

            if (lines == null || lines[0] == null || lines.Length == 0)
            {
                throw new Exception("No data found in Reg. file " + theFileName);
            }
            for (int j = 0; j < lines.Length; j++)
            {
                loadRegLine(lines[j]);
            }
            return 0;
        }
        /// <summary>
        /// Splitting on a single space leaves empty strings between repeated spaces. For example "A
        /// B C" splits to ["A","","B","C"] and becomes ["A","B","C"]. The first pass counts the
        /// kept tokens to size the result array.
        /// </summary>
        private string[] getStringList(string registerData)
        {
            char[] delimiterChars = { ' ' };
            string[] splitStrArr = registerData.Split(delimiterChars);
            uint nrOfParams = 0;
            int j;
            for (j = 0; j < splitStrArr.Length; j++)
            {
                if (splitStrArr[j] != " " && splitStrArr[j] != "")
                {
                    nrOfParams++;
                }
            }
            string[] stringArr = new string[nrOfParams];
            j = 0;
            for (int k = 0; k < splitStrArr.Length; k++)
            {
                if (splitStrArr[k] != " " && splitStrArr[k] != "")
                {
                    stringArr[j++] = splitStrArr[k];
                }
            }

            return stringArr;
        }

        /// <summary>
        /// Expects "&lt;ROOT&gt;\&lt;path&gt;\&lt;valueName&gt; &lt;TYPE&gt;: &lt;value
        /// tokens&gt;", with tokens separated by one or more spaces.
        /// </summary>
        private void loadRegLine(string registerData)
        {

            bool valid = true;
            string[] sa = getStringList(registerData);

            if (sa.Length > 0 && sa[0] == "CHK_SUM:")
            {
                // This is check sum. Will be handle by another function. 
                return;
            }

            // A line needs a key path, a type and at least one value token, which also guarantees
            // that keyValue[0] exists below.
            if (sa.Length < 3)
            {
                Console.WriteLine("");
                Console.WriteLine("Resister data: " + registerData);
                Console.WriteLine("    Illegal entry");
                return;
            }

            string keyKeyPath = sa[0];
            string keyType = sa[1];

            string[] keyValue = new string[sa.Length - 2];

            int j;
            for (j = 0; j < sa.Length - 2; j++)
            {
                keyValue[j] = sa[j + 2];
            }
            char[] delimiterChars = { '\\' };

            // For example "HKEY_LOCAL_MACHINE\Software\App\Level" gives keyLast "Level" and
            // keyKeyPath "Software\App", with the root hive removed from the front and the value
            // name removed from the end.
            string[] sb = keyKeyPath.Split(delimiterChars);
            string keyLast = sb[sb.Length - 1];
            keyKeyPath = keyKeyPath.Substring(sb[0].Length + 1);
            keyKeyPath = keyKeyPath.Substring(0, keyKeyPath.LastIndexOf('\\'));

            RegistryValueKind valueType = new RegistryValueKind();
            object theValue = new object();

            // When conversion fails, the subkey is still opened or created, but no value is
            // written.
            if (getValueType(keyType, ref valueType, keyValue, ref theValue) == false)
            {
                Console.WriteLine("Failed to get type/value for " + keyKeyPath + "/" + keyLast + ", Type/Value = " + keyType + "/" + keyValue[0]);
                valid = false;
            }
            // Upper-casing makes the root name match case-insensitively, so "hkey_current_user" is
            // accepted.
            sb[0] = sb[0].ToUpper();
            RegistryKey rk;

            switch (sb[0])
            {
                case @"HKEY_LOCAL_MACHINE":
                    // CreateSubKey opens the key if it exists and creates any missing keys along
                    // the path.
                    rk = Registry.LocalMachine.CreateSubKey(keyKeyPath);
                    break;
                case "HKEY_CLASSES_ROOT":
                    rk = Registry.ClassesRoot.CreateSubKey(keyKeyPath);
                    break;
                case "HKEY_CURRENT_USER":
                    rk = Registry.CurrentUser.CreateSubKey(keyKeyPath);
                    break;
                case "HKEY_USERS":
                    rk = Registry.Users.CreateSubKey(keyKeyPath);
                    break;
                default:
                    Console.WriteLine("Illegel register type: " + sa[0]);
                    return;
            }
            if (rk == null)
            {
                Console.WriteLine("Failed to create/open subkey: " + keyKeyPath);
                return;
            }

            rk.GetValue(keyLast);
            if (valid) 
            {
                // The explicit kind makes the stored type follow the file's keyword rather than
                // the .NET type of theValue.
                rk.SetValue(keyLast, theValue, valueType);

                rk.GetValue(keyLast);
                rk.GetValueKind(keyLast);

                rk.Close();
            }

            return;
        }
        // 1.	REG_SZ: Must have at least one value. Value "NULL" = no value.
        // 2.	REG_DWORD: Only one value.
        // 3.	REG_QWORD: Only one value.
        // 4.	REG_BINARY: Several value pos. binary.
        static private bool getValueType(string keyType, ref RegistryValueKind valueType, string[] keyValue, ref object theValue)
        {

            // Keywords must include their trailing colon, as in "REG_SZ:", and match regardless of
            // case.
            string temp = keyType.ToUpper();
            bool ret = true;

            switch (temp)
            {
                case "REG_SZ:":
                    valueType = RegistryValueKind.String;
                    // "NULL" in any case stores an empty string. Otherwise all value tokens are
                    // rejoined, so a value can contain spaces.
                    temp = keyValue[0].ToUpper();
                    if (temp == "NULL")
                    {
                        theValue = "";
                    }
                    else
                    {
                        theValue = getString(keyValue);
                    }
                    break;
                case "REG_DWORD:":
                    valueType = RegistryValueKind.DWord;
                    // Values are parsed as decimal. Non-numeric or out-of-range text returns
                    // false.
                    uint dwordValue;
                    if (uint.TryParse(keyValue[0], out dwordValue))
                    {
                        // Values above 2147483647 keep their bit pattern through the unchecked
                        // cast; for example 4294967295 is stored as -1, which is 0xFFFFFFFF.
                        theValue = unchecked((int)dwordValue);
                    }
                    else
                    {
                        ret = false;
                    }
                    break;
                case "REG_QWORD:":
                    valueType = RegistryValueKind.QWord;
                    // Convert.ToUInt64 reads decimal text and throws on non-numeric or
                    // out-of-range input rather than setting ret to false, so that exception
                    // leaves loadReg.
                    theValue = Convert.ToUInt64(keyValue[0]);
                    break;
                case "REG_BINARY:":
                    valueType = RegistryValueKind.Binary;
                    // getByteArr sets ret itself, true on success and false on the first bad
                    // token.
                    theValue = getByteArr(keyValue, ref ret);
                    break;
                default:
                    valueType = RegistryValueKind.Unknown;
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Tokens are joined with one space each, so "a   b" in the file is stored as "a b".
        /// </summary>
        static private string getString(string[] keyValue)
        {
            string temp = keyValue[0];
            for (int j = 1; j < keyValue.Length; j++)
            {
                temp = temp + ' ' + keyValue[j];
            }
            return temp;
        }
        static private byte[] getByteArr(string[] keyValue, ref bool response)
        {
            // Each token is a decimal byte from 0 to 255; for example "0 255 16" gives {0x00,
            // 0xFF, 0x10}.
            byte[] tempByte = new byte[keyValue.Length];
            response = true;
            for (int j = 0; j < keyValue.Length; j++)
            {
                uint tempI;
                // On the first bad token the loop stops, leaving later bytes zero, but the caller
                // skips the write because response is false.
                if (!uint.TryParse(keyValue[j], out tempI) || tempI > 0xff)
                {
                    Console.WriteLine("Illegal Binary value: " + keyValue[j]);
                    response = false;
                    break;
                }
                else
                {
                    tempByte[j] = Convert.ToByte(keyValue[j]);
                }
            }
            return tempByte;
        }

        private Boolean fileExists(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            if (!fi.Exists)
            {

                return false;
            }
            else
            {
                if (fi.Length < 8192)
                {
                    fi.Delete();
                    return false;
                }
            }
            return true;
        }

        private string[] ReadAllLines(String fileName)
        {
            // CR and LF are split separately, so a CRLF pair produces an empty string between
            // them, which the loop below drops along with blank lines.
            char[] lineBrakeChars = { '\r', '\n' };
            List<string> lines = new List<string>();

            string s;

            StreamReader sr2 = new StreamReader(fileName);
            s = sr2.ReadToEnd();
            string[] sa = s.Split(lineBrakeChars);

            int j;
            for (j = 0; j < sa.Length; j++)
            {
                if (sa[j].Length != 0)
                {
                    lines.Add(sa[j]);
                }
            }
            if (lines.Count == 0)
            {
                return null;
            }
            return lines.ToArray();
        }

        [DllImport("SuperSverkerHW.dll")]
        private static extern bool SShw_chk_file_crc32(string pFileName);

    }
}
