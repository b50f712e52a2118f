/*
 * Builds an SDO request for the RESET_BOARD entry of the node named by the module token, either
 * reading or writing it.
 */
namespace SuperSverker.logic.CANOpen
{
    class Command_Reset : Command
    {
        public Command_Reset() : base() 
        {
            // hardware reset index
            index = DictionaryIndex.RESET_BOARD;
        }

        public override void execute(string[] subCmds)
        {
            // subCmds must have at least five items: [1] RD or WR, [2] module, [3] data, [4]
            // configured address. Item [0] is not read.
            string cmd = subCmds[1].ToUpper();
            string module = subCmds[2].ToUpper();
            string dataStr = subCmds[3].ToUpper();
            // configured_spec_address
            ushort configured_spec_address = System.Convert.ToUInt16(subCmds[4]);

            nodeid = systemDic.GetNodeID(module);

            if (configured_spec_address == 0 && nodeid != null)
            {
                uint instance = nodeid.INSTANCE;
                nodeid = new NodeID(configured_spec_address, instance);
            }

            if (nodeid != null)
            {
                // Empty data means 0, and non-numeric text makes Convert.ToInt32 throw.
                if (dataStr.Equals(""))
                    data = 0;
                else
                    data = System.Convert.ToInt32(dataStr);
                
                canid = new CanID(FunctionCode.SDORX, nodeid);

                sdo = null;
                // Create 
                if (cmd.Equals("RD")) sdo = new SDOUpload(canid, index, (uint)subindex, data);
                // The subindex field stays 0 unless SetSubIndex was called. Any cmd other than RD
                // or WR leaves CanSDO as it was.
                if (cmd.Equals("WR")) sdo = new SDODownload(canid, index, (uint)subindex, data);

                if (sdo != null) TranslateSDO(sdo);
            }
        }

        public override void execute(object param)
        {
        }
    }
}
