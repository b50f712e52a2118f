/*
 * Builds a reset-board SDO for a module and loads it into CanSDO for a later send. The SDO can be
 * addressed with node number 0 while keeping the module's instance.
 */
using System;
namespace SverkerDLL.CANOpen
{
    class Command_Reset : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_Reset()
        {
            index = DictionaryIndex.RESET_BOARD;
        }

        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3].ToUpper();
            // strArr needs five entries; the fifth is parsed as an unsigned 16-bit ID, and
            // non-numeric text throws.
            ushort ID = Convert.ToUInt16(strArr[4]);

            nodeid = systemDic.GetNodeID(module);
            // Only an ID of 0 replaces the looked-up node; any other ID keeps the dictionary's
            // node unchanged.
            if (ID == 0 && nodeid != null)
            {
                UInt32 inst = nodeid.INSTANCE;
                nodeid = new NodeID(ID, inst);
            }
            if (nodeid != null)
            {
                if (para1.Equals(""))
                    data = 0;
                else
                {
                    data = Convert.ToInt32(para1);
                }

                canid = new CanID(0x0C, nodeid);

                sdo = null;

                if (RW.Equals("RD")) { sdo = new SDOUpload(canid, index, subindex, data); }

                if (RW.Equals("WR")) { sdo = new SDODownload(canid, index, subindex, data); }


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
