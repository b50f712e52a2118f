/*
 * Fills the inherited CanSDO with an SDO upload that reads the bootloader flash CRC from
 * READ_BL_FLASH_CRC, subindex 0, for the node named in the command. execute does the lookup and
 * the optional instance-0 rebuild. Only the "RD" verb yields a request, and the caller must send
 * it afterwards with the base class's send methods.
 */
using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Fetch BL-flash CRC.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_BLFlashCRC : Command
    {
        public Command_BLFlashCRC() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            description = "BL Flash CRC - Syntax: status rd modulenumber(i.e. u1 or i3)";
            index = DictionaryIndex.READ_BL_FLASH_CRC;
        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            string dummyData = "";
            // instance is strArr[4] parsed as UInt16. When it is 0 and the node exists, the node
            // is rebuilt with 0 as its first argument plus the found node's INSTANCE and NAME.
            // Otherwise the looked-up node is used as is.
            UInt16 instance = Convert.ToUInt16(strArr[4]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);

            //Check if the node is SCU/SMU
            if (instance == 0 && nodeid != null)
            {
                // Dereferences nodeid only when a node was found.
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
