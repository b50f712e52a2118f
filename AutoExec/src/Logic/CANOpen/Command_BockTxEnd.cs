/*
 * Builds a write-only SDO download that ends a block transfer, taking the index and subindex from
 * the command text instead of a fixed entry. The base is given CAN_TX_MODE_NORESP rather than the
 * wait mode. "RD" returns early without building anything, and the caller sends the filled CanSDO
 * afterwards.
 */
using System;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// FR-Lader specific. download end in the FR-lader.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_BockTxEnd : Command
    {
        public Command_BockTxEnd() : base(AccessWrapperCanbus.CAN_TX_MODE_NORESP)
        {

        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            // The local index and subindex shadow the inherited fields, so those fields keep their
            // earlier values. strArr needs six elements, with the instance in strArr[5].
            UInt16 index = Convert.ToUInt16(strArr[3]);
            UInt16 subindex = Convert.ToUInt16(strArr[4]);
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
                    //not used
                    return;
                }
                if (rdwr.Equals("WR"))
                {
                    sdo = new SDODownload(canid, index, subindex);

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
