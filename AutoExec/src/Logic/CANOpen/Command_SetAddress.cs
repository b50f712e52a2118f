using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// FR-Lader specific. Sets start-address the FR-lader and initiates an download to the address.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_SetAddress : Command
    {
        /// <summary>
        /// Index 25600, subindex 2. The start address comes in strArr[3] and must fit Int32.
        /// </summary>
        public Command_SetAddress() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            index = DictionaryIndex.DATA_TRANSFER;
        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            string dummyData = strArr[3];
            UInt16 instance = Convert.ToUInt16(strArr[4]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);

            //Check if the node is SCU/SMU
            if (instance == 0 && nodeid != null)
            {
                // Dereferences nodeid only when a node was found.
                uint tmpInstance = nodeid.INSTANCE;

                //create SCU node..
                nodeid = new NodeID(instance, tmpInstance, peripheral);
            }

            subindex = 2;

            if (nodeid != null)
            {
                // An empty strArr[3] sends address 0.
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
                // WR downloads the address with false as the last argument. RD reads it back.
                if (rdwr.Equals("WR"))
                {
                    sdo = new SDODownload(canid, index, (UInt32)subindex, data, false);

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
