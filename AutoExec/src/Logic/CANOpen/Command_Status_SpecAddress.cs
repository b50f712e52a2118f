using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Perfoms a read/write of 4 bytes to the specified address. This command is specific.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// Some CPUs are requiring a node ID of 0. Thats why there is an extra parameter. 
    /// </summary>
    class Command_Status_SpecAddress : Command
    {
        /// <summary>
        /// Reads index 4098 at subindex 0, with the slave node given explicitly in strArr[4] and
        /// the flag in strArr[5].
        /// </summary>
        public Command_Status_SpecAddress() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            description = "Status request - Syntax: status rd modulenumber(i.e. u1 or i3)";
            index = DictionaryIndex.STATUS_REGISTER;
        }
        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            string dummyData = "";
            UInt32 slaveNodeid = Convert.ToUInt32(strArr[4]);
            // Convert.ToBoolean accepts only "True" or "False", ignoring case; other text throws
            // FormatException.
            bool useUnknownId = Convert.ToBoolean(strArr[5]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);
            //Check if the node is SCU/SMU
            if (slaveNodeid <= 15 && nodeid != null)
            {
                UInt32 tmpType;
                // Dereferences nodeid only when a node was found.
                string tmpName = nodeid.NAME;
                if (slaveNodeid == 0)
                {
                    tmpType = nodeid.PERIPHTYPE;
                }
                else if (useUnknownId)
                {
                    tmpType = 0;
                }
                else
                {
                    tmpType = nodeid.PERIPHTYPE;
                }
                
                nodeid = new NodeID(tmpType, slaveNodeid, tmpName);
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
