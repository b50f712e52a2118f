/*
 * Keeps four text fields and a quick-save flag in one registry key under LocalMachine, which the
 * static constructor opens before any member runs. Each property getter reads its named value
 * through objectFromReg and falls back to a default when the name is absent. Each setter writes
 * through objectToReg, which flushes at once. Strings are stored as REG_SZ and the flag as a DWORD
 * of 0 or 1.
 */
using System;
using Microsoft.Win32;

namespace SuperSverker
{
    public static class REPORT_SETUP
    {
        /// <summary>
        /// Shared by every property and set only by the static constructor, so it is non-null
        /// whenever a getter or setter runs.
        /// </summary>
        private static RegistryKey valuekey;
        
        private static string stringFromReg(string name, string defaultValue)
        {
            return System.Convert.ToString(objectFromReg(name, defaultValue));
        }

        private static bool boolFromReg(string name, bool defaultValue)
        {
            return System.Convert.ToBoolean(objectFromReg(name, defaultValue));
        }

        private static object objectFromReg(string name, object defaultValue)
        {
            // GetValue returns defaultValue when the name does not exist. The default is not
            // written back, so the key holds no value until a setter runs.
            object value = valuekey.GetValue(name, defaultValue);
            if (value == null)
            {
                throw new Exception("Error: GetValue: "+name);
            }

            return value;
        }

        private static void stringToReg(string name, string value)
        {
            objectToReg(name, value, RegistryValueKind.String);
        }

        private static void boolToReg(string name, bool value)
        {
            // Stores true as 1 and false as 0. boolFromReg turns the DWORD back with
            // Convert.ToBoolean, where any nonzero number reads as true.
            objectToReg(name, (System.Convert.ToInt32(value)), RegistryValueKind.DWord);

        }
        private static void objectToReg(string name, object value, RegistryValueKind rvk)
        {
            valuekey.SetValue(name, value, rvk);
            // Flush commits each write before the setter returns, rather than leaving it to the
            // registry's own timing.
            valuekey.Flush();
        }

 
        #region Setter & Getters
        /// <summary>
        /// While the value is absent, the getter returns the translated label text, fetched again
        /// on every read.
        /// </summary>
        public static string field1
        {
            get
            {
                return stringFromReg("Field1", Languages.Translate.T("Station"));
            }
            set
            {
                stringToReg("Field1", value);
            }
        }
        
         public static string field2
         {
             get
             {
                 return stringFromReg("Field2", Languages.Translate.T("Position"));
             }
             set
             {
                 stringToReg("Field2", value);
             }
         }
                        
         public static string field3
         {
             get
             {
                 return stringFromReg("Field3", Languages.Translate.T("Type"));
             }
             set
             {
                 stringToReg("Field3", value);
             }
         }
                
         public static string field4
         {
             get
             {
                 return stringFromReg("Field4", Languages.Translate.T("Serial no."));
             }
             set
             {
                 stringToReg("Field4", value);
             }
         }

         public static bool quickSave
         {
             get
             {
                 return boolFromReg("QuickSave", false);
             }
             set
             {
                 boolToReg("QuickSave", value);
             }
         }
        #endregion

        /// <summary>
        /// Runs once, before first use. CreateSubKey opens the key if it exists or creates it. Any
        /// exception here reaches callers wrapped in a TypeInitializationException, and the class
        /// stays unusable for the rest of the process.
        /// </summary>
        static REPORT_SETUP()
        {
            string keyPath = "SOFTWARE\\Sverker900\\ReportSetup";
            valuekey = Registry.LocalMachine.CreateSubKey(keyPath);
            
            if (valuekey == null)
            {
                throw new Exception("Error: RegCreateKey: ReportSetup");
            }                            
        }
    }
}
