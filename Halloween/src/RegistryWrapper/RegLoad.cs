/*
 * Loads registry values from text files into the Windows registry through Microsoft.Win32. Given a
 * base name, it first loads the base .txt file, then picks one more file to load. That is the _A
 * file if it is at least 8192 bytes and passes Chk_file_crc32 (refreshing _B as a copy), else _B
 * if it passes, else the base file again. Each file is read as non-blank lines. loadRegLine splits
 * each line into key, type and value tokens, getValueType converts them, and the value is written
 * under the matching root key. Undersized _A and _B files are deleted, and a base file without a
 * checksum line gets one appended.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace RegistryWrapper
{
    public class RegLoad
    {
        private const String LogName = @"\SDMemory\Logs\StarterLog.txt";

        /// <summary>
        /// Static, so the most recently read lines are shared by all instances.
        /// </summary>
        private static String[] lines;
        private const string CRCLogFile = @"\SDMemory\Logs\CRCLog.txt";

        /// <summary>
        /// For inFileName Reg, the candidates are Reg_A.txt, Reg_B.txt and Reg.txt.
        /// </summary>
        public RegLoad(String inFileName)
        {
            UInt32 chk_sum = 0;
            String FileName;
            String RegisterFileA = inFileName + "_A.txt";
            String RegisterFileB = inFileName + "_B.txt";
            String RegisterFileSys = inFileName + ".txt";

            Boolean boolRFA_FileExist = fileExists(RegisterFileA);
            Boolean boolRFB_FileExist = fileExists(RegisterFileB);
            
            Boolean boolRFSys_FileExist = File.Exists(RegisterFileSys);

            // The base file is loaded before any other, so values in the chosen file then
            // overwrite any with the same name. This call throws if the base file is missing.
            chk_sum = ReadRegistryFile(RegisterFileSys, RegisterFileSys, chk_sum);

            // The && short-circuits, so the CRC is only checked on files that fileExists kept.
            if (boolRFA_FileExist && CalcCRC.crc32.Chk_file_crc32(RegisterFileA, out chk_sum))
            {
                // File.Copy without overwrite fails when the target exists, so B is deleted first
                // and then becomes a copy of the A that passed.
                if(boolRFB_FileExist == true)
                    File.Delete(RegisterFileB);
                File.Copy(RegisterFileA,RegisterFileB);

                FileName = RegisterFileA;
            }
            else if (boolRFB_FileExist == true && CalcCRC.crc32.Chk_file_crc32(RegisterFileB, out chk_sum) == true)
            {
                FileName = RegisterFileB;
            }
            else
            {
                // Falling back here loads the base file a second time.
                FileName = RegisterFileSys;
            }

            chk_sum = ReadRegistryFile(FileName, RegisterFileSys, chk_sum);

        }

        /// <summary>
        /// Throws if FileName is missing, then applies every line to the registry. The returned
        /// chk_sum is the incoming value, except for the base file, where it is the output of the
        /// last Chk_file_crc32 call.
        /// </summary>
        uint ReadRegistryFile(String FileName, String File_Def, uint chk_sum)
        {
            FileInfo fl_info = new FileInfo(FileName);
            if (fl_info.Exists == false)
            {
                throw new Exception("Reg.back_up file: " + FileName + " missing!");
            }

            lines = ReadAllLines(FileName);

            if (FileName.Equals(File_Def))
            {
                // A failing base file is treated as lacking a checksum: the chk_sum from the
                // failed check is appended and the file is re-read and re-checked. If its last
                // line already holds CHK_SUM, it is reported corrupt instead of being stamped
                // again.
                while (CalcCRC.crc32.Chk_file_crc32(FileName, out chk_sum) == false)
                {
                    if (lines[lines.Length - 1].Contains("CHK_SUM") == true)
                    {
                        throw new Exception("Reg.back_up file: " + FileName + " corrupt");
                    }

                    AddChkSum(FileName, chk_sum);
                    lines = ReadAllLines(FileName);
                }
            }

            // ReadAllLines returns null for a file containing only line breaks.
            if ((lines == null) || (lines[0] == null) || (lines.Length == 0))
            {
                throw new Exception("No data found in Reg. file " + FileName);
            }
            
            // Lines are applied in order, so values before a line that throws during conversion
            // are already written.
            for (int i = 0; i < lines.Length; i++)
            {
                loadRegLine(lines[i]);
            }

            return chk_sum;
        }

        /// <summary>
        /// Moves the file to TmpFile in the same directory, appends a line such as CHK_SUM: 0xff
        /// for chk_sum 255 (lowercase hex, no padding), and moves it back under the original name.
        /// An old TmpFile is deleted first because MoveTo fails if the target exists.
        /// </summary>
        void AddChkSum(String FileName, uint chk_sum)
        {
            FileInfo fl_info = new FileInfo(FileName);

            String dirInfo = fl_info.DirectoryName;
            String TmpFileName = dirInfo + "\\TmpFile";

            File.Delete(TmpFileName);
            fl_info.MoveTo(TmpFileName);

            StreamWriter TxtFile = new StreamWriter(TmpFileName, true);
            string chkSumStr = "CHK_SUM: 0x" + Convert.ToString(chk_sum, 16);
            TxtFile.WriteLine(chkSumStr);
            TxtFile.Flush();
            TxtFile.Close();

            fl_info = new FileInfo(TmpFileName);
            fl_info.MoveTo(FileName);
        }

        /// <summary>
        /// Splits on single spaces and drops empty pieces, counting them first to size the result:
        /// "A  B" splits to A, empty, B and returns A and B. Tabs are not separators.
        /// </summary>
        private String[] getStringList(String registerData)
        {
            char[] delim = { ' ' };
            String[] stringArr = registerData.Split(delim);

            uint sizeOfArr = 0;
            for (int i = 0; i < stringArr.Length; i++)
            {
                if (stringArr[i] != " " && stringArr[i] != "")
                {
                    sizeOfArr++;
                }

            }

            String[] retVal = new String[sizeOfArr];

            int t = 0;
            for (int i = 0; i < stringArr.Length; i++)
            {
                if (stringArr[i] != " " && stringArr[i] != "")
                {
                    retVal[t] = stringArr[i];
                    t++;
                }

            }
            return retVal;
        }

        /// <summary>
        /// Expects ROOT\subkey\name TYPE: value.... The key needs a root, at least one subkey and a
        /// value name, or a Substring call throws. Lines starting with CHK_SUM: are skipped.
        /// </summary>
        private void loadRegLine(String registerData)
        {
            Boolean regSetOK = true;
            const int key = 0, valueType = 1, value = 2;
            Boolean valueExist = true;
            String[] stringArr = getStringList(registerData);

            if (stringArr[0] == "CHK_SUM:")
            {
                return;
            }

            // With only key and type, REG_SZ: defaults to an empty string and every other type to
            // "0"; the copy loop below then runs zero times.
            if (stringArr.Length < 3)
            {
                valueExist = false;
            }

            String theKey = stringArr[key];
            String theType = stringArr[valueType];

            String[] theValue = new String[1]{"0"};
            if (valueExist)
            {
                theValue = new String[stringArr.Length - 2];
            }
            else if(theType == "REG_SZ:")
            {
                theValue = new String[1] { "" };
            }
            else
            {
                theValue = new String[1] { "0" };
            }

            for (int i = 0; i < (stringArr.Length - 2); i++)
            {
                theValue[i] = stringArr[value + i];
            }

            // For HKEY_LOCAL_MACHINE\Drivers\Foo\Bar, valueName is Bar and the two Substring calls
            // reduce theKey to Drivers\Foo.
            char[] spl = { '\\' };
            String[] tokens = theKey.Split(spl);
            String valueName = tokens[tokens.Length - 1];

            theKey = theKey.Substring(tokens[0].Length + 1);      /* remove root key\ */
            theKey = theKey.Substring(0, theKey.LastIndexOf('\\'));     /* remove \name*/

            RegistryValueKind valueKind;
            Object res = new Object();
            // A failed conversion is traced, and the subkey below is still created or opened, but
            // no value is set.
            if (!getValueType(theType, out valueKind, theValue, ref res))
            {
                Trace.WriteLine("Failed to get type/value for " + theKey + "/" + valueName + ", Type/Value = " + theType + "/" + theValue[0]);
                regSetOK = false;
            }
            
            RegistryKey regPath;
            // The root name is matched without regard to case; an unknown root is traced and the
            // line skipped.
            switch (tokens[0].ToUpper())
            {
                case "HKEY_LOCAL_MACHINE":
                    {
                        regPath = Registry.LocalMachine.CreateSubKey(theKey);
                        break;
                    }
                case "HKEY_CLASSES_ROOT":
                    {
                        regPath = Registry.ClassesRoot.CreateSubKey(theKey);
                        break;
                    }
                case "HKEY_CURRENT_USER":
                    {
                        regPath = Registry.CurrentUser.CreateSubKey(theKey);
                        break;
                    }
                case "HKEY_USERS":
                    {
                        regPath = Registry.Users.CreateSubKey(theKey);
                        break;
                    }
                default:
                    {
                 
                        Trace.WriteLine("Illegel register type: " + stringArr[0]);
                        return;
                    }
            }

            if (regPath == null)
            {
                Trace.WriteLine("Failed to create/open subkey: " + theKey);
                return;
            }

            Object shallBeString = regPath.GetValue(valueName);

            if (regSetOK == true)
            {
                regPath.SetValue(valueName, res, valueKind);

                /* Testing that by reading them later */
                shallBeString = regPath.GetValue(valueName);

                RegistryValueKind valKind = regPath.GetValueKind(valueName);
                regPath.Close();
            }
        }

        /// <summary>
        /// The type token keeps its trailing colon and is matched without regard to case. Numbers
        /// are parsed as decimal by Convert, and a non-numeric value throws instead of returning
        /// false.
        /// </summary>
        static Boolean getValueType(String keyType, out RegistryValueKind valueType, String[] keyValue, ref Object theValue)
        {
            String keyType_uppercase = keyType.ToUpper();
            Boolean retVal = true;

            switch (keyType_uppercase)
            {
                case "REG_SZ:":
                    {
                        valueType = RegistryValueKind.String;
                        String value_uppercase = keyValue[0].ToUpper();
                        // NULL in any case as the first token stores an empty string.
                        if (value_uppercase == "NULL")
                        {
                            theValue = "";
                        }
                        else
                        {
                            theValue = getString(keyValue);
                        }
                        break;
                    }
                case "REG_DWORD:":
                    {
                        valueType = RegistryValueKind.DWord;
                        // unchecked keeps all 32 bits: 4294967295 becomes -1, which is stored as
                        // DWORD 0xFFFFFFFF.
                        theValue = unchecked((int)Convert.ToUInt32(keyValue[0]));
                        break;
                    }
                case "REG_QWORD:":
                    {
                        valueType = RegistryValueKind.QWord;
                        theValue = Convert.ToUInt64(keyValue[0]);
                        break;
                    }
                case "REG_BINARY:":
                    {
                        valueType = RegistryValueKind.Binary;
                        theValue = getByteArr(keyValue, out retVal);
                        break;
                    }
                default:
                    {
                        valueType = RegistryValueKind.Unknown;
                        retVal = false;
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Rejoins tokens with single spaces, so runs of spaces inside a REG_SZ value collapse to
        /// one.
        /// </summary>
        private static String getString(String[] keyValue)
        {
            String retVal = keyValue[0];
            for (int i = 1; i < keyValue.Length; i++)
            {
                retVal = retVal + " " + keyValue[i];
            }
            return retVal;
        }
        
        /// <summary>
        /// Each token must be a decimal 0–255. For 1 255 300, it stops at 300 and reports false, so
        /// the value is not written.
        /// </summary>
        private static Byte[] getByteArr(String[] keyValue, out Boolean response)
        {
            Byte[] retVal = new Byte[keyValue.Length];
            response = true;
            for (int i = 0; i < keyValue.Length; i++)
            {
                UInt32 helpVal = Convert.ToUInt32(keyValue[i]);
                if (helpVal <= 255)
                {
                    retVal[i] = Convert.ToByte(keyValue[i]);
                }
                else
                {
                    Trace.WriteLine("Illegal Binary value: " + keyValue[i]);
                    response = false;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Besides testing existence, it deletes a file shorter than 8192 bytes and reports it
        /// absent.
        /// </summary>
        Boolean fileExists(String fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName); /* Get file infomation */
            if (fileInfo.Exists == false)
                return false;

            if (fileInfo.Length < 8192)
            {
                fileInfo.Delete(); /* Delete if file size is less than 8k */
                return false;
            }

            return true; /* The file exists and size is an reasonable number */
        }


        /// <summary>
        /// Splitting on \r and \n separately leaves an empty piece for each CRLF pair and each
        /// blank line. All of these are dropped, and null is returned when nothing remains.
        /// </summary>
        private String[] ReadAllLines(String fileName)
        {
            char[] seprator = {'\r', '\n'};
            List<String> stringList = new List<string>();
            StreamReader theFile = new StreamReader(fileName, System.Text.Encoding.Default);
            String theWholeFile = theFile.ReadToEnd();

            String[] reg_Line = theWholeFile.Split(seprator);

            for(int i = 0; i < (reg_Line.Length);i++)
            {
                if(reg_Line[i].Length != 0)
                {
                    stringList.Add(reg_Line[i]);
                }
            }
            theFile.Close();
            if (stringList.Count == 0)
            {
                return null;
            }
            return stringList.ToArray();
        }
    }
}
