/*
 * Writes or reads one module's enable-synch object, choosing between two fixed data words from the
 * value argument. The SDO is left in CanSDO for a later send.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_StartSynch : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_StartSynch()
        {
            description = "Start synch - Syntax: ";
            index = DictionaryIndex.ENABLE_SYNCH;
        }

        /// <param name="strArr">Array of input parameters fr RDT.</param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3];

            nodeid = systemDic.GetNodeID(module);
            if (nodeid != null)
            {
                // Only the exact string "1" picks the first word; "0", an empty value or any other
                // text picks 128. The two words differ only in bit 30.
                if (para1.Equals("1"))
                {
                    data = 1073741952; //0x40000080
                }
                else
                {
                    data = 128; //0x00000080
                }

                canid = new CanID(0x0C, nodeid);
                
                sdo = null;

                if (RW.Equals("WR"))
                {
                    sdo = new SDODownload(canid, index, subindex, data);
                }
                else if (RW.Equals("RD"))
                {
                    sdo = new SDOUpload(canid, index, subindex, data);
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
