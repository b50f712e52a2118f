/*
 * Builds an SDO download that carries one data segment of a block transfer, with its values taken
 * directly from the command text. The base is given CAN_TX_MODE_NORESP. "RD" returns early without
 * building anything, and only "WR" fills the inherited CanSDO through TranslateSDO for the caller
 * to send.
 */
using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// FR-Lader specific. download data segment in the FR-lader.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_TransferSegment : Command
    {
        public Command_TransferSegment() : base(AccessWrapperCanbus.CAN_TX_MODE_NORESP)
        {

        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            // strArr[3] and strArr[4] are parsed as UInt32 into a local index and data_H and
            // passed straight to SDODownload. The local index hides the inherited field, which
            // stays unchanged. The instance comes from strArr[5].
            UInt32 index = Convert.ToUInt32(strArr[3]);
            UInt32 data_H = Convert.ToUInt32(strArr[4]);
            UInt16 instance = Convert.ToUInt16(strArr[5]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);

            //Check if the node is SCU/SMU
            if (instance == 0 && nodeid != null)
            {
                uint tmpInstance = nodeid.INSTANCE;

                //create SCU node..
                nodeid = new NodeID(instance, tmpInstance, peripheral);
            }

            if (nodeid != null)
            {

                canid = new CanID(12, nodeid);
                sdo = null;
                if (rdwr.Equals("RD"))
                {
                    //not supported
                    return;
                }
                if (rdwr.Equals("WR"))
                {
                    sdo = new SDODownload(canid, index, data_H);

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
