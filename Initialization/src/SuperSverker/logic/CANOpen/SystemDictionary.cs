/*
 * Lazily created singleton mapping module names to NodeIDs. The map is filled once from the
 * Devices subkeys under the software registry key and used through GetNodeID. Built-in defaults
 * are used only when that software key is missing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace SuperSverker.logic.CANOpen
{
    public class SystemDictionary
    {
        private static SystemDictionary instance = null;
        public Dictionary<String, NodeID> systemDictionary = new Dictionary<String, NodeID>();

        private SystemDictionary()
        {
            this.InitializeDictionary();
        }

        public static SystemDictionary Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SystemDictionary();
                }
                return instance;
            }
        }

        /// <summary>
        /// Linear scan over all entries; returns the NodeID for the exact, case-sensitive name, or
        /// null when the name is absent.
        /// </summary>
        public NodeID GetNodeID(String moduleName)
        {
            NodeID ret_val = null;

            foreach (KeyValuePair<String, NodeID> t in systemDictionary)
            {
                if (t.Key.Equals(moduleName))
                {
                    ret_val = t.Value;
                }
            }
            return ret_val;
        }

        /// <summary>
        /// Each Devices subkey supplies ID, TYPE and INSTANCE. Dictionary.Add throws on a duplicate
        /// ID, and a missing Int32 value fails on the unboxing cast. If the software key exists but
        /// has no Devices subkey, the map stays empty and the defaults below are not used.
        /// </summary>
        private void InitializeDictionary()
        {
            RegistryKey rsv = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Sverker900");

            if (rsv != null)
            {
                RegistryKey reg_sys_dict = rsv.OpenSubKey("Devices");

                if (reg_sys_dict != null)
                {
                    String[] n_dicts = reg_sys_dict.GetSubKeyNames();
                    foreach (String j in n_dicts)
                    {
                        RegistryKey regid = reg_sys_dict.OpenSubKey(j);

                        Int32 tst = (Int32)regid.GetValue("AVAILABLE");
                        String id = (String)regid.GetValue("ID");
                        Int32 inst = (Int32)regid.GetValue("INSTANCE");
                        Int32 type = (Int32)regid.GetValue("TYPE");

                        systemDictionary.Add(id, new NodeID((uint)type, (uint)inst));
                        regid.Close();
                    }
                    reg_sys_dict.Close();
                }
                rsv.Close();
                return;
            }

            // Defaults used only when the registry key is absent; for example, "U3" becomes
            // NodeID(1, 4), whose value is 0x14.
            systemDictionary.Add("U1", new NodeID(1, 1));
            systemDictionary.Add("U2", new NodeID(1, 2));
            systemDictionary.Add("U3", new NodeID(1, 4));
            systemDictionary.Add("I1", new NodeID(2, 1));
            systemDictionary.Add("I2", new NodeID(2, 2));
            systemDictionary.Add("I3", new NodeID(2, 4));
            systemDictionary.Add("IO", new NodeID(3, 1));
            systemDictionary.Add("DC", new NodeID(1, 5));
        }
    }
}
