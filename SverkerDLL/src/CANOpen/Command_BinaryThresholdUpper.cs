/*
 * Turns an execute call into an upload or download of the upper binary threshold object at
 * subindex 0 for one module, leaving the result in CanSDO for a later send.
 */
using System;

namespace SverkerDLL.CANOpen
{
    class Command_BinaryThresholdUpper : Command
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public Command_BinaryThresholdUpper()
        {
            index = DictionaryIndex.BI_UPPER_THRESHOLD;
        }

        /// <summary>
        /// Syntax: BMODE RD/WR U1 value
        /// </summary>
        /// <param name="strArr"></param>
        public override void execute(string[] strArr)
        {
            string RW = strArr[1].ToUpper();
            string module = strArr[2].ToUpper();
            string para1 = strArr[3].ToUpper();

            nodeid = systemDic.GetNodeID(module);
            // An unmatched module name skips everything, so no error is raised and CanSDO is left
            // unchanged.
            if (nodeid != null)
            {
                subindex = 0;

                if (para1.Equals(""))
                    data = 0;
                else
                {
                    // Non-numeric values make Convert.ToInt32 throw FormatException before any SDO
                    // is built.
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
