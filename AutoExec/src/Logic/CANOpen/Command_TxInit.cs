/*
 * Builds the SDO that starts a transfer on DATA_TRANSFER subindex 1. It is an upload for "RD", or
 * a download with the command's data value for "WR". For instance 0, execute rebuilds the node
 * using the uppercased peripheral text as its name. It then parses the data and fills the
 * inherited CanSDO through TranslateSDO for the caller to send.
 */
using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// FR-Lader specific. Sets initiate upload in the FR-lader.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_TxInit : Command
    {
        public Command_TxInit() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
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
                uint tmpInstance = nodeid.INSTANCE;

                //create SCU node..
                nodeid = new NodeID(instance, tmpInstance, peripheral);
            }

            // The subindex is set before the null check. An unknown name therefore still changes
            // this field, while CanSDO stays as it was.
            subindex = 1;

            if (nodeid != null)
            {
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
                // A verb other than RD or WR builds nothing.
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
