/*
 * Builds a read request for the STATUS_REGISTER entry, subindex 0, of the node named by the module
 * token. The caller then sends it with ReadSDO or SendSDO.
 */
using System;

namespace SuperSverker.logic.CANOpen
{
    /// <summary>
    /// A class to create the Status request specific SDO objects
    /// </summary>
    class Command_Status : Command
    {
        public Command_Status() 
            : base()
        {
            description = "Status request - Syntax: status rd modulenumber(i.e. u1 or i3)";

            // status index
            index = DictionaryIndex.STATUS_REGISTER;
        }

        public override void execute(string[] subCmds)
        {
            string cmd = subCmds[1].ToUpper();
            string module = subCmds[2].ToUpper();
            string dataStr = "";
            // configured_spec_address
            ushort configured_spec_address = System.Convert.ToUInt16(subCmds[4]);

            // If GetNodeID returns null, nothing below runs and CanSDO keeps its previous
            // contents.
            nodeid = systemDic.GetNodeID(module);

            if (configured_spec_address == 0 && nodeid != null)
            {
                uint instance = nodeid.INSTANCE;
                nodeid = new NodeID(configured_spec_address, instance);
            }
            
            if (nodeid != null)
            {
                subindex = 0;

                // dataStr is fixed to empty here, so data ends up 0 and the request carries no
                // payload value.
                if (dataStr.Equals(""))
                   data = 0;
                else
                    data = Convert.ToInt32(dataStr);

                canid = new CanID(FunctionCode.SDORX, nodeid);

                sdo = null;
                // Create 
                if (cmd.Equals("RD")) sdo = new SDOUpload(canid, index, (uint)subindex, data);
                
                // cmd is compared after upper-casing, so rd and Rd also match. Any other command
                // builds no SDO.
                if (sdo != null) TranslateSDO(sdo);
            }
        }

        public override void execute(object param)
        {
        }
    }
}
