using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Perfoms a read/write of 4 bytes to the specified address. This command is general.
    /// Syntax: status rd modulenumber (i.e. u1 or i3) 
    /// </summary>
    class Command_Status : Command
    {
        /// <summary>
        /// Reads index 4098 at subindex 0. strArr[4] is a boolean that selects the instance-0 node
        /// form.
        /// </summary>
        public Command_Status() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            description = "Status request - Syntax: status rd modulenumber(i.e. u1 or i3)";
            index = DictionaryIndex.STATUS_REGISTER;
        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            string dummyData = "";
            bool instance0 = Convert.ToBoolean(strArr[4]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);

            //Check if the node is SCU/SMU
            if (instance0 && nodeid != null)
            {
                // Dereferences nodeid only when a node was found.
                uint instance = nodeid.INSTANCE;
                string tmpName = nodeid.NAME;
                
                //create SCU node..
                nodeid = new NodeID(0, instance, tmpName);
            }


            if (nodeid != null)
            {
                subindex = 0;
                
                if (dummyData.Equals(""))
                    data = 0;
                else
                    data = Convert.ToInt32(dummyData);

                canid = new CanID(12, nodeid);
                sdo = null;
                // Only RD produces an SDO; write verbs are ignored here.
                if (rdwr.Equals("RD"))
                {
                    sdo = new SDOUpload(canid, index, (UInt32)subindex, data);

                }
                if (sdo != null)
                {
                    TranslateSDO(sdo);
                }
            }
        }

        public override void execute(object param)
        {
        }
    }
}
