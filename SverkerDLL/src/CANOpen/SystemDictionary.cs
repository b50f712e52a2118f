/*
 * Builds a lookup from device ID strings to NodeID values, read from the Devices subkeys under the
 * local-machine registry key SOFTWARE\Sverker900, and answers queries against it. The private
 * constructor fills the map. The static Instance property creates the single object on first
 * access, so the registry is read only then and later registry changes are not seen. Queries
 * search by name, by type number or by instance, each with a linear scan of the map.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace SverkerDLL.CANOpen
{
    public class SystemDictionary 
    {
        private static SystemDictionary instance;

        // Contains the pair <name_of_component, NODE_ID>
        private Dictionary<string, NodeID> systemDictionary = new Dictionary<string, NodeID>();

        private SystemDictionary()
        {
            InitializeDictionary();
        }

        public static SystemDictionary Instance
        {
            get
            {
                if (instance == null) {									
						instance = new SystemDictionary();
					}
                return instance;
            }
        }
		/// <summary>
		/// Only subkeys whose AVAILABLE DWORD equals 1 are added; the others are skipped without
		/// reading ID, INSTANCE or TYPE. A missing key or value throws, a value of the wrong
		/// registry kind makes a cast throw, and two available devices with the same ID make
		/// Dictionary.Add throw. Example: a subkey with AVAILABLE=1, ID "P1", INSTANCE=2, TYPE=5
		/// and a subkey with AVAILABLE=0 give one entry, "P1" mapped to NodeID(5, 2).
		/// </summary>
		void InitializeDictionary() {
			
			RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Sverker900");
			if (key != null)
			{
				RegistryKey devsKey = key.OpenSubKey("Devices");
				if (devsKey != null)
				{
					string[] devKeys = devsKey.GetSubKeyNames();
					foreach (string name in devKeys) {
						RegistryKey instKey = devsKey.OpenSubKey(name);
						if (instKey != null)
						{
							object obj = instKey.GetValue("AVAILABLE");
							if (obj != null)
							   	{
									Int32 isAvailable = (Int32) obj;
									if (isAvailable == 1) {
										obj = (string)instKey.GetValue("ID");
										if (obj != null)
											{																
											string id = (string) obj ;
											obj = instKey.GetValue("INSTANCE"); 
											if (obj != null) 
												{										
													Int32 inst = (Int32) obj;
													obj = instKey.GetValue("TYPE");     
													if (obj != null)
														{
														Int32 type = (Int32) obj;
														systemDictionary.Add( id, new NodeID( (uint)type, (uint)inst ) );
														}
													else {
														throw new Exception("Error: GetValue: TYPE");
													}
												}
											else {
												throw new Exception("Error: GetValue: INSTANCE");
											}
										}
										else {
											throw new Exception("Error: GetValue: ID");
										}
									}
								}
							    else {
									throw new Exception("Error: GetValue: AVAILABLE");
					   			}
							instKey.Close();
						}
						else                        
						    throw new Exception("Error: OpenSubKey: " + name);
					}
				devsKey.Close() ;
				} else throw new Exception("Error: OpenSubKey: Devices");

			key.Close();
			}else throw new Exception("Error: RegCreateKey: SOFTWARE\\Sverker900");
			
		}

        /// <summary>
        /// Returns the NodeID, or null when no name matches; comparison is case-sensitive.
        /// </summary>
        public NodeID GetNodeID(string moduleName)
        {
            NodeID nodeId = null;

            // Find in System dictionary the module with the right name
            foreach (KeyValuePair<string, NodeID> dic_entry in systemDictionary)
            {
                // Keys are unique, so at most one entry matches, though the loop still visits
                // every entry.
                if (dic_entry.Key.Equals(moduleName))
                {
                    // Get nodeId
                    nodeId = dic_entry.Value;                    
                }

            }
            return nodeId;
        }

        /// <summary>
        /// Returns a List&lt;string&gt; of each name whose PERIPHTYPE equals typenumber, or an
        /// empty list when none match.
        /// </summary>
        public object GetNodeID(uint typenumber)
        {
            List<string> list = new List<string>();

            foreach (KeyValuePair<string, NodeID> dic_entry in systemDictionary)
            {
                NodeID nodeId = dic_entry.Value;
                if (nodeId.PERIPHTYPE.Equals(typenumber))
                {
                    list.Add(dic_entry.Key);
                }
            }
            return list;
        }  

		// Searches a device by instance and returns its name and type
		public string GetNodeName(uint Instance, out uint type)
		{
			string nodeName = null;
			type = 0;
			NodeID nodeId ;

			foreach (KeyValuePair<string, NodeID> dictItem in systemDictionary)
			{
				nodeId = dictItem.Value;
				// Returns the first match in enumeration order; with no match the result is null
				// and type stays 0.
				if (nodeId.INSTANCE.Equals(Instance))
				{
					type = dictItem.Value.PERIPHTYPE;
					return dictItem.Key;
				}
			}
			return nodeName;
		}
    }
}
