/*
 * Turns a parsed text command into an SDO upload request that reads a node's application flash CRC
 * from READ_APP_FLASH_CRC at subindex 0. execute looks up the node by name, rebuilds it when
 * instance 0 is asked for, then fills the inherited CanSDO through TranslateSDO. Nothing is sent
 * here; the caller sends through the base class's send methods. Only "RD" produces a request.
 */
using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Fetch Application flash CRC.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_AppFlashCRC : Command
    {
        public Command_AppFlashCRC() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            description = "BL Flash CRC - Syntax: status rd modulenumber(i.e. u1 or i3)";
            index = DictionaryIndex.READ_APP_FLASH_CRC;
        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            string dummyData = "";
            // strArr needs at least five elements. Text in strArr[4] that is not numeric or lies
            // outside 0 to 65535 makes Convert throw before nodeid is touched.
            UInt16 instance = Convert.ToUInt16(strArr[4]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);

            //Check if the node is SCU/SMU
            if (instance == 0 && nodeid != null)
            {
                // Dereferences nodeid, so only runs when the node is known.
                uint tmpInstance = nodeid.INSTANCE;
                string tmpName = nodeid.NAME;

                //create SCU node..
                nodeid = new NodeID(instance, tmpInstance, tmpName);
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
