/*
 * Builds the SDO for a board reset on the RESET_BOARD entry. It is an upload for "RD", or a
 * download carrying the command's data for "WR". execute looks up the node, handles instance 0 and
 * parses strArr[3]. It then fills the inherited CanSDO through TranslateSDO without sending it.
 */
using System;
namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// FR-Lader specific command. Sets a watchdog-reset at the FR-Lader.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_Reset : Command
    {
        public Command_Reset() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            index = DictionaryIndex.RESET_BOARD;
        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            // ToUpper leaves digits unchanged, so strArr[3] must still be empty or a decimal
            // Int32.
            string dummyData = strArr[3].ToUpper();
            UInt16 instance = Convert.ToUInt16(strArr[4]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);

            //Check if the node is SCU/SMU
            if (instance == 0 && nodeid != null)
            {
                uint tmpInstance = nodeid.INSTANCE;

                //create SCU node..
                nodeid = new NodeID(instance, tmpInstance, peripheral);
            }


            // subindex is not assigned in this class, so the SDO uses whatever the inherited field
            // holds. That is 0 on a new object, or the value from an earlier SetSubIndex call.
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
