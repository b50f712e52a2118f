/*
 * Builds one shared table that maps module keys to NodeID entries and answers lookups on it. The
 * first read of Instance runs the constructor, which fills the table once. It reads the table from
 * the registry, or uses a fixed set of eight entries when the registry key is absent. Nothing in
 * this class adds or removes entries after that. The public queries walk the table and return a
 * name list, a single NodeID or a type-to-name map, each typed as object, so callers must cast to
 * the type each method builds.
 */
namespace AutoExec.Logic.CANOpen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Win32;

    public class SystemDictionary
    {
        private static SystemDictionary instance;
        /// <summary>
        /// Keys are the registry ID values or the fixed keys below; a Dictionary key is unique, so
        /// each key maps to exactly one NodeID.
        /// </summary>
        public Dictionary<String, NodeID> systemDictionary = new Dictionary<String, NodeID>();   // All existing Sverker-units available; U1,U2,I1,I2

        private SystemDictionary() 
        {
            InitializeDictionary();
        }

        public static SystemDictionary Instance
        {
            get
            {
                // Created on first access; every later read returns the same object.
                if (instance == null)
                    instance = new SystemDictionary();
                    
                return instance;
            }
        }

        #region Public methods

        /// <summary>
        /// Returns a List&lt;String&gt; of all keys, in the table's enumeration order.
        /// </summary>
        public object GetNodeList()
        {
            List<String> nodeList = new List<String>();
            foreach (KeyValuePair<String, NodeID> peripheral in this.systemDictionary)
                nodeList.Add(peripheral.Key);

            return nodeList;
        }

        /// <summary>
        /// Returns the NodeID stored under an exact, case-sensitive key match, or null when no key
        /// matches; callers must cast and check for null.
        /// </summary>
        public object GetNodeID(String moduleName)
        {
            NodeID nodeID = null;

            foreach (KeyValuePair<String, NodeID> peripheral in this.systemDictionary)
            {
                if (peripheral.Key.Equals(moduleName))
                    nodeID = peripheral.Value;
            }
            return nodeID;
        }

        /// <summary>
        /// Returns a Dictionary&lt;UInt32, String&gt; with one entry per distinct PERIPHTYPE,
        /// holding the NAME of the first NodeID of that type met while enumerating. With the fixed
        /// entries, types 1, 2 and 3 give three entries, each with an empty name.
        /// </summary>
        public object GetNodeID()
        {
            Dictionary<UInt32, String> nodeList = new Dictionary<UInt32, String>();
            NodeID n;
            foreach (KeyValuePair<String, NodeID> p in this.systemDictionary)
            {
                n = p.Value;
                bool add = true;
                foreach (KeyValuePair<UInt32, String> pp in nodeList)
                {
                    // Skips types already present, so nodeList.Add never receives a duplicate key.
                    if (pp.Key.Equals(n.PERIPHTYPE)) add = false;
                }
                if (add) nodeList.Add(n.PERIPHTYPE, n.NAME);
            }
            return nodeList;
        }

        /// <summary>
        /// Returns a List&lt;String&gt; of keys whose NodeID has the given PERIPHTYPE; for example
        /// typenumber 2 with the fixed entries gives I1, I2 and I3.
        /// </summary>
        public object GetNodeID(UInt32 typenumber)
        {
            List<String> nodeList = new List<String>();
            NodeID n;
            foreach (KeyValuePair<String, NodeID> p in this.systemDictionary)
            {
                n = p.Value;
                if (n.PERIPHTYPE.Equals(typenumber) || typenumber == 0)  // If empty, return all
                    nodeList.Add(p.Key);
            }
            return nodeList;

        }

        #endregion Public methods
    
        #region Private methods

        private void InitializeDictionary()
        {
            RegistryKey machineKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sverker900");   // Fetch all devices in system from registry
            if (machineKey != null)
            {
                RegistryKey deviceKey = machineKey.OpenSubKey("Devices");
                if (deviceKey != null)
                {
                    String[] devices = deviceKey.GetSubKeyNames();

                    foreach (String s in devices)
                    {
                        RegistryKey currentDeviceKey = deviceKey.OpenSubKey(s);
                        // Each value is cast directly, so a missing or differently typed
                        // AVAILABLE, ID, INSTANCE, TYPE or NAME value throws here.
                        Int32 available = (Int32)currentDeviceKey.GetValue("AVAILABLE");
                        if (available == 1)
                        {
                            String ID = (String)currentDeviceKey.GetValue("ID");
                            Int32 instance = (Int32)currentDeviceKey.GetValue("INSTANCE");
                            Int32 type = (Int32)currentDeviceKey.GetValue("TYPE");
                            String name = (String)currentDeviceKey.GetValue("NAME");

                            // Dictionary.Add throws on a duplicate key, so two available devices
                            // with the same ID end construction with an exception.
                            this.systemDictionary.Add(ID, new NodeID((UInt32)type, (UInt32)instance, name));
                        }
                        // Each device subkey is closed whether or not it was added.
                        currentDeviceKey.Close();
                    }
                    deviceKey.Close();
                }
                machineKey.Close();
            }
            else  // Only for Onsite and debug
            {
                // Each NodeID is built from type, instance and an empty name, in the same argument
                // order as the registry path.
                this.systemDictionary.Add("U1", new NodeID(1u, 1u, ""));    // Add existing units and devices
                this.systemDictionary.Add("U2", new NodeID(1u, 2u, ""));
                this.systemDictionary.Add("U3", new NodeID(1u, 4u, ""));
                this.systemDictionary.Add("I1", new NodeID(2u, 1u, ""));
                this.systemDictionary.Add("I2", new NodeID(2u, 2u, ""));
                this.systemDictionary.Add("I3", new NodeID(2u, 4u, ""));
                this.systemDictionary.Add("IO", new NodeID(3u, 1u, ""));
                this.systemDictionary.Add("DC", new NodeID(1u, 5u, ""));
            }
        }
        #endregion Private methods
    }
}
